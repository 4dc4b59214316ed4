/*
 * Each Update eases the centre toward centerTransform, and horizontal drags add to m_fAlphaSpeed,
 * which decays and advances m_autoAngle. The object is then placed on a circle around the centre
 * at its clamped current height, with the radius taken from the up curve, and turned to look at
 * the centre. Nothing adds to moveVector, so it stays zero and input never changes height.
 * SetTargetAngle arms wheelUpdate to step m_autoAngle toward a target.
 */
using UnityEngine;

/// <summary>
/// Same orbit as ViewLogic but with an unclamped angle and no reaction when no LobbyManager is
/// assigned.
/// </summary>
public class ViewManager : MonoBehaviour {
	public Vector3 center;
	public Transform centerTransform;
	public LobbyManager m_LobbyManager;

	public float radius = 3.0f;

	/// <summary>
	/// Degrees, never wrapped; cos and sin accept any value.
	/// </summary>
	private float m_autoAngle = 60;
	
	private float m_fAlphaSpeed;

	public float maxHeight = 3.0f;
	public float minHeight = 0.5f;

	private Vector3 moveVector;

	private float middleHeight = 0;

	AnimationCurve up;
	AnimationCurve down;

	bool enableMove = false;

	float targetAngle = 60.0f;

	/// <summary>
	/// Set while the left button is held on desktop and cleared on release; touch input never sets
	/// it. Mouse_Up reports its inverse.
	/// </summary>
	bool m_bMouseHold = false;
	
	// Use this for initialization
	void Start () {
		middleHeight = (maxHeight + minHeight) * 0.5f;
		
		// Same curves as ViewLogic, but here only up is read, for the radius.
		up = new AnimationCurve (new Keyframe(minHeight, 1f), new Keyframe(maxHeight - middleHeight, 1.0f), new Keyframe(maxHeight, 0f));
		down = new AnimationCurve (new Keyframe(minHeight, 0f), new Keyframe(minHeight + middleHeight, 1.0f), new Keyframe(maxHeight, 1f));
	}

	void Inputs()
	{
		if (m_LobbyManager == null)
			return;

		// Now, all both mobile and desktop build
		float fValueUp = up.Evaluate (transform.position.y);
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			foreach (Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Moved){
					// Spin follows the signed square of the drag. A touch delta of 3 over 0.016 s
					// subtracts 9·20·0.016 = 2.88.
					m_fAlphaSpeed -= Mathf.Abs(Mathf.Pow(touch.deltaPosition.x, 2f)) * Mathf.Sign(touch.deltaPosition.x) * 20f  * Time.deltaTime ;
				}
			}
		} else { // WINDOWS, UNITY_EDITOR, MACOSX
			if (Input.GetMouseButton(0))
			{
				m_bMouseHold = true;
					
				// A Mouse X of 0.1 over 0.016 s subtracts 0.01·2000·0.016 = 0.32.
				m_fAlphaSpeed -= Mathf.Abs(Mathf.Pow(Input.GetAxis("Mouse X"), 2f)) * Mathf.Sign(Input.GetAxis("Mouse X")) * 2000f * Time.deltaTime ;

			}
			if( Input.GetMouseButtonUp(0) ){ m_bMouseHold = false;	}
		}
	}
	
	public void SetTargetAngle( float _targetAngle )
	{
		enableMove = true;
		targetAngle = _targetAngle;
	}

	void FixedUpdate () {
	}
	
	/// <summary>
	/// From 60 toward 55, the steps are 58.5, 57, 55.5, then a snap to 55.
	/// </summary>
	void wheelUpdate()
	{
		if (enableMove == false)
			return;
		
		if (targetAngle > m_autoAngle) {
			m_autoAngle += 1.5f;
			if (m_autoAngle >= targetAngle) {
				m_autoAngle = targetAngle;
				enableMove = false;
			}
		}
		
		if (targetAngle < m_autoAngle) {
			m_autoAngle -= 1.5f;
			if (m_autoAngle <= targetAngle) {
				m_autoAngle = targetAngle;
				enableMove = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(centerTransform != null){
			center = Vector3.Lerp(center, centerTransform.position,Time.deltaTime * Vector3.Distance(center, centerTransform.position) * 0.1f);
		}
		
		Inputs ();
		
		float upAnim = up.Evaluate (transform.position.y);
		
		// The decay lets the spin coast to a stop after release.
		m_fAlphaSpeed = Mathf.Lerp (m_fAlphaSpeed, 0, Time.deltaTime * 5f);
		
		m_autoAngle += m_fAlphaSpeed * Time.deltaTime;
		
		float distanceXZ = Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (center.x, center.z));
		// With radius 3, r runs from 3 at low heights down to 0.6 at maxHeight.
		float r = Mathf.Lerp (radius * 0.2f, radius, upAnim);	// 화면 상단, 화면 하단에서의 반지름 거리 값
		
		Vector2 position;
		position.x = Mathf.Cos (m_autoAngle * Mathf.Deg2Rad) * r;
		position.y = Mathf.Sin (m_autoAngle * Mathf.Deg2Rad) * r;
		
		moveVector = Vector3.Lerp (moveVector, Vector3.zero, Time.deltaTime * 5f);
		
		// moveVector starts at zero and is only ever blended toward zero, so this branch and the
		// Translate below leave the position unchanged.
		if (moveVector.y > 0) {
			if (transform.position.y > maxHeight - middleHeight) {
				moveVector.y = Mathf.Lerp (moveVector.y, 0, 1f - upAnim);
			}
		}
		
		transform.Translate (moveVector * Time.deltaTime);
		// Position is rebuilt around center each frame; only the height survives the translation.
		transform.position = new Vector3 (center.x + position.x, Mathf.Clamp (transform.position.y, minHeight, maxHeight), center.z + position.y);
		
		// Keeps the object aimed at the centre after it moves.
		transform.LookAt (center);

	}

	bool Mouse_Up()
	{
		return !m_bMouseHold;
	}

}
