using UnityEngine;

/// <summary>
/// The client's session with the game's login/data server: the account it logs in with, the
/// chosen server, the current character slot and nickname, and the state of the last match. Plain
/// class; TitleManager calls Awake. The login type and the last login are kept in PlayerPrefs, so
/// they survive a restart.
/// </summary>
public class MatchSession {

	public string m_strAccessID = string.Empty;
	public string m_strLoginName = string.Empty;
	public string m_strPassword = string.Empty;
	public string m_strAddress = string.Empty;

	string m_strVersion = string.Empty;
	string m_strDeviceID = string.Empty;
	string m_strNickname = string.Empty;
	int m_nServerIndex = 0;
	int m_nUserCount = 0;
	int m_nSlot = 0;
	int m_nMatchResult = 0;
	int m_nLeaveCount = 0;
	int m_nTrialCount = 0;

	const string KEY_LOGINTYPE = "LoginType";
	const string KEY_LOGINID = "LoginID";
	const string KEY_LOGINPW = "LoginPW";

	static MatchSession instance = null;
	public static MatchSession inst {
		get {
			if( instance == null ) {
				instance = new MatchSession();
			}
			return instance;
		}
	}

	public void Awake () {
		m_strAccessID = GetLoginID();
		m_strPassword = PlayerPrefs.GetString( KEY_LOGINPW, string.Empty );
	}

	public void SetPayloadInfo ( string _strVersion ) { m_strVersion = _strVersion; }
	public void SetDeviceID ( string _strDeviceID ) { m_strDeviceID = _strDeviceID; }
	public string GetDeviceID () { return m_strDeviceID; }

	// The Photon server is the game server chosen on the Title screen.
	public string ServerIp { get { return m_strAddress; } }
	public void OnSetServerInfo ( int _nIndex ) { m_nServerIndex = _nIndex; }
	public void OnSetUserCount ( int _nCount ) { m_nUserCount = _nCount; }

	// Saves the login type with the account it was used for; the Title reads both back on the next run.
	public void SaveLoginType ( int _nType ) {
		PlayerPrefs.SetInt( KEY_LOGINTYPE, _nType );
		PlayerPrefs.SetString( KEY_LOGINID, m_strAccessID );
		PlayerPrefs.SetString( KEY_LOGINPW, m_strPassword );
		PlayerPrefs.Save();
	}
	public int GetLoginType () { return PlayerPrefs.GetInt( KEY_LOGINTYPE, 0 ); }
	public int GetPlatformIndex () { return GetLoginType(); }
	public string GetLoginID () { return PlayerPrefs.GetString( KEY_LOGINID, string.Empty ); }

	// The saved guest account (login type 2, TitleManager.LOGINTYPE.GUEST), or empty when the last
	// login was not a guest's.
	public string LoadGuestInfo () {
		if( GetLoginType() != 2 ) return string.Empty;
		return GetLoginID();
	}

	public void ClearLocalCache () {
		PlayerPrefs.DeleteKey( KEY_LOGINID );
		PlayerPrefs.DeleteKey( KEY_LOGINPW );
		PlayerPrefs.Save();
	}

	public void SelectCharacter ( int _nSlot ) { m_nSlot = _nSlot; }
	public int GetCurrentSlot () { return m_nSlot; }
	public int GetUserId () { return m_nSlot; }
	public int GetPlayerId () { return m_nSlot; }
	public int GetUserKey () { return m_nSlot; }
	public int GetCharacterId () { return m_nSlot; }
	public int GetCurrentCharacter () { return m_nSlot; }
	public int GetSelectedCharacter () { return m_nSlot; }
	public int GetCharacterSlot () { return m_nSlot; }

	public void SetNickname ( string _strName ) { m_strNickname = _strName; }
	public string GetNickname () { return m_strNickname; }
	public string GetPlayerName () { return m_strNickname; }
	public string GetCharName () { return m_strNickname; }
	public string GetUserName () { return m_strNickname; }

	// 0 none, 1 left the match, 2 matching failed, 3 match already started.
	public void SetMatchingResult ( int _nResult ) { m_nMatchResult = _nResult; }
	public void SetMatchState ( int _nResult ) { m_nMatchResult = _nResult; }
	public void SetEndReason ( int _nResult ) { m_nMatchResult = _nResult; }
	public void SetPhase ( int _nResult ) { m_nMatchResult = _nResult; }
	public int GetMatchingResult () { return m_nMatchResult; }

	public int GetLeaveCount () { return m_nLeaveCount; }
	public void SetLeaveCount ( int _nCount ) { m_nLeaveCount = _nCount; }
	public void SetTrialCount ( int _nCount ) { m_nTrialCount = _nCount; }

	public void ResetMatch () {
		m_nMatchResult = 0;
		m_nTrialCount = 0;
	}

	public void OnReset () {
		ResetMatch();
		m_nLeaveCount = 0;
	}

	// Forgets what the server sent for the last login, before it is asked again.
	public void RECV_Reset () {
		m_strNickname = string.Empty;
		m_nSlot = 0;
	}

	// Logout: the session ends; the saved login stays for the next run.
	public void Disconnect ( int _nReason ) {
		Debug.Log( "Disconnect = " + _nReason );
		RECV_Reset();
		OnReset();
	}
}
