// Stand-in for the platform sign-in (Google Play Games / Game Center local user). No sign-in service is
// reached: the sign-in succeeds only as the user named by the setting GAME_PLATFORM_USER (environment
// variable), and fails when it is unset or empty.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string userName { get; private set; } = string.Empty;
		public string id { get; private set; } = string.Empty;

		public void Authenticate(Action<bool> callback)
		{
			string name = Environment.GetEnvironmentVariable("GAME_PLATFORM_USER");
			authenticated = !string.IsNullOrEmpty(name);
			userName = authenticated ? name : string.Empty;
			id = userName;
			callback(authenticated);
		}
	}
}
