/*
 * Makes a child object, such as a camera, bob and tilt relative to its parent each physics step.
 * It offsets the local position and rotation captured in Awake by how far the parent moved and
 * turned since the previous step. It sways faster as the parent's Rigidbody moves faster.
 */
using UnityEngine;

public class CameraSway : MonoBehaviour {

	private float swaySpeed;
	private Vector3 startPosition;
	private Quaternion startRotation;
	public float SwaySensitivity = 10;
	Vector3 positionDelta;
	private Vector3 lastParentPosition;
	private Vector3 rotationDelta;
	private Quaternion lastParentRotation;
	// Use this for initialization
	private void Awake()
	{
		startPosition = transform.localPosition;
		startRotation = transform.localRotation;
	}
	void FixedUpdate () 
	{
		float swayX = Mathf.Cos(Time.time * swaySpeed) * Time.fixedDeltaTime;
		float swayZ = Mathf.Sin(Time.time * swaySpeed) * Time.fixedDeltaTime;
		
		if (transform.parent) {
			
			positionDelta = Vector3.ClampMagnitude (transform.parent.position - lastParentPosition,1);
			rotationDelta = transform.parent.localRotation.eulerAngles - lastParentRotation.eulerAngles;
			
			
			if (transform.parent.GetComponent<Rigidbody> ()) {
				// For example, a parent moving at 20 units per second gives swaySpeed 1. Without a
				// Rigidbody, swaySpeed stays 0, so swayX equals fixedDeltaTime and swayZ is 0.
				swaySpeed = transform.parent.GetComponent<Rigidbody> ().velocity.magnitude * 0.05f;
			}
			
			transform.localPosition = startPosition + SwaySensitivity * new Vector3 (swayX, positionDelta.y, swayZ) * Time.fixedDeltaTime;
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (startRotation.eulerAngles.x + rotationDelta.x + swayX, startRotation.eulerAngles.y + rotationDelta.y, startRotation.eulerAngles.z + rotationDelta.z + swayZ), Time.fixedDeltaTime * SwaySensitivity);
			
			// These are stored after use so that the next step's deltas compare against this step.
			lastParentPosition = transform.parent.position;
			lastParentRotation = transform.parent.localRotation;
		}
	}
}
