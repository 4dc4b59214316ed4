using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

// Drives the game as the start does (start/Program.cs): the engine reset, the start's scenes registered,
// Title loaded, then the same typed commands. Settings are environment variables ("NAME=VALUE").
public static class GameRun
{
	static readonly List<string> s_settings = new List<string>();

	// What the game printed since Start (Debug.Log, Application.OpenURL).
	public static StringWriter Output;
	static readonly TextWriter s_console = Console.Out;

	// A first start on a fresh device: the given settings, an empty saved-data folder, a game server with a file of its own.
	public static void Start(params string[] settings)
	{
		End();
		Set(settings);
		Set("GAME_DATA_DIR=" + Directory.CreateTempSubdirectory("game").FullName);
		Set("GAME_SERVER_DATA=" + Path.Combine(Directory.CreateTempSubdirectory("server").FullName, "gameserver.json"));
		Console.SetOut(Output = new StringWriter());
		Restart();
	}

	// Unsets the settings the run made and gives the console back (call it when the test ends).
	public static void End()
	{
		foreach (string name in s_settings) Environment.SetEnvironmentVariable(name, null);
		s_settings.Clear();
		Console.SetOut(s_console);
	}

	// The app started again (saved data and the server's file as they are now). The game mode is a plain
	// singleton that only a new process would clear, so a start puts it back to none.
	public static void Restart(params string[] settings)
	{
		Set(settings);
		DataServer.Restart();
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
		Program.Boot();
	}

	public static void Set(params string[] settings)
	{
		foreach (string s in settings)
		{
			string[] kv = s.Split('=', 2);
			s_settings.Add(kv[0]);
			Environment.SetEnvironmentVariable(kv[0], kv[1]);
		}
	}

	// Typed commands, one a line, as on the start's standard input.
	public static void Type(params string[] lines)
	{
		foreach (string line in lines) Program.Command(line);
	}

	public static bool Shows(string text)
	{
		return IMGUIRecorder.Find(text) != null;
	}

	// Runs frames until a control with that text is drawn (at most the given number of frames).
	public static bool Until(string text, int frames = 900)
	{
		for (int i = 0; i < frames && !Shows(text); i++) EngineLoop.Frame();
		return Shows(text);
	}

	// Runs frames until the named scene is the active one.
	public static bool UntilScene(string scene, int frames = 900)
	{
		for (int i = 0; i < frames && SceneManager.GetActiveScene().name != scene; i++) EngineLoop.Frame();
		return SceneManager.GetActiveScene().name == scene;
	}
}
