/*
 * Shows a rewarded Unity Ads video and reports the result to the scene's LobbyManager. Start
 * initializes the Advertisement SDK and attaches OnAdsShowResultCallBack to the one ShowOptions
 * reused by every show, so it must be called before ShowRewardedAd. The flag passed to
 * ShowRewardedAd is kept in bInitADS and read back when the callback arrives.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager
{
    bool bInit = false;
    bool bAdsOpenning = false;


    private bool bInitExist = false;
    public string statusLog = "ADS log";

    private bool bInitADS = true;

    static AdsManager instance = null;
    /// <summary>
    /// Lazily creates a plain object rather than finding a scene component. AdsManager is not a
    /// MonoBehaviour, so Unity never calls its Start and callers must call it.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdsManager();
                if (instance == null)
                {
                    Debug.Log("Could not locate a GameADS object. You have to have exactly one GameADS in the scene.");
                }
            }
            return instance;
        }
    }

    private ShowOptions m_ShowOptions_ADS = new ShowOptions();

    public void Start()
    {
	Advertisement.Initialize("YOUR_UNITY_GAME_ID", bInitExist);
	m_ShowOptions_ADS.resultCallback = OnAdsShowResultCallBack;
        
        Debug.Log("GameADS:Start");
        statusLog = "GameADS:Start";
    }

    private void OnAdsShowResultCallBack(ShowResult result)
    {
        // Failed notifies the lobby only when the last show was requested with true. Finished
        // passes that same flag to OnAdResult. Skipped reports nothing, and every result clears
        // bAdsOpenning.
        switch (result)
        {
            case ShowResult.Failed:
                if( bInitADS == false )
                {
                    break;
                }
				LobbyManager lobbyManager = GetLobbyManager();
				if( lobbyManager != null  )
				{
					lobbyManager.OnAdFailed();
				}
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
				LobbyManager lobbyManager2 = GetLobbyManager();
				if( lobbyManager2 != null  )
				{
					lobbyManager2.OnAdResult( bInitADS );
				}
				
                break;
            default:
                
                break;
        }
        Debug.Log("OnAdsShowResultCallBack = " + result);
        statusLog = "OnAdsShowResultCallBack";
        bAdsOpenning = false;
    }
	
    public void MarkAdWatched()
    {
        bInit = true;
    }

    public void ShowRewardedAd( bool bInit = true )
    {
	// The parameter hides the bInit field, so the caller's flag goes into bInitADS and the field,
	// which only MarkAdWatched sets, is left unchanged.
	bInitADS = bInit;
        if (Advertisement.IsReady())
        {
            Debug.Log("Advertisement.IsReady");
            statusLog = "Advertisement.IsReady";
	    Advertisement.Show("rewardedVideo", m_ShowOptions_ADS);
            bAdsOpenning = true;
        }
        else
        {
            Debug.Log("AD is not ready. Please try again later or try running the game again.");
            statusLog = "AD is not ready. Please try again later or try running the game again.";
        }
    }

    /// <summary>
    /// Searches by object name on every call and returns null when no object is named LobbyManager.
    /// </summary>
    private LobbyManager GetLobbyManager()
    {
        GameObject lobbyManagerGO = GameObject.Find("LobbyManager");
        if (lobbyManagerGO != null)
        {
            return lobbyManagerGO.GetComponent<LobbyManager>();
        }

        return null;
    }
}
