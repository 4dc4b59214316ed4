/*
 * Flies a bullet in a straight line from source to destination as progress runs from 0 to 1, then
 * plays an impact effect at the destination and destroys itself.
 */
using UnityEngine;

public class BulletNode : MonoBehaviour {
	private Vector3 mSrcPos = Vector3.zero;
	private Vector3 mDstPos = Vector3.zero;
	private float mMoveTime = 0;
	private float mShotTime = 3;
	// Use this for initialization
	void Start () {
		mSrcPos = transform.position;
	}

	public void SetSpeed(float ShotTime)
	{
		mShotTime = ShotTime;
	}

	public void SetPath(Vector3 SrcPos, Vector3 DstPos)
	{
		mSrcPos = SrcPos;
		mDstPos = DstPos;
		//半径

		float tRadius = (mDstPos - mSrcPos).magnitude;
		// Paths of length 30 or less get a rate of 70/length; for example, a length of 10 gives 7,
		// so the bullet arrives in about 1/7 second.
		if (tRadius <= 30)
			mShotTime = 70 / tRadius;
	}
	// Update is called once per frame
	void Update () {
		mMoveTime = mMoveTime + Time.deltaTime * mShotTime;
		if(mMoveTime >= 1)
		{
			FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BIMPACT_01, mDstPos, null, 0, 0, 0);
			Destroy(gameObject);
		}
		else											
			transform.position = Vector3.Lerp(mSrcPos, mDstPos, mMoveTime);
	}
}
