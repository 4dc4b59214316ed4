// Stand-in for Unity: UnityEngine.Application and SystemInfo. The platform is the (Linux) desktop player;
// persistentDataPath is the folder named by the environment variable GAME_DATA_DIR (default: "userdata"
// in the current directory); deviceUniqueIdentifier comes from GAME_DEVICE_ID (default "device-0").
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, German = 15, Japanese = 22, Korean = 23, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static event Action quitting;

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// Sends OnApplicationQuit to the live behaviours, then raises quitting (the start ends on it).
		public static void Quit()
		{
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) EngineLoop.Send(b, "OnApplicationQuit");
			quitting?.Invoke();
		}

		internal static void Reset()
		{
			runInBackground = false;
			targetFrameRate = -1;
			quitting = null;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID"); return string.IsNullOrEmpty(id) ? "device-0" : id; }
		}
	}
}
