/*
 * Runs the pre-game room screen. Start loads the UI textures, builds the map entries, swaps in the
 * room skybox, spawns the local soldier over the network and starts WaitInRoom, which settles the
 * map index after one second and marks matching READY. Each frame, Update counts down m_waitTime;
 * on the master it starts the game once enough players are present, and when the countdown runs
 * out it leaves through ClickStartMatching. Guests start through WaitGuestStart, which reads the
 * MapType room property before calling GameState.StartMap. StartMap restores the skybox, resets
 * the level and local node, and loads the in-game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomManager : Photon.MonoBehaviour 
{
	#region Singleton
	
	/// <summary>
	/// Cached singleton; it is filled lazily by the inst getter.
	/// </summary>
	private static RoomManager instance = null;
	
	
	public static RoomManager inst
	{
		get
		{
			// The lookup runs only while instance is null. If no RoomManager exists, the getter
			// logs and returns null, and it searches again on the next access.
			if (instance == null)
			{
				instance = (RoomManager) FindObjectOfType(typeof(RoomManager));
				if (instance == null)
				{
					Debug.Log("Could not locate a RoomManager object. You have to have exactly one RoomManager in the scene.");
				}
			}
			return instance;
		}
	}
	#endregion
	/// <summary>
	/// Start replaces any array assigned in the inspector with 8 loaded textures. Index 0 is the
	/// panel texture, 1 is the white dot DrawRect tints, 2 to 5 are the map icons and 7 is the
	/// loading circle.
	/// </summary>
	public Texture2D[] m_imgList;
	/// <summary>
	/// Found by name in Start. DrawCharacter draws its targetTexture.
	/// </summary>
	public Camera m_RenderCamera;

	/// <summary>
	/// ExitRoom sets this to true. While it is true, OnGUI draws nothing and UpdatePlayerMatching
	/// returns early.
	/// </summary>
	private bool m_isMatching = false;
	/// <summary>
	/// Guest ready toggle. While it is true, the ChangeTeam button is inactive and the Ready button
	/// stops pulsing.
	/// </summary>
	private bool m_isWatingReady = false;
	/// <summary>
	/// Index into m_roomList, from 0 to 3. StartMap also uses it to pick the level.
	/// </summary>
	private int m_idxRoom = 0;

	private Rect m_MatchBtn;
	private Rect m_JoinBtn;
	/// <summary>
	/// Starts at READY, so the matching screen draws at once. START marks that a start coroutine
	/// has already been launched.
	/// </summary>
	private MATCHTYPE m_matching = MATCHTYPE.READY;

	private float m_curRotation = 0f;
	private Material m_RenderSkyBox;
	/// <summary>
	/// Seconds left before ClickStartMatching is called. DrawLoadingCircle shows it truncated.
	/// </summary>
	private float m_waitTime = 60f;
	private int m_playerCount = 1;

	/// <summary>
	/// One entry per map. DrawMatchScreen and DrawMapSelection draw its icon for the current
	/// m_idxRoom.
	/// </summary>
	private class MapEntry
	{
		public int id;
		public Rect bounds;
		public string label;
		public string category;
		public Texture2D icon;
	}

	/// <summary>
	/// The order matters, because the code compares with &lt; and &gt;=. NONE is the only value
	/// below READY.
	/// </summary>
	public enum MATCHTYPE {NONE, READY, WAITADD, START, MAX};

	private List<MapEntry> m_roomList = new List<MapEntry>();	

	
	// Use this for initialization
	void Start () 
	{
		// Keeps the app running while the window is unfocused.
		Application.runInBackground = true;

		m_imgList = new Texture2D[8];
		m_imgList[0] = Resources.Load("UI/Lobby/ui_lobby_focus") as Texture2D;
		m_imgList[1] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		m_imgList[2] = Resources.Load("UI/Lobby/ui_lobby_world_01") as Texture2D;
		m_imgList[3] = Resources.Load("UI/Lobby/ui_lobby_world_02") as Texture2D;
		m_imgList[4] = Resources.Load("UI/Lobby/ui_lobby_world_03") as Texture2D;
		m_imgList[5] = Resources.Load("UI/Lobby/ui_lobby_world_04") as Texture2D;
		m_imgList[6] = Resources.Load("UI/Lobby/ui_lobby_lock") as Texture2D;
		m_imgList[7] = Resources.Load("UI/Frame/ui_loading") as Texture2D;

		// Must follow the texture loads, because InitSceneData reads m_imgList[2] to m_imgList[5].
		InitSceneData();

		float nHeight = Screen.height * 0.1f;
		
		// Example at 1920x1080: nHeight is 108, giving x 518.4, y 54, width 211.2 and height 75.6.
		// DrawLevel labels this rect "Room".
		m_JoinBtn = new Rect(Screen.width * 0.27f, Screen.height * 0.05f, Screen.width*0.11f, nHeight* 0.7f);
		if (GameHolder.inst.IsWideLayout())
		{
			m_JoinBtn.x = Screen.width * 0.35f;
			m_JoinBtn.width = Screen.width * 0.09f;
		}

		GameState.Instance.SetState(GameState.GAMESTATE.ROOM);
		Material skyBoxMat = Resources.Load("Skyboxs/Skybox") as Material;
		// Saves the scene's skybox so StartMap can put it back.
		m_RenderSkyBox = RenderSettings.skybox;
		RenderSettings.skybox = skyBoxMat;

		m_RenderCamera = GameObject.Find("SoldierCamera").GetComponent<Camera>();
		
		PlayerManager.inst.SetRoomState(1);

		// Network instantiate in group 0. The local node is then looked up, and gravity is turned
		// off only if one is found.
		PhotonNetwork.Instantiate("soldier_1", Vector3.zero, Quaternion.identity, 0);
		PlayerNode pUserNode = PlayerManager.inst.GetLocalNode();
		if (pUserNode != null)
		{
			pUserNode.SetGravity(false);
		}

		// Both coroutines run side by side. WaitInRoom resolves the map index after one second.
		StartCoroutine(NetworkCoroutines.inst.SyncUser(MatchSession.inst.GetUserKey()));
		StartCoroutine(WaitInRoom());
	}
	
	void InitSceneData()
	{
		float nHeight = Screen.height * 0.05f;

		// Example at 1080 height: nHeight is 54, so the panel is x 108, y 216, width 1920-216 =
		// 1704 and height 891.
		m_MatchBtn = new Rect(nHeight * 2f, Screen.height/2 - nHeight * 6f, Screen.width - nHeight * 4f, nHeight * 16.5f);

		// Icon rects are offsets from m_MatchBtn. The order of the four calls sets the list index,
		// which m_idxRoom addresses.
		AddRoomImage(new Rect(m_MatchBtn.x + m_MatchBtn.width * 0.229f, m_MatchBtn.y+nHeight*4.1f, nHeight * 2f, nHeight*2f), "Stage1", "Team", m_imgList[2]);
		AddRoomImage(new Rect(m_MatchBtn.x + m_MatchBtn.width * 0.506f, m_MatchBtn.y+nHeight*1.07f, nHeight * 2f, nHeight*2f), "Stage2", "Team", m_imgList[3]);
		AddRoomImage(new Rect(m_MatchBtn.x + m_MatchBtn.width * 0.49f, m_MatchBtn.y+nHeight*6.94f, nHeight * 2f, nHeight*2f), "Stage3", "Team", m_imgList[4]);
		AddRoomImage(new Rect(m_MatchBtn.x + m_MatchBtn.width * 0.49f, m_MatchBtn.y+nHeight*6.94f, nHeight * 2f, nHeight*2f), "Stage4", "Team", m_imgList[5]);
	}

	void AddRoomImage(Rect rc, string title, string desc, Texture2D tex)
	{
		MapEntry room = new MapEntry();
		room.id = 0;
		room.bounds = rc;
		room.label = title;
		room.category = desc;
		room.icon = tex;

		m_roomList.Add(room);
	}
	
	/// <summary>
	/// Needs an active room, because PhotonNetwork.room is null outside one.
	/// </summary>
	public bool IsRoomOpen()
	{
		return PhotonNetwork.room.IsOpen;
	}
	
	/// <summary>
	/// The local player takes the same leave path as ClickStartMatching when
	/// IsLocalHighestInFullRoom is true. Otherwise the player starts as a guest after the one-second
	/// wait.
	/// </summary>
	public void HandleGuestStart()
	{
		if (PlayerManager.inst.IsLocalHighestInFullRoom())
		{
			ClickStartMatching();
			return;
		}

		Debug.Log("OnGuestStart!!");
		// Setting START before the coroutine keeps UpdateMatching and UpdatePlayerMatching from
		// launching another start.
		m_matching = MATCHTYPE.START;
		StartCoroutine(WaitGuestStart());
	}
	
	void UpdatePlayerMatching()
	{
		// Returns at NONE, once a start is pending, after ExitRoom, or outside a room.
		if (m_matching < MATCHTYPE.READY) return;
		if (m_matching == MATCHTYPE.START) return;
		if (m_isMatching) return;
		if (PhotonNetwork.room == null) return;

		if (PhotonNetwork.room.CustomProperties.ContainsKey("RoomState"))
		{
			// The property comes back as an object and is parsed through its string form, so a
			// non-integer value throws here. A value of 2 or more starts the guest path.
			int roomState = int.Parse(PhotonNetwork.room.customProperties["RoomState"].ToString());
		    if (roomState >= 2)
		    {
				m_matching = MATCHTYPE.START;
				StartCoroutine(WaitGuestStart());
		    }
		}
	}

	void UpdateMatching()
	{
		m_playerCount = PlayerManager.inst.GetPlayerCount();
		bool bMaster = PlayerManager.inst.IsLocalMaster();
		if (bMaster)
		{
			// The START guard ensures WaitMasterStart is launched once.
			if (m_matching != MATCHTYPE.START)
			{
				if (PlayerManager.inst.HasEnoughPlayers())
				{
					Debug.Log("UpdateMatching = " + m_matching);
					m_matching = MATCHTYPE.START;
					StartCoroutine(WaitMasterStart());
				}
			}
		}

		// The countdown runs for master and guests alike.
		m_waitTime -= Time.deltaTime;
		if (m_waitTime <= 0f)
		{
			ClickStartMatching();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Depends on GAMESTATE order: RESULT and every later state stop all room updates.
		if (GameState.Instance.GetState() >= GameState.GAMESTATE.RESULT)
		{
			return;
		}

		UpdateMatching();
		LoadingScreen.Instance.UpdateFade();
	}

	void ClickStartMatching()
	{
		// Sets the phase and clears room state before disconnecting from the network.
		MatchSession.inst.SetPhase(2);

		PlayerManager.inst.ClearRoomState();
		PhotonNetwork.Disconnect();
	}

	public void StartMap()
	{
		// Maps 0 to DARK_02, 1 to DARK_03, 2 to DARK_04 and 3 to DARK_05. Any other index keeps
		// DARK_02.
		LevelManager.LEVELTYPE idxMap = LevelManager.LEVELTYPE.DARK_02;
		switch (m_idxRoom)
		{
		case 1:
		{
			idxMap = LevelManager.LEVELTYPE.DARK_03;
		} break;
		case 2:
		{
			idxMap = LevelManager.LEVELTYPE.DARK_04;
		} break;
		case 3:
		{
			idxMap = LevelManager.LEVELTYPE.DARK_05;
		} break;
		}

		Debug.Log("m_idxRoom = " + m_idxRoom);
		LevelManager.inst.m_idxLevel = idxMap;
		LevelManager.inst.ResetLevel();
		
		PlayerManager.inst.ResetLocalNode();

		RenderSettings.skybox = m_RenderSkyBox;

		// Removes the room's scene object if it is present.
		GameObject roomLevel = GameObject.Find("RoomLevel");
		if (roomLevel != null)
		{
			Destroy(roomLevel);
		}

		// The coroutine body waits one second, so the PLAYING state and OnEnterGame below happen
		// before it loads anything.
		StartCoroutine(LoadInGameScene());
		
		GameState.Instance.SetState(GameState.GAMESTATE.PLAYING);
		GameHolder.inst.OnEnterGame();
	}
	
	IEnumerator LoadInGameScene()
	{
		yield return new WaitForSeconds(1f);

		// Disabling stops Update and OnGUI here, but the coroutine keeps running.
		this.enabled = false;

		if (GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL)
		{
			GameState.Instance.SetAliveCount(PlayerManager.inst.GetPlayerCount());
		}

		int idxMap = 0;
		// The reverse of StartMap's mapping, giving the video index. DARK_02 and any other level
		// give 0.
		switch (LevelManager.inst.GetLevelType())
		{
		case LevelManager.LEVELTYPE.DARK_03:
		{
			idxMap = 1;
		} break;
		case LevelManager.LEVELTYPE.DARK_04:
		{
			idxMap = 2;
		} break;
		case LevelManager.LEVELTYPE.DARK_05:
		{
			idxMap = 3;
		} break;
		}

		VideoManager.Instance.PlayVideo(idxMap);

		PlayerNode pUserNode = PlayerManager.inst.GetLocalNode();
		if (pUserNode != null)
		{
			pUserNode.StartVideo();
		}

		// SetLocalState writes the player's state flag. This screen writes 3 on entering a
		// game, 1 when ready and 0 when not ready.
		PlayerManager.inst.SetLocalState(3);
	}
	
	IEnumerator WaitInRoom()
	{
		yield return new WaitForSeconds(1f);

		// Guests either leave, when IsLocalHighestInFullRoom is true, or mark themselves ready.
		// They then take the map from the MapType property.
		if (PlayerManager.inst.IsLocalMaster() == false)
		{
			if (PlayerManager.inst.IsLocalHighestInFullRoom())
			{
				ClickStartMatching();
			}
			else
			{
				PlayerManager.inst.SetLocalState(1);
				m_isWatingReady = true;
			}
			
			if (PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties.ContainsKey("MapType"))
			{
				m_idxRoom = int.Parse(PhotonNetwork.room.customProperties["MapType"].ToString());
			}
		}
		else
		{
			// The integer overload excludes its maximum, so this yields 0 to 3.
			int randmap = Random.Range(0, 4);
			if (randmap > 3) randmap = 3;
			Debug.Log("m_idxRoom = " + randmap);
			m_idxRoom = randmap;
			// The master records its random pick through PlayerManager.SetMapType.
			PlayerManager.inst.SetMapType(randmap);
		}

		// Set only after the one-second wait, once the map index is settled.
		m_matching = MATCHTYPE.READY;
	}
	
	IEnumerator WaitMasterStart()
	{
		yield return new WaitForSeconds(1f);
		
		GameState.Instance.StartGameIfHost();
	}
	
	IEnumerator WaitGuestStart()
	{
		yield return new WaitForSeconds(1f);

		// Reads MapType again at start time. If the property is absent, m_idxRoom keeps its
		// current value.
		if (PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties.ContainsKey("MapType"))
		{
			m_idxRoom = int.Parse(PhotonNetwork.room.customProperties["MapType"].ToString());
		}
		
		GameState.Instance.StartMap(m_idxRoom);
	}
	
	void TouristAction()
	{
		StartMap();
	}
	
	////////////////////////////////////////////////////////////////////////////////
	//-- GUI
	////////////////////////////////////////////////////////////////////////////////
	
	// LV
	void DrawLevel()
	{
		float nHeight = Screen.height * 0.1f;
		Rect rcTitle = new Rect(Screen.width * 0.0753f, nHeight * 0.12f, Screen.width * 0.133f, nHeight * 0.4f);
		
		Rect rcLv = new Rect(0f, 0f, nHeight * 1.4f, nHeight * 1.4f);
		// Wide layouts shift both the level icon and the name right by 8.3% of the screen width.
		if (GameHolder.inst.IsWideLayout())
		{
			float fOr = Screen.width * 0.083f;
			rcLv.x += fOr; rcTitle.x += fOr;
		}
		
		int level = UserData.Instance.GetExpIndex();
		GUI.DrawTexture(rcLv, GameData.Instance.GetLevelIcon(level));
		GUI.Label(rcTitle, MatchSession.inst.GetUserName(), GameHolder.inst.GetSkin().GetStyle("Text28Italic"));
		
		// Lv
		float nLvMulti = GameData.Instance.GetExpProgress(UserData.Instance.GetScore(MatchSession.inst.GetUserKey()));
		Rect rcLvGuage = new Rect(rcTitle.x, rcTitle.y + rcTitle.height * 1.7f, rcTitle.width * 1f, rcTitle.height * 0.15f); 
		DrawRect(rcLvGuage, new Color(0f, 0f, 0f, 0.2f));
		// The group clips the full-width fill to the progress fraction. For example, 0.25 shows
		// only the left quarter of the orange bar.
		GUI.BeginGroup(new Rect(rcLvGuage.x, rcLvGuage.y, rcLvGuage.width * nLvMulti, rcLvGuage.height));
		DrawRect(new Rect(0f, 0f, rcLvGuage.width, rcLvGuage.height), new Color(1f, 0.5f, 0f, 0.8f));
		GUI.EndGroup();
		
		Rect rcNumber = new Rect(rcLvGuage.x + rcLvGuage.width * 1.05f, rcLvGuage.y, rcLvGuage.width * 0.5f, rcTitle.height * 0.15f);
		// GetExpIndex is zero-based, so index 4 is shown as "Lv 5".
		GUI.Label(rcNumber, "Lv " + (level + 1).ToString(), GameHolder.inst.GetSkin().GetStyle("Text8"));
		
		rcTitle = m_JoinBtn;
		rcTitle = m_JoinBtn;
		GUI.Label(rcTitle, "Room", GameHolder.inst.GetSkin().GetStyle("Text16"));
		
		// Line
		DrawRect(new Rect(rcTitle.x, Screen.height * 0.13f, rcTitle.width, 2f), new Color(1f, 0.5f, 0f, 1f));
	}
	
	void DrawCharacter()
	{
		// Saves GUI.color, because the weapon slots change it. It is restored at the end.
		Color oPrevColor = GUI.color;
		float nHeight = Screen.height * 0.1f;
		Rect rcTitle = new Rect(Screen.width * 0.1f, nHeight * 1.9f, Screen.width * 0.23f, nHeight * 6.6f);
		DrawRect(new Rect(rcTitle.x, rcTitle.y, rcTitle.width, rcTitle.height * 0.7f), new Color(0f, 0f, 0f, 0.3f));
		
		// Title
		Rect rcCharTitle = new Rect(rcTitle.x, rcTitle.y, rcTitle.width * 1f, rcTitle.height * 0.07f);
		DrawRect(rcCharTitle, Color.black);
		GUI.Label(rcCharTitle, " Soldier", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		
		// Character
		Rect rcCharRB = new Rect(rcTitle.x - rcTitle.width * 0.1f, rcTitle.y + nHeight * 0.1f, rcTitle.width * 1.6f, rcTitle.height * 0.9f);
		if (GameHolder.inst.IsWideLayout())
		{
			rcCharRB.x += rcCharRB.width * 0.07f;
			rcCharRB.width -= rcCharRB.width * 0.2f;
		}
		
		if (m_RenderCamera != null)
			GUI.DrawTexture(rcCharRB, m_RenderCamera.targetTexture);
		
		Rect rcBuyTitle = new Rect(rcTitle.x, rcTitle.y + rcTitle.height * 0.72f, rcTitle.width * 1f, rcTitle.height * 0.07f);
		DrawRect(rcBuyTitle, Color.black);
		GUI.Label(rcBuyTitle, " Loadout", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		
		Rect rcWeaponSlot = new Rect(rcTitle.x, rcBuyTitle.y + rcBuyTitle.height, rcTitle.width * 0.5f, rcTitle.height * 0.14f);
		Rect rcWeaponSlot2 = new Rect(rcTitle.x + rcWeaponSlot.width, rcWeaponSlot.y, rcWeaponSlot.width, rcWeaponSlot.height);
		DrawRect(rcWeaponSlot, new Color(0f, 0f, 0f, 0.3f));
		DrawRect(rcWeaponSlot2, new Color(0f, 0f, 0f, 0.3f));
		
		PhotonPlayer pUser = PlayerManager.inst.GetLocalPlayer();
		if (pUser != null)
		{
			GUI.color = new Color(1f, 1f, 1f, 0.7f);
			
			// The weapon value is offset by one to form the order index. A null result leaves that
			// slot empty.
			GameData.WeaponInfo pWeapon = GameData.Instance.GetWeaponInfoByOrderIndex(ItemUtil.GetMainWeapon(pUser) - 1);
			if (pWeapon != null)
			{
				GUI.DrawTexture(new Rect(rcWeaponSlot.x + rcWeaponSlot.width * 0.1f, rcWeaponSlot.y, rcWeaponSlot.width * 0.8f, rcWeaponSlot.height), pWeapon.Icon);
				GUI.color = Color.white;
				GUI.Label(new Rect(rcWeaponSlot.x + rcWeaponSlot.width * 0.1f, rcWeaponSlot.y, rcWeaponSlot.width * 0.8f, rcWeaponSlot.height * 0.2f), pWeapon.Name, GameHolder.inst.GetSkin().GetStyle("Text8"));
			}
			
			GUI.color = new Color(1f, 1f, 1f, 0.7f);
			GameData.WeaponInfo pWeapon2 = GameData.Instance.GetWeaponInfoByOrderIndex(ItemUtil.GetSubWeapon(pUser) - 1);
			if (pWeapon2 != null)
			{
				GUI.DrawTexture(new Rect(rcWeaponSlot2.x + rcWeaponSlot2.width * 0.1f, rcWeaponSlot2.y, rcWeaponSlot2.width * 0.8f, rcWeaponSlot2.height), pWeapon2.Icon);
				GUI.color = Color.white;
				GUI.Label(new Rect(rcWeaponSlot2.x + rcWeaponSlot2.width * 0.1f, rcWeaponSlot2.y, rcWeaponSlot2.width * 0.8f, rcWeaponSlot2.height * 0.2f), pWeapon2.Name, GameHolder.inst.GetSkin().GetStyle("Text8"));
			}
		}

		GUI.color = oPrevColor;
	}
	
	void DrawMapSelection()
	{
		DrawRect(new Rect(0f, Screen.height * 0.13f, Screen.width, 1f), new Color(1f, 1f, 1f, 0.1f));
		
		float nHeight = Screen.height * 0.1f;
		
		Rect rcMatchBtn = new Rect(Screen.width * 0.68f, Screen.height/2 - nHeight * 0.1f, Screen.width * 0.22f, nHeight * 0.5f);
		// Guards the m_roomList index before the icon is drawn.
		if (m_idxRoom < m_roomList.Count)
		{
			Rect rcTitle = new Rect(rcMatchBtn.x, rcMatchBtn.y - 6f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height);
			DrawRect(rcTitle, Color.black);
			GUI.Label(rcTitle, " Map Selection", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			
			Rect rcImg = new Rect(rcMatchBtn.x, rcMatchBtn.y - 5f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height * 5f);
			GUI.DrawTexture(rcImg, m_roomList[m_idxRoom].icon);
			
			string sTitle = "Deathmatch";
			// Index 0 and 3 show Deathmatch, 1 shows Capture and 2 shows Survive.
			switch (m_idxRoom)
			{
			case 1: sTitle = "Capture"; break;
			case 2: sTitle = "Survive"; break;
			}
			
			Rect rcTitleBack = new Rect(rcMatchBtn.x, rcMatchBtn.y - 5f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height);
			GUI.color = new Color(0f,0f,0f,0.5f);
			GUI.DrawTexture(rcTitleBack, m_imgList[0]);
			GUI.color = Color.black;
			// Draws a black copy offset by 1 pixel as a shadow, then the white text on top.
			GUI.Label(new Rect(rcTitleBack.x+1, rcTitleBack.y+1, rcTitleBack.width, rcTitleBack.height), sTitle, GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.color = Color.white;
			GUI.Label(rcTitleBack, sTitle, GameHolder.inst.GetSkin().GetStyle("Text16"));
		}
		
		Color oPrevColor = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, 0.8f);
		// Three map rows spaced at 1.05 times the row height. The selected row is drawn bright,
		// and the others faint.
		for (int i = 0; i < 3; ++i)
		{
			string strMapName = "Newyork";
			switch (i)
			{
			case 1: strMapName = "Shanghai"; break;
			case 2: strMapName = "Busan"; break;
			}
			
			Rect rcMap = new Rect(rcMatchBtn.x, rcMatchBtn.y + i * 1.05f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height);
			GUI.color = (i == m_idxRoom) ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0.2f);
			GUI.DrawTexture(rcMap, m_imgList[0]);
			GUI.color = (i == m_idxRoom) ? new Color(0.1f, 0.1f, 0.1f, 0.9f) : new Color(1f, 1f, 1f, 0.8f);
			GUI.Label(rcMap, strMapName, GameHolder.inst.GetSkin().GetStyle("Text16"));
			
			if (GUI.Button(rcMap, "", GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				// Only the master's click changes the map. It sends the change, then updates its
				// own index.
				if (PlayerManager.inst.IsLocalMaster())
				{
					GameState.Instance.SendMapChange(i);
					m_idxRoom = i;
				}
			}
		}
		
		// ChangeTeam is inactive on map index 2 or while the guest is ready.
		bool bIsActive = true;
		if (m_idxRoom == 2) bIsActive = false;
		if (m_isWatingReady) bIsActive = false;
		
		if (DrawButton(new Rect(rcMatchBtn.x, rcMatchBtn.y + 4.2f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height * 1.2f), "ChangeTeam", new Color(1f, 1f, 1f, 0.7f), bIsActive))
		{
			// DrawButton returns clicks even when it is inactive, so this check blocks the swap.
			if (bIsActive == true)
				PlayerManager.inst.SwapLocalTeam();
		}

		bool bGameMaster = PlayerManager.inst.IsLocalMaster();

		string start = "Ready";
		bool isActive = true;
		Color colorBtn = new Color(1f, 1f, 1f, 0.7f);

		if (bGameMaster)
		{
			start = "StartGame";
			if (PlayerManager.inst.IsAlwaysReady() == false)
			{
				isActive = false;
			}

			// PingPong over Time.time*2 cycles the alpha from 0 to 1 and back, each half taking
			// 0.5 seconds.
			if (isActive)
				colorBtn.a = Mathf.PingPong(Time.time * 2f, 1f);
		}
		else
		{
			if (m_isWatingReady == false && isActive)
				colorBtn.a = Mathf.PingPong(Time.time * 2f, 1f);
		}
		
		if (DrawButton(new Rect(rcMatchBtn.x, rcMatchBtn.y + 5.9849997f * rcMatchBtn.height, rcMatchBtn.width, rcMatchBtn.height * 1.2f), start, colorBtn, isActive))
		{
			if (bGameMaster)
			{
				// Checks both conditions again at click time before the host starts.
				if (PlayerManager.inst.HasEnoughPlayers() && PlayerManager.inst.IsAlwaysReady())
				{
					GameState.Instance.StartGameIfHost();
				}
			}
			else
			{
				// A guest's ready state is mirrored into the state flag: 1 when ready, 0 when not.
				m_isWatingReady = !m_isWatingReady;
				PlayerManager.inst.SetLocalState(m_isWatingReady ? 1 : 0);

			}
		}
		
		GUI.color = oPrevColor;
	}
	
	public void DrawMatchScreen()
	{
		// Below READY, the whole screen is drawn black.
		if (m_matching < MATCHTYPE.READY)
		{
			DrawRect(new Rect(0f, 0f, Screen.width, Screen.height), Color.black);
			return;
		}
		
		Color oPrevColor = GUI.color;
		// m_idxRoom must be a valid m_roomList index here, because this line indexes without a
		// check.
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), m_roomList[m_idxRoom].icon);
		
		Rect rcBattle = new Rect(0f, Screen.height * 0.85f, Screen.width, Screen.height * 0.1f);
		
		GUI.color = new Color(0f, 0f, 0f, Mathf.PingPong(Time.time * 2f, 1f));
		GUI.Label(new Rect(rcBattle.x+1, rcBattle.y+1,rcBattle.width, rcBattle.height), "Matching Game..", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.color = new Color(1f, 1f, 1f, Mathf.PingPong(Time.time * 2f, 1f));
		GUI.Label(rcBattle, "Matching Game..", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.color = oPrevColor;

		DrawLoadingCircle();
	}
	
	void DrawLoadingCircle()
	{
		// RotateAroundPivot changes GUI.matrix, so both the matrix and the colour are saved. They
		// are restored before the label, so the number is drawn unrotated.
		Matrix4x4 oPrevMatrix = GUI.matrix;
		Color oPrevColor = GUI.color;
		float nCircleSize = Screen.height * 0.11f;
		Vector2 vStartPos = new Vector2(Screen.width / 2, Screen.height * 0.78f);
		// Spins at 400 degrees per second of frame time.
		m_curRotation += Time.deltaTime * 400f;
		GUIUtility.RotateAroundPivot(m_curRotation, vStartPos);
		Rect rcCircle = new Rect(Screen.width / 2 - nCircleSize / 2f, Screen.height * 0.78f - nCircleSize / 2f, nCircleSize, nCircleSize);
		GUI.DrawTexture(rcCircle, m_imgList[7]);
		GUI.color = oPrevColor;
		GUI.matrix = oPrevMatrix;
		
		// The cast truncates toward zero, so 59.7 shows 59.
		int idx = (int) m_waitTime;
		GUI.Label(rcCircle, idx.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
	}
	
	public void SetRoomIndex(int idxType)
	{
		m_idxRoom = idxType;
	}

	public int GetRoomIndex()
	{
		return m_idxRoom;
	}
	
	public void OnRoomJoined()
	{
	}

	public void ExitRoom()
	{
		// Setting m_isMatching hides the matching screen and stops UpdatePlayerMatching. Scores
		// are cleared and the state flag is set to 1.
		m_isMatching = true;
		PlayerManager.inst.ResetAllScores();
		PlayerManager.inst.SetLocalState(1);
	}
	
	void OnGUI()
	{
		if (m_isMatching == false)
		{
			DrawMatchScreen();
		}
	}
	
	#region - UI Event
	
	/// <summary>
	/// With isBlur, draws 1-pixel light edges above and left of rc and dark edges below and right.
	/// With isCorner, draws four squares at the corners, each 0.3% of the screen height.
	/// </summary>
	private void DrawBox(Rect rc, Color oColor, bool isBlur = false, bool isCorner = false) 
	{
		Color oPrevColor = GUI.color;
		if (isBlur)
		{
			GUI.color = new Color(0f, 0f, 0f, 0.7f);
			DrawRect(new Rect(rc.x + 1, rc.y - 1, rc.width, 1), new Color(0.5f, 0.5f, 0.5f, 0.2f));
			DrawRect(new Rect(rc.x - 1, rc.y - 1, 1, rc.height), new Color(0.5f, 0.5f, 0.5f, 0.2f));
			
			DrawRect(new Rect(rc.x + 1, rc.y + rc.height, rc.width, 1), new Color(0f, 0f, 0f, 0.5f));
			DrawRect(new Rect(rc.x + rc.width, rc.y + 1, 1, rc.height), new Color(0f, 0f, 0f, 0.5f));
		}
		
		GUI.color = oColor;		
		GUI.DrawTexture(rc, m_imgList[0]);

		if (isCorner)
		{
			float fSize = Screen.height * 0.003f;
			DrawRect(new Rect(rc.x,			rc.y,				fSize, fSize), new Color(1f, 1f, 1f, 0.5f));
			DrawRect(new Rect(rc.x+rc.width-fSize,			rc.y,				fSize, fSize), new Color(1f, 1f, 1f, 0.5f));
			DrawRect(new Rect(rc.x,			rc.y+rc.height-fSize,	fSize, fSize), new Color(1f, 1f, 1f, 0.5f));
			DrawRect(new Rect(rc.x+rc.width-fSize,			rc.y+rc.height-fSize,	fSize, fSize), new Color(1f, 1f, 1f, 0.5f));
		}		
		GUI.color = oPrevColor;
	}
	
	/// <summary>
	/// Tints the white dot texture with color, then restores GUI.color.
	/// </summary>
	private void DrawRect(Rect rc, Color color)
	{
		Color oTempColor = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rc, m_imgList[1]);
		GUI.color = oTempColor;
	}
	
	private void DrawOutline(Rect rc, Color colorLine)
	{
		// Draws four 1-pixel edges inside rc.
		DrawRect(new Rect(rc.x, rc.y, rc.width, 1f), colorLine);
		DrawRect(new Rect(rc.x, rc.y + rc.height - 1f, rc.width, 1f), colorLine);
		DrawRect(new Rect(rc.x, rc.y, 1f, rc.height), colorLine);
		DrawRect(new Rect(rc.x + rc.width - 1f, rc.y, 1f, rc.height), colorLine);
	}
	
	/// <summary>
	/// Draws an orange top bar when active and a grey one when inactive. It returns the click
	/// whatever isActive is, and it leaves GUI.color set to oColor.
	/// </summary>
	private bool DrawButton(Rect rc, string title, Color oColor, bool isActive = true)
	{
		DrawRect(rc, new Color(0f, 0f, 0f, 0.5f));
		if (isActive)
		{
			DrawRect(new Rect(rc.x, rc.y, rc.width, 2), new Color(1f, 0.5f, 0f, 0.8f));
		}
		else
		{
			DrawRect(new Rect(rc.x, rc.y, rc.width, 2), new Color(0.5f, 0.5f, 0.5f, 0.8f));
		}
		
		GUI.color = oColor;
		return GUI.Button(rc, title, GameHolder.inst.GetSkin().GetStyle("Text16"));
	}
	#endregion
}
