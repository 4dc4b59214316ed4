// Stand-in for Unity: UnityEngine.Application and SystemInfo. The platform is the (Linux) desktop player;
// persistentDataPath is the folder named by the environment variable GAME_DATA_DIR (default: "userdata"
// in the current directory); deviceUniqueIdentifier comes from GAME_DEVICE_ID (default "device-0").
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isPlaying => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version => "1.0";
		public static string identifier => "game";
		public static string productName => "game";
		public static string unityVersion => "stand-in";
		public static string dataPath => Directory.GetCurrentDirectory();
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();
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
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID"); return string.IsNullOrEmpty(id) ? "device-0" : id; }
		}
		public static string deviceModel => "desktop";
		public static string deviceName => "desktop";
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => 4096;
		public static int graphicsMemorySize => 1024;
		public static bool supportsImageEffects => true;
	}
}
