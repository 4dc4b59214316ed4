using System;
using System.Collections.Generic;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// The Lobby's jobs, typed as a player would after a guest login, with the room server stand-in running.
public class LobbyTests : IDisposable
{
	/// <summary>
	/// Owned by one test: started in the constructor and stopped in Dispose, though one test stops
	/// it early.
	/// </summary>
	readonly RoomServer room;

	/// <summary>
	/// The server address is read only after RoomServerHelper.Start and passed as the
	/// GAME_PHOTON_SERVER setting. GameRun.Start then boots the game against it.
	/// </summary>
	public LobbyTests()
	{
		NewStart();
		room = RoomServerHelper.Start();
		GameRun.Start("GAME_PHOTON_SERVER=" + PhotonNetwork.PhotonServerSettings.ServerAddress);
	}

	// A guest's first login, into the Lobby.
	static void GuestLogin()
	{
		// GameRun.Until gives the Title screen up to 900 frames to draw the button.
		Assert.True(GameRun.Until("Play As Guest"));
		GameRun.Type("click \"Play As Guest\"", "click \"OK\"");
		Assert.True(GameRun.UntilScene("Lobby"));
	}

	// Logged in, the room server's lobby joined and the soldier list drawn.
	static void Lobby()
	{
		GuestLogin();
		Assert.True(Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby));
		Assert.True(GameRun.Until("Rifleman"));
	}

	/// <summary>
	/// Order matters: the client disconnects and a frame runs before the room server stops. The
	/// singletons are reset before GameRun.End gives back the console and unsets the settings.
	/// </summary>
	public void Dispose()
	{
		PhotonNetwork.Disconnect();
		EngineLoop.Frame();
		room.Stop();
		NewStart();
		GameRun.End();
	}

	// What a match and the soldier choice leave in the game's singletons, as a new start would have it.
	static void NewStart()
	{
		// GameRun.Restart also clears the game mode, but the selected soldier slot is reset only
		// here.
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
		MatchSession.inst.SelectCharacter(0);
	}

	static DataServer.Account Me { get { return DataServer.inst.Find(MatchSession.inst.m_strAccessID); } }
	/// <summary>
	/// Gold and Gem read the client's user properties, not the server account.
	/// </summary>
	static int Gold { get { return UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD); } }
	static int Gem { get { return UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM); } }

	/// <summary>
	/// Polls up to 600 frames and checks once more at the end. A condition that becomes true on the
	/// last frame still counts.
	/// </summary>
	static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++)
		{
			EngineLoop.Frame();
			Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>
	/// Each text must already be drawn before it is clicked; the failed assertion names that text.
	/// Three frames after each click let the next screen draw before the next text is checked.
	/// </summary>
	static void Click(params string[] texts)
	{
		foreach (string text in texts)
		{
			Assert.True(GameRun.Shows(text), text);
			GameRun.Type("click \"" + text + "\"", "frames 3");
		}
	}

	// Each price row draws its currency icon once.
	static void IconsOnce()
	{
		// Keeps the dump lines that name a currency icon. Two identical lines mean the same icon
		// was drawn twice, and the set would then be smaller than the list.
		List<string> icons = IMGUIRecorder.Dump().FindAll(l => l.Contains("\"ui_lobby_g"));
		Assert.Equal(icons.Count, new HashSet<string>(icons).Count);
	}

	// The first-run country popup closed with its default country, and its nickname popup cancelled.
	static void PastFirstRun()
	{
		// "Select" keeps the popup's default country and "CANCEL" skips the nickname. The wait
		// ends once the server account's Process reaches 1.
		Lobby();
		Click("Select", "CANCEL");
		Assert.True(Until(() => Me.Process == 1));
	}

	[Fact]
	public void Opens_WithLevelCurrencyAndSoldiers()
	{
		Lobby();
		Assert.True(PhotonNetwork.connected);
		Assert.True(GameRun.Shows("Lv 1"));
		// 1000 is the starting gold, which later tests also assume.
		Assert.True(GameRun.Shows("1000"));
		Assert.True(GameRun.Shows("Rifleman") && GameRun.Shows("Engineer") && GameRun.Shows("Recon"));
	}

	[Fact]
	public void FirstRun_CountryThenNickname_SavedOrRefusedWhenInUse()
	{
		Lobby();
		Assert.True(GameRun.Shows("Country Selection"));
		Click("Uruguay", "Select");
		Assert.True(Until(() => Me.Country == 164));
		Assert.True(GameRun.Shows("Do you want to change nickname?"));
		// For a nickname "Guest1" this gives "Guest1XY"; anything longer is cut to 8 characters.
		string wanted = (MatchSession.inst.GetNickname() + "XY").Substring(0, 8);
		// Another copy of the game, on the same server file, signs up a player with that name.
		DataServer other = new DataServer();
		// The second DataServer shares the server file, so its sign-up takes the name before this
		// player asks for it.
		other.Request(() => other.SignUp("other", "", wanted, "", "elsewhere"));
		GameRun.Type("type XY");
		Click("CHANGE");
		Assert.True(Until(() => GameRun.Shows("Nickname Already In use!")));
		// Renaming the other player frees the name, so the second CHANGE succeeds.
		other.Request(() => other.ChangeNickname(other.Find("other"), "someone"));
		Click("CHANGE");
		Assert.True(Until(() => Me.Nickname == wanted));
		Assert.Equal(wanted, MatchSession.inst.GetNickname());
		Assert.False(GameRun.Shows("CHANGE"));
	}

	[Fact]
	public void MenuTabs_SwitchThePanel()
	{
		PastFirstRun();
		Click("Loadout");
		Assert.True(GameRun.Shows(" Weapon"));
		Click("Training");
		Assert.True(GameRun.Shows(" Training"));
		Click("Store");
		Assert.True(GameRun.Shows(" Goods"));
		Click("Option");
		Assert.True(GameRun.Shows(" Option"));
		Click("Soldier");
		Assert.True(GameRun.Shows(" Character Selection"));
	}

	[Fact]
	public void Soldiers_PickSwitchSetAndUnlockWithGold()
	{
		PastFirstRun();
		Click("Engineer");
		Assert.Equal(1, MatchSession.inst.GetCurrentSlot());
		LobbyManager lobby = GameObject.Find("LobbyManager").GetComponent<LobbyManager>();
		Assert.True(lobby.m_listTank[1].GetComponent<Renderer>().enabled);
		Assert.False(lobby.m_listTank[0].GetComponent<Renderer>().enabled);
		// Soldier 1's first bone holds a clone of its default rifle prefab.
		Assert.Equal("prefM1Garand(Clone)", lobby.m_listTank[1].GetComponent<EquipNode>().GetBone(0).GetChild(0).name);
		// The unowned soldier costs 5000 gold: refused with 1000, bought with 6000.
		Click("Buy");
		// With only 1000 gold the purchase fails, and the server has no character in slot 1.
		Assert.Null(DataServer.inst.GetCharacter(Me, 1));
		UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GOLD, 6000);
		Click("Buy");
		Assert.True(Until(() => UserData.Instance.GetPlayer(1) != null));
		Assert.NotNull(DataServer.inst.GetCharacter(Me, 1));
		// 6000 gold minus the 5000 price leaves 1000.
		Assert.Equal(1000, Gold);
		Assert.True(GameRun.Shows("Start Battle"));
		// The arrow switches to the other set of soldiers.
		GameRun.Type("click 721 202", "frames 2");
		Assert.True(lobby.m_listTank[4].GetComponent<Renderer>().enabled);
		Assert.False(lobby.m_listTank[1].GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void Loadout_RentEquipUnlockAndExpiry()
	{
		PastFirstRun();
		Click("Loadout", "Secondary");
		// The primary's weapon picked as secondary too gets a copy of its own, gone with the Loadout.
		GameRun.Type("click 417 168", "frames 3");	// the M1 Garand row
		Transform bone = GameObject.Find("Soldier0").GetComponent<EquipNode>().GetBone(1);
		// The copy hangs on soldier 0's secondary bone. Leaving the Loadout for the Soldier tab
		// removes it.
		Assert.Equal(1, bone.childCount);
		Click("Soldier");
		Assert.Equal(0, bone.childCount);
		Click("Loadout", "Secondary", "M1 Carbine");
		// The chosen weapon is shown on the soldier's secondary bone.
		Assert.Equal("prefM1carbine(Clone)", bone.GetChild(0).name);
		Click("7 Day");
		Assert.True(GameRun.Shows("3200"));
		IconsOnce();
		Click("Buy");
		// The 7-day rental is refused with 1000 gold. The 1-day one costs 800 and leaves 200.
		Assert.Null(UserData.Instance.GetStatusEffect(0, 2));
		Click("1 Day", "Buy");
		Assert.True(Until(() => UserData.Instance.GetStatusEffect(0, 2) != null));
		Assert.Equal(200, Gold);
		Click("Equip");
		// Per the later comment, Count 3 means weapon id 2 now sits in soldier 0's slot 1. The
		// server records item 2 in slot 2.
		Assert.Equal(3, UserData.Instance.ItemSlotInfo(0, 1).Count);
		Assert.True(Until(() => DataServer.inst.GetCharacter(Me, 0).Items[2].Slot == 2));
		// A level-locked weapon is unlocked for a day with gems.
		UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GEM, 50);
		Click("StG 44");
		Assert.True(GameRun.Shows("Required Level: 2"));
		Click("Unlock");
		// 50 gems minus the 20-gem unlock leaves 30.
		Assert.Equal(30, Gem);
		Assert.True(GameRun.Shows("Get 1 Day Pass!"));
		Click("OK");
		Assert.True(Until(() => UserData.Instance.GetStatusEffect(0, 1) != null));
		// The lobby's reload keeps the weapon in its slot (Count is the weapon's id + 1).
		GameObject.Find("LobbyManager").GetComponent<LobbyManager>().ReloadLobby();
		Assert.Equal(3, UserData.Instance.ItemSlotInfo(0, 1).Count);
		// The rental runs out: the slot falls back to the default weapon.
		UserData.Instance.GetStatusEffect(0, 2).Duration = 0.01;
		GameRun.Type("frames 2");
		Assert.Equal(0, UserData.Instance.ItemSlotInfo(0, 1).Count);
		Assert.Equal(1, UserData.Instance.ItemSlotInfo(0, 0).Count);
		Assert.Equal(0, UserData.Instance.GetStatusEffect(0, 2).state);
	}

	[Fact]
	public void Training_UnlockTrainFinishAndTimerEnd()
	{
		PastFirstRun();
		UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GEM, 600);
		UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GOLD, 2000);
		// A rental length picked in the Loadout does not change the training price.
		Click("Loadout", "M1 Carbine", "7 Day", "Training");
		Assert.True(Until(() => UserData.Instance.GetItemEffect(0, 0) != null));
		IconsOnce();
		Click("500");
		// 2000 gold minus the 500 training price leaves 1500.
		Assert.Equal(1500, Gold);
		Assert.True(Until(() => UserData.Instance.GetItemEffect(0, 0).state == 1));
		IconsOnce();
		Click("Finish");
		// 600 gems minus 10 to finish early leave 590. Another 20 to unlock Endurance leave 570.
		Assert.Equal(590, Gem);
		Assert.Equal(1, UserData.Instance.GetItemEffect(0, 0).Source);
		Assert.True(GameRun.Shows("Level: 2"));
		// The next stage is locked until the level; gems unlock it, then its timer's end raises its level.
		Click("Endurance", "Unlock");
		Assert.Equal(570, Gem);
		Assert.True(Until(() => UserData.Instance.GetItemEffect(0, 1) != null));
		Click("800");
		Assert.True(Until(() => UserData.Instance.GetItemEffect(0, 1).state == 1));
		// The same expiry trick as the rental: the timer's end raises Source to 1, first on the
		// client and then on the server.
		UserData.Instance.GetItemEffect(0, 1).Duration = 0.01f;
		GameRun.Type("frames 2");
		Assert.Equal(1, UserData.Instance.GetItemEffect(0, 1).Source);
		Assert.True(Until(() => DataServer.inst.GetTraining(Me, 0, 1).Source == 1));
	}

	[Fact]
	public void Store_GoldForGemsAndGemsThroughTheStore()
	{
		PastFirstRun();
		UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GEM, 600);
		Click("Store", "Buy");
		Assert.True(GameRun.Shows("Realy Buy Item?"));
		Click("OK");
		// 10 gems buy 1000 gold: 600 becomes 590 gems and 1000 becomes 2000 gold.
		Assert.Equal(2000, Gold);
		Assert.Equal(590, Gem);
		// The store answers unpaid: no gems. A paid answer adds the product's gems.
		Click("Gem", "Gem Pouch", "Buy", "OK");
		Assert.True(Until(() => GameRun.Shows("In-app purchase Failed")));
		Assert.Equal(590, Gem);
		Click("OK");
		// The flag covers only the next purchase. The paid answer adds 110 gems: 590 becomes 700.
		UnityEngine.Purchasing.StandInStore.PayNextPurchase();
		Click("Buy", "OK");
		Assert.Equal(700, Gem);
	}

	[Fact]
	public void FreeReward_AdThenGoldThenCooldown()
	{
		PastFirstRun();
		Click("Free Reward");
		Assert.True(GameRun.Shows("Congratulations!"));
		// Substring(9) skips the prefix "Get Gold ", leaving the reward number.
		int reward = int.Parse(IMGUIRecorder.Controls.Find(c => c.text != null && c.text.StartsWith("Get Gold ")).text.Substring(9));
		Click("OK");
		Assert.Equal(1000 + reward, Gold);
		// The cooldown counter then reads just under ten minutes, and the reward button is gone.
		Assert.True(Until(() => GameRun.Shows("00h:09m:5")));
		Assert.False(GameRun.Shows("Free Reward"));
		// The restart keeps saved data and the server file, so a returning player gets "Play Game"
		// and the gold is still there.
		GameRun.Restart();
		Assert.True(GameRun.Until("Play Game"));
		GameRun.Type("click \"Play Game\"");
		Assert.True(GameRun.UntilScene("Lobby"));
		Assert.Equal(1000 + reward, Gold);
	}

	[Fact]
	public void Option_CountryPlaySettingsAndLogout()
	{
		PastFirstRun();
		Click("Option");
		// The coordinates open the country popup from the Option panel.
		GameRun.Type("click 456 171", "frames 2");
		Click("Uruguay", "Select");
		Assert.True(Until(() => Me.Country == 164));
		// "-" lowers the first play setting from 100 to 90, and "ON" switches the second to OFF.
		// Both are saved under PLAYSETTYPE0 and PLAYSETTYPE1.
		Click("-", "ON");
		Assert.True(GameRun.Shows("90") && GameRun.Shows("OFF"));
		Click("Soldier");
		Assert.Equal(90, PrefsStore.GetInt("PLAYSETTYPE0", 100, true));
		Assert.Equal(0, PrefsStore.GetInt("PLAYSETTYPE1", 1, true));
		Click("Option");
		// The coordinates pick logout, and its OK returns to the Title scene.
		GameRun.Type("click 456 272", "frames 2");
		Click("OK");
		Assert.True(GameRun.UntilScene("Title"));
	}

	[Fact]
	public void Ranking_ShowsTheBoardAndOwnRow()
	{
		PastFirstRun();
		DataServer.inst.SignUp("other", "", "Rival", "", "elsewhere");
		DataServer.inst.SetRank(DataServer.inst.Find("other"), 50, 3, 1, 9, 0, 0);
		// The coordinates open the ranking board; five frames let it fill in.
		GameRun.Type("click 166 557", "frames 5");
		Assert.True(GameRun.Shows(" Ranking"));
		Assert.True(GameRun.Shows("Rival") && GameRun.Shows("3/1"));
		Assert.True(GameRun.Shows(MatchSession.inst.GetNickname()));
	}

	[Fact]
	public void AccountUsedElsewhere_PopupThenTitle()
	{
		PastFirstRun();
		DataServer other = new DataServer();
		// A login from another device, written to the shared server file. The next Lobby request,
		// made by the Loadout click, sees it.
		other.Request(() => other.Login(MatchSession.inst.m_strAccessID, MatchSession.inst.m_strPassword, "another-phone"));
		Click("Loadout");
		Assert.True(Until(() => GameRun.Shows("Connected to other device")));
		Click("OK");
		Assert.True(GameRun.UntilScene("Title"));
	}

	[Fact]
	public void Banned_PopupOnTheNextLobbyThenTitle()
	{
		PastFirstRun();
		// The ban is set on the server account and is noticed only when the Lobby loads again.
		Me.Banned = true;
		LoadingScreen.Instance.LoadScene("Lobby");
		Assert.True(Until(() => GameRun.Shows("because you are identified as a negative user")));
		Click("OK");
		Assert.True(GameRun.UntilScene("Title"));
	}

	[Fact]
	public void RoomServerGone_ErrorPopupThenTitle()
	{
		// With the room server stopped before login, the Lobby's connection fails.
		room.Stop();
		GuestLogin();
		Assert.True(Until(() => GameRun.Shows("Network connection is lost\n Restart")));
		Click("OK");
		Assert.True(GameRun.UntilScene("Title"));
	}

	[Fact]
	public void StartBattle_CreatesARoomThatASecondGameJoins()
	{
		PastFirstRun();
		Click("Start Battle");
		Assert.True(GameRun.UntilScene("Room"));
		Assert.True(PhotonNetwork.inRoom);
		string name = PhotonNetwork.room.Name;
		// A second peer swapped into PhotonNetwork makes its static calls act as another client.
		// The first peer is put back so Dispose disconnects the game's own peer.
		NetworkingPeer first = PhotonNetwork.networkingPeer, second = new NetworkingPeer();
		PhotonNetwork.networkingPeer = second;
		PhotonNetwork.ConnectUsingSettings("0.9");
		Assert.True(Until(() => PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster));
		PhotonNetwork.JoinRandomRoom();
		Assert.True(Until(() => PhotonNetwork.inRoom));
		Assert.Equal(name, PhotonNetwork.room.Name);
		second.Disconnect();
		PhotonNetwork.networkingPeer = first;
	}

	[Fact]
	public void BackFromAFailedMatch_ShowsTheResultPopup()
	{
		PastFirstRun();
		// A stored result of 2 makes the next Lobby show the failure popup. Closing it sets the
		// result back to 0.
		MatchSession.inst.SetMatchingResult(2);
		LoadingScreen.Instance.LoadScene("Lobby");
		GameRun.Type("frames 3");
		Assert.True(GameRun.Shows("Matching failed"));
		Click("OK");
		Assert.Equal(0, MatchSession.inst.GetMatchingResult());
	}
}
