// Stand-in for Google Play Games (PlayGamesPlatform): the platform that Social.localUser signs in through.
// The sign-in itself is the stand-in local user (UnityEngine/SocialPlatforms/LocalUser.cs).
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		private readonly ILocalUser user = new LocalUser();
		public ILocalUser localUser { get { return user; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
				Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}
	}
}
