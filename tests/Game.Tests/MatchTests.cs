using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The match with two copies of the game (two start processes) on the room server stand-in, each driven by
// the start's typed commands: Title, Lobby, Start Battle, the Room, the map, the HUD, the result.
public class MatchTests : IDisposable
{
	// One copy of the game: the start program in a process of its own, with its own data folder.
	sealed class Copy : IDisposable
	{
		readonly Process process;
		readonly List<string> output = new List<string>();
		int marks;

		public Copy(string name, string photon)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"");
			info.RedirectStandardInput = info.RedirectStandardOutput = true;
			info.WorkingDirectory = Directory.CreateTempSubdirectory("match-" + name).FullName;
			info.Environment["GAME_DATA_DIR"] = Path.Combine(info.WorkingDirectory, "data");
			info.Environment["GAME_DEVICE_ID"] = name + Guid.NewGuid().ToString("N");
			info.Environment["GAME_PHOTON_SERVER"] = photon;
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
			process.BeginOutputReadLine();
		}

		public string All { get { lock (output) return string.Join("\n", output); } }

		// Runs the commands, then waits until the copy has read them all; returns what they printed.
		public string Send(params string[] commands)
		{
			int from;
			lock (output) from = output.Count;
			string mark = "unknown command: mark" + ++marks;
			foreach (string c in commands)
				process.StandardInput.WriteLine(c);
			process.StandardInput.WriteLine(mark.Substring(17));
			for (int i = 0; i < 6000; i++)
			{
				lock (output)
					if (output.Skip(from).Contains(mark))
						return string.Join("\n", output.Skip(from).TakeWhile(l => l != mark));
				Thread.Sleep(10);
			}
			throw new TimeoutException(mark);
		}

		// Runs frames, a few at a time with a pause for the network, until the copy has printed or drawn the text.
		public string Until(string text, int steps = 500)
		{
			string seen = string.Empty;
			for (int i = 0; i < steps; i++)
			{
				seen += Send("frames 3", "screen");
				if (seen.Contains(text))
					return seen;
				Thread.Sleep(5);
			}
			throw new Exception("never printed " + text + "\n" + string.Join("\n", All.Split('\n').TakeLast(80)));
		}

		public string Screen() { return Send("screen"); }

		public void Dispose()
		{
			try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch (Exception) { }
			if (!process.HasExited) process.Kill();
		}
	}

	readonly RoomServer server;
	readonly string photon;
	readonly List<Copy> copies = new List<Copy>();

	public MatchTests()
	{
		server = RoomServerHelper.Start();
		photon = PhotonNetwork.PhotonServerSettings.ServerAddress;
		PhotonNetwork.PhotonServerSettings = new ServerSettings();
	}

	public void Dispose()
	{
		foreach (Copy c in copies)
			c.Dispose();
		server.Stop();
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
		PhotonNetwork.networkingPeer = new NetworkingPeer();
	}

	// A copy logged in as a guest and waiting in the Lobby.
	Copy InLobby(string name)
	{
		Copy c = new Copy(name, photon);
		copies.Add(c);
		c.Send("frames 60", "click \"Play As Guest\"", "click \"OK\"");
		c.Until("\"Select\"");
		c.Send("click \"Select\"");
		c.Until("\"CANCEL\"");
		c.Send("click \"CANCEL\"");
		c.Until("Start Battle");
		return c;
	}

	// Start Battle on the first copy, then on the second once the first waits in the Room: both play.
	void BothPlaying(out Copy a, out Copy b)
	{
		a = InLobby("a");
		b = InLobby("b");
		a.Send("click \"Start Battle\"");
		a.Until("ROOM");
		b.Send("click \"Start Battle\"");
		b.Until("ROOM");
		for (int i = 0; i < 300 && !(a.Send("frames 3", "screen").Contains("ui_play_score_green") & b.Send("frames 3", "screen").Contains("ui_play_score_green")); i++)
			Thread.Sleep(5);
	}

	[Fact]
	public void BothStartBattleMeetInOneRoomAndPlayTheSameMap()
	{
		Copy a, b;
		BothPlaying(out a, out b);
		Assert.Contains("SetRespawnByIndex User = blue", a.All);
		Assert.Contains("SetRespawnByIndex User = red", b.All);
		string map = a.All.Split('\n').Last(l => l.StartsWith("LevelManager::initialize = DARK"));
		Assert.Equal(map, b.All.Split('\n').Last(l => l.StartsWith("LevelManager::initialize = DARK")));
		a.Send("frames 30");
		b.Send("frames 30");
		foreach (Copy c in new[] { a, b })
		{
			string screen = c.Screen();
			Assert.Matches("\"0[34]:[0-5][0-9]\"", screen);
			Assert.Contains("ui_play_score_green", screen);
			Assert.Contains("ui_play_score_red", screen);
		}
		Assert.DoesNotContain("Cannot play video", a.All + b.All);		// each map has its intro clip
	}

	static bool OfferedAd(Copy c)
	{
		return c.All.Contains("Advertisement.IsReady") || c.All.Contains("AD is not ready");
	}

	[Fact]
	public void PauseLeavesTheMatchUnscoredTheOtherSeesTheLeaveAndItsResultAndEverySecondLeaveOffersTheAd()
	{
		Copy a, b;
		BothPlaying(out a, out b);
		string gold = Label(b.All, "880,-?\\d+");
		b.Send("click 1091 45", "frames 2");
		Assert.Contains("Do you want to leave the game?", b.Screen());
		string left = b.Send("click \"OK\"") + b.Until("Start Battle");
		Assert.DoesNotContain("OnResult", left);
		Assert.DoesNotContain("Exception", left);
		Assert.Equal(gold, Label(left, "880,-?\\d+"));
		Assert.Contains("D R A W", a.Until("has left the game!"));	// the other copy's result, at once
		Assert.False(OfferedAd(b));
		b.Send("click \"Start Battle\"");
		b.Until("ui_play_exit");
		b.Send("frames 90", "click 1091 45");
		b.Until("Start Battle");
		Assert.True(OfferedAd(b));
	}

	[Fact]
	public void AlonePlayerWaitsTimesOutAndTheLobbySaysMatchingFailed()
	{
		Copy a = InLobby("a");
		a.Send("click \"Start Battle\"");
		a.Until("ROOM");
		a.Send("frames 1850");
		a.Until("Matching failed");
	}

	// The text of the last label drawn at that place (a pattern of its rect's start), e.g. "629,499" for the
	// ammo count ("8/56"), "45\\d,\\d+,51" for the blue team's score, "880,-?\\d+" for the Lobby's gold.
	static string Label(string screen, string at)
	{
		return Regex.Matches(screen, "Label \\[" + at + "[,\\d]*\\] \"([^\"]*)\"").Last().Groups[1].Value;
	}

	// The first copy's soldier walks toward the middle of the map, where it faces, then turns its view in
	// small drags around where it looks (a square spiral, 0.3 degrees a step across and 0.9 up and down)
	// until auto-fire takes a shot at the enemy, as the ammo count shows; again until the blue team scores
	// the kill. Nothing is rendered, so the ammo count is what tells that the sight was on it. The second
	// copy's player looks away first, so that its own auto-fire does not shoot back.
	static void Kill(Copy a, Copy b)
	{
		b.Send("drag 900 300 600 0");
		a.Send("axis Vertical 1", "frames 300", "axis Vertical 0");
		for (int shot = 0; shot < 30; shot++)
		{
			b.Send("frames 5");
			Thread.Sleep(20);
			string screen = a.Send("frames 5", "screen");
			if (Label(screen, "45\\d,\\d+,51") != "0")
				return;
			string ammo = Label(screen, "629,499");
			if (ammo.StartsWith("0/"))
				ammo = Label(a.Send("click 867 585", "frames 90", "screen"), "629,499");
			int dx = 1, dy = 0, leg = 1, done = 0;
			for (int step = 0; step < 900 && Label(a.Send("drag 900 300 " + 2 * dx + " " + 6 * dy, "screen"), "629,499") == ammo; step++)
			{
				if (++done < leg)
					continue;
				done = 0;
				int turn = dx;
				dx = -dy;
				dy = turn;
				if (dy == 0)
					leg++;
			}
		}
	}

	[Fact]
	public void FiringUntilTheOtherSoldierDiesScoresForTheTeamAndItRespawns()
	{
		Copy a, b;
		BothPlaying(out a, out b);
		Kill(a, b);
		string dead = b.Until("KILLED BY");
		Assert.Contains("Waiting For Respawn", dead);
		string killer = dead.Substring(dead.LastIndexOf("KILLED BY")).Split('"')[2];
		foreach (Copy c in new[] { a, b })
		{
			string screen = c.Screen();
			Assert.Matches("Label \\[35,\\d+,\\d+,30\\] \"" + killer + "\"", screen);	// the kill feed
			Assert.Equal("1", Label(screen, "45\\d,\\d+,51"));		// the blue team's score
		}
		for (int i = 0; i < 100 && b.Send("frames 30", "screen").Contains("Waiting For Respawn"); i++)
			a.Send("frames 30");
		Assert.Contains("ui_button_fire_auto", b.Screen());
		a.Until("OnRespwanRPC");		// the respawn reaches the other copy
	}

	[Fact]
	public void TimerEndShowsVictoryAndDefeatAndGoToLobbyBringsTheRewards()
	{
		Copy a, b;
		BothPlaying(out a, out b);
		int gold = int.Parse(Label(a.All, "880,-?\\d+"));
		Kill(a, b);
		string sa = string.Empty, sb = string.Empty;
		for (int i = 0; i < 120 && !(sa.Contains("Go to lobby") && sb.Contains("Go to lobby")); i++)
		{
			sa = a.Send("frames 100", "screen");
			sb = b.Send("frames 100", "screen");
		}
		Assert.Contains("V I C T O R Y", sa);
		Assert.Contains("D E F E A T", sb);
		Assert.Equal("1", Label(sa, "373,192"));		// the blue killer's Kill column
		a.Send("click \"Go to lobby\"");
		a.Until("\"" + (gold + int.Parse(Label(sa, "744,342"))) + "\"");	// the GOLD reward
	}

	[Fact]
	public void HudButtonsReachTheSoldierAndTheMinimapShowsThePlayers()
	{
		Copy a, b;
		BothPlaying(out a, out b);
		string before = a.Send("frames 30", "screen");
		Assert.Contains("OnShoot = True", a.Send("click 995 358", "frames 20"));
		Assert.Contains("pNearPlayer", a.Send("click 886 358", "frames 20"));
		string aimed = a.Send("click 1072 472", "frames 20", "screen");
		Func<string, string, string> drawn = (screen, texture) => screen.Split('\n').First(l => l.EndsWith("\"" + texture + "\""));
		Assert.NotEqual(drawn(before, "ui_crosshair_hor"), drawn(aimed, "ui_crosshair_hor"));
		a.Send("click 758 585", "frames 20");
		b.Until("OnGearChageRPC");		// the gear change reaches the other copy
		string map = a.Send("click 130 116", "frames 2", "screen");
		Assert.Contains("\"Guest", map.Substring(map.IndexOf("ui_play_minimap_")));
		string walked = a.Send("axis Vertical 1", "frames 30", "screen");	// the soldier walks on after its grenade
		Assert.NotEqual(drawn(map, "ui_play_radar_point_ally"), drawn(walked, "ui_play_radar_point_ally"));
	}

	// The match objects of one copy in this process, with the local player and no room.
	static PlayerManager Local(PunTeams.Team team)
	{
		UnityEngine.EngineLoop.Reset();
		PhotonNetwork.networkingPeer = new NetworkingPeer();
		UnityEngine.GameObject go = new UnityEngine.GameObject("LevelManager");
		go.AddComponent<GameState>();
		go.AddComponent<PlayerManager>();
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		PlayerManager.inst.SetLocalPlayer(null, PhotonNetwork.player);
		TeamResolver.SetTeam(PhotonNetwork.player, team);
		return PlayerManager.inst;
	}

	[Theory]
	[InlineData(PunTeams.Team.blue, 3, 1, UX_Result.RESULTTYPE.WIN)]
	[InlineData(PunTeams.Team.red, 3, 1, UX_Result.RESULTTYPE.LOST)]
	[InlineData(PunTeams.Team.red, 1, 3, UX_Result.RESULTTYPE.WIN)]
	[InlineData(PunTeams.Team.blue, 2, 2, UX_Result.RESULTTYPE.DRAW)]
	public void TheTeamWithMoreKillsWins(PunTeams.Team team, int blue, int red, UX_Result.RESULTTYPE result)
	{
		Local(team);
		GameState.Instance.SetScore(blue, red);
		Assert.Equal(result, GameState.Instance.GetResultType());
	}

	[Fact]
	public void LoadProgressAndMatchStateAreReadWhereTheyAreWritten()
	{
		PlayerManager pm = Local(PunTeams.Team.blue);
		ItemUtil.SetScore(PhotonNetwork.player, 40);
		pm.SetLocalLoadProgress(100);
		pm.SetLocalState(3);
		Assert.True(pm.IsLocalLoaded());
		Assert.Equal(1, pm.GetLocalState());
		Assert.Equal(40, ItemUtil.GetScore(PhotonNetwork.player));
		Assert.Equal(0, ItemUtil.GetKillCount(PhotonNetwork.player));
	}

	[Fact]
	public void ASoundThatFailsToLoadLeavesTheOthersInTheirSlots()
	{
		UnityEngine.EngineLoop.Reset();
		SoldierScenes.Register();		// a source for each sound
		UnityEngine.Resources.Register("Sound/prefSoundCannon", new UnityEngine.Texture2D(1, 1));	// slot 1 is no prefab
		SoundLogic sound = new UnityEngine.GameObject("SoundLogic").AddComponent<SoundLogic>();
		sound.PlaySound(1);
		sound.PlaySound(2, 0.5f);
		Assert.Equal(0.5f, sound.transform.Find("prefSoundExplosion(Clone)").GetComponent<UnityEngine.AudioSource>().volume);
		Assert.Equal(24, sound.transform.childCount);
	}
}
