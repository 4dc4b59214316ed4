/*
 * Orbits this transform around a centre point, steered by drags. Horizontal drags spin the orbit
 * angle, and vertical drags change height. Each Update eases the centre toward centerTransform,
 * reads input into alphaSpeed and moveVector, then damps both. It clamps the angle to 50–90
 * degrees and rebuilds the position on a circle whose radius shrinks as the object rises, then
 * looks at the centre. Two curves built in Start from the height limits scale the vertical input
 * and the radius by the current height.
 */
using UnityEngine;

public class ViewLogic : MonoBehaviour {
	public Vector3 center;
	public Transform centerTransform;

	public float radius = 3.0f;
	public float angle = 60;

	private float alphaSpeed;

	public float maxHeight = 3.0f;
	public float minHeight = 0.5f;

	/// <summary>
	/// Inputs writes only y; Update damps it and translates by it.
	/// </summary>
	public Vector3 moveVector;

	private float middleHeight = 0;

	AnimationCurve up;
	AnimationCurve down;

	bool enableMove = false;

	float targetAngle = 60.0f;

	bool mouseDown = false;

	// Use this for initialization
	void Start () {
		middleHeight = (maxHeight + minHeight) * 0.5f;

		// With the default heights 0.5 and 3, middleHeight is 1.75. up passes through (0.5,1),
		// (1.25,1), (3,0); down passes through (0.5,0), (2.25,1), (3,1).
		up = new AnimationCurve (new Keyframe(minHeight, 1f), new Keyframe(maxHeight - middleHeight, 1.0f), new Keyframe(maxHeight, 0f));
		down = new AnimationCurve (new Keyframe(minHeight, 0f), new Keyframe(minHeight + middleHeight, 1.0f), new Keyframe(maxHeight, 1f));

		// Overrides the inspector values of radius and angle on every start.
		radius = 15.0f;
		angle = 50.0f;
	}

	void Inputs()
	{
		// Now, all both mobile and desktop build
		float fValueUp = up.Evaluate (transform.position.y);

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			foreach (Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Moved){
					// A downward drag raises the object, scaled by up so the push fades toward
					// maxHeight. An upward drag lowers it, scaled by down so the push fades toward
					// minHeight.
					if (touch.deltaPosition.y < 0) {
						moveVector.y -= touch.deltaPosition.y * fValueUp * Time.deltaTime * 1f;
					}
					else {
						moveVector.y -= touch.deltaPosition.y * down.Evaluate (transform.position.y) * Time.deltaTime * 1f;
					}
					// The squared delta keeps its sign, so spin grows with the square of the drag:
					// a delta of 2 adds 4·dt, and a delta of 4 adds 16·dt.
					alphaSpeed -= Mathf.Abs(Mathf.Pow(touch.deltaPosition.x, 2f)) * Mathf.Sign(touch.deltaPosition.x) * 1f  * Time.deltaTime ;
				}
			}
		} else { // WINDOWS, UNITY_EDITOR, MACOSX
			if (Input.GetMouseButton(0))
			{
				mouseDown = true;
				if (Input.GetAxis("Mouse Y") < 0) {
					moveVector.y -= Input.GetAxis("Mouse Y") * fValueUp  * Time.deltaTime;
				}
				else {
					moveVector.y -= Input.GetAxis("Mouse Y") * down.Evaluate (transform.position.y) * Time.deltaTime ;
				}
				alphaSpeed -= Mathf.Abs(Mathf.Pow(Input.GetAxis("Mouse X"), 2f)) * Mathf.Sign(Input.GetAxis("Mouse X")) * 20.0f * Time.deltaTime ;
			}
			if( Input.GetMouseButtonUp(0) ){ mouseDown = false;	}
		}
	}

	public void SetTargetAngle( float _targetAngle )
	{
		enableMove = true;
		targetAngle = _targetAngle;
	}

	void FixedUpdate () {
	}

	void wheelUpdate()
	{
		if (enableMove == false)
			return;
		
		// Steps 1.5 degrees per call and snaps on arrival. From 50 toward 53 it goes 51.5, then
		// 53, and stops.
		if (targetAngle > angle) {
			angle += 1.5f;
			if (angle >= targetAngle) {
				angle = targetAngle;
				enableMove = false;
			}
		}
		
		if (targetAngle < angle) {
			angle -= 1.5f;
			if (angle <= targetAngle) {
				angle = targetAngle;
				enableMove = false;
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(centerTransform != null){
			// The blend factor grows with distance, so a far centre catches up faster. At 10 units
			// and 60 fps, t is about 0.017.
			center = Vector3.Lerp(center, centerTransform.position,Time.deltaTime * Vector3.Distance(center, centerTransform.position) * 0.1f);
		}

		// all input ----------------------------------------------------------------
		Inputs ();
		float upAnim = up.Evaluate (transform.position.y);

		// The decay lets the spin coast to a stop after the drag ends.
		alphaSpeed = Mathf.Lerp (alphaSpeed, 0, Time.deltaTime * 5f);

		angle += alphaSpeed * Time.deltaTime;
		angle = angle % 360f;

		// The clamp stops the orbit at 50 and 90 degrees, and also pulls back any SetTargetAngle
		// result outside that range.
		if (angle <= 50)
			angle = 50;

		if (angle >= 90)
			angle = 90;

		float distanceXZ = Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (center.x, center.z));
		// With radius 15, r runs from 15 at low heights down to 3 at maxHeight.
		float r = Mathf.Lerp (radius * 0.2f, radius, upAnim);	// 화면 상단, 화면 하단에서의 반지름 거리 값

		Vector2 position;
		position.x = Mathf.Cos (angle * Mathf.Deg2Rad) * r;
		position.y = Mathf.Sin (angle * Mathf.Deg2Rad) * r;

		moveVector = Vector3.Lerp (moveVector, Vector3.zero, Time.deltaTime * 5f);

		if (moveVector.y > 0) {
			if (transform.position.y > maxHeight - middleHeight) {
				// Above maxHeight - middleHeight (1.25 by default), rising motion is damped harder
				// as upAnim falls toward the top.
				moveVector.y = Mathf.Lerp (moveVector.y, 0, 1f - upAnim);
			}
		}

		transform.Translate (moveVector * Time.deltaTime);
		// Any horizontal movement from Translate is replaced; only the height survives, clamped to
		// the limits.
		transform.position = new Vector3 (center.x + position.x, Mathf.Clamp (transform.position.y, minHeight, maxHeight), center.z + position.y);

		transform.LookAt (center);
	}

	bool Mouse_Up()
	{
		return !mouseDown;
	}

}
