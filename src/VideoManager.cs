/*
 * Plays clips from vids into a RenderTexture through the VideoPlayer on the same GameObject. Awake
 * caches the player, and Start sets its target texture and plays clip 0. Play requests are checked
 * against the array bounds.
 */
using UnityEngine;
using UnityEngine.Video;


[RequireComponent(typeof(VideoPlayer))]
public class VideoManager : MonoBehaviour
{
    private static VideoManager instance = null;
    /// <summary>
    /// Searches the scene on first access and caches the result; it returns null, with a log
    /// message, when none exists.
    /// </summary>
    public static VideoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(VideoManager)) as VideoManager;

                if (instance == null)
                {
                    Debug.Log("Could not locate a VideoManager object. You have to have exactly one VideoManager in the scene.");
                }
            }

            return instance;
        }
    }

    public RenderTexture rt;
    private VideoPlayer videoPlayer;
    /// <summary>
    /// Holds three slots by default; its length bounds what PlayVideo accepts.
    /// </summary>
    public VideoClip[] vids = new VideoClip[3];

    #region MonoBehaviour
    void Awake()
    {
        videoPlayer = gameObject.GetComponent<VideoPlayer>();

    }

    // Use this for initialization
    void Start()
    {
        if (videoPlayer != null)
        {
            // The target is set before the first play so frames render into rt.
            videoPlayer.targetTexture = rt;
            PlayVideo(0);
        }
    }
    #endregion


    public void PlayVideo(int index)
    {
        // Out-of-range indices log an error and leave the current clip playing.
        if(index < 0 || index >= vids.Length)
        {
            Debug.LogErrorFormat("Cannot play video #{0}. The array contains {1} video(s)", index, vids.Length);
            return;
        }
        
        videoPlayer.clip = vids[index];
        videoPlayer.time = 0;
        videoPlayer.Play();
    }

    // reload
    public void RestartVideo()
    {
        if (videoPlayer != null)
        {
            // Stopping first makes Play restart the current clip from the beginning.
            videoPlayer.Stop();
            videoPlayer.Play();
        }
    }
}
