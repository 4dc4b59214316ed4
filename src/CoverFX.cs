/*
 * Spawns a cover-outline marker and a floor-point marker and keeps them placed against a
 * CoverNode's face. UpdatePosition needs SetCover first before it can turn and offset them by the
 * node's outward normal. Every method does nothing until Start has created the outline.
 */
using UnityEngine;

public class CoverFX : MonoBehaviour {

	private GameObject m_objFXCover;
	private GameObject m_objFXPoint;
	private CoverNode m_Cover;

	void Start () {
		m_objFXCover = Instantiate( Resources.Load( "Models/FX/prefFXCover" ) as GameObject, Vector3.zero, Quaternion.identity );
		m_objFXCover.transform.localScale = new Vector3( 0.6f, 0.8f, 1f );

		m_objFXPoint = Instantiate( Resources.Load( "Models/FX/prefEndPoint" ) as GameObject, Vector3.zero, Quaternion.identity );
	}
	
	public void UpdatePosition( Vector3 vPos ){
		if( m_objFXCover == null ) return;
		m_objFXCover.transform.position = vPos;
		if( m_Cover != null ){
			Vector3 vOutDir = m_Cover.GetCoverNormal();
			Quaternion q = Quaternion.LookRotation( vOutDir );
			// Only the yaw is kept so the outline stays upright.
			m_objFXCover.transform.eulerAngles = new Vector3( 0f, q.eulerAngles.y, 0f );
			// Shifts the outline 0.2 back toward the cover, against the outward normal, and lifts
			// it 0.2.
			m_objFXCover.transform.position -= vOutDir * 0.2f;
			m_objFXCover.transform.position += new Vector3( 0f, 0.2f, 0f );
			if( m_objFXPoint != null ){
				m_objFXPoint.transform.position = vPos + new Vector3( 0f, 0.03f, 0f );
				m_objFXPoint.transform.position -= vOutDir * 0.2f;
			}
		}
	}

	public void SetCover( CoverNode _Cover ){
		m_Cover = _Cover;
	}

	public void SetVisible( bool bEnable ){

		if( m_objFXCover == null ) return;
		Renderer rend = m_objFXCover.GetComponent<Renderer>();
		if( rend != null ){
			rend.enabled = bEnable;
		}

		Renderer rend2 = m_objFXPoint.GetComponent<Renderer>();
		if( rend2 != null ){
			rend2.enabled = bEnable;
		}
	}

	void Update () {
		if( m_objFXCover == null ) return;
		// PingPong makes the alpha climb from 0 to 0.5 over half a second and then fall back, so
		// the outline blinks once per second.
		float fvalue = Mathf.PingPong( Time.time, 0.5f );
		Renderer rend = m_objFXCover.GetComponent<Renderer>();
		rend.material.SetColor( "_TintColor", new Color( 1f, 1f, 1f, fvalue ) );
	}
}
