using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

// Registers the Lobby scene(s) and prefabs for the start (Unity's part: objects and their components).
// The art is blank: the soldiers are bare objects with the two weapon bones the lobby mounts on.
public static class LobbyScenes
{
	public static void Register()
	{
		SceneManager.Register("Lobby", BuildLobby);
		// The weapon models WeaponManager shows and the video billboard and its box VideoNode makes.
		Resources.Register("Models/Gear/", Prefab("Weapon"));
		Resources.Register("Models/FX/prefFXVideo", Prefab("prefFXVideo"));
		Resources.Register("Models/FX/prefFXVideoBox", Prefab("prefFXVideoBox"));
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.AddComponent<MeshRenderer>();
		return prefab;
	}

	static void BuildLobby()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ViewLogic>();
		ViewManager view = cameraObject.AddComponent<ViewManager>();

		Light light = new GameObject("Directional Light").AddComponent<Light>();

		GameObject video = new GameObject("VideoManager");
		video.AddComponent<VideoPlayer>();
		video.AddComponent<VideoManager>();

		// Three soldiers a set, two sets (LobbyManager's tankOffset 0 or 3).
		GameObject[] soldiers = new GameObject[6];
		for (int i = 0; i < soldiers.Length; i++)
		{
			soldiers[i] = new GameObject("Soldier" + i);
			soldiers[i].AddComponent<MeshRenderer>();
			EquipNode equip = soldiers[i].AddComponent<EquipNode>();
			equip.m_transBone = new Transform[2];
			for (int b = 0; b < equip.m_transBone.Length; b++)
			{
				equip.m_transBone[b] = new GameObject("Bone" + b).transform;
				equip.m_transBone[b].parent = soldiers[i].transform;
			}
		}

		GameObject platform = new GameObject("Platform");
		Renderer platformRender = platform.AddComponent<MeshRenderer>();

		LobbyManager lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
		lobby.m_mainCamera = camera;
		lobby.m_Light = light;
		lobby.m_listTank = soldiers;
		lobby.m_PlatformRender = platformRender;
		view.m_LobbyManager = lobby;
	}
}
