/*
 * Plays gameplay sound effects through a static instance that is looked up lazily. Awake loads 25
 * effect prefabs into fixed slots and spawns each one that loaded as a child. It keeps a list
 * whose index equals the slot number, with null where a load failed. Callers pass slot numbers
 * directly: slot 0 is ambience started with Play, and the other slots fire with PlayOneShot at a
 * given volume. The PlayRandom helpers choose among fixed groups of slots. bSOUND_ACTIVE gates
 * playing, pausing and per-slot volume, and SetEnabled flips it, pausing all sources or restarting
 * slot 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundLogic : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------
    // singleton field, property 
    private static SoundLogic _inst = null;
    /// <summary>
    /// The first access searches the scene and caches the result. If nothing is found it logs and
    /// returns null, and the search is repeated on the next access.
    /// </summary>
    public static SoundLogic inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(SoundLogic)) as SoundLogic;
                if (_inst == null)
                {
                    Debug.Log("Could not locate a SoundLogic object. You have to have exactly one SoundLogic in the scene.");
                }
            }

            return _inst;
        }
    }

    public GameObject[] mAudioSrc;   // SFX prefab

    int SPAWNED_AUDIOSRC_NUM = 0;
    List<GameObject> mListSpawnedAudioSrc = new List<GameObject>();

    bool bSOUND_ACTIVE = true;


	//---------------------------------------------------------------------------------------------
	void Awake()
	{
        // These array positions are the slot numbers that PlaySound callers and the random helpers
        // below hard-code, so moving an entry changes which sound those calls produce.
        mAudioSrc = new GameObject[25];
        mAudioSrc[0] = Resources.Load("Sound/prefSoundAmbience01") as GameObject;
        mAudioSrc[1] = Resources.Load("Sound/prefSoundCannon") as GameObject;
        mAudioSrc[2] = Resources.Load("Sound/prefSoundExplosion") as GameObject;
        mAudioSrc[3] = Resources.Load("Sound/prefSoundHit") as GameObject;

        mAudioSrc[4] = Resources.Load("Sound/prefSoundAutoLader") as GameObject;
        mAudioSrc[5] = Resources.Load("Sound/prefSoundTankSignal") as GameObject;

        mAudioSrc[6] = Resources.Load("Sound/prefSoundVoiceGrenadeOut") as GameObject;
        mAudioSrc[7] = Resources.Load("Sound/prefSoundVoiceGo") as GameObject;
        mAudioSrc[8] = Resources.Load("Sound/prefSoundVoiceGrenadeIn") as GameObject;
        mAudioSrc[9] = Resources.Load("Sound/prefSoundVoiceTakeCover") as GameObject;
        mAudioSrc[10] = Resources.Load("Sound/prefSoundVoiceWeGo") as GameObject;
        mAudioSrc[11] = Resources.Load("Sound/prefSoundVoiceDisplace") as GameObject;

        mAudioSrc[12] = Resources.Load("Sound/prefSoundSniper") as GameObject;
        mAudioSrc[13] = Resources.Load("Sound/prefSoundShotgun") as GameObject;
        mAudioSrc[14] = Resources.Load("Sound/prefSoundWhips") as GameObject;

        mAudioSrc[15] = Resources.Load("Sound/prefSoundFootStep") as GameObject;
        mAudioSrc[16] = Resources.Load("Sound/prefSoundCovering") as GameObject;
        mAudioSrc[17] = Resources.Load("Sound/prefSoundRolling") as GameObject;
        mAudioSrc[18] = Resources.Load("Sound/prefSoundFootRun") as GameObject;
        mAudioSrc[19] = Resources.Load("Sound/prefSoundWoo") as GameObject;
        mAudioSrc[20] = Resources.Load("Sound/prefSoundWoo02") as GameObject;
        mAudioSrc[21] = Resources.Load("Sound/prefSoundFootRunChain") as GameObject;

        mAudioSrc[22] = Resources.Load("Sound/prefSoundWaterImpact") as GameObject;
        mAudioSrc[23] = Resources.Load("Sound/prefSoundWaterSwim") as GameObject;

        mAudioSrc[24] = Resources.Load("Sound/prefSoundSMG") as GameObject;

        mListSpawnedAudioSrc.Clear();
		for (int i = 0; i < mAudioSrc.Length; i++)
		{
		    // A slot whose prefab failed to load stays empty, so the list index stays the slot number.
		    mListSpawnedAudioSrc.Add(null);
		    // Only slots whose prefab loaded get a spawned source; each is offset 2 units per slot
		    // along x and parented here.
		    if (mAudioSrc[i] != null)
		    {
		        mListSpawnedAudioSrc[i] = Instantiate(mAudioSrc[i], new Vector3(i * 2, 0.0f, 0.0f), Quaternion.identity) as GameObject;
				mListSpawnedAudioSrc[i].transform.parent = transform;
		    }
		}
		bSOUND_ACTIVE = true;
	}
	
	//---------------------------------------------------------------------------------------------
	void Update()
    {
       
    }

    //---------------------------------------------------------------------------------------------
    public void SetVolume(int sndIdx, float volume)
    {
		if(bSOUND_ACTIVE == false)
		return;
		
        // Rejects slot numbers of 25 or more and slots whose prefab failed to load, so callers may
        // pass any of the fixed numbers safely within that range.
        if (sndIdx >= mListSpawnedAudioSrc.Count || mListSpawnedAudioSrc[sndIdx] == null)
        {
            return;
        }

        if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>() != null)
        {
            mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().volume = volume;
        }
    }

    //---------------------------------------------------------------------------------------------
	public void PlaySound(int sndIdx, float volume = 1.0f)
	{
		if(bSOUND_ACTIVE == false)
			return;
		
		if( sndIdx >= mListSpawnedAudioSrc.Count || mListSpawnedAudioSrc[sndIdx] == null )
		{
			return;
		}

        if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>() != null)
        {
            // Slot 0 ignores the volume argument and is left alone while playing, so repeated
            // calls do not restart the ambience.
            if (sndIdx == 0)
            {
                if (mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().isPlaying == true)
                    return;

                mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().Play();
            }
            else
            {
                // The volume is written to the source itself before the one-shot, so it remains
                // for later plays. Any earlier SetVolume on this slot is replaced, even by the
                // default 1.0.
                mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().volume = volume;
                mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().PlayOneShot(mListSpawnedAudioSrc[sndIdx].GetComponent<AudioSource>().clip);
            }
        }
    }

    //---------------------------------------------------------------------------------------------
	public void SetEnabled(bool bIsActive)
	{
		// The flag is set first so that enabling passes PlaySound's gate and starts slot 0.
		// Disabling pauses through PauseAll, which does not check the flag.
		bSOUND_ACTIVE = bIsActive;
		if(!bSOUND_ACTIVE)
		{
			PauseAll();
		}
		else
		{
			PlaySound(0);
		}
	}
	
	//---------------------------------------------------------------------------------------------
	public void PauseSound(int sndIdx)
	{
		if(bSOUND_ACTIVE == false)
			return;
		
		if( sndIdx >= mListSpawnedAudioSrc.Count || mListSpawnedAudioSrc[sndIdx] == null )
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
		// Slots that failed to load are skipped, and every spawned source is paused whether or not
		// it is playing.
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
    public void SetAllVolume(float volume)
    {
        // This does not check bSOUND_ACTIVE. Any later PlaySound on a non-zero slot overwrites its
        // volume again with the value passed in.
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

    public void PlayRandomVoice()
    {
        // The integer form of Random.Range excludes its upper bound, so this picks slots 7 through
        // 11 with equal chance; slot 6 is never chosen here.
        int nRand = Random.Range(7, 12);

        PlaySound(nRand, 1.0f);
    }

    public void PlayRandomCombat()
    {
        // Values 0 to 3 map to slots 15, 16, 1 and 14, each with a one-in-four chance.
        int nRand = Random.Range(0, 4);
        switch (nRand)
        {
            case 0: PlaySound(15, 1.0f); break;
            case 1: PlaySound(16, 1.0f); break;
            case 2: PlaySound(1, 1.0f); break;
            case 3: PlaySound(14, 1.0f); break;
            default:
                break;
        }
    }

    public void PlayRandomMovement()
    {
        // Picks 0 or 1 and plays slot 18 or 17. The call goes through the static instance, which
        // is the cached SoundLogic found in the scene, rather than through this component
        // directly.
        int nRand = Random.Range(0, 2);
        switch (nRand)
        {
            case 0:
                inst.PlaySound(18, 1.0f);
                break;
            case 1:
                inst.PlaySound(17, 1.0f);
                break;
            default:
                break;
        }
    }
}
