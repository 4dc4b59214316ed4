/*
 * Grows a blood splat's scale each frame while fading its red tint by remaining lifetime, then
 * destroys the object once that lifetime is used up.
 */
using System;
using UnityEngine;

public class BloodNode : MonoBehaviour
{
	public float mLiveTime = 5f;

	private float mScaleFactor = 1f;

	private Vector3 mBaseScale = Vector3.one;

	private void Start()
	{
		this.mBaseScale = base.transform.localScale;
	}

	private void Update()
	{
		this.mScaleFactor += Time.deltaTime * 0.15f;
		base.transform.localScale = this.mBaseScale * this.mScaleFactor;
		this.mLiveTime -= Time.deltaTime;
		// Dividing by 8 means the default 5-second life starts at alpha 0.625, so the splat is
		// never fully opaque unless mLiveTime is set to at least 8.
		float alpha = this.mLiveTime / 8f;
		if (alpha <= 0f)
		{
			alpha = 0f;
			UnityEngine.Object.Destroy(base.gameObject);
		}
		base.GetComponent<Renderer>().material.SetVector("_Color", new Vector4(0.7f, 0f, 0f, alpha));
	}
}
