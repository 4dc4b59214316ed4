/*
 * Eases a transform's local yaw toward a settable target angle each frame, leaving pitch and roll
 * as they are.
 */
using UnityEngine;

public class RotationNode : MonoBehaviour {

	public Transform m_Trans;

	public float m_fTurretAngle = 45.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	public void SetTurretAngle(float aAngle)
	{
		m_fTurretAngle = aAngle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_Trans == null) return;
		
		// Using deltaTime as the blend factor covers that fraction of the remaining gap each
		// frame, about 0.02 at 50 fps.
		float _lerpFactor = (Time.deltaTime * 1.0f);
				
		Vector3 _rot = new Vector3(m_Trans.localEulerAngles.x, Mathf.LerpAngle(m_Trans.localEulerAngles.y, m_fTurretAngle, _lerpFactor), m_Trans.localEulerAngles.z);
		
		m_Trans.localEulerAngles = _rot;
	}
}
