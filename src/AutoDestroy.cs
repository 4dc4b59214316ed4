using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	public float m_LiveTime;
	private float mCurrTick;

	// Use this for initialization
	void Start () {
		mCurrTick = 0;
	}
	
	// Update is called once per frame
	void Update () {
		mCurrTick += Time.deltaTime;
		// A zero or negative m_LiveTime destroys the object on its first Update.
		if(mCurrTick >= m_LiveTime)
		{
			Destroy(gameObject);
		}
	}
}
