using GameServer;
using UnityEngine;
using Xunit;

// The Title screen's jobs, driven through the start's scenes with its typed commands.
public class TitleTests
{
	[Fact]
	public void Boot_ShowsTheTitleMenu()
	{
		GameRun.Start("GAME_SERVER_HOST=boot.test");
		GameRun.Type("frames 10");
		Assert.True(GameRun.Shows("Play As Guest") && GameRun.Shows("Sign in with Google"));
		Assert.Equal("boot.test", MatchSession.inst.m_strAddress);
	}

	[Fact]
	public void PlatformSignIn_WithoutTheSettingShowsLoginFailed()
	{
		GameRun.Start();
		Assert.True(GameRun.Until("Sign in with Google"));
		GameRun.Type("click \"Sign in with Google\"", "frames 1");
		Assert.True(GameRun.Shows("Google Login failed"));
		GameRun.Type("click \"OK\"", "frames 1");
		Assert.True(GameRun.Shows("Sign in with Google"));
	}

	[Fact]
	public void NewerServerVersion_PopupOkOpensTheDownloadAddress()
	{
		GameRun.Start("GAME_SERVER_VERSION=0.1.0", "GAME_SERVER_DOWNLOAD=download.test/game");
		Assert.True(GameRun.Until("Not latest version!"));
		GameRun.Type("click \"OK\"");
		Assert.Contains("OpenURL: http://download.test/game", GameRun.Output.ToString());
	}

	[Fact]
	public void OlderServerVersion_GoesOnToTheMenu()
	{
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
	public void NoAnswer_TimeoutPopupThenOkLoadsTheTitleAgain()
	{
		GameRun.Start("GAME_SERVER_DOWN=1");
		TitleManager first = TitleManager.inst;
		Assert.True(GameRun.Until("Unable to Connect to server!"));
		GameRun.Type("click \"OK\"");
		for (int i = 0; i < 300 && Object.FindObjectOfType<TitleManager>() == first; i++) EngineLoop.Frame();
		Assert.NotSame(first, Object.FindObjectOfType<TitleManager>());
		GameRun.Set("GAME_SERVER_DOWN=0", "GAME_SERVER_HOST=back.test");
		DataServer.Restart();
		GameRun.Type("frames 10");
		Assert.Equal("back.test", MatchSession.inst.m_strAddress);
	}
}
