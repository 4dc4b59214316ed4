using UnityEngine;
using UnityEngine.SceneManagement;

// Registers the Title scene(s) and prefabs for the start (Unity's part: objects and their components).
public static class TitleScenes
{
	public static void Register()
	{
		SceneManager.Register("Title", () => new GameObject("TitleManager").AddComponent<TitleManager>());

		// GameHolder loads its skin without a type, so the skins are registered as blank GUISkins; the
		// Title's textures are the blank placeholders Resources gives for unregistered paths.
		Resources.Register("UI/Skin/ui_skin_basicAD", new GUISkin());
		Resources.Register("UI/Skin/ui_skin_basicHD", new GUISkin());
		Resources.Register("UI/Skin/ui_skin_basic", new GUISkin());
	}
}
