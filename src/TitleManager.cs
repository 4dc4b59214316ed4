/*
 * Runs the title-screen login flow and draws it with Unity's immediate-mode GUI. Awake activates
 * the Play Games platform and loads the textures that the drawing helpers index by slot, and Start
 * starts the other managers and sends the first agent request. Each request runs as a coroutine on
 * NetworkCoroutines, which reports back through the public handlers here (OnConnectAgentAck,
 * OnCheckServerAck, OnServerListReceived, HandleIdCheck, HandleDeviceCheck, HandleLoginResult).
 * Those handlers move the flow on by starting the next request, changing m_LOGINSTATE or raising a
 * popup. OnGUI redraws every frame from that shared state, and popup clicks go through CONFIRM,
 * which acts on m_ePopUp.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton-style component reached through inst, so the scene is expected to hold exactly one
/// instance.
/// </summary>
public class TitleManager : MonoBehaviour {

    #region PUBLIC_SECTION
	/// <summary>
	/// Shown in the top-right corner and compared against the server version by
	/// OnCheckServerVersion. Each dot-separated part must parse as an int, or int.Parse throws
	/// there.
	/// </summary>
	public string m_strVersion = "0.0.1";
	/// <summary>
	/// Slots are read by index elsewhere: 0 is the texture DrawDot tints, 1 and 2 are sign-in
	/// button icons, 6 is the background, 7 is the popup image and 8 is the pulsing overlay.
	/// Reordering the loads breaks those readers.
	/// </summary>
	public Texture2D[] m_imgList;

	void Awake () {
				
		InitClient ();
		
		// Replaces any array assigned in the inspector with a fresh nine-slot array.
		m_imgList = new Texture2D[9];
		m_imgList[0] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		m_imgList[1] = Resources.Load("UI/Title/ui_title_google") as Texture2D;
		m_imgList[2] = Resources.Load("UI/Title/ui_title_gamecenter") as Texture2D;
		m_imgList[3] = Resources.Load("UI/Login/ui_login_btn_normal") as Texture2D;
		m_imgList[4] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[5] = Resources.Load("UI/Frame/ui_loading") as Texture2D;
		m_imgList[6] = Resources.Load("UI/Login/ui_login_bg") as Texture2D;
		m_imgList[7] = Resources.Load("UI/Common/ui_common_sign") as Texture2D;
		m_imgList[8] = Resources.Load("UI/Login/ui_login_fx") as Texture2D;

		// Cached for MatchSession.SetDeviceID in Start and for building guest credentials in
		// CONFIRM.
		m_strDeviceID = SystemInfo.deviceUniqueIdentifier;
		
		Debug.Log ("Application.persistentDataPath = " + Application.persistentDataPath);
		Vector3 a = new Vector3(-0.021f ,0.003f ,0.005f );
		Vector3 b = new Vector3(171.311f ,13.69299f ,-82.02499f );
		
		Vector3 c = new Vector3(0.002f ,-0.005f ,0.015f );
		Vector3 d = new Vector3(178.585f ,-6.138f,-82.82001f );
		
		Vector3 aa = c - a;
		Vector3 bb = d - b;
		Debug.Log (aa + ", " + bb);
	}

	/// <summary>
	/// Lazily finds the component with FindObjectOfType on first access and caches it. If none
	/// exists, it logs and returns null, so callers dereferencing inst would throw.
	/// </summary>
	public static TitleManager inst {
		get {
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(TitleManager)) as TitleManager;
				
				if (_instance == null) {
					Debug.Log ("Could not locate a TitleManager object. You have to have exactly one TitleManager in the scene.");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Joins whole seconds since the Unix epoch with the last four characters of the device
	/// identifier. For example, 1700000000 seconds and a device id ending in "ab12" give
	/// "1700000000ab12". Ids shorter than four characters are appended whole.
	/// </summary>
	string MakeGuestID () {

		DateTime epoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		int nSeconds = (int)( DateTime.UtcNow - epoch ).TotalSeconds;
		string strDevice = SystemInfo.deviceUniqueIdentifier;
		if ( strDevice.Length >= 4 ) {
			strDevice = strDevice.Substring( strDevice.Length - 4 );
		}
		return nSeconds + strDevice;
	}
	
	/// <summary>
	/// The managers are started before anything here uses them. Version and device id are handed to
	/// MatchSession before OnConnectAgent sends the first request. InitLoginData runs last and
	/// reads the saved login type to choose which login buttons appear.
	/// </summary>
	void Start () {
		
		GameHolder.inst.Start ();
		GameModeManager.inst.Start();
		GameData.Instance.Start();
		CountryCatalog.inst.Start();
		UserData.Instance.Start();
		RankService.inst.Start();
		MatchSession.inst.Awake();
		GameSettings.Instance.Start ();
		TableManager.inst.Start();
		LoadingScreen.Instance.Start();
		LoadingScreen.Instance.ScreenFadeOut(LoadingScreen.SCREENTYPE.FADEOUT);
		AdsManager.Instance.Start();
		IapManager.inst.Start();
		MatchSession.inst.SetPayloadInfo ( m_strVersion );
		MatchSession.inst.SetDeviceID ( m_strDeviceID );
		OnConnectAgent ();
		InitLoginData ();
	}

	/// <summary>
	/// Derives a load level from the user count, with later checks overriding earlier ones. Counts
	/// under 1000 give 0, 1000–1999 give 1, 2000–2999 give 2, and 3000 or more give 3. For example,
	/// 2500 users give level 2. A negative server id forces level 3 whatever the count, which
	/// DrawServerList treats as unable to connect.
	/// </summary>
	public void AddServer ( string _strName, string _strDisplayName, int _nUserCount, int _nServerId ) {

		ServerEntry xInfo = new ServerEntry();
		xInfo.Name = _strName;
		xInfo.DisplayName = _strDisplayName;
		xInfo.count = _nUserCount;
		xInfo.ServerId = _nServerId;
		xInfo.LoadLevel = 0;
		
		if( _nUserCount >= 1000 ) {
			xInfo.LoadLevel = 1;
		}
		if( _nUserCount >= 2000 ) {
			xInfo.LoadLevel = 2;
		}
		if( _nUserCount >= 3000 || _nServerId < 0 ) {
			xInfo.LoadLevel = 3;
		}

		m_ServerList.Add ( xInfo );
	}
	float fFirstTime;
	float fPressTime;
	float m_fBtnWidth;
	Rect m_Rect;
	/// <summary>
	/// Layout box shared between drawing methods. DrawLoginMenu sets it before DrawServerList reads
	/// it in the same frame. DrawPopUp overwrites it whenever a popup is shown, and DrawSignMenu
	/// reads whatever value the last of these left behind.
	/// </summary>
	Rect m_MinRect;
	Rect m_ScreenSize = new Rect( 0f, 0f, 0f, 0f );

	/// <summary>
	/// One server row, as built by AddServer. count is the raw user count and LoadLevel runs from 0
	/// to 3.
	/// </summary>
	private class ServerEntry {
		public string Name;
		public string DisplayName;
		public int count;
		public int ServerId;
		public int LoadLevel;
	}

	/// <summary>
	/// Chooses which layout OnGUI draws.
	/// </summary>
	public enum MENUTYPE {
		LOGIN	= 0,
		SIGN	= 1,
	};
	/// <summary>
	/// Decides which buttons DrawPopUp shows. NONE hides the popup entirely.
	/// </summary>
	public enum POPUPTYPE {
		NONE	= 0,
		YESNO	= 1,
		OK		= 2,
	};
	/// <summary>
	/// Decides what CONFIRM does when the popup's OK is pressed. It is stored apart from POPUPTYPE,
	/// so code raising a popup sets both.
	/// </summary>
	public enum POPUPSTATE {
		NONE			= 0,
		GUESTSIGN,
		ERROR,
		NOTACCOUNT,
		JOIN,
		EXISTID,
		NOTCONNECT,
		TIMEOUT,
		NOTVERSION,
		MAINTENANCE,
		USEDEVICE,
	};

	#region UTIL
	string m_strDeviceID = "id";
	/// <summary>
	/// Opened by CONFIRM for MAINTENANCE and NOTVERSION popups, but only when non-empty.
	/// </summary>
	string m_strDownloadURL = string.Empty;
	string m_strPendingSessionKey = string.Empty;
	string m_strLoginLog = "LoginLog";
	MENUTYPE m_MENUTYPE = MENUTYPE.LOGIN;

	/// <summary>
	/// Filled by AddServer. Its count decides in DoOnLogin whether the player gets a server choice.
	/// </summary>
	List<ServerEntry> m_ServerList = new List<ServerEntry>();
	bool m_bCnct = false;
	/// <summary>
	/// Selects the "I" or "A" id prefix in DoOnLogin and the sign-in button text and icon.
	/// </summary>
	bool m_bGameCenter = false;
	/// <summary>
	/// Set when the server reports result -4. From then on DrawLoginMenu stops after the
	/// background.
	/// </summary>
	bool m_bInvalidID = false;

	#region LOGIN_DATA
	string m_strID = string.Empty;
	string m_strLoginName = string.Empty;
	string m_strEmail = string.Empty;
	string m_strPW = string.Empty;
	string m_strPWC = string.Empty;
	/// <summary>
	/// True only after HandleIdCheck got -1 for the entered ID. DoOnSignComplete refuses to
	/// continue without it, and DrawSignMenu swaps the Check button for a Confirm label.
	/// </summary>
	bool ON_FREELOGIN;
	/// <summary>
	/// When true, DrawLoginMenu shows a single "Play Game" button instead of the sign-in and guest
	/// buttons. It is cleared on any failed login step.
	/// </summary>
	bool ON_LOGINPROCCESS;
	/// <summary>
	/// Shows the server-list overlay and makes DrawLoginMenu skip its own buttons. The overlay's
	/// bottom button clears it.
	/// </summary>
	bool ON_SERVERLIST;
	/// <summary>
	/// May hold an index past the end of m_ServerList, so each reader checks it against Count
	/// first.
	/// </summary>
	int selectServerIndex = 0;
	#endregion

	#region POPUP
	string m_strPopupMsg		= "Text\n";
	/// <summary>
	/// Action for the current popup. SetPopUp does not touch it, so callers assign it right after.
	/// </summary>
	POPUPSTATE m_ePopUp = POPUPSTATE.NONE;
	string m_strPopupMsg2		= "Text\n";
	POPUPTYPE m_ePopUpType		= POPUPTYPE.NONE;
	Texture2D m_ErrorImg;
	/// <summary>
	/// Until GoLobby sets this, OnGUI paints a black full-screen layer under everything else.
	/// </summary>
	bool mSynchedSuccessfully = false;
	private static TitleManager _instance = null;
	#endregion

	#region STATE_LOGIN
	/// <summary>
	/// The numeric order carries meaning. DrawProgressBar divides by MAX, and DrawLoginMenu shows
	/// "Loading.." for values from CHARACTERLIST_LISTEN up to, but not including, MAX.
	/// </summary>
	public enum LOGINSTATE {
		AGENT			= 0,
		AGENT_LISTEN,
		VERSION,
		VERSION_LISTEN,
		SERVERLIST,
		SERVERLIST_LISTEN,
		CACHE,
		LOGIN,
		LOGIN_LISTEN,
		SIGN,
		CHARACTERLIST,
		CHARACTERLIST_LISTEN,
		LOADOUTLIST,
		LOADOUTLIST_LISTEN,
		MAX,
	};
	/// <summary>
	/// Overwritten during Start, where OnConnectAgent moves it to AGENT_LISTEN.
	/// </summary>
	LOGINSTATE m_LOGINSTATE	= LOGINSTATE.VERSION;

	public enum LOGINTYPE {
		NONE			= 0,
		SERVICE,
		GUEST,
	}
		
	/// <summary>
	/// Saved through MatchSession.SaveLoginType, so the next launch can resume with the same login
	/// type. GUEST also makes BeginLoginWithSavedId clear the local cache.
	/// </summary>
	LOGINTYPE m_loginType = LOGINTYPE.NONE;

	/// <summary>
	/// Only changes the state. Update has no case for CHARACTERLIST, so nothing else happens from
	/// here.
	/// </summary>
	void GoCharacterSelect () {
		
		Debug.Log ( "GoCharacterSelect" );
		m_LOGINSTATE	= LOGINSTATE.CHARACTERLIST;
	}
	
	/// <summary>
	/// Ends the title flow. It lifts the black layer, saves the login type for the next launch's
	/// InitLoginData, and sets MAX so the progress bar is full and the Loading label stops. Then it
	/// fades to the Lobby scene.
	/// </summary>
	void GoLobby () {
		
		Debug.Log ( "GoLobby" );
		mSynchedSuccessfully = true;
		MatchSession.inst.OnReset();
		MatchSession.inst.SaveLoginType( (int)m_loginType );
		m_LOGINSTATE = LOGINSTATE.MAX;
		LoadingScreen.Instance.FadeToScene ( "Lobby" );
	}
	#endregion

	/// <summary>
	/// Also selects image slot 7 as the popup picture. Passing POPUPTYPE.NONE hides the popup,
	/// because DrawPopUp returns early on it.
	/// </summary>
	void SetPopUp ( POPUPTYPE _type, string _strMsg, string _strMsg2 = "" ) {
		
		m_ErrorImg = m_imgList[7];
		m_ePopUpType 					= _type;
		m_strPopupMsg					= _strMsg;
		m_strPopupMsg2					= _strMsg2;		
	}

	/// <summary>
	/// Lays out a centred box half the screen high and 45% of the screen wide. On 1920x1080 that is
	/// x 528, y 270, 864 by 540. popupHeight is 81, so the OK-only button is 243 by 72.9 at x
	/// 838.5, y 688.5. In the YESNO layout, Cancel and OK are shifted 129.6 left and right of that
	/// spot. Screen.width/2 is integer division, so odd widths round down.
	/// </summary>
	void DrawPopUp () {
		
		if( m_ePopUpType == POPUPTYPE.NONE ) return;

		float popupHeight = Screen.height * 0.075f;
		float popupWidth = Screen.width * 0.45f;
		m_MinRect = new Rect( Screen.width/2 - popupWidth * 0.5f, Screen.height/2 - Screen.height*0.25f, popupWidth*1.0f, Screen.height*0.5f );
		DrawDot( m_MinRect, Color.black );
		Rect rRect = new Rect(m_MinRect.x, m_MinRect.y, m_MinRect.width, m_MinRect.height*0.12f);
		DrawDot( new Rect(rRect.x, rRect.y, rRect.width, 2), new Color(1.0f,0.5f,0.0f,0.8f) );
		GUI.Label( rRect, m_strPopupMsg, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );

		if( m_ErrorImg != null ) {
			Rect mRect = new Rect(m_MinRect.x + m_MinRect.width * 0.35f, m_MinRect.y + m_MinRect.height * 0.15f, m_MinRect.width*0.3f, m_MinRect.height*0.5f);
			GUI.DrawTexture( mRect, m_ErrorImg );
		}

		Rect rRect2 = new Rect(m_MinRect.x, m_MinRect.y + m_MinRect.height*0.6f, m_MinRect.width, m_MinRect.height*0.12f);
		GUI.Label( rRect2, m_strPopupMsg2, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );

		Rect rBtnArea = new Rect(m_MinRect.x + m_MinRect.width/2 - popupHeight*1.5f, m_MinRect.y + m_MinRect.height - popupHeight*1.5f, popupHeight*3, popupHeight*0.9f);
		Rect rBtnCancel = new Rect(rBtnArea.x - popupHeight*1.6f, rBtnArea.y, rBtnArea.width, rBtnArea.height);
		Rect rBtnOk = new Rect(rBtnArea.x + popupHeight*1.6f, rBtnArea.y, rBtnArea.width, rBtnArea.height);

		switch( m_ePopUpType ) {
		case POPUPTYPE.YESNO:
			Color cTmp = GUI.color;
			GUI.color = Color.black;
			GUI.color = Color.white;
			// OK runs the action for m_ePopUp. Cancel just clears both popup fields and runs
			// nothing.
			if ( _Button ( rBtnOk, "OK", Color.white, true ) ) {
				CONFIRM ();
			}
			if ( _Button ( rBtnCancel, "CANCEL", Color.white, true ) ) {
				SetPopUp (POPUPTYPE.NONE, string.Empty);
				m_ePopUp = POPUPSTATE.NONE;
			}
			GUI.color = cTmp;
			break;
		case POPUPTYPE.OK:
			if ( _Button ( rBtnArea, "OK", Color.white, true ) ) {
				CONFIRM ();
			}
			break;
		}
	}

	/// <summary>
	/// GUESTSIGN builds guest credentials: the device id becomes the ID, "Guest" plus its last four
	/// characters becomes the name, and a fresh 32-hex-digit Guid becomes the password. These go
	/// into MatchSession before BeginLogin. MAINTENANCE and NOTVERSION return before the cleanup at
	/// the bottom, so their popup stays open after the URL is opened. ERROR and JOIN only close the
	/// popup.
	/// </summary>
	void CONFIRM () {
		
		Debug.Log ( m_ePopUp );
		switch( m_ePopUp ) {
		case POPUPSTATE.GUESTSIGN:
			m_strID = m_strDeviceID;
			m_strLoginName = ( m_strDeviceID.Length >= 4 ) ? "Guest" + m_strDeviceID.Substring( m_strDeviceID.Length - 4 ) : "Guest" + m_strDeviceID;
			m_strPW = Guid.NewGuid().ToString( "N" );
			MatchSession.inst.m_strAccessID = m_strID;
			MatchSession.inst.m_strLoginName = m_strLoginName;
			MatchSession.inst.m_strPassword = m_strPW;
			MatchSession.inst.SaveLoginType( (int)m_loginType );
			BeginLogin ();
			m_MENUTYPE = MENUTYPE.LOGIN;
			break;
		case POPUPSTATE.JOIN:
			break;
		case POPUPSTATE.TIMEOUT:
			
			// Tears down game state and reloads the Title scene, the same way ResetToTitle does,
			// but keeps the saved login and cache.
			GameModeManager.inst.SetGameMode ( GameModeManager.GAMEMODE.NONE );
			GameData.Instance.ClearCollections();
			UserData.Instance.Reset();
			LoadingScreen.Instance.ScreenFadeIn ( "Title" );
			break;
		case POPUPSTATE.USEDEVICE:
			OnLoginLoading ();
			break;
		case POPUPSTATE.MAINTENANCE:
			Debug.Log ( "m_strDownloadURL = " + m_strDownloadURL );
			if ( m_strDownloadURL.Length > 0 ) {
				Application.OpenURL ( m_strDownloadURL );
			}
			return;
		case POPUPSTATE.NOTVERSION:
			Debug.Log ( "m_strDownloadURL = " + m_strDownloadURL );
			if ( m_strDownloadURL.Length > 0 ) {
				Application.OpenURL ( m_strDownloadURL );
			}
			return;
		case POPUPSTATE.NOTACCOUNT:
			ResetToTitle ();
			break;
		}
		
		m_ePopUp = POPUPSTATE.NONE;
		SetPopUp (POPUPTYPE.NONE, string.Empty);
		return;
	}
	#endregion

	/// <summary>
	/// Result 0 continues to the character list. -1 and -2 raise a NOTACCOUNT popup whose OK runs
	/// ResetToTitle. -4 raises an ERROR popup and sets m_bInvalidID, which hides the login menu.
	/// Any other value is ignored.
	/// </summary>
	public void HandleLoginResult ( int _RESULT ) {
		switch ( _RESULT ) {
			case 0:
				StartCoroutine ( NetworkCoroutines.inst.OnCharacterList () );
				break;
			case -1:
				SetPopUp( POPUPTYPE.OK, "Please check ID or Password!" );
				m_ePopUp = POPUPSTATE.NOTACCOUNT;
				break;
			case -2:
				SetPopUp( POPUPTYPE.OK, "Password is wrong!" );
				m_ePopUp = POPUPSTATE.NOTACCOUNT;
				break;
			case -4:
				SetPopUp( POPUPTYPE.OK, "Sorry! You can not use the game\nbecause you are identified as a negative user", "Contact: support@studio.example" );
				m_ePopUp = POPUPSTATE.ERROR;
				m_bInvalidID = true;
				break;
		}
	}

	/// <summary>
	/// Clears the session and its receive state before requesting again, so the new reply is not
	/// mixed with old data. CHARACTERLIST_LISTEN makes the login menu show "Loading..".
	/// </summary>
	public void ReloadCharacterList () {
	
		MatchSession.inst.OnReset ();
		MatchSession.inst.RECV_Reset();
		StartCoroutine ( NetworkCoroutines.inst.OnSelectInfoAccess () );
		m_LOGINSTATE	= LOGINSTATE.CHARACTERLIST_LISTEN;
	}

	/// <summary>
	/// This and the request methods below only start a coroutine on this component, so they stop if
	/// the object is disabled or destroyed.
	/// </summary>
	public void RequestAccountRefresh () {
		StartCoroutine ( NetworkCoroutines.inst.OnAccountInfo () );
	}

	public void RequestInventoryData () {
		StartCoroutine ( NetworkCoroutines.inst.OnInventoryInfo () );
	}

	public void RequestRankData () {
		StartCoroutine ( NetworkCoroutines.inst.OnRankInfo () );
	}

	public void RequestFriendData () {
		StartCoroutine ( NetworkCoroutines.inst.OnFriendInfo () );
	}

	public void RequestNoticeData () {
		StartCoroutine ( NetworkCoroutines.inst.OnNoticeInfo () );
	}

	public void RequestShopData () {
		StartCoroutine ( NetworkCoroutines.inst.OnShopInfo () );
	}

	public void EnterLobby () {
		m_LOGINSTATE = LOGINSTATE.LOADOUTLIST_LISTEN;
		GoLobby ();
	}

	/// <summary>
	/// Sends whatever m_strID, m_strPW, m_strLoginName and m_strEmail hold at call time, so callers
	/// fill those fields first.
	/// </summary>
	public void BeginLogin () {
		StartCoroutine ( NetworkCoroutines.inst.OnGetSignMessage ( m_strID, m_strPW, m_strLoginName, m_strEmail ) );
	}

	/// <summary>
	/// Guest logins also clear the local cache before the character list is requested.
	/// </summary>
	public void BeginLoginWithSavedId () {

		MatchSession.inst.OnReset ();
		MatchSession.inst.RECV_Reset();
		if ( m_loginType == LOGINTYPE.GUEST ) {
			MatchSession.inst.ClearLocalCache ();
		}
		StartCoroutine ( NetworkCoroutines.inst.OnCharacterList () );
	}

	public void OnEmptyCallback () {
	}
	
	/// <summary>
	/// First step of the chain. AGENT_LISTEN holds until NetworkCoroutines calls OnConnectAgentAck.
	/// </summary>
	void OnConnectAgent () {
	
		Debug.Log ( "OnConnectAgent!" );
		StartCoroutine ( NetworkCoroutines.inst.OnAgentAccess () );
		m_LOGINSTATE = LOGINSTATE.AGENT_LISTEN;
	}
	
	/// <summary>
	/// A negative result stops the chain with a MAINTENANCE popup. If m_strDownloadURL is still
	/// empty, OK opens nothing and the popup remains.
	/// </summary>
	public void OnConnectAgentAck ( int _Result ) {
	
		if ( _Result < 0 )  {
			SetPopUp( POPUPTYPE.OK, "Maintenance in process", "Please check and reconnect" );
			m_ePopUp = POPUPSTATE.MAINTENANCE;
			return;
		}

		Debug.Log ( "OnConnectAgentACK!" );
		OnCheckVersion();
	}

	/// <summary>
	/// The flag goes to the request unchanged. OnCheckServerAck receives the reply.
	/// </summary>
	void OnCheckVersion () {

		Debug.Log ( "OnCheckVersion!" );

		StartCoroutine ( NetworkCoroutines.inst.OnGetRecentlyVersion ( m_bGameCenter ) );
		m_LOGINSTATE = LOGINSTATE.VERSION_LISTEN;
	}

	/// <summary>
	/// Returns true when the client version is older than the server's. Each side is parsed into
	/// three ints that default to 1, 0 and 0, and parts after the third are ignored. For example,
	/// client "0.0.1" against server "0.1" compares 0.0.1 with 0.1.0; the majors match and minor 0
	/// &lt; 1, so the result is true. An empty or non-numeric part makes int.Parse throw.
	/// </summary>
	bool OnCheckServerVersion ( string _strVersion ) {
		
		int ccVersion1 = 1;
		int ccVersion2 = 0;
		int ccVersion3 = 0;
		
		int scVersion1 = 1;
		int scVersion2 = 0;
		int scVersion3 = 0;
		
		string[] strVersion;
		strVersion = m_strVersion.Split ('.');

		for( int i = 0; i < strVersion.Length; i++ ) {
			switch( i ) {
				case 0:
					ccVersion1 = int.Parse ( strVersion[i] );
					break;
				case 1:
					ccVersion2 = int.Parse ( strVersion[i] );
					break;
				case 2:
					ccVersion3 = int.Parse ( strVersion[i] );
					break;
			}
		}

		strVersion = _strVersion.Split ('.');
		for( int i = 0; i < strVersion.Length; i++ )
		{
			switch( i ) {
				case 0:
					scVersion1 = int.Parse ( strVersion[i] );
					break;
				case 1:
					scVersion2 = int.Parse ( strVersion[i] );
					break;
				case 2:
					scVersion3 = int.Parse ( strVersion[i] );
					break;
			}
		}

		Debug.Log ( ccVersion1 + "." + ccVersion2 + "." + ccVersion3 + "/" + scVersion1 + "." + scVersion2 + "." + scVersion3 );
		if ( ccVersion1 != scVersion1 ) {
			return ccVersion1 < scVersion1;
		}
		if ( ccVersion2 != scVersion2 ) {
			return ccVersion2 < scVersion2;
		}
		return ccVersion3 < scVersion3;
	}

	/// <summary>
	/// The version check runs before the result check, so an outdated client sees the update popup
	/// even while the server reports maintenance. Only when both pass does the flow go on to the
	/// server list.
	/// </summary>
	public void OnCheckServerAck ( string _strVersion, int _Result, string _strRE ) {
	
		Debug.Log ( "OnCheckServerACK = " + m_strVersion + "/" + _strRE );		
		if ( OnCheckServerVersion ( _strVersion ) ) {
			m_strDownloadURL = "http://" + _strRE;
			m_strDownloadURL = "http://play.google.com/store/apps/details?id=com.example.game";
			Debug.Log ( "m_strDownloadURL = " + m_strDownloadURL );
			SetPopUp( POPUPTYPE.OK, "Not latest version!", "Please update to latest version!" );
			m_ePopUp = POPUPSTATE.NOTVERSION;
			return;
		}

		if ( _Result < 0 ) {		
			m_strDownloadURL = "http://www.facebook.com/examplegamepage";
			SetPopUp (POPUPTYPE.OK, "Maintenance in process", "Please check and reconnect");
			m_ePopUp = POPUPSTATE.MAINTENANCE;
			return;
		}
		OnServerList ();
	}

	/// <summary>
	/// Setting SERVERLIST_LISTEN stops Update from calling this again next frame.
	/// </summary>
	void OnServerList () {

		StartCoroutine ( NetworkCoroutines.inst.ReadServerList ( m_bGameCenter ) );
		m_LOGINSTATE	= LOGINSTATE.SERVERLIST_LISTEN;
	}

	/// <summary>
	/// Expects the server rows to have been added through AddServer already. It preselects the
	/// first one, and with an empty list OnSelectServer only stores index 0.
	/// </summary>
	public void OnServerListReceived ( string _SlotMaxServerNum, int _ServerListCount ) {
		OnSelectServer ( 0 );
		m_LOGINSTATE = LOGINSTATE.SERVERLIST_LISTEN;
	}

	/// <summary>
	/// Any saved SERVICE or GUEST type switches the login menu to the single "Play Game" button.
	/// NONE or other values leave the sign-in choices.
	/// </summary>
	void InitLoginData () {	
		switch ( MatchSession.inst.GetLoginType () ) {
			case (int)LOGINTYPE.SERVICE:
			case (int)LOGINTYPE.GUEST:
				ON_LOGINPROCCESS = true;		
				break;
		}
	}

	/// <summary>
	/// Saving NONE as the login type means the next InitLoginData shows the sign-in buttons again
	/// instead of "Play Game".
	/// </summary>
	void ResetToTitle () {

		GameModeManager.inst.SetGameMode ( GameModeManager.GAMEMODE.NONE );
		GameData.Instance.ClearCollections();
		UserData.Instance.Reset();
		CountryCatalog.inst.Clear();
		RankService.inst.ResetState();
		MatchSession.inst.m_strAccessID = string.Empty;
		MatchSession.inst.m_strLoginName = string.Empty;
		MatchSession.inst.OnReset();
		MatchSession.inst.ClearLocalCache();
		MatchSession.inst.SaveLoginType( (int)LOGINTYPE.NONE );
		LoadingScreen.Instance.ScreenFadeIn ( "Title" );
	}

	private void InitClient () {

		// Uses a default client configuration. Activate makes Play Games the provider behind
		// Social.localUser, which BeginPlatformLogin uses.
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
	}

	/// <summary>
	/// The state moves to CHARACTERLIST_LISTEN before authenticating so the menu shows "Loading..".
	/// When the user is not yet authenticated, the Authenticate callback arrives later. On failure
	/// it raises an ERROR popup and drops the state back to SERVERLIST_LISTEN, which brings the
	/// buttons back.
	/// </summary>
	public void BeginPlatformLogin () {
		
		m_strLoginLog = "SignIn..";	
		bool bLogin = false;	
		m_LOGINSTATE = LOGINSTATE.CHARACTERLIST_LISTEN;
		bLogin = true;
		if( Social.localUser.authenticated ) {
			m_strLoginLog = "Login success = " + Social.localUser.userName;
			DoOnLogin ( Social.localUser.userName );
		}
		else
		{
			Social.localUser.Authenticate((bool success) => {
				
				if (success) {
					m_strLoginLog = "Login success = " + Social.localUser.userName;
					DoOnLogin ( Social.localUser.userName );
				} else {
					m_strLoginLog = "Login failed! = " + Social.localUser.id;
					string strFail = ( m_bGameCenter ) ? "GameCenter Login failed " : "Google Login failed";
					SetPopUp (POPUPTYPE.OK, strFail, "Please check and reconnect");
					m_ePopUp = POPUPSTATE.ERROR;
					ON_LOGINPROCCESS = false;
					m_LOGINSTATE = LOGINSTATE.SERVERLIST_LISTEN;
				}
				return;
			});
		}

		if ( !bLogin ) {
			string strFail = ( m_bGameCenter ) ? "Game Login failed " : "Game Login failed";
			SetPopUp (POPUPTYPE.OK, strFail, "Please check and reconnect");
			m_ePopUp = POPUPSTATE.ERROR;
			ON_LOGINPROCCESS = false;
		}
	}

	/// <summary>
	/// Keeps the display name, then prefixes the id with "I" when m_bGameCenter is set or "A"
	/// otherwise, so "Player1" becomes "APlayer1". An id differing from the saved login id goes
	/// through the ID check; a matching one skips straight to server selection.
	/// </summary>
	void DoOnLogin ( string _strID ) {
		
		m_strLoginName = _strID;
		_strID = ( m_bGameCenter ? "I" : "A" ) + _strID;
		m_strID = _strID;
				   
		if ( _strID != MatchSession.inst.GetLoginID() ) {
			SignID ();
		} else {
			DoOnLogin ();
		}
	}

	/// <summary>
	/// Stores the index before the bounds check, so an out-of-range index still updates the
	/// highlight without touching MatchSession. In range, the server's index, display name and user
	/// count are pushed to MatchSession.
	/// </summary>
	void OnSelectServer ( int _ServerIndex ) {

		selectServerIndex = _ServerIndex;
		if( _ServerIndex >= m_ServerList.Count ) {
			return;
		}
        
		Debug.Log ( "OnSelectServer = " + m_ServerList[_ServerIndex].DisplayName );
		MatchSession.inst.OnSetServerInfo ( _ServerIndex );
		MatchSession.inst.m_strAddress = m_ServerList[_ServerIndex].DisplayName;
		MatchSession.inst.OnSetUserCount ( m_ServerList[_ServerIndex].count );
	}

	/// <summary>
	/// The checks run in order and stop at the first failure with an ERROR popup. The ID needs at
	/// least 4 characters and must have passed the ID check (ON_FREELOGIN). Email and password need
	/// at least 4 characters, and the confirmation must match.
	/// </summary>
	void DoOnSignComplete () {

		if ( m_strID.Length < 4 ) {
			SetPopUp( POPUPTYPE.OK, "ID is too short!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			return;
		}
		if ( !ON_FREELOGIN ) {
			SetPopUp( POPUPTYPE.OK, "Check Your ID!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			return;
		}
		if ( m_strEmail.Length < 4 ) {
			SetPopUp( POPUPTYPE.OK, "E-mail address is too short!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			return;
		}
		if ( m_strPW.Length < 4 ) {
			SetPopUp( POPUPTYPE.OK, "Password is too short!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			return;
		}
		if ( m_strPW != m_strPWC ) {
			SetPopUp( POPUPTYPE.OK, "Confirm password is not matched!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			return;
		}
		MatchSession.inst.m_strAccessID = m_strID;
		BeginLogin ();
		m_MENUTYPE = MENUTYPE.LOGIN;
	}

	/// <summary>
	/// A short ID aborts with a popup and resets the in-progress flag and state, so the login
	/// buttons come back. Otherwise the server is asked about the ID and answers through
	/// HandleIdCheck.
	/// </summary>
	void SignID () {

		if ( m_strID.Length < 4 ) {
			SetPopUp( POPUPTYPE.OK, "Be at least 4 characters!", string.Empty );
			m_ePopUp = POPUPSTATE.ERROR;
			ON_LOGINPROCCESS = false;
			m_LOGINSTATE = LOGINSTATE.SERVERLIST_LISTEN;
			return;
		}
		StartCoroutine ( NetworkCoroutines.inst.OnCheckID ( m_strID ) );
	}

	/// <summary>
	/// 0 means the ID already exists: it continues through DoOnLogin toward server selection. -1
	/// means the ID is free: it marks ON_FREELOGIN and registers through BeginLogin. Other results
	/// do nothing.
	/// </summary>
	public void HandleIdCheck ( int _nResult ) {

		switch ( _nResult ) {
		case 0:
			ON_FREELOGIN = false;
			MatchSession.inst.m_strAccessID = m_strID;
			m_strPW = "1234";
			MatchSession.inst.m_strPassword = m_strPW;
			DoOnLogin ();
			break;
		case -1:
			ON_FREELOGIN = true;
			m_strPW = "1234";
			MatchSession.inst.m_strAccessID = m_strID;
			BeginLogin ();
			m_MENUTYPE = MENUTYPE.LOGIN;
			break;
		}
	}

	/// <summary>
	/// With more than one server the overlay lets the player choose. With one or none the table
	/// request starts at once.
	/// </summary>
	void DoOnLogin () {

		if ( m_ServerList.Count > 1 ) {
			ON_SERVERLIST = true;
		} else {
			DoOnSelectServer ();
		}
	}

	void DoOnSelectServer () {

		StartCoroutine ( NetworkCoroutines.inst.OnTableInfoRequest ( 0 ) );
	}

	/// <summary>
	/// Choosing OK goes through CONFIRM's USEDEVICE case to OnLoginLoading. Cancel closes the popup
	/// without another request.
	/// </summary>
	public void HandleDeviceCheck ( int _Result ) {

		if ( _Result < 0 ) {
			// 접속불가임으로 확인을 받는다.
			SetPopUp (POPUPTYPE.YESNO, "Used on other devices", "Would you like to connect with new device?");
			m_ePopUp = POPUPSTATE.USEDEVICE;
			return;
		}
		OnLoginLoading ();
	}

	public void SetPendingSessionKey ( string _strKey ) {
		m_strPendingSessionKey = _strKey;
	}

	/// <summary>
	/// Shows "Loading.." while NetworkCoroutines resumes the server connection.
	/// </summary>
	void OnLoginLoading () {

		m_LOGINSTATE = LOGINSTATE.CHARACTERLIST_LISTEN;
		StartCoroutine ( NetworkCoroutines.inst.DoOnResumeServerConnecting () );
	}

	/// <summary>
	/// Changes what OK will do without changing which popup is drawn.
	/// </summary>
	public void SetPopupState ( POPUPSTATE _NextPopup ) {
		m_ePopUp = _NextPopup;
	}

	public POPUPSTATE GetPopupState () {
		return m_ePopUp;
	}
	
	/// <summary>
	/// SERVERLIST and LOGIN are acted on here, so another component can trigger those steps through
	/// OnState. NetworkCoroutines and LoadingScreen get their per-frame update from here, not from
	/// their own Update.
	/// </summary>
	void Update () {		
		switch ( m_LOGINSTATE ) {
		case LOGINSTATE.SERVERLIST:
			OnServerList ();
			break;
		case LOGINSTATE.LOGIN:
			DoOnLogin ();
			break;
		}

		NetworkCoroutines.inst.Update ();
		LoadingScreen.Instance.Update ();
	}

	/// <summary>
	/// Setting the current state again is ignored.
	/// </summary>
	public void OnState ( LOGINSTATE _state ) {
		Debug.Log ( m_LOGINSTATE );
		if( m_LOGINSTATE == _state ) {
			return;
		}
		m_LOGINSTATE = _state;
	}

	bool CheckNetwork () {
		return true;
	}

	/// <summary>
	/// Runs from the "Play Game" button. It restores m_loginType from the saved type and resumes
	/// through platform login or the guest check. An unknown saved type brings back the sign-in
	/// choices.
	/// </summary>
	void OnLoginLogProcess () {
		
		Debug.Log ( "OnLoginAccess = " + MatchSession.inst.GetLoginType () );
		switch ( MatchSession.inst.GetLoginType () ) {
		case (int)LOGINTYPE.SERVICE:
			m_loginType = LOGINTYPE.SERVICE;
			BeginPlatformLogin ();
			break;
		case (int)LOGINTYPE.GUEST:
			m_loginType = LOGINTYPE.GUEST;
			DoOnGuestLoginCheck ();
			break;
		default:
			ON_LOGINPROCCESS = false;
			break;
		}
	}

	/// <summary>
	/// Saved guest info only counts when it is longer than 4 characters. Anything shorter,
	/// including exactly 4, asks whether to create a guest account; the popup's OK is handled by
	/// CONFIRM's GUESTSIGN case.
	/// </summary>
	void DoOnGuestLoginCheck () {

		bool bInfo = false;
		if ( MatchSession.inst.LoadGuestInfo().Length > 4 ) {
			bInfo = true;
		}
		
		if ( bInfo ) {
			MatchSession.inst.m_strAccessID = MatchSession.inst.LoadGuestInfo();
			DoOnLogin();
		}
		else {
			SetPopUp( POPUPTYPE.YESNO, "All game data including infomation\nwill be lost to the guest account", "Try as guset account?");
			m_ePopUp = POPUPSTATE.GUESTSIGN;
		}
	}

	/// <summary>
	/// Fills the bottom two pixels in proportion to the state's position in LOGINSTATE.
	/// CHARACTERLIST_LISTEN is 11 of 14, about 0.786, which is about 1509 pixels on a 1920-wide
	/// screen.
	/// </summary>
	void DrawProgressBar () {
		float fRate = (int)m_LOGINSTATE / (float)LOGINSTATE.MAX;
		DrawDot( new Rect(0f, Screen.height - 2, Screen.width * fRate, 2f), Color.white );
	}

	/// <summary>
	/// Draws ID and password fields bound directly to MatchSession's access id and password, each
	/// capped at 10 characters, and only while no popup is active.
	/// </summary>
	void DrawBackground () {

		GUI.color = Color.white;
		GUI.DrawTexture ( new Rect(0, 0, Screen.width, Screen.height), m_imgList[6] );
		GUI.color = new Color(1f,1f,1f,Mathf.PingPong(Time.time, 1));
		GUI.DrawTexture ( new Rect(0, 0, Screen.width, Screen.height), m_imgList[8] );
		GUI.color = Color.white;

		m_fBtnWidth = Screen.height * 0.5f;
		Vector2 vBtnSize = new Vector2( m_fBtnWidth, m_fBtnWidth * 0.8f );
		m_Rect = new Rect( Screen.width/2 - vBtnSize.x*0.5f, Screen.height/2 + vBtnSize.y*0.1f, vBtnSize.x, vBtnSize.y );
		float popupWidth = Screen.width * 0.45f;
		m_MinRect = new Rect( Screen.width/2 - popupWidth/2, Screen.height/2 - popupWidth/4, popupWidth, popupWidth/2 );

		float rowWidth = m_Rect.width * 0.9f;
		Rect mRect = new Rect(Screen.width/2 - rowWidth*0.5f, m_Rect.y + m_Rect.height*0.15f, rowWidth, m_Rect.height*0.18f);
		
		Rect pwRect = new Rect(mRect.x, m_Rect.y + m_Rect.height*0.34f, mRect.width, mRect.height);
		DrawUnderLine( mRect, new Color(1f,1f,1f,0.7f) );

		if ( GetPopupState() == POPUPSTATE.NONE ) {

			if ( MatchSession.inst.m_strAccessID.Length == 0 ) {
				GUI.color = new Color(1f,1f,1f,0.7f);
				GUI.Label( mRect, "ID", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
			}
			GUI.color = Color.white;
			MatchSession.inst.m_strAccessID	= GUI.TextArea( mRect, MatchSession.inst.m_strAccessID, 10, GameHolder.inst.GetGUISkin().GetStyle( "Text32" ) );		

			if ( MatchSession.inst.m_strPassword.Length == 0 ) {
				GUI.color = new Color(1f,1f,1f,0.7f);
				GUI.Label( pwRect, "Password", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
			}
			// The password TextArea is drawn fully transparent, and a label of one asterisk per
			// character is laid over it. The field stays editable but shows only asterisks.
			GUI.color = new Color(0f,0f,0f,0f);
			MatchSession.inst.m_strPassword = GUI.TextArea( pwRect, MatchSession.inst.m_strPassword, 10, GameHolder.inst.GetGUISkin().GetStyle( "Text32" ) );	
			GUI.color = Color.white;
			
			string strPW = string.Empty;
			for( int i = 0; i < MatchSession.inst.m_strPassword.Length; i++ ) {
				strPW += "*";
			}	
			GUI.Label (pwRect, strPW, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ));
			DrawUnderLine( pwRect, new Color(1f,1f,1f,0.7f) );

			Rect mRect2 = new Rect(mRect.x, m_Rect.y + m_Rect.height*0.6f, mRect.width, mRect.height);
			Rect mRect2_1 = new Rect(mRect.x, mRect2.y, mRect2.width*0.49f, mRect2.height);
			if ( _Button( mRect2_1, "Sign", Color.white, true ) ) {
				BeginPlatformLogin ();
			}
			
			Rect mRect2_2 = new Rect(mRect2.x + mRect2.width*0.5f, mRect2.y, mRect2.width*0.5f, mRect2.height);
			if ( _Button( mRect2_2, "Login", Color.white, true ) ) {
				DoOnLogin ();
			}
		}
		DrawProgressBar();
	}

	/// <summary>
	/// The background is drawn first, so it is all that shows after a -4 ban. A popup or the server
	/// overlay suppresses the buttons. The Loading text gets a black copy offset by one pixel as a
	/// shadow. With m_bGameCenter the sign-in rect is narrowed from the left to make room for the
	/// icon.
	/// </summary>
	void DrawLoginMenu () {
		GUI.color = Color.white;
		GUI.DrawTexture ( new Rect(0, 0, Screen.width, Screen.height), m_imgList[6] );
		if ( m_bInvalidID ) { return; }
		GUI.color = new Color(1f,1f,1f,0.8f);
		GUI.Label(new Rect(Screen.width*0.92f, 0, Screen.width*0.08f, Screen.height*0.07f), "v" + m_strVersion, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ));
		GUI.color = new Color(1f,1f,1f,Mathf.PingPong(Time.time, 1));
		GUI.DrawTexture ( new Rect(0, 0, Screen.width, Screen.height), m_imgList[8] );
		GUI.color = Color.white;
		
		m_fBtnWidth = Screen.height * 0.5f;
		Vector2 vBtnSize = new Vector2( m_fBtnWidth, m_fBtnWidth * 0.8f );
		m_Rect = new Rect( Screen.width/2 - vBtnSize.x*0.5f, Screen.height/2 + vBtnSize.y*0.1f, vBtnSize.x, vBtnSize.y );
		float popupWidth = Screen.width * 0.45f;
		m_MinRect = new Rect( Screen.width/2 - popupWidth/2, Screen.height/2 - popupWidth/4, popupWidth, popupWidth/2 );

		float rowWidth = m_Rect.width * 0.9f;
		Rect mRect = new Rect(Screen.width/2 - rowWidth*0.5f, m_Rect.y + m_Rect.height*0.25f, rowWidth, m_Rect.height*0.18f);
		
		Rect idRect = new Rect(mRect.x, m_Rect.y + m_Rect.height*0.55f, mRect.width, mRect.height);
		if( m_bGameCenter ) {
			 mRect = new Rect(mRect.x + mRect.width*0.16f, mRect.y, mRect.width*0.84f, mRect.height);
		}

		if ( GetPopupState() == POPUPSTATE.NONE ) {

			if ( ON_SERVERLIST ) { return; }
			
			if ( m_LOGINSTATE >= LOGINSTATE.CHARACTERLIST_LISTEN && m_LOGINSTATE < LOGINSTATE.MAX ) {
				GUI.color = new Color(0f,0f,0f,Mathf.PingPong(Time.time, 1));
				GUI.Label( new Rect(idRect.x+1, idRect.y+1, idRect.width, idRect.height), "Loading..", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
				GUI.color = new Color(1f,1f,1f,Mathf.PingPong(Time.time, 1));
				GUI.Label( idRect, "Loading..", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );			
				GUI.color = Color.white;
			} else {
				GUI.color = Color.white;
				string strText = ( m_bGameCenter ) ? "Connect to GameCenter" : "Sign in with Google";
				if ( !ON_LOGINPROCCESS ) {
					if ( _Button( mRect, strText, Color.white, true ) ) {
						m_loginType = LOGINTYPE.SERVICE;
						BeginPlatformLogin();
					}
					if( m_bGameCenter ) {
						GUI.DrawTexture ( new Rect(mRect.x-mRect.width*0.2f, mRect.y, mRect.height, mRect.height), m_imgList[2] );
					} else {
						GUI.DrawTexture ( mRect, m_imgList[1] );
					}

					if ( _Button( idRect, "Play As Guest", Color.white, true ) ) {
						m_loginType = LOGINTYPE.GUEST;
						DoOnGuestLoginCheck ();
					}
				} else {
					if ( _Button( idRect, "Play Game", Color.white, true ) ) {
						OnLoginLogProcess ();
					}
				}
			}
		}
		DrawProgressBar();
	}

	/// <summary>
	/// Reads the m_MinRect left by earlier drawing as its frame, and draws nothing while a popup is
	/// active. Fields cap ID and passwords at 10 characters and email at 30. SIGN runs the checks
	/// in DoOnSignComplete; CANCEL only returns to the login layout.
	/// </summary>
	void DrawSignMenu ( ) {
		
		if ( GetPopupState() != POPUPSTATE.NONE ) {
			return;
		}

		Color cTmp = GUI.color;
		float popupHeight = Screen.height * 0.075f;
		Rect rectBack = new Rect( m_MinRect.x, m_MinRect.y, m_MinRect.width, m_MinRect.height*1.2f );
		DrawDot( rectBack, Color.black );
		Rect rRect = new Rect(rectBack.x, rectBack.y, rectBack.width, rectBack.height*0.12f);
		DrawDot( new Rect(rRect.x, rRect.y, rRect.width, 2), new Color(1.0f,0.5f,0.0f,0.8f) );
		GUI.Label( rRect, "BulletBattle Member", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		
		Rect mRect = new Rect(rectBack.x + rectBack.width*0.2f, rectBack.y + rectBack.height*0.17f, rectBack.width*0.6f, rectBack.height*0.14f);
		
		Rect idRect = new Rect(mRect.x, mRect.y, mRect.width*0.68f, mRect.height);
		DrawUnderLine( idRect, new Color(1f,1f,1f,0.8f) );
		Rect idrChk = new Rect(mRect.x + mRect.width*0.7f, mRect.y, mRect.width*0.3f, mRect.height);
		if ( !ON_FREELOGIN ) {
			if ( _Button( idrChk, "Check", Color.white, true ) ) {
				SignID ();
			}
		} else {
			DrawDot( new Rect(idrChk.x, idrChk.y, idrChk.width, 1), Color.gray );
			GUI.Label( idrChk, "Confirm", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		}

		Rect mRect2 = new Rect(idRect.x, idRect.y + idRect.height*1.1f, mRect.width, idRect.height);
		DrawUnderLine( mRect2, new Color(1f,1f,1f,0.8f) );
		Rect mRect3 = new Rect(idRect.x, idRect.y + idRect.height*2.2f, mRect.width, idRect.height);
		DrawUnderLine( mRect3, new Color(1f,1f,1f,0.8f) );		
		Rect mRect4 = new Rect(idRect.x, idRect.y + idRect.height*3.3f, mRect.width, idRect.height);
		DrawUnderLine( mRect4, new Color(1f,1f,1f,0.8f) );
		
		if ( m_strID.Length == 0 ) {
			GUI.color = new Color(1f,1f,1f,0.7f);
			GUI.Label( idRect, "ID", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
		}
		GUI.color = Color.white;
		m_strID	= GUI.TextArea( idRect, m_strID, 10, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );

		if ( m_strEmail.Length == 0 ) {
			GUI.color = new Color(1f,1f,1f,0.7f);
			GUI.Label( mRect2, "E-mail", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
		}
		GUI.color = Color.white;
		m_strEmail	= GUI.TextArea( mRect2, m_strEmail, 30, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		
		if ( m_strPW.Length == 0 ) {
			GUI.color = new Color(1f,1f,1f,0.7f);
			GUI.Label( mRect3, "Password", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
		}
		GUI.color = new Color(0f,0f,0f,0f);
		m_strPW = GUI.TextArea( mRect3, m_strPW, 10, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		
		GUI.color = Color.white;
		string strPC = string.Empty;
		for( int i = 0; i < m_strPW.Length; i++ ) {
			strPC += "*";
		}
		GUI.Label( mRect3, strPC, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		if ( m_strPWC.Length == 0 ) {
			GUI.color = new Color(1f,1f,1f,0.7f);
			GUI.Label( mRect4, "Password Confirm", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );	
		}
		GUI.color = new Color(0f,0f,0f,0f);
		m_strPWC = GUI.TextArea( mRect4, m_strPWC, 10, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );

		GUI.color = Color.white;
		strPC = string.Empty;
		for( int i = 0; i < m_strPWC.Length; i++ ) {
			strPC += "*";
		}
		GUI.Label( mRect4, strPC, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );

		Rect rectBack2 = new Rect( rectBack.x + rectBack.width/2 - popupHeight*1.5f, rectBack.y + rectBack.height - popupHeight*0.8f, popupHeight*3, popupHeight*0.9f);
		
		Rect rectBack2_1 = new Rect(rectBack2.x - popupHeight*1.6f, rectBack2.y, rectBack2.width, rectBack2.height);
		Rect rectBack2_2 = new Rect(rectBack2.x + popupHeight*1.6f, rectBack2.y, rectBack2.width, rectBack2.height);
		
		GUI.color = Color.white;
		if ( _Button( rectBack2_2, "SIGN", Color.white, true ) ) {
			DoOnSignComplete ();
		}
		if ( _Button( rectBack2_1, "CANCEL", Color.white, true ) ) {
			m_MENUTYPE = MENUTYPE.LOGIN;			
		}
		GUI.color = cTmp;
	}

	#region POPUP
	/// <summary>
	/// Each row is stacked at 1.05 times the row height. Three load squares are filled where the
	/// square index is at most LoadLevel: level 0 fills one, level 1 fills two, level 2 and 3 fill
	/// all three. Levels below 3 pulse their color, while level 3 stays solid red.
	/// </summary>
	void DrawServerList () {
		if ( !ON_SERVERLIST ) {
			return;
		}

		Color cTmp = GUI.color;
		DrawDot( new Rect(0, 0, Screen.width, Screen.height), new Color(0f,0f,0f,0.7f) );
		
		float popupHeight = Screen.height * 0.075f;
		Rect mRect = new Rect(m_MinRect.x, m_MinRect.y, m_MinRect.width, m_MinRect.height*1.2f );
		DrawDot( mRect, Color.black );
		Rect rRect = new Rect(mRect.x, mRect.y, mRect.width, mRect.height*0.12f);
		DrawDot( new Rect(rRect.x, rRect.y, rRect.width, 2), new Color(1.0f,0.5f,0.0f,0.8f) );
		GUI.Label( rRect, "Server List", GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) );
		
		Rect lRect = new Rect(mRect.x + mRect.width*0.2f, mRect.y + mRect.height*0.17f, mRect.width*0.6f, mRect.height*0.14f);
		Rect iRect;
		Rect bRect;
		Rect mmRect;
		for ( int i = 0; i < m_ServerList.Count; i++ ) {
			
			iRect = new Rect(lRect.x, lRect.y+i*lRect.height*1.05f, lRect.width*0.68f, lRect.height);
			bRect = new Rect(lRect.x + lRect.width*0.7f, lRect.y+i*lRect.height*1.05f, lRect.width*0.3f, lRect.height);
			bool chk = false;
			if ( i == selectServerIndex ) { chk = true; }
			if( _Button( iRect, m_ServerList[i].Name, Color.white, chk ) ) {
				OnSelectServer ( i );
			}
			if( _Button( bRect, string.Empty, Color.white, chk ) ) {
				OnSelectServer ( i );
			}
			mmRect = new Rect(bRect.x + bRect.width*0.30f, bRect.y + bRect.height*0.4f, bRect.height*0.2f, bRect.height*0.2f);
			Color cBarColor = Color.green;
			switch ( m_ServerList[i].LoadLevel ) {
			case 1:
				cBarColor = Color.green;
				break;
			case 2:
				cBarColor = new Color(1.0f,0.5f,0.0f,0.8f);
				break;
			case 3:
				cBarColor = Color.red;
				break;
			}
			if ( m_ServerList[i].LoadLevel < 3 ) {
				cBarColor.a = Mathf.PingPong( Time.time * 2, 1 );
			}
			for( int b = 0; b < 3; b ++ ) {
				Rect mRect3 = new Rect(mmRect.x+mmRect.width*1.5f*b, mmRect.y, mmRect.width, mmRect.height);
				DrawUnderLine( mRect3, new Color(1f,1f,1f,0.5f) );
				if ( b <= m_ServerList[i].LoadLevel ) {
					DrawDot( mRect3, cBarColor );
				}
			}
		}  
		
		Rect mRect2 = new Rect(mRect.x + mRect.width/2 - popupHeight*1.5f, mRect.y + mRect.height - popupHeight*0.8f, popupHeight*3, popupHeight*0.9f);
		
		Rect rectBack2_1 = new Rect(mRect2.x - popupHeight*1.6f, mRect2.y, mRect2.width, mRect2.height);
		Rect rectBack2_2 = new Rect(mRect2.x + popupHeight*1.6f, mRect2.y, mRect2.width, mRect2.height);
		GUI.color = Color.white;
		bool bEnable = true;
		// Selecting a server at level 3 disables Select in name and accent only. A click still
		// closes the overlay but skips the table request.
		if ( selectServerIndex < m_ServerList.Count && m_ServerList[selectServerIndex].LoadLevel >= 3 ) {
			bEnable = false;
		}
		string strBtnMsg = (bEnable) ? "Select" : "Unable to connect";
		if ( _Button( mRect2, strBtnMsg, Color.white, bEnable ) ) {
			ON_SERVERLIST = false;
			if ( bEnable ) { DoOnSelectServer (); }
		}
		GUI.color = cTmp;
	}
	#endregion 
	 
	/// <summary>
	/// Draw order sets layering: black layer, then the menu, then the server overlay, then the
	/// popup, and the fade frame last so it covers everything.
	/// </summary>
	private void OnGUI () {
		if ( !mSynchedSuccessfully ) {
			DrawDot( new Rect(0f, 0f, Screen.width, Screen.height), Color.black );
		}

		switch ( m_MENUTYPE ) {
		case MENUTYPE.LOGIN:
			DrawLoginMenu();
			DrawServerList();
			break;
		case MENUTYPE.SIGN:
			DrawSignMenu();
			break;
		}
		DrawPopUp ();
		LoadingScreen.Instance.ScreenFadeInFrame();
	}
	
	/// <summary>
	/// Tints the texture in slot 0 with the given color and restores GUI.color afterwards, so
	/// callers' tint is not disturbed.
	/// </summary>
	private void DrawDot ( Rect _rRect, Color _cClr ) {
		
		Color cBackup = GUI.color;
		GUI.color = _cClr;
		GUI.DrawTexture ( _rRect, m_imgList[0] );
		GUI.color = cBackup;
	}
	
	/// <summary>
	/// Draws a one-pixel outline on all four edges, not only along the bottom.
	/// </summary>
	private void DrawUnderLine ( Rect _kRect, Color _cColor ) {
		DrawDot( new Rect(_kRect.x, _kRect.y, _kRect.width, 1), _cColor );
		DrawDot( new Rect(_kRect.x, _kRect.y + _kRect.height - 1, _kRect.width, 1), _cColor );
		DrawDot( new Rect(_kRect.x, _kRect.y, 1, _kRect.height), _cColor );
		DrawDot( new Rect(_kRect.x + _kRect.width - 1, _kRect.y, 1, _kRect.height), _cColor );
	}
	
	/// <summary>
	/// Draws a half-transparent backing with an orange top accent when _bBtn is true and a gray one
	/// otherwise. _bBtn does not stop clicks. It leaves GUI.color set to _cColor and returns
	/// GUI.Button's click result for this frame.
	/// </summary>
	private bool _Button ( Rect _Rect, string _strInfo, Color _cColor, bool _bBtn = true) {
		DrawDot( _Rect, new Color(0f,0f,0f,0.5f) );
		if ( _bBtn ) {
			DrawDot( new Rect(_Rect.x, _Rect.y, _Rect.width, 2), new Color(1.0f,0.5f,0.0f,0.8f) );
		} else {
			DrawDot( new Rect(_Rect.x, _Rect.y, _Rect.width, 2), new Color(0.5f,0.5f,0.5f,0.8f) );
		}
		GUI.color = _cColor;
		if ( GUI.Button ( _Rect, _strInfo, GameHolder.inst.GetGUISkin().GetStyle( "Text16" ) ) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// OK on this popup goes through CONFIRM's TIMEOUT case, which resets game data and reloads the
	/// Title scene.
	/// </summary>
	public void OnConnectTimeout () {
		SetPopUp (POPUPTYPE.OK, "Unable to Connect to server!", string.Empty);
		m_ePopUp = POPUPSTATE.TIMEOUT;
	}
	#endregion
}
