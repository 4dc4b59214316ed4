using UnityEngine;

public class BillboardNode : MonoBehaviour {
	private Transform mCameraTF;
	// Use this for initialization
	void Start () {
		// The camera is read once at Start, so a later main camera is not followed.
		mCameraTF = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (mCameraTF == null)
			return;

		transform.LookAt (mCameraTF);
	}
}
