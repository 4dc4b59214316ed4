// Registers the Soldier scene(s) and prefabs for the start (Unity's part: objects and their components).
public static class SoldierScenes
{
	public static void Register()
	{
	}
}
