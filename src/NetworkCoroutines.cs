/*
 * Every public request method hands an answer closure to Send, which puts a Request stamped with
 * its send time into m_listWait, yields at least one frame, and keeps yielding while DataServer
 * reports itself down. Once the server is up, Send removes the entry and passes the closure to
 * DataServer.Request. Update, polled every frame, empties the whole wait list as soon as any entry
 * is TIMEOUT seconds old, and every coroutine whose entry has vanished then ends without
 * answering. After login, TitleStep closures apply one part of the account and then call the next
 * TitleManager request method, and the shop step ends in EnterLobby. The helpers at the end copy
 * account data into UserData, RankService, GameData and any LobbyManager in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServer;

/// <summary>
/// The client side of the game's login/data server: one coroutine per request, started by the
/// screen that needs it. Each sends its request, waits a frame or more for the answer, applies the
/// answer to UserData, GameData, RankService and MatchSession, and calls the screen's handler.
/// A server that does not answer leaves the request waiting until Update's timeout ends it.
/// </summary>
public class NetworkCoroutines {

	/// <summary>
	/// Compared against Time.time, so this counts scaled game time: a request sent at 3.0 is timed
	/// out by the first Update at or after 13.0.
	/// </summary>
	const float TIMEOUT = 10f;

	class Request {
		/// <summary>
		/// Time.time when Send created the entry; Update measures the request's age from it.
		/// </summary>
		public float fSent;
	}

	/// <summary>
	/// Unanswered requests. An entry leaves either through Send's Remove once the server is up or
	/// through Update's Clear on timeout, and Send tells the two apart by whether its Remove
	/// succeeds.
	/// </summary>
	List<Request> m_listWait = new List<Request>();

	static NetworkCoroutines instance = null;
	public static NetworkCoroutines inst {
		get {
			if( instance == null ) {
				instance = new NetworkCoroutines();
			}
			return instance;
		}
	}

	DataServer Server { get { return DataServer.inst; } }

	/// <summary>
	/// Looks up the account by MatchSession's access id. Returns null when the server holds no such
	/// account, which TitleStep reports as a failed login and AccountRequest silently skips.
	/// </summary>
	DataServer.Account Me () {
		return Server.Find( MatchSession.inst.m_strAccessID );
	}

	LobbyManager GetLobby () {
		// The lookup is by object name at answer time, so on a screen with no LobbyManager object
		// the lobby callbacks below are simply not made.
		GameObject lobbyObject = GameObject.Find( "LobbyManager" );
		return lobbyObject == null ? null : lobbyObject.GetComponent<LobbyManager>();
	}

	/// <summary>
	/// As an iterator, nothing here runs until the caller starts the coroutine, so the request is
	/// timed from its first step, not from when the request method was called.
	/// </summary>
	IEnumerator Send ( System.Action _answer ) {
		Request req = new Request();
		req.fSent = Time.time;
		m_listWait.Add( req );
		// The do-while yields at least once, so an answer is never applied in the frame the
		// request started, even with the server up.
		do {
			yield return null;
		} while( m_listWait.Contains( req ) && Server.Down );
		// False only when Update cleared the list during the wait. The request has then timed out,
		// and its answer must not run after TitleManager was told of the timeout.
		if( !m_listWait.Remove( req ) ) {
			yield break;
		}
		Server.Request( _answer );
	}

	// Called by the Title every frame: a request left unanswered too long ends them all in a timeout.
	public void Update () {
		// One overdue entry ends every waiting request, younger ones included; their Send loops
		// find their entry gone and stop.
		foreach( Request req in m_listWait ) {
			if( Time.time - req.fSent < TIMEOUT ) continue;
			m_listWait.Clear();
			TitleManager.inst.OnConnectTimeout();
			// Returning right after Clear also keeps the foreach from advancing over a list that
			// has just changed, which would throw InvalidOperationException.
			return;
		}
	}

	#region TITLE
	public IEnumerator OnAgentAccess () {
		return Send( () => TitleManager.inst.OnConnectAgentAck( Server.AgentAccess() ) );
	}

	public IEnumerator OnGetRecentlyVersion ( bool _bGameCenter ) {
		return Send( () => TitleManager.inst.OnCheckServerAck( Server.Version, Server.AgentAccess(), Server.DownloadHost ) );
	}

	public IEnumerator ReadServerList ( bool _bGameCenter ) {
		return Send( () => {
			List<string[]> rows = Server.GetServers();
			foreach( string[] row in rows ) {
				// Columns 2 and 3 must be integers. int.Parse throws on anything else, and the
				// list is then never reported.
				TitleManager.inst.AddServer( row[0], row[1], int.Parse( row[2] ), int.Parse( row[3] ) );
			}
			// The row count goes to the Title both as text and as a number.
			TitleManager.inst.OnServerListReceived( rows.Count.ToString(), rows.Count );
		} );
	}

	public IEnumerator OnCheckID ( string _strID ) {
		return Send( () => TitleManager.inst.HandleIdCheck( Server.CheckId( _strID ) ) );
	}

	// Sign-up; a new account goes on to log in.
	public IEnumerator OnGetSignMessage ( string _strID, string _strPW, string _strName, string _strEmail ) {
		return Send( () => {
			int nResult = Server.SignUp( _strID, _strPW, _strName, _strEmail, MatchSession.inst.GetDeviceID() );
			// A negative result is the failure code passed to the Title's login handling, and the
			// session keeps its previous account.
			if( nResult < 0 ) {
				TitleManager.inst.HandleLoginResult( nResult );
				return;
			}
			// The new account becomes the session's, so the LOGIN state that follows uses it.
			// Nothing is written to PlayerPrefs here.
			MatchSession.inst.m_strAccessID = _strID;
			MatchSession.inst.m_strPassword = _strPW;
			MatchSession.inst.m_strLoginName = _strName;
			TitleManager.inst.OnState( TitleManager.LOGINSTATE.LOGIN );
		} );
	}

	// Fills GameData from the client's tables and checks the device the account was last used on.
	public IEnumerator OnTableInfoRequest ( int _nTableVersion ) {
		// This method is not an iterator, so the Title enters LOGIN_LISTEN the moment the method
		// is called, before the coroutine is started.
		TitleManager.inst.OnState( TitleManager.LOGINSTATE.LOGIN_LISTEN );
		return Send( () => {
			string strKey;
			int nResult = Server.Connect( MatchSession.inst.m_strAccessID, MatchSession.inst.GetDeviceID(), out strKey );
			// The tables go into GameData whatever Connect returned, and before the device check
			// is handled.
			ApplyTable( "weapon" );
			ApplyTable( "stage" );
			ApplyTable( "mission" );
			TitleManager.inst.SetPendingSessionKey( strKey );
			TitleManager.inst.HandleDeviceCheck( nResult );
		} );
	}

	public IEnumerator DoOnResumeServerConnecting () {
		return Send( () => TitleManager.inst.HandleLoginResult( Server.Login( MatchSession.inst.m_strAccessID, MatchSession.inst.m_strPassword, MatchSession.inst.GetDeviceID() ) ) );
	}

	public IEnumerator OnCharacterList () {
		// First step of the Title chain: it stores every character slot in UserData, then asks
		// TitleManager for the account data.
		return TitleStep( a => ApplyCharacters( a ), () => TitleManager.inst.RequestAccountRefresh() );
	}

	public IEnumerator OnSelectInfoAccess () {
		return OnCharacterList();
	}

	public IEnumerator OnAccountInfo () {
		return TitleStep( a => {
			UserData.Instance.SetUserProperty( UserData.USERPROPERTY.GOLD, a.Gold );
			UserData.Instance.SetUserProperty( UserData.USERPROPERTY.GEM, a.Gem );
			UserData.Instance.SetUserProperty( UserData.USERPROPERTY.PROCESS, a.Process );
			UserData.Instance.SetUserProperty( UserData.USERPROPERTY.COUNTRY, a.Country );
			MatchSession.inst.SetNickname( a.Nickname );
		}, () => TitleManager.inst.RequestInventoryData() );
	}

	public IEnumerator OnInventoryInfo () {
		return TitleStep( a => {
			foreach( DataServer.Character c in a.Characters.Values ) {
				foreach( DataServer.Item item in c.Items.Values ) {
					UserData.Instance.ModifyStatusEffect( c.Slot, item.Id, item.State, item.Slot, DataServer.Remaining( item.Until ) );
				}
				foreach( DataServer.Training t in c.Trainings.Values ) {
					UserData.Instance.ModifyItemEffect( c.Slot, t.Id, t.State, t.Source, DataServer.Remaining( t.Until ) );
				}
			}
		}, () => TitleManager.inst.RequestRankData() );
	}

	public IEnumerator OnRankInfo () {
		return TitleStep( a => {
			// The Title loads only the first page of the board.
			ApplyRankBoard( 0 );
			ApplyMyRank( a );
		}, () => TitleManager.inst.RequestFriendData() );
	}

	public IEnumerator OnFriendInfo () {
		return TitleStep( a => { }, () => TitleManager.inst.RequestNoticeData() );
	}

	public IEnumerator OnNoticeInfo () {
		return TitleStep( a => {
			foreach( string notice in Server.Notices ) {
				Debug.Log( "Notice = " + notice );
			}
		}, () => TitleManager.inst.RequestShopData() );
	}

	public IEnumerator OnShopInfo () {
		return TitleStep( a => ApplyTable( "shop" ), () => TitleManager.inst.EnterLobby() );
	}

	// One step of the Title's data chain after login: applies the account's data, then asks for the next.
	IEnumerator TitleStep ( System.Action<DataServer.Account> _apply, System.Action _next ) {
		return Send( () => {
			DataServer.Account a = Me();
			// A missing account fails the login with -1 and leaves _next uncalled, so the chain
			// stops at this step.
			if( a == null ) {
				TitleManager.inst.HandleLoginResult( -1 );
				return;
			}
			_apply( a );
			_next();
		} );
	}
	#endregion

	#region LOBBY
	public IEnumerator ConnectToPhoton () {
		// Only starts the connection. The coroutine ends one frame later without waiting for
		// Photon to connect.
		PhotonNetwork.ConnectUsingSettings( "0.9" );
		yield return null;
	}

	public IEnumerator UpdateCountry () {
		return AccountRequest( a => {
			// Order matters here: a.Country is read only after SaveAccount has passed the client's
			// country to the server.
			SaveAccount( a );
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.OnReadLocationAck( a.Country );
		} );
	}

	public IEnumerator UpdateProcess () {
		return AccountRequest( a => SaveAccount( a ) );
	}

	public IEnumerator ChangeNickname ( string _strNickname ) {
		return Send( () => {
			int nResult = Server.ChangeNickname( Me(), _strNickname );
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.OnNicknameResult( nResult );
		} );
	}

	public IEnumerator Unlock ( int _nSlot ) {
		return AccountRequest( a => {
			DataServer.Character c = Server.Unlock( a, _nSlot );
			SaveAccount( a );
			UserData.Instance.ModifyHeroInfo( c.Slot, c.Score, c.Level, c.Group, c.Tier, c.Kill, c.Death, c.SourceId, c.Flags );
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.ReloadLobby();
		} );
	}

	public IEnumerator RequestBuyItem ( int _nSlot, int _nItemId, int _nSeconds ) {
		return AccountRequest( a => {
			// The purchase reaches the server before SaveAccount writes the client's currencies
			// back. ApplyItem then shows the remaining time that BuyItem returned.
			int nRemain = Server.BuyItem( a, _nSlot, _nItemId, _nSeconds );
			SaveAccount( a );
			ApplyItem( a, _nSlot, _nItemId, nRemain );
		} );
	}

	public IEnumerator RequestStatusUpdate ( int _nSlot, int _nItemId ) {
		return AccountRequest( a => ApplyItem( a, _nSlot, _nItemId, Server.ItemTimeLeft( a, _nSlot, _nItemId ) ) );
	}

	public IEnumerator UpdateItemState ( int _nSlot, int _nStageId, int _nSeconds, int _nSource ) {
		return AccountRequest( a => {
			Server.SetTraining( a, _nSlot, _nStageId, _nSeconds, _nSource );
			SaveAccount( a );
			ApplyTraining( a, _nSlot, _nStageId );
		} );
	}

	public IEnumerator RequestStageUnlock ( int _nSlot, int _nStageId, int _nSeconds, int _nSource ) {
		return UpdateItemState( _nSlot, _nStageId, _nSeconds, _nSource );
	}

	public IEnumerator RequestItemEffectUpdate ( int _nSlot, int _nStageId ) {
		return AccountRequest( a => ApplyTraining( a, _nSlot, _nStageId ) );
	}

	public IEnumerator RequestRankList ( int _nPage ) {
		return AccountRequest( a => ApplyRankBoard( _nPage ) );
	}

	public IEnumerator RequestMyRank ( int _nUserId, int _nPage ) {
		return AccountRequest( a => ApplyMyRank( a ) );
	}

	public IEnumerator SendChangeTankDisplay ( int _nSlot, int _nItemId ) {
		return AccountRequest( a => Server.SetDisplay( a, _nSlot, _nItemId ) );
	}

	public IEnumerator SendTankSlot ( int _nSlot, int _nItemId, int _nState, int _nEquipSlot ) {
		return AccountRequest( a => Server.SetItem( a, _nSlot, _nItemId, _nState, _nEquipSlot ) );
	}

	public IEnumerator SendUserStatus ( int _nSlot, int score, int win, int lose, int draw, int kill, int death, int headshot, int survivalWin ) {
		return AccountRequest( a => Server.SetCharacter( a, _nSlot, score, win, lose, draw, kill, death, headshot, survivalWin ) );
	}

	public IEnumerator SendItemEffectState ( int _nSlot, int _nStageId, int _nState, int _nSource ) {
		return AccountRequest( a => Server.SetTrainingState( a, _nSlot, _nStageId, _nState, _nSource ) );
	}

	public IEnumerator SendReadADSTime () {
		return AccountRequest( a => {
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.OnReadAdTimeAck( Server.AdTimeLeft( a ) );
		} );
	}

	public IEnumerator RequestVideoLogin () {
		return SendReadADSTime();
	}

	// Tells the lobby when the account has been logged in on another device since.
	public IEnumerator SendMacUser ( int _nCheck ) {
		return AccountRequest( a => {
			LobbyManager lobby = GetLobby();
			if( lobby != null && a.Device != MatchSession.inst.GetDeviceID() ) lobby.OnReadMacAck();
		} );
	}

	// Authority kind 4 is a banned account.
	public IEnumerator SendUserAuthority () {
		return AccountRequest( a => {
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.OnReadAuthorityAck( a.Banned ? 4 : 0 );
		} );
	}

	public IEnumerator SendDynamicAdKind () {
		return AccountRequest( a => {
			SaveAccount( a );
			Debug.Log( "AdTime = " + Server.AdTimeLeft( a ) );
		} );
	}

	public IEnumerator SendADSFail () {
		return AccountRequest( a => Debug.Log( "ADS failed" ) );
	}

	public IEnumerator SendADSComplete () {
		return AccountRequest( a => {
			Server.WatchedAd( a );
			SaveAccount( a );
			LobbyManager lobby = GetLobby();
			if( lobby != null ) lobby.OnWatchAdAck();
		} );
	}

	public IEnumerator SendPurchaseProduct ( int _nKind, int _nIndex ) {
		return AccountRequest( a => SaveAccount( a ) );
	}
	#endregion

	#region ROOM_RESULT
	public IEnumerator SyncUser ( int _nSlot ) {
		return AccountRequest( a => {
			DataServer.Character c = Server.GetCharacter( a, _nSlot );
			// Unlike Unlock, a slot the account lacks is skipped rather than dereferenced.
			if( c != null ) UserData.Instance.ModifyHeroInfo( c.Slot, c.Score, c.Level, c.Group, c.Tier, c.Kill, c.Death, c.SourceId, c.Flags );
		} );
	}

	public IEnumerator RefreshUserInfo () {
		return AccountRequest( a => SaveAccount( a ) );
	}

	public IEnumerator SendPlayerResult ( int _nSlot, int score, int win, int lose, int draw, int kill, int death, int headshot, int survivalWin ) {
		return SendUserStatus( _nSlot, score, win, lose, draw, kill, death, headshot, survivalWin );
	}

	public IEnumerator SendRankResult ( int _nSlot, int score, int win, int lose, int kill, int headshot, int survivalWin ) {
		return AccountRequest( a => Server.SetRank( a, score, win, lose, kill, headshot, survivalWin ) );
	}
	#endregion

	#region APPLY
	IEnumerator AccountRequest ( System.Action<DataServer.Account> _request ) {
		return Send( () => {
			DataServer.Account a = Me();
			// A missing account drops the request without a word; unlike TitleStep, no handler is
			// called.
			if( a != null ) _request( a );
		} );
	}

	// The account's currencies, progress and country as the client holds them.
	void SaveAccount ( DataServer.Account a ) {
		UserData data = UserData.Instance;
		// Data flows from client to server here: the account receives UserData's gold, gem,
		// process and country.
		Server.UpdateAccount( a, data.GetUserProperty( UserData.USERPROPERTY.GOLD ), data.GetUserProperty( UserData.USERPROPERTY.GEM ),
			data.GetUserProperty( UserData.USERPROPERTY.PROCESS ), data.GetUserProperty( UserData.USERPROPERTY.COUNTRY ) );
	}

	void ApplyCharacters ( DataServer.Account a ) {
		foreach( DataServer.Character c in a.Characters.Values ) {
			UserData.Instance.ModifyHeroInfo( c.Slot, c.Score, c.Level, c.Group, c.Tier, c.Kill, c.Death, c.SourceId, c.Flags );
		}
	}

	void ApplyItem ( DataServer.Account a, int _nSlot, int _nItemId, int _nRemain ) {
		DataServer.Character c = Server.GetCharacter( a, _nSlot );
		DataServer.Item item;
		// If the account lacks the character or the item, both UserData and the lobby are left
		// unchanged.
		if( c == null || !c.Items.TryGetValue( _nItemId, out item ) ) return;
		UserData.Instance.ModifyStatusEffect( _nSlot, _nItemId, item.State, item.Slot, _nRemain );
		LobbyManager lobby = GetLobby();
		if( lobby != null ) lobby.SetItemValue( _nSlot, _nItemId, _nRemain );
	}

	void ApplyTraining ( DataServer.Account a, int _nSlot, int _nStageId ) {
		DataServer.Training t = Server.GetTraining( a, _nSlot, _nStageId );
		if( t == null ) return;
		// The remaining time is worked out here from the stored end time, whereas ApplyItem is
		// handed its remainder by the caller.
		int nRemain = DataServer.Remaining( t.Until );
		UserData.Instance.ModifyItemEffect( _nSlot, _nStageId, t.State, t.Source, nRemain );
		LobbyManager lobby = GetLobby();
		if( lobby != null ) lobby.OnTrainingTimeUpdate( _nSlot, _nStageId, nRemain );
	}

	void ApplyRankBoard ( int _nPage ) {
		List<DataServer.RankRow> rows = Server.RankBoard( _nPage );
		foreach( DataServer.RankRow r in rows ) {
			RankService.inst.AddRankBoardData( r.Rank, r.Name, r.Country, r.Win, r.Lose, r.Score, r.Exp, r.Gold, r.Kill, r.KillStreak, r.SurvivalWin );
		}
		// Marks where the next page starts: page 2 with 7 rows gives 2 × RANK_PAGE + 7.
		RankService.inst.SetRankBoardStart( _nPage * DataServer.RANK_PAGE + rows.Count );
	}

	void ApplyMyRank ( DataServer.Account a ) {
		DataServer.RankRow r = Server.MyRank( a );
		RankService.inst.SetRankMySelfData( r.Rank, r.Score, r.Exp, r.Gold, r.Kill, r.KillStreak, r.SurvivalWin );
		// SetRankMySelfData leaves these out; the result screen adds to the wins and losses it finds here.
		RankService.RankBoardData me = RankService.inst.GetRankMySelfData();
		me.name = r.Name;
		me.country = r.Country;
		me.win = r.Win;
		me.lose = r.Lose;
	}

	// Adds the rows of one catalogue table to GameData; ids it holds already are kept.
	void ApplyTable ( string _strTable ) {
		GameData data = GameData.Instance;
		foreach( string[] r in TableManager.inst.GetRows( _strTable ) ) {
			// Every row's first column is parsed as an int, so a table name outside the four cases
			// still throws on a bad id, even though it adds nothing.
			int id = int.Parse( r[0] );
			switch( _strTable ) {
			case "weapon":
				// Ids already present are skipped, so applying a table again, for example on a
				// second login, adds no duplicates and keeps the earlier entry.
				if( data.GetWeaponInfoByOrderIndex( id ) == null )
					data.AddWeapon( id, r[1], N( r[2] ), N( r[3] ), N( r[4] ), N( r[5] ), N( r[6] ), N( r[7] ), N( r[8] ), N( r[9] ), N( r[10] ), N( r[11] ), N( r[12] ), N( r[13] ), N( r[14] ) );
				break;
			case "stage":
				if( data.GetStage( id ) == null )
					data.AddStage( id, r[1], N( r[2] ), N( r[3] ), N( r[4] ), N( r[5] ), N( r[6] ), N( r[7] ) );
				break;
			case "mission":
				if( data.GetMission( id ) == null )
					data.AddMission( id, r[1], N( r[2] ), N( r[3] ), N( r[4] ), r[5] );
				break;
			case "shop":
				// Column 2 picks the lookup: 0 checks gold products by id, and any other value
				// checks gem products by id minus 7. For example, row id 9 with column 2 = 1
				// checks GetGemProduct(2), yet AddShopProduct still receives the unshifted id 9.
				if( ( N( r[2] ) == 0 ? data.GetGoldProduct( id ) : data.GetGemProduct( id - 7 ) ) == null )
					data.AddShopProduct( id, r[1], N( r[2] ), N( r[3] ), r[4], r[5], r[6] );
				break;
			}
		}
	}

	static int N ( string _str ) {
		// Throws FormatException on a non-numeric cell and OverflowException outside the int
		// range. Nothing catches either, so one bad cell stops the rest of the answer.
		return int.Parse( _str );
	}
	#endregion
}
