/*
 * Turns a character's motion-state changes into sound effects. HandleEvent receives the motion
 * value each time and, only when it differs from the stored one, either plays a sound at once or
 * adds a delayed entry to mCmdStack. Update first waits out a one-second delay. After that it
 * counts pending entries down, fires them, and repeats step or swim sounds while the stored motion
 * stays in a looping state. Sounds go through SoundLogic.inst, scaled by distance to the local
 * player unless SetAudible(true) marked this node as local. SetAudible(true) also instantiates the
 * child AudioSource objects that the Set/Play/Pause/Stop source methods act on.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundNode : MonoBehaviour
{
    public enum SOUNDFX { IDLE, START, STOP, MAX };

    public GameObject[] mAudioSrc;

    private static SoundNode instance = null;

    /// <summary>
    /// Finds the scene instance on first access and caches it. If none exists it logs and returns
    /// null, and the search runs again on the next access because instance is still null.
    /// </summary>
    public static SoundNode Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SoundNode)) as SoundNode;
                if (instance == null)
                {
                    Debug.Log("Could not locate a SoundNode object. You have to have exactly one SoundNode in the scene.");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Instantiated children of this node, built by SetupWaterStreamSound; the index-based source
    /// methods return early when this is empty.
    /// </summary>
    private List<GameObject> mObjSrc = new List<GameObject>();
    /// <summary>
    /// Gates SetSourceVolume, PauseSource and StopSource; only SetCanPlay changes it after Start.
    /// </summary>
    private bool mIsEnabled = true;
    /// <summary>
    /// While true, Update does nothing but count toward one second; it is cleared once that second
    /// has passed.
    /// </summary>
    private bool mIsWaterResetted = true;
    /// <summary>
    /// The last motion value given to HandleEvent, used both to detect changes and to pick Update's
    /// looping sound.
    /// </summary>
    private int mSoundTag;
    private SOUNDFX mWatserFx;
    /// <summary>
    /// Phase of the run or sprint loop, zeroed on every motion change so the first loop sound comes
    /// a full period after entering the state.
    /// </summary>
    private float mWaterSoundCounter;
    private float mResetCounter;
    private float mIdleSoundCounter;
    private float mIdleSoundCounter2;
    private bool mIsLocalUser;

    /// <summary>
    /// Pending delayed sounds; entries fire by their own timers, so list order carries no meaning.
    /// </summary>
    private List<PendingEvent> mCmdStack = new List<PendingEvent>();

    void Start()
    {
        // Entries queued before Start runs are discarded here.
        ClearCmdStack();
        mIsEnabled = true;
    }

    void ClearCmdStack()
    {
        mCmdStack.Clear();
    }

    public void SetAudible(bool _val)
    {
        mIsLocalUser = _val;
        if (mIsLocalUser)
        {
            //Load Assets
            SetupWaterStreamSound();
        }
    }

    /// <summary>
    /// Replaces mAudioSrc with a single prefab loaded from Resources. If the load fails, mObjSrc
    /// stays empty. Each copy is placed at x = i * 2 in world space before being parented.
    /// </summary>
    void SetupWaterStreamSound()
    {
        mAudioSrc = new GameObject[1];
        mAudioSrc[0] = Resources.Load("Sound/prefSoundWaterUnder") as GameObject;
        
        mObjSrc.Clear();
        for (int i = 0; i < mAudioSrc.Length; i++)
        {
            if (mAudioSrc[i] != null)
            {
                mObjSrc.Add(Instantiate(mAudioSrc[i], new Vector3(i * 2.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject);
                mObjSrc[i].transform.parent = this.transform;
            }
        }
    }

    /// <summary>
    /// _startTime is a delay in seconds counted down by Update, and _func_idx is passed unchanged
    /// to PlaySound as an untriggered index. For example, QueueEvent(1, 0.1f) reaches SoundLogic as
    /// index 16 about 0.1 s later.
    /// </summary>
    public void QueueEvent(int _func_idx, float _startTime, float _volume = 1.0f)
    {
        PendingEvent Cmd = new PendingEvent();
        Cmd.EventId = _func_idx;
        Cmd.TimeLeft = _startTime;
        Cmd.Volume = _volume;

        mCmdStack.Add(Cmd);
    }

    /// <summary>
    /// Calls that repeat the stored value only re-store it. The int overload of Random.Range
    /// excludes its maximum and returns 0..9, so "&gt; 6" is a 30% chance and "&gt; 5" is 40%.
    /// </summary>
    public void HandleEvent(int _value)
    {
        if (_value != mSoundTag)
        {
            mWaterSoundCounter = 0.0f;
            switch (_value)
            {
                case (int)PlayerNode.MOTION.CoverLo_Idle2CoverL:
                case (int)PlayerNode.MOTION.CoverLo_Idle2CoverR:
                    QueueEvent(1, 0.1f);
                    if (mIsLocalUser && (Random.Range(0, 10) > 6) )
                    {
                        QueueEvent(4, 0.2f);
                    }
                    break;
                case (int)PlayerNode.MOTION.CoverHi_Idle2CoverL:
                case (int)PlayerNode.MOTION.CoverHi_Idle2CoverR:
                    QueueEvent(1, 0.0f);
                    if (mIsLocalUser && (Random.Range(0, 10) > 6))
                    {
                        QueueEvent(4, 0.1f);
                    }
                    break;
                case (int)PlayerNode.MOTION.Rifle_SprintLoop:
                    mIdleSoundCounter = 0.0f;
                    break;
                case (int)PlayerNode.MOTION.Rolling:
                    PlaySound(2, 1.0f);
                    if (mIsLocalUser && (Random.Range(0, 10) > 5))
                    {
                        PlaySound(5, 1.0f);
                    }
                    break;
                case (int)PlayerNode.MOTION.Rifle_Grenade_Throw_Single3:
                case (int)PlayerNode.MOTION.Rifle_Grenade_Throw_Single:
                case (int)PlayerNode.MOTION.Rifle_Grenade_Throw_Single2:
                    // With _isTriggered set, index 6 goes to SoundLogic unshifted instead of
                    // becoming 21.
                    PlaySound(6, 1.0f, true);
                    break;
                case (int)PlayerNode.MOTION.KB_HighKO_R:
                    PlaySound(5, 1.0f, true);
                    break;
                case (int)PlayerNode.MOTION.Fall_ToWater_InPlace:
                case (int)PlayerNode.MOTION.Underwater_ToWater_Fwd:
                    // Played only for remote characters, so distance attenuation always applies
                    // here.
                    if (!mIsLocalUser)
                    {
                        PlaySound(7, 1.0f, false);
                    }
                    break;
                default:
                    // mSoundTag still holds the previous value here, so this plays only when
                    // leaving the Rifle_SprintLoop state.
                    if (mSoundTag == (int)PlayerNode.MOTION.Rifle_SprintLoop)
                        PlaySound(0);
                    break;
            }
        }
        // Stored after the switch so that the default branch above can still compare against the
        // previous motion.
        mSoundTag = _value;
    }

    /// <summary>
    /// Removes the entry after firing it, so callers must walk the list backwards. Example:
    /// TimeLeft 0.1 with a 0.016 s frame reaches zero on the seventh call.
    /// </summary>
    private void UpdatePendingEvent(int _index)
    {
        mCmdStack[_index].TimeLeft -= Time.deltaTime;
        if (mCmdStack[_index].TimeLeft <= 0.0f)
        {
            mCmdStack[_index].TimeLeft = 0.0f;
            PlaySound(mCmdStack[_index].EventId, mCmdStack[_index].Volume);
            mCmdStack.RemoveAt(_index);
        }
    }

    void Update()
    {
        // At 50 fps this takes 50 frames, and queued events and loop counters do not advance
        // during it.
        if (mIsWaterResetted)
        {
            mResetCounter += Time.deltaTime;
            if (mResetCounter >= 1.0f)
            {
                mResetCounter = 0.0f;
                mIsWaterResetted = false;
            }
            return;
        }
        // Walks backwards so that RemoveAt in UpdatePendingEvent does not shift entries not yet
        // visited.
        for (int i = mCmdStack.Count - 1; i >= 0; i--)
        {
            UpdatePendingEvent(i);
        }

        switch (mSoundTag)
        {
            case (int)PlayerNode.MOTION.Rifle_RunFwdLoop:
                // Multiplying by 3 fills the counter in about 1/3 s, giving roughly three sounds
                // per second. Sprint uses 4 and swim uses 2. Because the counter is zeroed rather
                // than reduced by 1, any overshoot is dropped and the real period runs slightly
                // longer.
                mWaterSoundCounter += Time.deltaTime*3.0f;
                if (mWaterSoundCounter >= 1.0f)
                {
                    mWaterSoundCounter = 0.0f;
                    PlaySound(0);
                }
                break;
            case (int)PlayerNode.MOTION.Rifle_SprintLoop:
                mWaterSoundCounter += Time.deltaTime*4.0f;
                if (mWaterSoundCounter >= 1.0f)
                {
                    mWaterSoundCounter = 0.0f;
                    PlaySound(6);
                }
                if (mIsLocalUser)
                {
                    // An extra local-only sound every 0.9 s; HandleEvent zeroes this counter when
                    // the sprint starts.
                    mIdleSoundCounter += Time.deltaTime;
                    if (mIdleSoundCounter >= 0.9f)
                    {
                        mIdleSoundCounter = 0.0f;
                        PlaySound(3);
                    }
                }
                break;
            case (int)PlayerNode.MOTION.Water_Swim_Fwd:
                {
                    mIdleSoundCounter2 += Time.deltaTime * 2.0f;
                    if (mIdleSoundCounter2 >= 1.0f)
                    {
                        mIdleSoundCounter2 = 0.0f;
                        PlaySound(8, 0.4f);
                    }
                }
                break;
        }
    }

    public void SetSourceVolume(int _index, float _value)
    {
        if (!mIsEnabled) return;

        if (_index >= mObjSrc.Count) return;

        if (mObjSrc[_index].GetComponent<AudioSource>() != null)
        {
            mObjSrc[_index].GetComponent<AudioSource>().volume = _value;
        }
    }

    /// <summary>
    /// Falls off linearly from 1 at distance 0 to 0 at maxdistance and beyond. Example: 14 units
    /// with a 35 limit gives 1 - 0.4 = 0.6. This needs PlayerManager.inst to return the local node.
    /// </summary>
    private float GetDistanceFactor(float maxdistance = 35.0f)
    {
        if (mIsLocalUser) return 1.0f;

        float fctr = 0.0f;
        float dist = Vector3.Distance(transform.position, PlayerManager.inst.GetLocalNode().GetPosition());
        if (dist < maxdistance)
        {
            fctr = 1.0f - (dist / maxdistance);
            if (fctr > 1.0f) fctr = 1.0f;
        }
        return fctr;
    }

    /// <summary>
    /// Volumes of 1 or more leave the distance factor unchanged, so _vol can only make a sound
    /// quieter. _maxdist is used as the falloff distance. Out of range, the call is skipped.
    /// </summary>
    public void PlaySound(int _index, float _vol = 1.0f, bool _isTriggered = false, float _maxdist = 35.0f)
    {
        // Example: a remote node 14 of 35 units away gives 0.6, and _vol 0.4 lowers that to 0.24.
        // SoundLogic receives _index + 15 unless _isTriggered is set.
        float fctrDist = GetDistanceFactor(_maxdist);
        if (_vol < 1.0f) fctrDist *= _vol;
        if (fctrDist <= 0.0f) return;
        SoundLogic.inst.PlaySound(_isTriggered ? _index : _index + 15, fctrDist);
    }

    /// <summary>
    /// Plays the source's own clip as a one-shot; unlike the volume, pause and stop methods, it
    /// ignores mIsEnabled.
    /// </summary>
    public void PlaySource(int _index)
    {
        if (_index >= mObjSrc.Count) return;

        if (mObjSrc[_index].GetComponent<AudioSource>() != null)
        {
            mObjSrc[_index].GetComponent<AudioSource>().PlayOneShot(mObjSrc[_index].GetComponent<AudioSource>().clip);
        }
    }

    /// <summary>
    /// Disabling pauses every child source. Enabling does not resume them; it plays sound 0 through
    /// SoundLogic instead.
    /// </summary>
    public void SetCanPlay(bool _enabled)
    {
        mIsEnabled = _enabled;
        if (!mIsEnabled)
        {
            PauseAll();
        }
        else
        {
            PlaySound(0);
        }
    }

    public void PauseSource(int _index)
    {
        if (!mIsEnabled) return;

        if (_index >= mObjSrc.Count) return;

        if (mObjSrc[_index].GetComponent<AudioSource>() != null)
        {
            if (mObjSrc[_index].GetComponent<AudioSource>().isPlaying)
            {
                mObjSrc[_index].GetComponent<AudioSource>().Pause();
            }
        }
    }

    /// <summary>
    /// Ignores mIsEnabled and skips destroyed entries, so it still works while sound is disabled.
    /// </summary>
    public void PauseAll()
    {
        foreach (GameObject aObj in mObjSrc)
        {
            if (aObj == null) continue;

            if (aObj.GetComponent<AudioSource>() != null)
            {
                aObj.GetComponent<AudioSource>().Pause();
            }
        }
    }

    public void StopSource(int _index)
    {
        if (!mIsEnabled) return;

        if (_index >= mObjSrc.Count) return;

        if (mObjSrc[_index].GetComponent<AudioSource>() != null)
        {
            if (mObjSrc[_index].GetComponent<AudioSource>().isPlaying)
            {
                mObjSrc[_index].GetComponent<AudioSource>().Stop();
            }
        }
    }

    /// <summary>
    /// Not gated by mIsEnabled, unlike SetSourceVolume.
    /// </summary>
    public void SetAllVolumes(float _value)
    {
        foreach (GameObject aObj in mObjSrc)
        {
            if (aObj == null) continue;

            if (aObj.GetComponent<AudioSource>() != null)
            {
                aObj.GetComponent<AudioSource>().volume = _value;
            }
        }
    }

    /// <summary>
    /// Being a class lets UpdatePendingEvent change TimeLeft in place through the list indexer.
    /// </summary>
    public class PendingEvent
    {
        public int EventId;
        public float TimeLeft;
        public float Volume;
    }
}
