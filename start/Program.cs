using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part and no more (see README). It registers the scenes and assets, loads
// Title, then runs frames from the typed commands on standard input; each command but `frames`,
// `screen` and `quit` runs one frame after it (`drag` presses, moves and releases over three).
public static class Program
{
	public static int Main(string[] args)
	{
		RoomServer.StartUnlessListening();
		Boot();
		string line;
		while ((line = Console.ReadLine()) != null && Command(line))
		{
		}
		return 0;
	}

	public static void Boot()
	{
		EngineLoop.Reset();
		TitleScenes.Register();
		LobbyScenes.Register();
		MatchScenes.Register();
		SoldierScenes.Register();
		SceneManager.LoadScene("Title");
		EngineLoop.Frame();
	}

	// Runs one typed command; false for `quit`.
	public static bool Command(string line)
	{
		string[] parts = line.Trim().Split(' ', 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		switch (parts[0])
		{
		case "":
			return true;
		case "quit":
			return false;
		case "frames":
			EngineLoop.Run(int.Parse(rest));
			return true;
		case "screen":
			Console.WriteLine(string.Join("\n", IMGUIRecorder.Dump()));
			return true;
		case "click":
			if (rest.StartsWith("\""))
			{
				Vector2? at = IMGUIRecorder.Find(rest.Trim('"'));
				if (at == null)
				{
					Console.WriteLine("no control drawn with text " + rest);
					return true;
				}
				IMGUIRecorder.QueueClick(at.Value.x, at.Value.y);
			}
			else
			{
				string[] xy = rest.Split(' ');
				IMGUIRecorder.QueueClick(Num(xy[0]), Num(xy[1]));
			}
			break;
		case "drag":
			string[] d = rest.Split(' ');
			Input.SetMousePosition(new Vector3(Num(d[0]), Screen.height - Num(d[1]), 0f));
			Input.SetMouseButton(0, true);
			EngineLoop.Frame();
			Input.SetMousePosition(new Vector3(Num(d[0]) + Num(d[2]), Screen.height - Num(d[1]) - Num(d[3]), 0f));
			EngineLoop.Frame();
			Input.SetMouseButton(0, false);
			break;
		case "type":
			IMGUIRecorder.QueueText(rest);
			break;
		case "key":
			string[] kn = rest.Split(' ');
			Input.SetKey(kn[0], kn.Length > 1 ? int.Parse(kn[1]) : 1);
			break;
		case "axis":
			string[] av = rest.Split(' ');
			Input.SetAxis(av[0], Num(av[1]));
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			return true;
		}
		EngineLoop.Frame();
		return true;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
