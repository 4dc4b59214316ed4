// Registers the Match scene(s) and prefabs for the start (Unity's part: objects and their components).
public static class MatchScenes
{
	public static void Register()
	{
	}
}
