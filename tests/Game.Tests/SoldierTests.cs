using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static RoomServerHelper;

// The soldier in a match: the local soldier is spawned as the Room does (PhotonNetwork.Instantiate of the
// prefab the start registers) in a level that LevelManager sets up; a second client `b` in the same room
// brings the enemy soldier, whose remote copy on this client is what the local soldier fights.
public class SoldierTests : IDisposable
{
	readonly RoomServer server;
	readonly NetworkingPeer a = new NetworkingPeer(), b = new NetworkingPeer();
	readonly GameModeManager.GAMEMODE mode = GameModeManager.inst.GetGameMode();
	PlayerNode me, enemy;

	public SoldierTests()
	{
		EngineLoop.Reset();
		server = RoomServerHelper.Start();
		PhotonNetwork.networkingPeer = a;
		PhotonNetwork.automaticallySyncScene = false;
		PhotonNetwork.isMessageQueueRunning = true;
		LobbyScenes.Register();		// the weapon models and the video boards
		SoldierScenes.Register();
		// The weapon table as the Title's login fills it.
		if (GameData.Instance.GetWeaponInfoByOrderIndex(0) == null)
			foreach (string[] r in TableManager.inst.GetRows("weapon"))
				GameData.Instance.AddWeapon(int.Parse(r[0]), r[1], N(r[2]), N(r[3]), N(r[4]), N(r[5]), N(r[6]), N(r[7]), N(r[8]), N(r[9]), N(r[10]), N(r[11]), N(r[12]), N(r[13]), N(r[14]));

		PhotonNetwork.playerName = "Alpha";
		Connect(a);
		As(b, () => PhotonNetwork.playerName = "Bravo");
		Connect(b);
		RoomOptions options = new RoomOptions();
		options.MaxPlayers = 2;
		PhotonNetwork.CreateRoom("war", options, null);
		Until(() => PhotonNetwork.inRoom);
		As(b, () => PhotonNetwork.JoinRoom("war"));
		Until(() => a.Players.Count == 2);
		TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.blue);
		ItemUtil.SetEquipItem(PhotonNetwork.player, 1);		// M1 Garand
		ItemUtil.SetSubWeapon(PhotonNetwork.player, 2);		// StG 44
		As(b, () => TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.red));

		// The Room scene as the start registers it; its RoomManager spawns this client's soldier.
		MatchScenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Room");
		EngineLoop.Frame();
		GameObject.Find("LevelManager").GetComponent<RoomManager>().enabled = false;	// no matching: the match is on
		me = PlayerManager.inst.GetLocalNode();
		me.GetComponent<SoldierGraphs>().enabled = false;	// the tests aim for the aim graph (AimAt)

		GameObject theirs = null;
		As(b, () => theirs = PhotonNetwork.Instantiate("soldier_1", Vector3.zero, Quaternion.identity, 0));
		theirs.SetActive(false);
		int id = theirs.GetComponent<PhotonView>().viewID;
		Until(() => a.Views.ContainsKey(id) && b.Views.ContainsKey(me.photonView.viewID));
		enemy = a.Views[id].GetComponent<PlayerNode>();
		// b's copy of our soldier lives in b's own process in a real match; here it shares the world,
		// so it goes and our soldier takes its place in the roster again.
		UnityEngine.Object.Destroy(b.Views[me.photonView.viewID].gameObject);
		PlayerManager.inst.RegisterPlayer(me.actorID, me);
		Wait(1.5f);		// the master hands out the respawn slots
	}

	static int N(string s) { return int.Parse(s); }

	public void Dispose()
	{
		Stop(server, a, b);
		GameModeManager.inst.SetGameMode(mode);
	}

	static void Wait(float seconds)
	{
		float end = Time.time + seconds;
		while (Time.time < end)
			EngineLoop.Frame();
	}

	// What the aim FSM (an asset, not rebuilt) writes each frame: the point and object under the sight.
	void AimAt(GameObject target, float height)
	{
		me.FSM_Aim.FsmVariables.GetFsmGameObject("HitObject").Value = target;
		if (target != null)
			me.FSM_Aim.FsmVariables.GetFsmVector3("HitPoint").Value = target.transform.position + new Vector3(0f, height, 0f);
		EngineLoop.Frame();
	}

	void FaceEnemyAt(float distance)
	{
		enemy.SetPosition(me.GetPosition() + me.transform.forward * distance);
	}

	// b's soldier shooting at ours: the RPC its owner sends, as it arrives here.
	void EnemyShoots(float power, bool head)
	{
		PhotonView theirs = enemy.photonView;
		float hp = me.m_fHP;
		As(b, () => b.Views[theirs.viewID].RPC("OnShootRPC", PhotonTargets.Others, theirs.viewID, me.photonView.viewID, power, head, me.GetPosition()));
		Until(() => me.m_fHP != hp);
	}

	[Fact]
	public void SoldierSpawnsAtItsPointWithItsLoadout()
	{
		Assert.Same(me, PlayerManager.inst.GetLocalNode());
		Assert.Equal(LevelManager.inst.GetTeamSpawnPoint(0), me.GetPosition());
		Assert.Equal(0, me.GetCurrentGearInfo().ModelId);
		Assert.Equal(GearManager.GEARTYPE.RIFLE, me.GetGearType());
		Assert.NotNull(me.GetComponent<UX_Player>());
		Assert.NotNull(me.m_VRCamera.GetComponent<CameraManager>());
		Assert.True(me.m_bUser);
		Assert.False(enemy.m_bUser);
	}

	[Fact]
	public void FiringSpendsARoundAndReloadRefillsFromTheReserve()
	{
		GearManager.WeaponSlot gun = me.GetCurrentGearInfo();
		gun.AmmoReserve = 60;
		int full = gun.MagazineSize;
		Assert.True(me.IsGearReady());
		me.Shoot(true);
		Assert.Equal(full - 1, gun.AmmoInMagazine);
		Assert.False(me.IsGearReady());			// the cooldown after a shot
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BulletNode>());

		Wait(0.5f);
		me.TriggerGearAction();
		Assert.True(me.IsReloading());
		Wait(2.1f);
		Assert.False(me.IsReloading());
		Assert.Equal(full, gun.AmmoInMagazine);
		Assert.Equal(59, gun.AmmoReserve);
	}

	[Fact]
	public void AnEmptyMagazineReloadsItselfAndAnEmptyGunCannotFire()
	{
		GearManager.WeaponSlot gun = me.GetCurrentGearInfo();
		gun.AmmoInMagazine = 1;
		gun.AmmoReserve = 0;
		me.Shoot(true);
		Assert.Equal(0, gun.AmmoInMagazine);
		Wait(2.5f);
		Assert.Equal(0, gun.AmmoInMagazine);		// nothing left to load
		Assert.False(me.IsGearReady());
	}

	[Fact]
	public void AHitThatLeavesLittleHealthKnocksDownAndAKillShowsTheKillerThenRespawns()
	{
		FaceEnemyAt(5f);
		EnemyShoots(75f, false);
		Assert.Equal(25f, me.m_fHP);
		Assert.Equal(0, ItemUtil.GetScore(PhotonPlayer.Find(b.LocalPlayer.ID)));	// the shooter's own client credits him
		Assert.True(me.GetComponent<Animator>().GetBool("IsDown"));

		EnemyShoots(30f, true);
		Assert.True(me.IsDead());
		Assert.Equal(5f, me.GetComponent<Animator>().GetFloat("DeathType"));	// killed while down
		Assert.Equal(GameState.GAMESTATE.FAILED, GameState.Instance.GetState());
		Assert.True(me.m_VRCamera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled);
		Wait(4.1f);				// the countdown shows the killer through his own camera, in grey
		Assert.True(enemy.m_VRCamera.GetComponent<Camera>().enabled);
		Assert.True(enemy.m_VRCamera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled);

		Wait(6f);
		Assert.False(me.IsDead());
		Assert.Equal(100f, me.m_fHP);
		Assert.False(me.m_VRCamera.GetComponent<CameraFilterPack_Color_GrayScale>().enabled);
		Assert.Equal(GameState.GAMESTATE.PLAYING, GameState.Instance.GetState());
	}

	[Fact]
	public void AKnockedDownSoldierHealsGetsUpAndFiresAgain()
	{
		me.GetComponent<SoldierGraphs>().enabled = true;	// the animator's way through the knock-down
		enemy.SetPosition(me.GetPosition() + me.transform.right * 5f);	// out of the sight
		EnemyShoots(75f, false);
		GearManager.WeaponSlot gun = me.GetCurrentGearInfo();
		int rounds = gun.AmmoInMagazine;
		me.Shoot(true);
		Assert.Equal(rounds, gun.AmmoInMagazine);		// no shot while down
		Wait(5f);
		Assert.Equal(30f, me.m_fHP);				// healed lying down, then up
		Assert.False(me.GetComponent<Animator>().GetBool("IsDown"));
		me.Shoot(true);
		Assert.Equal(rounds - 1, gun.AmmoInMagazine);
	}

	[Fact]
	public void ChangingGearHolstersThenSwapsPrimaryAndSecondary()
	{
		me.ChangeGear();
		Wait(0.5f);
		Assert.Equal(0, me.GetCurrentGearInfo().ModelId);	// still holstering
		Wait(0.6f);
		Assert.Equal(1, me.GetCurrentGearInfo().ModelId);
		me.ChangeGear();
		Wait(1.1f);
		Assert.Equal(0, me.GetCurrentGearInfo().ModelId);
	}

	[Fact]
	public void CoverIsTakenAtACoverNodeAndLeftOrVaulted()
	{
		GameObject box = new GameObject("CoverBox");
		box.transform.position = me.GetPosition() + me.transform.forward * 2f;
		box.transform.rotation = me.transform.rotation;
		Mesh mesh = new Mesh();
		mesh.bounds = new Bounds(new Vector3(0f, 0.5f, 0f), new Vector3(3f, 1f, 0.5f));
		box.AddComponent<MeshFilter>().sharedMesh = mesh;
		box.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 0.5f);
		box.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
		box.AddComponent<CoverNode>().m_bVault = true;
		Wait(0.1f);

		me.HandleCoverButton(true);
		me.HandleCoverButton(false);
		Assert.Contains("toCover", me.FSM_Move.SentEvents);
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, me.GetComponent<Rigidbody>().constraints);
		Wait(1f);
		Assert.True(Vector3.Distance(me.GetPosition(), box.transform.position) < 1f);

		me.HandleCoverButton(true);					// the cover button again: out
		Assert.Equal(RigidbodyConstraints.FreezeRotation, me.GetComponent<Rigidbody>().constraints);
		Wait(1f);

		me.HandleCoverButton(true);
		me.HandleCoverButton(false);
		Wait(1f);
		Input.SetAxis("Vertical", 1f);				// the stick forward at a vault-capable cover
		EngineLoop.Frame();
		me.HandleCoverButton(true);
		Assert.True(me.GetComponent<Animator>().GetBool("IsVault"));
		Wait(2.1f);
		Assert.False(me.GetComponent<Animator>().GetBool("IsVault"));
	}

	[Fact]
	public void AHitLowersTheTargetsHealthAndAHeadHitCountsHalfAgain()
	{
		GearManager.WeaponSlot gun = me.GetCurrentGearInfo();
		gun.BaseAccuracy = gun.CurrentAccuracy = 100f;
		FaceEnemyAt(5f);
		AimAt(enemy.gameObject, 1.0f);
		Assert.True(me.HasAimAssist());
		Assert.Equal(UX_Player.GAMEBUTTON.FIRE, me.GetComponent<UX_Player>().GetActiveButton());	// auto-fire
		me.Shoot(true);
		Assert.Equal(100f - gun.FireInterval, enemy.m_fHP, 3);
		Assert.Equal((int)(gun.FireInterval * 0.1f), ItemUtil.GetScore(PhotonNetwork.player));

		AimAt(null, 0f);
		Assert.NotEqual(UX_Player.GAMEBUTTON.FIRE, me.GetComponent<UX_Player>().GetActiveButton());
		enemy.SetHealth(100f);
		me.GetComponent<GearManager>().ResetBurstState();
		Wait(0.5f);
		AimAt(enemy.gameObject, 1.9f);
		me.Shoot(true);
		Assert.Equal(100f - gun.FireInterval * 1.5f, enemy.m_fHP, 3);
	}

	[Fact]
	public void TheOneGrenadeIsThrownAndBlastsTheSoldiersNearItAndTheSoldierFiresOn()
	{
		me.GetComponent<SoldierGraphs>().enabled = true;	// the animator's way out of the throw
		enemy.SetPosition(me.GetPosition() + me.transform.right * 3f);	// near, out of the sight
		Assert.Equal(1, me.GetGrenadeCount());		// grenades left
		me.Shoot(true, true);
		Assert.Equal(0, me.GetGrenadeCount());
		Assert.True(me.IsThrowingGrenade());				// the throw
		Wait(4f);
		Assert.Equal(-400f, enemy.m_fHP);
		Assert.Equal(100f, me.m_fHP);
		me.Shoot(true, true);
		Assert.Equal(0, me.GetGrenadeCount());
		int rounds = me.GetCurrentGearInfo().AmmoInMagazine;
		me.Shoot(true);
		Assert.Equal(rounds - 1, me.GetCurrentGearInfo().AmmoInMagazine);
	}

	[Fact]
	public void ASurvivalZoneStartsOnlyOnTheMaster()
	{
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.SURVIVAL);
		Resources.Register("Models/FX/prefRadarCircle", new GameObject("prefRadarCircle"));	// the zone's circles
		Resources.Register("Models/FX/prefFXSphere", new GameObject("prefFXSphere"));
		me.AddMinimap();
		EngineLoop.Frame();
		a.MasterId = b.LocalPlayer.ID;		// the other client is the master, as after the first one left
		Wait(35f);				// past the first zone's 33 seconds, with no zone sent
		float[] radii = Array.ConvertAll(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "prefRadarCircle(Clone)"), t => t.localScale.x);
		Assert.Equal(new[] { 30f, 50f }, radii.OrderBy(r => r));	// blue and white as they started
	}
}
