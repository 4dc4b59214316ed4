using UnityEngine;

// Registers the soldier prefab that PhotonNetwork.Instantiate("soldier_1", ...) loads, and the effect,
// sound and cover-marker prefabs the soldier's code loads (Unity's part: objects and their components and
// the public fields the code expects; blank art). The weapon models and the video boards are the Lobby's.
public static class SoldierScenes
{
	public static void Register()
	{
		Resources.Register("soldier_1", MakeSoldier());

		// Effects: a blank effect that removes itself; the bullets carry what the code looks up on them.
		Resources.Register("FX/", Effect("FX", typeof(DestroyNode)));
		Resources.Register("FX/FX_BulletMiddle", Effect("FX_BulletMiddle", typeof(BulletNode)));
		Resources.Register("FX/FX_BulletNormal", Effect("FX_BulletNormal", typeof(Damage), typeof(DestroyNode)));
		Resources.Register("FX/FX_BulletLow", Effect("FX_BulletLow", typeof(Damage), typeof(DestroyNode)));
		Resources.Register("FX/FX_Grenade", Effect("FX_Grenade", typeof(Rigidbody)));
		Resources.Register("Models/FX/prefFXCover", Effect("prefFXCover", typeof(MeshRenderer)));
		Resources.Register("Models/FX/prefEndPoint", Effect("prefEndPoint", typeof(MeshRenderer)));

		// Sounds: one source with a blank clip each (SoundLogic's bank, SoundNode's water stream).
		GameObject sound = new GameObject("Sound");
		AudioSource source = sound.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = new AudioClip();
		Resources.Register("Sound/", sound);
	}

	static GameObject Effect(string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (System.Type t in components)
			go.AddComponent(t);
		return go;
	}

	static GameObject Child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	// The soldier: its body (collider named "soldier_1", which aim and hit tests look for), the camera rig
	// that the look, aim and camera FSMs drive (their graphs stood in for by SoldierGraphs), the gun, two
// weapon bones and the red-team outfit.
	static GameObject MakeSoldier()
	{
		GameObject root = new GameObject("soldier_1");
		root.AddComponent<PhotonView>();
		root.AddComponent<PhotonTransformView>();
		root.AddComponent<Animator>();
		root.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		CapsuleCollider body = root.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0f, 1.14f, 0f);
		body.height = 2.3f;
		body.radius = 0.25f;
		root.AddComponent<SkinnedMeshRenderer>();
		Child("US_head_soldier", root.transform, new Vector3(0f, 1.7f, 0f)).AddComponent<SkinnedMeshRenderer>();

		GearManager gear = root.AddComponent<GearManager>();
		gear.m_transBone = new Transform[] {
			Child("Bone_Primary", root.transform, new Vector3(0.2f, 1.2f, 0.2f)).transform,
			Child("Bone_Secondary", root.transform, new Vector3(-0.2f, 1.2f, -0.1f)).transform };

		GameObject shorty = Child("shorty", root.transform, Vector3.zero);
		shorty.AddComponent<SkinnedMeshRenderer>();
		root.AddComponent<SwitchEquipment>().shorty = shorty;

		PlayerNode node = root.AddComponent<PlayerNode>();
		node.FSM_Move = root.AddComponent<PlayMakerFSM>();
		node.FSM_Direction = root.AddComponent<PlayMakerFSM>();
		node.m_tranTarget = Child("Target", root.transform, new Vector3(0f, 2.5f, 0f)).transform;
		node.m_transCameraBase = Child("CameraBase", root.transform, Vector3.zero).transform;

		GameObject look = Child("Look", node.m_transCameraBase, new Vector3(0f, 1.6f, 0f));
		node.FSM_Look = look.AddComponent<PlayMakerFSM>();
		node.FSM_Aim = Child("Aim", look.transform, new Vector3(0f, 0f, 0.2f)).AddComponent<PlayMakerFSM>();
		node.FSM_Gun = Child("Gun", look.transform, new Vector3(0.25f, -0.3f, 0.6f)).AddComponent<PlayMakerFSM>();

		GameObject camera = Child("Camera", look.transform, new Vector3(0f, 0f, 0.2f));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().fieldOfView = 50f;
		camera.AddComponent<AudioListener>();
		node.FSM_Camera = camera.AddComponent<PlayMakerFSM>();
		node.m_VRCamera = camera.transform;
		root.AddComponent<SoldierGraphs>();
		return root;
	}
}
