/*
 * Shows a video billboard and a tinted box behind it, placed relative to a view transform and
 * turned to face it each frame. Awake creates both objects from Resources prefabs and hides them.
 * Attach parents them to the view, sizes the box from the billboard's scale and shows the
 * billboard. StartFlash begins a timed fade of the box tint that Update drives, rising through the
 * first half and falling in the second. MoveVideo and FinishFlash end that fade and leave the box
 * shown at a fixed scale and dim tint.
 */
using UnityEngine;

public class VideoNode : MonoBehaviour {
	private GameObject m_objectBillboard;
	private GameObject m_objectBoard; 
	private Transform m_TransformView;

	private bool m_bTintColor = false;
	private float m_fTintTime;
	private float m_fTintAlpha;
	private float m_fTintDuration;

	/// <summary>
	/// Starts true so that the SetVideoEnabled(false) call in Awake gets past its same-state check;
	/// afterwards it holds the last state actually applied.
	/// </summary>
	private bool m_bVideoEnabled = true;

	// Use this for initialization
	void Awake () {
		GameObject billboardPrefab = Resources.Load("Models/FX/prefFXVideo") as GameObject;
		m_objectBillboard = Instantiate(billboardPrefab, Vector3.zero, Quaternion.identity);

		GameObject boxPrefab = Resources.Load("Models/FX/prefFXVideoBox") as GameObject;
		m_objectBoard = Instantiate(boxPrefab, Vector3.zero, Quaternion.identity);

		// Both objects stay hidden until Attach shows the billboard, or StartFlash or FinishFlash
		// shows the box.
		SetVideoEnabled( false );
		SetBoxEnabled(false);
	}

	void Start () {

	}

	public void SetVideoEnabled( bool bActive )
	{
		if (m_bVideoEnabled == bActive)
			return;

		Renderer billboardRenderer = m_objectBillboard.GetComponent<Renderer> ();

		// The field is updated only when a Renderer exists, so without one every later call
		// repeats the lookup.
		if (billboardRenderer != null) {
			billboardRenderer.enabled = bActive;
			m_bVideoEnabled = bActive;
		}

	}

	public void SetBoxEnabled( bool bActive )
	{
		if (m_objectBoard == null)
			return;

		Renderer boxRenderer = m_objectBoard.GetComponent<Renderer> ();

		if (boxRenderer != null) {
			boxRenderer.enabled = bActive;
		}
	}

	public void SetBoxAlpha( float fAlpha )
	{
		if (m_objectBoard == null)
			return;

		Renderer boxRenderer = m_objectBoard.GetComponent<Renderer> ();

		if (boxRenderer != null) {
			// Only alpha varies; RGB is fixed at 0.2 grey and replaces any colour set by
			// SetBoxColor.
			boxRenderer.material.SetColor( "_TintColor", new Color(0.2f, 0.2f, 0.2f, fAlpha) );
		}
	}

	public void SetBoxColor( Color _color )
	{
		if (m_objectBoard == null)
			return;

		Renderer boxRenderer = m_objectBoard.GetComponent<Renderer> ();

		if (boxRenderer != null)
		{ 
			boxRenderer.material.SetColor ("_TintColor", _color);
		}
	}

	public void Attach( Vector3 _position, Vector3 _scale, Transform _transformView = null )
	{
		if (m_objectBillboard == null)
			return;

		// Without a view, the billboard keeps its current parent and m_TransformView stays unset,
		// so Update skips the facing step.
		if (_transformView != null) {
			m_objectBillboard.transform.parent = _transformView;
			m_TransformView = _transformView;
		}

		m_objectBillboard.transform.localScale = _scale;
		m_objectBillboard.transform.localPosition = _position;

		// Setting Board
		if ( m_objectBoard != null )
		{
			// Unlike the billboard, the box is reparented even when _transformView is null, which
			// moves it to the scene root.
			m_objectBoard.transform.parent = _transformView;

			// Scale (1,1,1) gives a box of (0.8,0.22,1), offset 0.01 up and 0.05 along local z
			// from the billboard.
			m_objectBoard.transform.localScale = new Vector3( _scale.x * 0.8f, _scale.y * 0.22f, _scale.z );
			m_objectBoard.transform.localPosition = _position + new Vector3( 0, 0.01f, 0.05f );

		}

		SetVideoEnabled (true);
	}

	public void StartFlash( float fTime )
	{
		m_bTintColor = true;
		// Restarting resets elapsed time and alpha, so a flash in progress begins again from
		// transparent.
		m_fTintTime = 0;
		m_fTintAlpha = 0;
		m_fTintDuration = fTime;
		SetBoxEnabled (m_bTintColor);
	}

	public void MoveVideo( Vector3 _position )
	{
		m_objectBillboard.transform.localPosition = _position;
		FinishFlash();
	}

	public void MoveBox( Vector3 _position )
	{
		if (m_objectBoard != null) {
			m_objectBoard.transform.localPosition = _position;
		}
	}

	public void FinishFlash()
	{
		if (m_objectBoard != null) {
			// Replaces the scale Attach gave the box. Clearing the flag afterwards stops Update
			// from fading this tint.
			m_objectBoard.transform.localScale = new Vector3( 10f, 10f, 10f );
			SetBoxColor( new Color( 0, 0, 0, 0.2f) );
			SetBoxEnabled (true);
			m_bTintColor = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if (m_bTintColor) {
			m_fTintTime += Time.deltaTime;

			// 색상 지우기
			if ( m_fTintTime >= m_fTintDuration ) {
				m_bTintColor = false;
				SetBoxEnabled (m_bTintColor);
				m_fTintTime = 0;
				m_fTintAlpha = 0;
			}

			// Alpha changes by 0.13 per second. With a 4 s duration it reaches about 0.26 at 2 s
			// and falls back to 0 at 4 s. The 0.7 cap is hit only when half the duration exceeds
			// about 5.4 s.
			if (m_fTintTime <= (m_fTintDuration / 2) ) {
				m_fTintAlpha += Time.deltaTime * 0.13f;
				if (m_fTintAlpha >= 0.7f )
					m_fTintAlpha = 0.7f;
			} else {
				m_fTintAlpha -= Time.deltaTime * 0.13f;
				if (m_fTintAlpha <= 0f )
					m_fTintAlpha = 0f;
			}

			SetBoxAlpha (m_fTintAlpha);
		}



		if (m_objectBillboard == null) 
			return;
		
		if (m_TransformView == null)
			return;
		
		// Facing runs only after Attach has stored a view. The box is turned only if it exists.
		m_objectBillboard.transform.LookAt(m_TransformView);

		if (m_objectBoard == null)
			return;

		m_objectBoard.transform.LookAt (m_TransformView);

	}


}
