// Registers the Title scene(s) and prefabs for the start (Unity's part: objects and their components).
public static class TitleScenes
{
	public static void Register()
	{
	}
}
