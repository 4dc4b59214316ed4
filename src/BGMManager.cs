using UnityEngine;

public class BGMManager : MonoBehaviour {
	public GameObject mAudioSrc;

	// Use this for initialization
	void Start () {
		if(mAudioSrc != null)
		{
			// The copy spawns at the world origin and is parented here, so it is destroyed with
			// this object; it takes the prefab's place, so PlaySound plays the copy in the scene.
			GameObject AudioSrc = (GameObject)Instantiate (mAudioSrc, Vector3.zero, Quaternion.identity);
			AudioSrc.transform.parent = transform;
			mAudioSrc = AudioSrc;
		}
		PlaySound();
	}

	public void PlaySound()
	{
		if (mAudioSrc == null)
			return;
		Debug.Log ("PlaySound = " + mAudioSrc);
		if (mAudioSrc.GetComponent<AudioSource> () != null) 
		{
			Debug.Log("PlayOneShot = " + mAudioSrc.GetComponent<AudioSource>().clip);
			mAudioSrc.GetComponent<AudioSource>().PlayOneShot(mAudioSrc.GetComponent<AudioSource>().clip);
		}
	}
}
