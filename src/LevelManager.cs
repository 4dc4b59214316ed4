/*
 * Sets up and answers questions about the current level of a Unity scene. A single LevelManager,
 * found and cached by the lazy inst property, adds the game-state, player, result and UI
 * components at startup. It then sets the game mode, world name and the two teams' respawn lists
 * for the level chosen in m_idxLevel. Spawn queries pick random or indexed points from those
 * lists, or fixed per-level coordinates from switch tables, with preset vectors for levels that
 * have no case. Awake runs before Start, so the PlayerManager added there exists when InitRoadMap
 * asks it for the local node. Leaving a room or disconnecting loads the Lobby scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
// static variables
///////////////////////////////////////////////////////////////////////////
    static LevelManager s_instance = null;

/// <summary>
/// Values follow declaration order, so DARK_04 is 3 and DARK_03 is 4. MAX equals the 23 entries
/// before it.
/// </summary>
public enum LEVELTYPE {
	VILLAGE = 0, 
	DARK_01,
	DARK_02,
	DARK_04,
	DARK_03,
	DARK_05,
	DARK_06,
	DARK_07,
	DARK_08,
	DARK_09,
	DARK_10,
	FIRE_01,
	FIRE_02,
	FIRE_03,
	FIRE_04,
	FIRE_05,
	FIRE_06,
	ICE_01,
	ICE_02,
	ICE_03,
	ICE_04,
	ICE_05,
	INFINITY,
	MAX
};

// other variables
///////////////////////////////////////////////////////////////////////////

public enum NETWORKSTATE {
	NONE = 0,
	DISCONNECT,
	CONNECT,
	LOBBY,
	JOIN
};

/// <summary>
/// Unity serializes this public field, so the value set on the scene object chooses every per-level
/// branch in this class.
/// </summary>
public LEVELTYPE	m_idxLevel;

private NETWORKSTATE m_state = NETWORKSTATE.NONE;
private float m_checkStateTime = 0;

/// <summary>
/// These three lists are filled only by the Add*Position helpers and emptied only by ResetLevel.
/// </summary>
private List<Vector3> m_arrMonsterAppearPos = new List<Vector3>();
private List<Vector3> m_arrPlayerRespawnPos = new List<Vector3>();
private List<Vector3> m_arrPartnerRespawnPos = new List<Vector3>();

private bool m_isEnable = true;
/// <summary>
/// Overwritten in InitRoadMap for ICE_01 and DARK_01 to DARK_05; every other level keeps this
/// default.
/// </summary>
private string m_strWorldName = "Workd_01";

// properties
///////////////////////////////////////////////////////////////////////////
public static LevelManager inst { get {
    // The search runs only while the cache is empty. A failed search logs a message and returns
    // null, and the next access searches again.
    if (s_instance == null)
    {
        s_instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        if (s_instance == null)
        {
            Debug.Log("Could not locate a LevelManager object. You have to have exactly one LevelManager in the scene.");
        }
    }

    return s_instance;
}}


// implemented functions
///////////////////////////////////////////////////////////////////////////

void Awake() {
	// create game state component.
	gameObject.AddComponent(typeof(GameState));
	// Enum comparison uses the underlying ints, so every level after VILLAGE gets a PlayerManager,
	// INFINITY and MAX included.
	if (m_idxLevel > LEVELTYPE.VILLAGE) {
		gameObject.AddComponent(typeof(PlayerManager));
	}
	gameObject.AddComponent(typeof(UX_Result));
}


// Use this for initialization
void Start () {
	// Added in Start, after every Awake has run, so UX_Manager can rely on GameState and UX_Result
	// being present.
	gameObject.AddComponent(typeof(UX_Manager));
	InitRoadMap();
	LoadingScreen.Instance.ActiveUI(LoadingScreen.SCREENTYPE.READY);
	// Only ICE_01 gets a RoomManager.
	if (m_idxLevel == LEVELTYPE.ICE_01) {
		gameObject.AddComponent(typeof(RoomManager));
	}
}

/// <summary>
/// Sets the game mode and world name and pushes respawn points into the lists. It never clears
/// them, which is why ResetLevel empties the lists first. Every level gets a 300-second play time.
/// </summary>
void InitRoadMap () {
	Debug.Log ("LevelManager::initialize = " + m_idxLevel);
	PlayerNode player;
	switch (m_idxLevel) {
		case LEVELTYPE.VILLAGE:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);

		// Makes the loaded scene with the highest index the active one, so objects created
		// afterwards land in that scene.
		Scene tscene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
		Debug.Log("Setting scene " + tscene.name);
		SceneManager.SetActiveScene(tscene);
		break;
		case LEVELTYPE.ICE_01:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "Ice_01";
		// ICE_01 and DARK_01 register one point per side, and they add no minimap.
		AddPlayerRespawnPosition(new Vector3(100, 0.2f, -100));
		AddPartnerRespawnPosition(new Vector3(-100, 0.2f, -100));
		break;
		case LEVELTYPE.DARK_01:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "World_01";
		AddPlayerRespawnPosition(new Vector3(98.9f, 3f, -48.1f));
		AddPartnerRespawnPosition(new Vector3(-98.9f, 3f, 55.3f));
		break;
		case LEVELTYPE.DARK_02:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "World_02";
		AddPlayerRespawnPosition(new Vector3(47f, -2.4f, -3f));
		AddPlayerRespawnPosition(new Vector3(50f, -2.4f, -1.5f));
		AddPlayerRespawnPosition(new Vector3(47f, -2.4f, -6f));
		AddPlayerRespawnPosition(new Vector3(50f, -2.4f, -4.5f));
		AddPlayerRespawnPosition(new Vector3(50f, -2.4f, -8f));

		AddPartnerRespawnPosition(new Vector3(-35f, -2.4f, 7.5f));
		AddPartnerRespawnPosition(new Vector3(-38f, -2.4f, 6f));
		AddPartnerRespawnPosition(new Vector3(-35f, -2.4f, 10.5f));
		AddPartnerRespawnPosition(new Vector3(-38f, -2.4f, 9f));
		AddPartnerRespawnPosition(new Vector3(-38f, -2.4f, 12f));
		// The local node may not exist yet. In that case no minimap is added here, and a later
		// call such as CheckWater can add it.
		player = PlayerManager.inst.GetLocalNode();
		if (player != null) {
			player.AddMinimap();
		}
		break;
		case LEVELTYPE.DARK_03:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "World_03";
		AddPlayerRespawnPosition(new Vector3(-50f, 1f, -12f));
		AddPlayerRespawnPosition(new Vector3(-53f, 1f, -14f));
		AddPlayerRespawnPosition(new Vector3(-50f, 1f, -16f));
		AddPlayerRespawnPosition(new Vector3(-53f, 1f, -18f));
		AddPlayerRespawnPosition(new Vector3(-53f, 1f, -19f));

		AddPartnerRespawnPosition(new Vector3(50f, 1f, 12f));
		AddPartnerRespawnPosition(new Vector3(53f, 1f, 14f));
		AddPartnerRespawnPosition(new Vector3(50f, 1f, 16f));
		AddPartnerRespawnPosition(new Vector3(53f, 1f, 18f));
		AddPartnerRespawnPosition(new Vector3(53f, 1f, 19f));
		player = PlayerManager.inst.GetLocalNode();
		if (player != null) {
			player.AddMinimap();
		}
		break;
		case LEVELTYPE.DARK_04:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "World_04";
		AddPlayerRespawnPosition(new Vector3(-36f, 1f, -2f));
		AddPlayerRespawnPosition(new Vector3(-39f, 1f, -4f));
		AddPlayerRespawnPosition(new Vector3(-36f, 1f, -6f));
		AddPlayerRespawnPosition(new Vector3(-39f, 1f, -8f));
		AddPlayerRespawnPosition(new Vector3(-36f, 1f, -8f));

		AddPartnerRespawnPosition(new Vector3(36f, 1f, -8f));
		AddPartnerRespawnPosition(new Vector3(39f, 1f, -6f));
		AddPartnerRespawnPosition(new Vector3(36f, 1f, -4f));
		AddPartnerRespawnPosition(new Vector3(39f, 1f, -2f));
		AddPartnerRespawnPosition(new Vector3(36f, 1f, -2f));
		player = PlayerManager.inst.GetLocalNode();
		if (player != null) {
			player.AddMinimap();
		}
		break;
		case LEVELTYPE.DARK_05:
		GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.TEAMBATTLE);
		m_strWorldName = "WorldWar_05";
		AddPlayerRespawnPosition(new Vector3(-53f, 1f, -24f));
		AddPlayerRespawnPosition(new Vector3(-58f, 1f, -23f));
		AddPlayerRespawnPosition(new Vector3(-62f, 1f, 28.3f));
		AddPlayerRespawnPosition(new Vector3(-67f, 1f, 29.3f));
		// The fifth point repeats the fourth, so with five entries a random pick lands on that
		// spot two times in five.
		AddPlayerRespawnPosition(new Vector3(-67f, 1f, 29.3f));

		AddPartnerRespawnPosition(new Vector3(60f, 1f, 25f));
		AddPartnerRespawnPosition(new Vector3(65f, 1f, 24f));
		AddPartnerRespawnPosition(new Vector3(60f, 1f, -25f));
		AddPartnerRespawnPosition(new Vector3(65f, 1f, -26f));
		AddPartnerRespawnPosition(new Vector3(65f, 1f, -26f));
		player = PlayerManager.inst.GetLocalNode();
		if (player != null) {
			player.AddMinimap();
		}
		break;
	}


	// This runs after the switch for every level, including levels with no case.
	GameState.Instance.SetPlayTime(300.0f);

}

/// <summary>
/// Clears first so rebuilt points do not pile up beside the old ones. For DARK_02, one reset
/// without the clears would leave ten player points instead of five.
/// </summary>
public void ResetLevel() {
		m_arrMonsterAppearPos.Clear();
		m_arrPlayerRespawnPos.Clear();
		m_arrPartnerRespawnPos.Clear();

		InitRoadMap();
		CameraManager.instance.Reset();
}

/// <summary>
/// Coroutine that waits one second, likely so the scene can finish spawning. If a "Respawn"-tagged
/// object and a local node both exist, it adds the minimap and points the adventure camera at that
/// object.
/// </summary>
IEnumerator CheckWater () {
	yield return new WaitForSeconds(1.0f);
	GameObject pWater = GameObject.FindWithTag("Respawn");
	if (pWater != null)
	{
	 	var pNode = PlayerManager.inst.GetLocalNode();
		if (pNode != null) {

			pNode.AddMinimap();

			var cameraManager = pNode.GetCameraManager();
			if (cameraManager != null) {
				cameraManager.ShowAdventureCamera(pWater.transform);
			}
		}
	}
}


public void StartPlaying() {
	GameState.Instance.SetState(GameState.GAMESTATE.PLAYING);
	UpdateTimeLimit();
}

void UpdateTimeLimit() {
}

public void OnRoundEnd() {
}

/// <summary>
/// Levels without a case, VILLAGE among them, use the default (120, -0.2, 4).
/// </summary>
public Vector3 GetCameraOffset() {
	Vector3 vOffset = new Vector3(120, -0.2f, 4);
	switch (m_idxLevel) {
		case LEVELTYPE.DARK_02:
			vOffset = new Vector3(0, 2, 0);
			break;
		case LEVELTYPE.DARK_03:
			vOffset = new Vector3(0, 2, 0);
			break;
		case LEVELTYPE.DARK_04:
			vOffset = new Vector3(0, 2, 0);
			break;
		case LEVELTYPE.DARK_05:
			vOffset = new Vector3(4, 0, 0);
			break;
		case LEVELTYPE.DARK_07:
			vOffset = new Vector3(55, 0, 55);
			break;
		case LEVELTYPE.ICE_01:
			vOffset = new Vector3(0, 1, 0);
			break;
	}
	return vOffset;
}

void AddMonsterAppearPosition(Vector3 pRoot) {
	m_arrMonsterAppearPos.Add(pRoot);
}
void AddPlayerRespawnPosition(Vector3 pRoot) {
	m_arrPlayerRespawnPos.Add(pRoot);
}
void AddPartnerRespawnPosition(Vector3 pRoot) {
	m_arrPartnerRespawnPos.Add(pRoot);
}
/// <summary>
/// Draws from the monster list. The integer Random.Range excludes its upper bound, so the index is
/// 0 to nCount-1. An empty list gives Vector3.zero.
/// </summary>
Vector3 GetRandPosition() {
	var nCount = m_arrMonsterAppearPos.Count;
	if (nCount <= 0)
		return Vector3.zero;
	Debug.Log("GetRandPosition");
	int nRandIndex = UnityEngine.Random.Range(0, nCount);
	return m_arrMonsterAppearPos[nRandIndex];
}

Vector3 GetPlayerRandPosition() {
	var nCount = m_arrPlayerRespawnPos.Count;
	if (nCount <= 0)
		return Vector3.zero;

	int nRandIndex = UnityEngine.Random.Range(0, nCount);
	return m_arrPlayerRespawnPos[nRandIndex];
}

/// <summary>
/// Gives the blue-side point at a fixed slot. An index at or past the count returns zero; for
/// example, DARK_02 has five points, so index 5 gives Vector3.zero.
/// </summary>
public Vector3 GetTeamSpawnPoint(int nIndex) {
	var nCount = m_arrPlayerRespawnPos.Count;
	if (nCount <= 0)
		return Vector3.zero;

	if (nIndex >= nCount) {
		return Vector3.zero;
	}
	return m_arrPlayerRespawnPos[nIndex];
}

Vector3 GetPartnerRandPosition() {
	var nCount = m_arrPartnerRespawnPos.Count;
	if (nCount <= 0)
		return Vector3.zero;

	int nRandIndex = UnityEngine.Random.Range(0, nCount);
	return m_arrPartnerRespawnPos[nRandIndex];
}

/// <summary>
/// Same lookup as GetTeamSpawnPoint, but on the partner list.
/// </summary>
public Vector3 GetSecondarySpawnPoint(int nIndex) {
	var nCount = m_arrPartnerRespawnPos.Count;
	if (nCount <= 0)
		return Vector3.zero;

	if (nIndex >= nCount) {
		return Vector3.zero;
	}
	return m_arrPartnerRespawnPos[nIndex];
}

void JoinGame() {
	CheckGameState();
	GameState.Instance.SetState(GameState.GAMESTATE.CONNECT);
}

public void OnLobby () {
	Debug.Log ("OnLobby");
	GameState.Instance.SetState(GameState.GAMESTATE.LOBBY);
}

	
public void OnJoinedRoom() {
}
public void OnLeftRoom() {
	LoadingScreen.Instance.LoadScene("Lobby");
}
public void OnDisconnectedFromPhoton() {
	LoadingScreen.Instance.LoadScene("Lobby");
}
public void OnRoomNameChanged(string strRoomName) {
}

void UpdateGameState() {
}

void CheckGameState() {

}

/// <summary>
/// Works for negative IDs too: in C#, -3 % 2 is -1, which is not 0, so it reports odd.
/// </summary>
public bool IsOdd(int nActorID) {
	return ((nActorID % 2) == 0) ? false : true;
}

/// <summary>
/// -3 gives 1 and 4 gives 0, matching IsOdd.
/// </summary>
public int GetParity(int nActorID) {
	return ((nActorID % 2) == 0) ? 0 : 1;
}

/// <summary>
/// Always returns false, whatever the ID.
/// </summary>
public bool IsSameTeamAsLocal(int nActorID) {
	return false;
}

/// <summary>
/// True when both IDs are even or both are odd, for example 3 and 7.
/// </summary>
public bool SameParity(int nActorID1, int nActorID2) {
	if (IsOdd(nActorID1) == IsOdd(nActorID2)) {
		return true;
	}
	return false;
}

/// <summary>
/// The integer range 0 to 6 yields 0 to 5, and 0 keeps the default position. Each point then gets a
/// float jitter of 0 to 10 on x and z.
/// </summary>
Vector3 GetEnemyRandPosition() {
	int nRandomIdx = UnityEngine.Random.Range(0, 6);
	Vector3 vPosition = new Vector3(155, 9.6f, 100);
	switch (nRandomIdx) {
		case 1:
			vPosition = new Vector3(110, 9.63f, 150);
			break;
		case 2:
			vPosition = new Vector3(100, 10.3f, 197);
			break;
		case 3:
			vPosition = new Vector3(61, 11.3f, 218);
			break;
		case 4:
			vPosition = new Vector3(136, 10.3f, 147);
			break;
		case 5:
			vPosition = new Vector3(169, 10.7f, 88);
			break;
	}
	vPosition += new Vector3(UnityEngine.Random.Range(0f, 10), 0, UnityEngine.Random.Range(0f, 10));

	// Only DARK_03 lifts the result 100 units up.
	if (m_idxLevel == LEVELTYPE.DARK_03) {
		vPosition.y += 100f;
	}
	return vPosition;
}

public Vector3 GetPlayerSpawnPosition(int nActorID)
{
	// In team battle, a blue actor draws from the player list and anyone else from the partner
	// list. Other modes draw from the monster list, which returns zero while empty.
	if (GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.TEAMBATTLE) {
		return PlayerManager.inst.IsBlueTeamActor(nActorID) ? GetPlayerRandPosition() : GetPartnerRandPosition();
	}
	return GetRandPosition();
}

/// <summary>
/// Levels with no case, such as DARK_10, FIRE_06, ICE_05 and INFINITY, get (0, 0.1, 0). VILLAGE
/// returns the same point for either side.
/// </summary>
public Vector3 GetLevelSpawnPoint(bool isBlue = true) {
	Vector3 vPosition = new Vector3(0, 0.1f, 0);
	switch (m_idxLevel) {
		case LEVELTYPE.VILLAGE:
			vPosition = new Vector3(3, -0.5f, 3);
			break;
		case LEVELTYPE.DARK_01:
			vPosition = isBlue ? new Vector3(3, 0.1f, -37) : new Vector3(-2.5f, 0, 37.5f);
			break;
		case LEVELTYPE.DARK_02:
			vPosition = isBlue ? new Vector3(30.6f, 2.31f, 5) : new Vector3(-12, 2, 42.5f);
			break;
		case LEVELTYPE.DARK_03:
			vPosition = isBlue ? new Vector3(0, 0.1f, -32) : new Vector3(0, 0, 32);
			break;
		case LEVELTYPE.DARK_04:
			vPosition = isBlue ? new Vector3(29.5f, 2.4f, 43.5f) : new Vector3(-15f, 1, -35);
			break;
		case LEVELTYPE.DARK_05:
			vPosition = isBlue ? new Vector3(0, 0.1f, -32) : new Vector3(0, 0, 32);
			break;
		case LEVELTYPE.DARK_06:
			vPosition = isBlue ? new Vector3(-2.5f, 0, -7.5f) : new Vector3(7.52f, 0.1f, -2.16f);
			break;
		case LEVELTYPE.DARK_07:
			vPosition = isBlue ? new Vector3(-10, 0, -8) : new Vector3(0, 0.1f, 19.5f);
			break;
		case LEVELTYPE.DARK_08:
			vPosition = isBlue ? new Vector3(-2.8f, 0.1f, -12) : new Vector3(17.6f, 0.1f, -19.6f);
			break;
		case LEVELTYPE.DARK_09:
			vPosition = isBlue ? new Vector3(0, 0.1f, -35) : new Vector3(0, 0.1f, 34);
			break;
		case LEVELTYPE.FIRE_01:
			vPosition = isBlue ? new Vector3(36, 0.1f, 0) : new Vector3(-36f, 0.1f, 0);
			break;
		case LEVELTYPE.FIRE_02:
			vPosition = isBlue ? new Vector3(12, 0.1f, -36) : new Vector3(-8.4f, 1.3f, 49.38f);
			break;
		case LEVELTYPE.FIRE_03:
			vPosition = isBlue ? new Vector3(22, 0.1f, -3.5f) : new Vector3(-34.0f, 1.1f, -24.7f);
			break;
		case LEVELTYPE.FIRE_04:
			vPosition = isBlue ? new Vector3(0, 0.1f, -25) : new Vector3(0, 0.1f, 32.5f);
			break;
		case LEVELTYPE.FIRE_05:
			vPosition = isBlue ? new Vector3(0.6f, 0.1f, -27.5f) : new Vector3(0, 0.1f, 0);
			break;
		case LEVELTYPE.ICE_01:
			vPosition = isBlue ? new Vector3(-17, 0.1f, -32) : new Vector3(-2, 1.9f, 28.3f);
			break;
		case LEVELTYPE.ICE_02:
			vPosition = isBlue ? new Vector3(-23, 2.1f, 19.6f) : new Vector3(23, 2.1f, 19.4f);
			break;
		case LEVELTYPE.ICE_03:
			vPosition = isBlue ? new Vector3(19, 1, -4) : new Vector3(-13.38f, 0.5f, 10.4f);
			break;
		case LEVELTYPE.ICE_04:
			vPosition = isBlue ? new Vector3(0, 0.1f, -15) : new Vector3(0, 0.1f, 14);
			break;
	}
	return vPosition;
}

/// <summary>
/// Starts from the red-side level spawn and replaces it for five levels. For DARK_03 it returns (0,
/// 0, 27) instead of (0, 0, 32).
/// </summary>
public Vector3 GetSpawnOverride() {
	Vector3 vOriPos = GetLevelSpawnPoint(false);
	switch (m_idxLevel) {
		case LEVELTYPE.DARK_02:
			vOriPos = new Vector3(-12f, 0.1f, 32);
			break;
		case LEVELTYPE.DARK_04:
			vOriPos = new Vector3(-10.8f, 0.1f, -34f);
			break;
		case LEVELTYPE.DARK_03:
			vOriPos = new Vector3(0, 0, 27);
			break;
		case LEVELTYPE.FIRE_03:
			vOriPos = new Vector3(-24.5f, 0.1f, -19.5f);
			break;
		case LEVELTYPE.DARK_10:
			vOriPos = new Vector3(0, 0.1f, 0);
			break;
	}
	return vOriPos;
}

/// <summary>
/// Zero for every level except DARK_05, FIRE_06 and ICE_05.
/// </summary>
public Vector3 GetExtraSpawnPosition() {
	Vector3 vOriPos = new Vector3(0, 0, 0);
	switch (m_idxLevel) {
		case LEVELTYPE.DARK_05:
			vOriPos = new Vector3(0, 0.1f, 22f);
			break;
		case LEVELTYPE.FIRE_06:
			vOriPos = new Vector3(0, 0, 5);
			break;
		case LEVELTYPE.ICE_05:
			vOriPos = new Vector3(0, 0, 3);
			break;
	}
	return vOriPos;
}

public LEVELTYPE GetLevelType() {
	return m_idxLevel;
}

/// <summary>
/// One-based number from the enum value. Because of the enum order, DARK_03 returns 5 and DARK_04
/// returns 4.
/// </summary>
public int GetLevelNumber() {
	return (int)m_idxLevel + 1;
}

/// <summary>
/// Forwards the per-frame update to LoadingScreen, so the loading screen only advances while this
/// component is active.
/// </summary>
void Update() {
	LoadingScreen.Instance.Update();
}

/// <summary>
/// Forwards the IMGUI draw call to LoadingScreen.
/// </summary>
void OnGUI() {
	LoadingScreen.Instance.DrawGUI();
}
}
