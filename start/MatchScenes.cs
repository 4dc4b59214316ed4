using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

// Registers the Match scenes for the start (Unity's part: objects and their components): the Room,
// whose root carries the scene's PhotonView and the LevelManager of the waiting room (ICE_01, the
// level that adds the RoomManager), with the effect and sound managers that the soldiers play through
// and the video manager with an intro clip for each of the four maps;
// and the maps WorldWar_01..04, loaded on top of it, whose WorldManager object tells the loading screen
// that the map is in, with the minimap's "prefRadar" that follows the player. The art is blank.
public static class MatchScenes
{
	public static void Register()
	{
		SceneManager.Register("Room", BuildRoom);
		for (int i = 1; i <= 4; i++)
			SceneManager.Register("WorldWar_0" + i, BuildMap);
	}

	static void BuildRoom()
	{
		GameObject root = new GameObject("LevelManager");
		root.SetActive(false);
		root.AddComponent<PhotonView>().viewID = 1;
		root.AddComponent<LevelManager>().m_idxLevel = LevelManager.LEVELTYPE.ICE_01;
		root.SetActive(true);

		new GameObject("SoldierCamera").AddComponent<Camera>();
		new GameObject("FXManager").AddComponent<FXManager>();
		new GameObject("SoundLogic").AddComponent<SoundLogic>();
		new GameObject("RoomLevel");
		new GameObject("VideoManager").AddComponent<VideoManager>().vids = new VideoClip[] { new VideoClip(), new VideoClip(), new VideoClip(), new VideoClip() };
	}

	static void BuildMap()
	{
		new GameObject("WorldManager");
		new GameObject("prefRadar");
	}
}
