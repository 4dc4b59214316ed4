/*
 * Destroys the object after m_fLifeTime seconds and, during the last second, fades the _Color
 * alpha of each child renderer's materials down with the remaining time.
 */
using UnityEngine;

public class DestroyNode : MonoBehaviour {

	public float m_fLifeTime = 3.0f;

	void Start () {
		Destroy( gameObject, m_fLifeTime );
	}
	
	// Update is called once per frame
	void Update () {
		m_fLifeTime -= Time.deltaTime;
		if( m_fLifeTime <= 0f ){
			m_fLifeTime = 0f;
		}
		// If the lifetime starts at 1 or less, fading begins at once.
		if( m_fLifeTime <= 1.0f ){
			Color col = new Color( 1.0f, 1.0f, 1.0f, m_fLifeTime );
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			foreach( var renderer in renderers )
			{
				for( int i = 0; i < renderer.materials.Length; i++ )
				{
					Color col2 = renderer.materials[ i ].GetColor( "_Color" );
					col2.a = m_fLifeTime;
					renderer.materials[ i ].SetColor( "_Color", col2 );
				}
			}
		}
	}
}
