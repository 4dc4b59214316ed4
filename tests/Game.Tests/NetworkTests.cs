using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// Each request path of NetworkCoroutines against the game server stand-in, driven by the Title as
// the game runs it.
public class NetworkTests : IDisposable
{
	public NetworkTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"));
		// The server file is named after the data folder, so both are new for each test.
		GameRun.Set("GAME_DATA_DIR=" + dir, "GAME_SERVER_DATA=" + dir + ".json", "GAME_PLATFORM_USER=alice");
		EngineLoop.Reset();
		// The clears follow the restart because the singletons still hold what an earlier test's
		// login put in them.
		DataServer.Restart();
		GameData.Instance.ClearCollections();
		UserData.Instance.Reset();
		RankService.inst.ResetState();
	}

	public void Dispose()
	{
		GameRun.End();
	}

	// A run of the Title screen: boots, then the player signs in with the platform account.
	static TitleManager Boot()
	{
		// MatchSession.inst keeps its credentials from one test to the next, so they are blanked
		// before each boot.
		MatchSession.inst.m_strAccessID = string.Empty;
		MatchSession.inst.m_strPassword = string.Empty;
		Resources.Register("UI/Skin/ui_skin_basic", new GUISkin());
		TitleManager title = new GameObject("TitleManager").AddComponent<TitleManager>();
		EngineLoop.Run(10);
		return title;
	}

	static TitleManager SignIn()
	{
		TitleManager title = Boot();
		title.BeginPlatformLogin();
		EngineLoop.Run(30);
		return title;
	}

	[Fact]
	public void SignUpThenLoginFillsTheGameData()
	{
		SignIn();
		DataServer.Account account = DataServer.inst.Find("Aalice");
		Assert.Equal("alice", account.Name);
		Assert.Equal("Aalice", MatchSession.inst.GetLoginID());
		Assert.Equal("alice", MatchSession.inst.GetNickname());
		// A new account starts with 1000 gold and effect (0, 0) in state 2; the login also fills
		// the catalogue and a rank board where alice holds rank 1.
		Assert.Equal(1000, UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD));
		Assert.Equal(2, UserData.Instance.GetStatusEffect(0, 0).state);
		Assert.Equal(22, GameData.Instance.GetWeaponCount());
		Assert.Equal(3, GameData.Instance.GetMissionCount());
		Assert.Equal(7, GameData.Instance.GetGemProductCount());
		Assert.Equal("Gem Handful", GameData.Instance.GetGemProduct(0).Name);
		Assert.Equal("alice", RankService.inst.GetRankBoardData(0).name);
		Assert.Equal(1, RankService.inst.GetRankMySelfData().rank);

		// The next run logs in with the saved account, without signing up again.
		account.Gold = 2500;
		// The gold changed only on the server, and user data is reset, so the 2500 read below must
		// come from the login's answer.
		EngineLoop.Reset();
		UserData.Instance.Reset();
		SignIn();
		Assert.Equal(2500, UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD));
	}

	[Fact]
	public void WrongPasswordAndBannedAccountAreRefused()
	{
		// The account already exists with another password, so sign-in ends in the NOTACCOUNT
		// popup with no player loaded.
		DataServer.inst.SignUp("Aalice", "secret", "alice", "", "device-0");
		TitleManager title = SignIn();
		Assert.Equal(TitleManager.POPUPSTATE.NOTACCOUNT, title.GetPopupState());
		Assert.Null(UserData.Instance.GetPlayer(0));

		DataServer.inst.Find("Aalice").Password = "1234";
		DataServer.inst.Find("Aalice").Banned = true;
		EngineLoop.Reset();
		title = SignIn();
		Assert.Equal(TitleManager.POPUPSTATE.ERROR, title.GetPopupState());
		Assert.Null(UserData.Instance.GetPlayer(0));
	}

	[Fact]
	public void RankBoardAndOwnRow()
	{
		DataServer.inst.SignUp("Aadam", "1234", "adam", "", "phone-2");
		DataServer.inst.SetRank(DataServer.inst.Find("Aadam"), 90, 3, 1, 20, 4, 0);
		TitleManager title = SignIn();
		// A tie on score and kills: the own row has the rank the board gives it.
		DataServer.inst.SetRank(DataServer.inst.Find("Aalice"), 90, 5, 2, 20, 6, 1);
		// ResetState drops the board filled at sign-in, so the two requests rebuild it from the
		// new rows.
		RankService.inst.ResetState();
		title.StartCoroutine(NetworkCoroutines.inst.RequestRankList(0));
		title.StartCoroutine(NetworkCoroutines.inst.RequestMyRank(MatchSession.inst.GetUserId(), 0));
		EngineLoop.Run(2);
		Assert.Equal(2, RankService.inst.GetRankBoardSize());
		RankService.RankBoardData me = RankService.inst.GetRankMySelfData();
		// The own rank counts from 1 and the board from 0, so me.rank - 1 must point back at
		// alice's row, whichever place the tie gives her.
		Assert.Equal("alice", RankService.inst.GetRankBoardData(me.rank - 1).name);
		Assert.Equal(5, me.win);
		Assert.Equal(6, me.headshot);
	}

	[Fact]
	public void LobbyRequestsAreAppliedAndAnswered()
	{
		// bob's account already holds the nickname bob, so the first change to it is refused and
		// alice keeps hers.
		DataServer.inst.SignUp("Abob", "1234", "bob", "", "phone-2");
		SignIn();
		LobbyManager lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
		lobby.StartCoroutine(NetworkCoroutines.inst.ChangeNickname("bob"));
		EngineLoop.Run(2);
		Assert.Equal("alice", DataServer.inst.Find("Aalice").Nickname);
		lobby.StartCoroutine(NetworkCoroutines.inst.ChangeNickname("ally"));
		lobby.StartCoroutine(NetworkCoroutines.inst.RequestBuyItem(0, 5, 60));
		lobby.StartCoroutine(NetworkCoroutines.inst.UpdateItemState(0, 3, 120, 1));
		lobby.StartCoroutine(NetworkCoroutines.inst.SendADSComplete());
		EngineLoop.Run(3);
		Assert.Equal("ally", DataServer.inst.Find("Aalice").Nickname);
		// Durations are checked as ranges because time passes between the purchase and the read:
		// 60 reads back between 59 and 60.
		Assert.InRange(UserData.Instance.GetStatusEffect(0, 5).Duration, 59, 60);
		Assert.Equal(1, UserData.Instance.GetItemEffect(0, 3).state);
		Assert.InRange(UserData.Instance.GetItemEffect(0, 3).Duration, 119f, 120f);
		Assert.Equal(DataServer.inst.AdCooldown, DataServer.inst.AdTimeLeft(DataServer.inst.Find("Aalice")));
	}
}
