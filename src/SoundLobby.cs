/*
 * Runs the lobby audio through a static instance that is looked up lazily. Awake loads the
 * background-music prefab into the IDLE slot, spawns it as a child and starts it. An upward swipe
 * plays START and raises the background volume to 0.6. It also arms a one-second timer that Update
 * counts down before dropping the volume to 0.3 and playing STOP. bSOUND_ACTIVE gates playing,
 * pausing and per-slot volume, and SetEnabled flips it, either pausing everything or restarting
 * the background.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundLobby : MonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	// singleton field, property 
    private static SoundLobby _inst = null;
    /// <summary>
    /// The first access searches the scene and caches the result. If none is found it logs and
    /// returns null, and the search is repeated on the next access.
    /// </summary>
    public static SoundLobby inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(SoundLobby)) as SoundLobby;
                if (_inst == null)
                {
                    Debug.Log("Could not locate a SoundLobby object. You have to have exactly one SoundLobby in the scene.");
                }
            }

            return _inst;
        }
    }

    public enum SOUNDFX
    {
        IDLE = 0,
        START,
        STOP,
        MAX,
    };

    public GameObject[] mAudioSrc;   // SFX prefab

    int SPAWNED_AUDIOSRC_NUM = 0;
    SOUNDFX m_eSoundFx;
    bool m_bStart;
    float m_fStart;
    bool m_bFlying;
    float m_fFlying;
    List<GameObject> mListSpawnedAudioSrc = new List<GameObject>();  

	bool bSOUND_ACTIVE = true;


	//---------------------------------------------------------------------------------------------
	void Awake()
	{
		// SoundLobby Audiosrc data load
		mAudioSrc = new GameObject[1];
        mAudioSrc[(int)SOUNDFX.IDLE] = Resources.Load("Sound/prefSoundBGMLobby") as GameObject;
		
		//---
		mListSpawnedAudioSrc.Clear();
		for (int i = 0; i < mAudioSrc.Length; i++)
		{
		    if (mAudioSrc[i] != null)
		    {
		        // Each spawned source is placed 2 units further along x per slot index and
		        // parented under this object.
		        mListSpawnedAudioSrc.Add(Instantiate(mAudioSrc[i], new Vector3(i * 2, 0.0f, 0.0f), Quaternion.identity));
				mListSpawnedAudioSrc[i].transform.parent = transform;
		    }
		}

		bSOUND_ACTIVE = true;
        // IDLE goes through Play, so the background starts as soon as the object awakes.
        PlaySound((int)SOUNDFX.IDLE);
	}

    public void SetMuted(bool bIsFlying)
    {
        if (m_bFlying == bIsFlying)
            return;

        m_bFlying = bIsFlying;
    }

    /// <summary>
    /// A vertical component of 0.4 or more counts as a swipe. Every such swipe resets the timer to
    /// 1 s, but START plays and the volume changes only on the first swipe of a run.
    /// </summary>
    public void HandleSwipe(Vector2 vInput)
    {
        if (vInput.y >= 0.4f)
        {
            if (!m_bStart)
            {
                PlaySound((int)SOUNDFX.START);
                SetVolume((int)SOUNDFX.IDLE, 0.6f);
            }
            m_fStart = 1.0f;
            m_bStart = true;
        }
    }

    void Update()
    {
        if(m_bStart)
        {
            // For example, one swipe followed by 60 frames of 1/60 s: the timer reaches 0 after
            // one second, IDLE returns to 0.3, STOP plays, and the next swipe starts a new run.
            m_fStart -= Time.deltaTime;

            if (m_fStart <= 0.0f)
            {
                SetVolume((int)SOUNDFX.IDLE, 0.3f);
                PlaySound((int)SOUNDFX.STOP);

                m_fStart = 0.0f;
                m_bStart = false;
            }
        }
    }


    //---------------------------------------------------------------------------------------------
    public void SetVolume(int sndIdx, float volume)
    {
		if(bSOUND_ACTIVE == false)
		return;
		
        // Any index at or past the number of spawned sources is ignored.
        if (sndIdx >= mListSpawnedAudioSrc.Count)
        {
            return;
        }

        if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>() != null)
        {
            mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().volume = volume;
        }
    }

    //---------------------------------------------------------------------------------------------
	public void PlaySound(int sndIdx)
	{
		if(bSOUND_ACTIVE == false)
			return;
		
		if( sndIdx >= mListSpawnedAudioSrc.Count )
		{
			return;
		}

        if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>() != null)
        {
            // IDLE uses Play and skips the call if it is already playing, so repeated calls do not
            // restart it. Other slots use PlayOneShot with their own clip, so calls that overlap
            // layer on top of each other.
            if (sndIdx == (int)SOUNDFX.IDLE)
            {
                if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().isPlaying == true)
                    return;

                mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().Play();
            }
            else
            {
                mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().PlayOneShot(mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().clip);
            }
        }
    }

    //---------------------------------------------------------------------------------------------
	public void SetEnabled(bool bIsActive)
	{
		// The flag is set before acting, so an enable call passes PlaySound's gate. The pause path
		// does not depend on the flag, because PauseAll does not check it.
		bSOUND_ACTIVE = bIsActive;
		if(!bSOUND_ACTIVE)
		{
			PauseAll();
		}
		else
		{
			PlaySound((int)SOUNDFX.IDLE);
		}
	}
	
	//---------------------------------------------------------------------------------------------
	public void PauseSound(int sndIdx)
	{
		// While sound is disabled this does nothing, even for a source that is still playing.
		if(bSOUND_ACTIVE == false)
			return;
		
		if( sndIdx >= mListSpawnedAudioSrc.Count )
		{
			return;
		}
		
		if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>() != null)
		{
			if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().isPlaying == true)
			{
				mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().Pause();
			}
		}
	}
	
	//---------------------------------------------------------------------------------------------
	// stop all sound not only one
	public void PauseAll()
	{
		foreach(GameObject pSnd in mListSpawnedAudioSrc)
		{
			if(pSnd == null)
			continue;
			
			if (pSnd.GetComponent<AudioSource>() != null)
			{
						pSnd.GetComponent<AudioSource>().Pause();
			}
		}
	}

    //---------------------------------------------------------------------------------------------
    
    // set whole volume of sound
    public void SetAllVolume(float volume)
    {
        // Unlike SetVolume, this does not check bSOUND_ACTIVE, so it also changes volume while
        // sound is disabled.
        foreach (GameObject pSnd in mListSpawnedAudioSrc)
        {
            if (pSnd == null)
                continue;

            if (pSnd.GetComponent<AudioSource>() != null)
            {
                pSnd.GetComponent<AudioSource>().volume = volume;
            }
        }
    }
}
