// Registers the Lobby scene(s) and prefabs for the start (Unity's part: objects and their components).
public static class LobbyScenes
{
	public static void Register()
	{
	}
}
