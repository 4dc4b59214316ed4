using UnityEngine;

public class SmoothFollow : MonoBehaviour 
{

	public Transform target;
	
	public float m_fModifyHeight;
	
	public float distance = 15.0f;
	public float height = 1.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	public float m_fModifyAngle = 180.0f;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(!target)
			return;
		
		// Yaw snaps straight to target yaw plus the offset; 180 puts the camera in front of the
		// target facing it, whereas 0 would trail behind.
		float wantedRotationAngle = target.eulerAngles.y+m_fModifyAngle;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		currentRotationAngle = wantedRotationAngle;

		// Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Moves distance units opposite the chosen yaw's forward on the x-z plane; pitch is zero,
		// so no vertical change here.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		
		// Always look at the target
		Vector3 vTargetPostion = target.transform.position + new Vector3(0, m_fModifyHeight,0);
		// Aim point is raised by m_fModifyHeight so the view centres above the target's pivot.
		transform.LookAt (vTargetPostion);
	}
}
