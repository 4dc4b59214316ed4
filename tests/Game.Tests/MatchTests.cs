using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

	[Fact]
	public void AlonePlayerWaitsTimesOutAndTheLobbySaysMatchingFailed()
	{
		Copy a = InLobby("a");
		a.Send("click \"Start Battle\"");
		a.Until("ROOM");
		a.Send("frames 1850");
		a.Until("Matching failed");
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
		pm.SetLocalScore(100);
		pm.SetLocalKillCount(3);
		Assert.True(pm.IsLocalHighScore());
		Assert.Equal(1, pm.GetLocalState());
		Assert.Equal(40, ItemUtil.GetScore(PhotonNetwork.player));
		Assert.Equal(0, ItemUtil.GetKillCount(PhotonNetwork.player));
	}
}
