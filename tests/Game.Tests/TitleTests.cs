/*
 * Drives the game's Title screen end to end through GameRun. Most tests start a run with setting
 * strings, type commands such as clicks and frame counts, and check the shown texts, the active
 * scene and the data server's accounts. GameRun.Restart starts the game again. When it is given a
 * fresh GAME_DATA_DIR, the client loses its saved login while the server keeps the account. xUnit
 * disposes each test's instance, so GameRun.End runs after every test.
 */
using GameServer;
using UnityEngine;
using Xunit;

// The Title screen's jobs, driven through the start's scenes with its typed commands.
public class TitleTests : System.IDisposable
{
	public void Dispose()
	{
		// Ends the run the test started; it is reached even when an assertion has already failed.
		GameRun.End();
	}

	// A guest's first start on this device, into the Lobby.
	static void GuestIntoLobby()
	{
		Assert.True(GameRun.Until("Play As Guest"));
		// Both clicks are typed together: the guest button, then the OK of its confirmation popup.
		GameRun.Type("click \"Play As Guest\"", "click \"OK\"");
		Assert.True(GameRun.UntilScene("Lobby"));
	}

	[Fact]
	public void Boot_ShowsTheTitleMenu()
	{
		// The host setting reaches MatchSession's address, which the last assertion checks.
		GameRun.Start("GAME_SERVER_HOST=boot.test");
		GameRun.Type("frames 10");
		Assert.True(GameRun.Shows("Play As Guest") && GameRun.Shows("Sign in with Google"));
		Assert.Equal("boot.test", MatchSession.inst.m_strAddress);
	}

	[Fact]
	public void GuestFirstTime_SignsUpUnderTheGuestNameAndEntersTheLobby()
	{
		GameRun.Start("GAME_DEVICE_ID=phone-1234");
		Assert.True(GameRun.Until("Play As Guest"));
		GameRun.Type("click \"Play As Guest\"");
		Assert.True(GameRun.Shows("Try as guset account?"));
		GameRun.Type("click \"OK\"");
		Assert.True(GameRun.UntilScene("Lobby"));
		// The expected names across these tests put "Guest" before the device id's last four
		// characters: phone-1234 gives Guest1234, and device-0 gives Guestce-0.
		Assert.Equal("Guest1234", DataServer.inst.Find("phone-1234").Name);
		GameRun.Type("frames 120");
		// After the Lobby loads, 120 more frames pass before the loading screen is expected to
		// report no screen.
		Assert.Equal(LoadingScreen.SCREENTYPE.NONE, LoadingScreen.Instance.GetState());
	}

	// The server keeps the account in its file: the next start logs in with the saved id.
	[Fact]
	public void GuestNextStart_LogsInAgainWithoutThePopup()
	{
		GameRun.Start("GAME_DEVICE_ID=device-0");
		GuestIntoLobby();
		// Restarting on the same data dir keeps the saved login, so the menu offers Play Game and
		// no guest popup appears.
		GameRun.Restart();
		Assert.True(GameRun.Until("Play Game"));
		GameRun.Type("click \"Play Game\"");
		Assert.False(GameRun.Shows("Try as guset account?"));
		Assert.True(GameRun.UntilScene("Lobby"));
		Assert.Equal("Guestce-0", MatchSession.inst.GetNickname());
		// The expected gold is the amount a new guest account starts with on this server.
		Assert.Equal(1000, UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD));
	}

	// A first start left while loading: the next start logs in with the login its sign-up saved.
	[Fact]
	public void GuestFirstStartLeftWhileLoading_NextStartLogsIn()
	{
		GameRun.Start("GAME_DEVICE_ID=device-0");
		Assert.True(GameRun.Until("Play As Guest"));
		GameRun.Type("click \"Play As Guest\"", "click \"OK\"");
		// The restart comes while the loading text is up, after the sign-up has already saved the
		// login.
		Assert.True(GameRun.Until("Loading.."));
		GameRun.Restart();
		Assert.True(GameRun.Until("Play Game"));
		GameRun.Type("click \"Play Game\"");
		Assert.True(GameRun.UntilScene("Lobby"));
	}

	// A guest sign on an id the server holds (its saved login cleared) is refused: the password is the saved one.
	[Fact]
	public void GuestSignOnAnExistingId_IsRefused()
	{
		GameRun.Start("GAME_DEVICE_ID=device-0");
		GuestIntoLobby();
		// A fresh data dir drops the saved login, but the server still holds device-0's account.
		// The new guest sign-up therefore meets an existing id.
		GameRun.Restart("GAME_DATA_DIR=" + System.IO.Directory.CreateTempSubdirectory("game").FullName);
		Assert.True(GameRun.Until("Play As Guest"));
		GameRun.Type("click \"Play As Guest\"", "click \"OK\"");
		Assert.True(GameRun.Until("Please check ID or Password!"));
	}

	[Fact]
	public void PlatformSignIn_WithTheSettingLogsInANewId()
	{
		GameRun.Start("GAME_PLATFORM_USER=alice");
		Assert.True(GameRun.Until("Sign in with Google"));
		GameRun.Type("click \"Sign in with Google\"");
		Assert.True(GameRun.UntilScene("Lobby"));
		// The platform user name is looked up on the server with a leading A: "alice" gives
		// "Aalice".
		Assert.NotNull(DataServer.inst.Find("Aalice"));
	}

	/// <summary>
	/// An empty user gives the failure popup; a two-letter one is under the four-letter minimum.
	/// </summary>
	[Theory]
	[InlineData("", "Google Login failed")]
	[InlineData("ab", "Be at least 4 characters!")]
	public void PlatformSignIn_RefusedThenOkShowsTheMenuAgain(string user, string popup)
	{
		GameRun.Start("GAME_PLATFORM_USER=" + user);
		GameRun.Type("frames 60", "click \"Sign in with Google\"", "frames 1");
		Assert.True(GameRun.Until(popup));
		GameRun.Type("click \"OK\"", "frames 1");
		Assert.True(GameRun.Shows("Sign in with Google"));
	}

	[Theory]
	[InlineData("unknown", "Please check ID or Password!")]
	[InlineData("password", "Password is wrong!")]
	public void LoginRefused_PopupThenOkReturnsToANewTitle(string change, string popup)
	{
		GameRun.Start("GAME_DEVICE_ID=device-0");
		GuestIntoLobby();
		// "unknown" points the server at a new, empty data file, so the saved id is not found;
		// "password" keeps the account but changes its password.
		if (change == "unknown") GameRun.Set("GAME_SERVER_DATA=" + System.IO.Path.GetTempFileName() + ".json");
		else DataServer.inst.Find("device-0").Password = "other";
		DataServer.inst.Request(() => { });
		GameRun.Restart();
		Assert.True(GameRun.Until("Play Game"));
		GameRun.Type("click \"Play Game\"");
		Assert.True(GameRun.Until(popup));
		GameRun.Type("click \"OK\"");
		Assert.True(GameRun.Until("Play As Guest"));
	}

	[Fact]
	public void LoginRefused_BannedAccountKeepsTheMenuHidden()
	{
		GameRun.Start("GAME_DEVICE_ID=device-0");
		GuestIntoLobby();
		DataServer.inst.Find("device-0").Banned = true;
		DataServer.inst.Request(() => { });
		GameRun.Restart();
		Assert.True(GameRun.Until("Play Game"));
		GameRun.Type("click \"Play Game\"");
		Assert.True(GameRun.Until("because you are identified as a negative user"));
		GameRun.Type("click \"OK\"", "frames 5");
		// A banned account's OK leaves neither menu button on screen, unlike the other refusals.
		Assert.False(GameRun.Shows("Play Game") || GameRun.Shows("Play As Guest"));
	}

	[Fact]
	public void NewerServerVersion_PopupOkOpensTheDownloadAddress()
	{
		// A server version above the game's own shows the version popup, and its OK asks the
		// engine to open the store page.
		GameRun.Start("GAME_SERVER_VERSION=0.1.0");
		Assert.True(GameRun.Until("Not latest version!"));
		GameRun.Type("click \"OK\"");
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.game", GameRun.Output.ToString());
	}

	[Fact]
	public void OlderServerVersion_GoesOnToTheMenu()
	{
		// A lower server version gives no popup, and the host setting still reaches the session.
		GameRun.Start("GAME_SERVER_VERSION=0.0.0", "GAME_SERVER_HOST=older.test");
		GameRun.Type("frames 10");
		Assert.Equal("older.test", MatchSession.inst.m_strAddress);
		Assert.True(GameRun.Shows("Play As Guest"));
	}

	[Fact]
	public void Maintenance_ShowsItsPopupInsteadOfTheMenu()
	{
		GameRun.Start("GAME_SERVER_MAINTENANCE=1");
		Assert.True(GameRun.Until("Maintenance in process"));
		Assert.False(GameRun.Shows("Play As Guest"));
	}

	[Fact]
	public void SeveralServers_ChoicePopupThenLoginGoesOnOnThePickedOne()
	{
		GameRun.Start("GAME_SERVER_LIST=Alpha=alpha.test,Beta=beta.test");
		Assert.True(GameRun.Until("Play As Guest"));
		GameRun.Type("click \"Play As Guest\"", "click \"OK\"");
		Assert.True(GameRun.Until("Server List"));
		GameRun.Type("click \"Beta\"", "click \"Select\"");
		Assert.True(GameRun.UntilScene("Lobby"));
		Assert.Equal("beta.test", MatchSession.inst.m_strAddress);
	}

	[Fact]
	public void AccountUsedOnAnotherDevice_YesContinuesIntoTheLobby()
	{
		GameRun.Start("GAME_PLATFORM_USER=alice", "GAME_DEVICE_ID=phone-a");
		Assert.True(GameRun.Until("Sign in with Google"));
		GameRun.Type("click \"Sign in with Google\"");
		Assert.True(GameRun.UntilScene("Lobby"));
		GameRun.Restart("GAME_DEVICE_ID=phone-b", "GAME_DATA_DIR=" + System.IO.Directory.CreateTempSubdirectory("game").FullName);
		Assert.True(GameRun.Until("Sign in with Google"));
		GameRun.Type("click \"Sign in with Google\"");
		Assert.True(GameRun.Until("Used on other devices"));
		GameRun.Type("click \"OK\"");
		Assert.True(GameRun.UntilScene("Lobby"));
	}

	// With the game server down, the timeout popup shows, and its OK loads the Title again.
	[Fact]
	public void NoAnswer_TimeoutPopupThenOkLoadsTheTitleAgain()
	{
		GameRun.Start("GAME_SERVER_DOWN=1");
		TitleManager first = TitleManager.inst;
		Assert.True(GameRun.Until("Unable to Connect to server!"));
		GameRun.Type("click \"OK\"");
		// Up to 300 frames pass until the TitleManager in the scene is a new instance, which shows
		// that the Title was loaded again.
		for (int i = 0; i < 300 && Object.FindObjectOfType<TitleManager>() == first; i++) EngineLoop.Frame();
		Assert.NotSame(first, Object.FindObjectOfType<TitleManager>());
		// With the server brought back under a new host, the reloaded Title is expected to pick up
		// that address.
		GameRun.Set("GAME_SERVER_DOWN=0", "GAME_SERVER_HOST=back.test");
		DataServer.Restart();
		GameRun.Type("frames 10");
		Assert.Equal("back.test", MatchSession.inst.m_strAddress);
	}

	// A plain (not async) load through the loading screen ends with the screen cleared.
	[Fact]
	public void SyncLoad_EndsWithTheLoadingScreenCleared()
	{
		GameRun.Start();
		GuestIntoLobby();
		LoadingScreen.Instance.LoadSceneSync("Lobby");
		GameRun.Type("frames 120");
		Assert.Equal(LoadingScreen.SCREENTYPE.NONE, LoadingScreen.Instance.GetState());
	}

	// The loading screen's scaled label breaks at a space, else where the width runs out, and keeps every letter.
	[Fact]
	public void ScaledLabel_WrapsWithoutLosingLetters()
	{
		// The expected strings show that each drawn line ends in a newline. The ten-letter word
		// breaks after six letters, and the spaced text breaks at each space.
		GUIStyle style = new GUIStyle { fontSize = 10, wordWrap = true };	// 5 px a letter, drawn at 20/10: 10 px
		IMGUIRecorder.BeginFrame();
		foreach (string text in new[] { "abcdefghij", "abcdef", "one two three" })
			LoadingScreen.Instance.DrawScaledLabel(text, new Rect(0, 0, 50, 20), 20, 10, style);
		IMGUIRecorder.EndFrame();
		Assert.Equal(new[] { "abcdef\nghij\n", "abcdef\n", "one\ntwo\nthree\n" }, IMGUIRecorder.Controls.ConvertAll(c => c.text));
	}
}
