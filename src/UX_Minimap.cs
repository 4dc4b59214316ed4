/*
 * Runs the safe-zone or capture-zone rings for the local player and draws the zoomable minimap
 * overlay. Start loads textures and spawns the blue and white ring objects, plus a guide sphere in
 * SURVIVAL. It sizes the screen rects for the level and, for DARK_03 and later, asks GameState for
 * the current zone. Each frame the radar arrow follows the player, the blue ring shrinks and
 * slides toward the white ring, and the mode-specific checks run (dominant team in TEAMMISSION,
 * out-of-zone damage in SURVIVAL). The local master advances stages and broadcasts them, while
 * ApplyZoneSetup and ReceiveZoneInfo overwrite stage, center and timer with the values passed in.
 * MInimapZonList is indexed by casting ZONETYPE, so blue must sit at index 0 and white at 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UX_Minimap : Photon.MonoBehaviour
{
	/// <summary>
	/// One ring on the map; its live position is read from circleObject's transform, and radius is
	/// what the per-frame visual update applies.
	/// </summary>
	private class ZoneMarker
	{
		public ZONETYPE 	type;
		public Vector3 		position;
		public float 	 	radius;
		public float		elapsed;
		public Color		color;
		public GameObject	circleObject;
	}

	public enum ZONESTATE
	{
		NONE,
		START,
		CHANGE,
		PLAY,
	}

	public enum ZONETYPE
	{
		BLUE,
		WHITE,
	}

	/// <summary>
	/// Slots: 0 banner background, 1 white dot used as a solid fill, 2 level map (set in
	/// CreateMiniMapRect), 3 ring circle, 4 player point.
	/// </summary>
	private Texture2D[] 		toTexMap 		= new Texture2D[5];
	private Transform			toRadarArrow	= null;

	private PlayerNode			toPlayerNode	= null;
	private Transform			toTrGuide		= null;

	/// <summary>
	/// Stays NONE until the first stage starts; CHANGE while the blue ring shrinks toward the white
	/// one, PLAY once it has arrived.
	/// </summary>
	private ZONESTATE			eeZoneState 	= ZONESTATE.NONE;

	/// <summary>
	/// Shrink progress from 0 to 1; it grows by 0.015 per second, so one shrink takes about 67
	/// seconds.
	/// </summary>
	private float				efTimeZone 		= 0;
	/// <summary>
	/// Shared countdown: first the startup delay while the state is NONE, then the 50-second wait
	/// between stages in PLAY (0.02 per second).
	/// </summary>
	private float				efTimeOut		= 0;

	/// <summary>
	/// Grows by 2 per second outside the ring; each time it reaches 1 the player takes 10 damage,
	/// so about every half second.
	/// </summary>
	private float				efOutZone		= 0;
	/// <summary>
	/// Stage counter, 0 before the first stage; the radius tables cover stages 1 to 9, and any
	/// other stage leaves the radii unchanged.
	/// </summary>
	private int					eiZoneCtr		= 0;

	/// <summary>
	/// Team currently holding the blue ring; efHoldTime counts toward that team's next point.
	/// </summary>
	private PunTeams.Team		eeTeam 			= PunTeams.Team.none;
	private float				efHoldTime	= 0;

	/// <summary>
	/// Local player's team; on small maps only this team's members are drawn. It stays none if no
	/// local player existed at Start.
	/// </summary>
	private PunTeams.Team		eeMyTeam		= PunTeams.Team.none;
	/// <summary>
	/// The master counts seconds while ebOutSafe is true; after 120 seconds (60 in SURVIVAL)
	/// DeactivateZone runs once and clears the flag.
	/// </summary>
	private float				efTimeOutSafe	= 0;
	private bool				ebOutSafe		= true;

	/// <summary>
	/// Indexed by (int)ZONETYPE, so the add order in CreateMInimapZone must match the enum order.
	/// </summary>
	private List<ZoneMarker>	MInimapZonList	= new List<ZoneMarker>();

	private bool				ebRadar			= false;
	/// <summary>
	/// Radius the blue ring shrinks from and the radius it shrinks to; the stage tables overwrite
	/// both.
	/// </summary>
	private float				efZoneBlue		= 50.0f;
	private float				efZoneWhite		= 30.0f;
	private Rect				erZoomRect 		= new Rect();
	private Rect				erMinimapRect 	= new Rect();

	private bool				ebFocus			= false;

	/// <summary>
	/// When true the map draws teammates of eeMyTeam; when false it draws only the local player
	/// with a name.
	/// </summary>
	private bool				ebSmallMap		= false;

	/// <summary>
	/// Center of the white ring in world x and z; the Vector2 y component holds world z.
	/// </summary>
	private Vector2				veBlueZonePos	= Vector2.zero;
	private string				estLevelName	= string.Empty;

	/// <summary>
	/// World-to-minimap scale as a fraction of the zoom width; each level divides the base by its
	/// own figure.
	/// </summary>
	private float				efZoneBase		= 0.205f;
	private float				efZoneDelta		= 0.005f;

	/// <summary>
	/// Cached in Update by UpdateRaderPos so OnGUI can draw the player without querying the node
	/// again.
	/// </summary>
	private Vector3				vecPlayerMinimapPos = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
		// Slot 2 is filled later by CreateMiniMapRect, once the level type is known.
		toTexMap[0] = Resources.Load("UI/Lobby/ui_lobby_focus") as Texture2D;
		toTexMap[1] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		toTexMap[3] = Resources.Load("UI/Play/ui_play_minimap_circle") as Texture2D;
		toTexMap[4] = Resources.Load("UI/Play/ui_play_radar_point_ally") as Texture2D;

		GameObject temGobjRadar = GameObject.Find ("prefRadar");
		if (temGobjRadar != null) 
		{		
			toRadarArrow = temGobjRadar.transform;
		}

		toPlayerNode = GetComponent<PlayerNode>();

		// CreateMInimapZone must run before CreateGuideSphere, because the guide reads the blue
		// ring's position, which is zero while the list is empty.
		UpdateAllyRadar();

		// ZoneBlue / ZoneWhite init
		CreateMInimapZone();
		CreateGuideSphere();

		CreateMiniMapRect();

		CreatePlayerInfo();

		// Relies on the LEVELTYPE declaration order: DARK_03 and every later value request the
		// zone state.
		if(LevelManager.inst.GetLevelType() >= LevelManager.LEVELTYPE.DARK_03)
		{
			GameState.Instance.RequestZoneInfo();
		}
	}

	/// <summary>
	/// 更新小地图大小
	/// </summary>
	private void CreateMiniMapRect()
	{
		// Every rect derives from 70% of screen height. Example: height 1000 gives 700, so the
		// small-map hit area is (70, 49, 266, 266) and the zoomed map is a 700-pixel square at y
		// 56, centered horizontally.
		float temViewSize = Screen.height * 0.7f;
		
		// zoomRect is the scaled little mini map   
		erMinimapRect = new Rect(temViewSize * 0.1f, temViewSize * 0.07f, temViewSize * 0.38f, temViewSize * 0.38f);
		erZoomRect = new Rect(Screen.width / 2 - temViewSize * 0.5f, temViewSize * 0.08f, temViewSize, temViewSize);
		
		switch (LevelManager.inst.GetLevelType ()) 
		{
		case LevelManager.LEVELTYPE.DARK_03:
			estLevelName = "Boot Camp";
			// Example: 0.205 / 45 ≈ 0.00456, so a 700-pixel zoom width gives about 3.19 pixels per
			// world unit.
			efZoneDelta = efZoneBase / 45.0f;
			ebRadar = true;
			ebSmallMap = true;
			toTexMap[2] = Resources.Load ("UI/Play/ui_play_minimap_02") as Texture2D;
			break;
		case LevelManager.LEVELTYPE.DARK_04:
			estLevelName = "Normandy Beach";
			efZoneDelta = efZoneBase / 63.0f;
			ebRadar = true;
			toTexMap [2] = Resources.Load ("UI/Play/ui_play_minimap_03") as Texture2D;
			break;
		case LevelManager.LEVELTYPE.DARK_05:
			estLevelName = "Frontline Berlin";
			efZoneDelta = efZoneBase / 63.0f;
			ebRadar = true;
			toTexMap[2] = Resources.Load("UI/Play/ui_play_minimap_04") as Texture2D;
			break;
		// Any level type not listed lands here, including those below DARK_03; ebRadar stays
		// false, so rings are not drawn on the map.
		default:
			estLevelName = "Kronach Square";
			efZoneDelta = efZoneBase / 41.0f;
			ebSmallMap = true;
			toTexMap[2] = Resources.Load("UI/Play/ui_play_minimap_01") as Texture2D;
			break;
		}
	}

	private void CreatePlayerInfo()
	{
		PhotonPlayer temPlayer = PlayerManager.inst.GetLocalPlayer ();
		if (temPlayer == null) 
		{
			return;
		}

		eeMyTeam = TeamResolver.GetTeam (temPlayer);
	}

	private void CreateMInimapRound(ZONETYPE inType, Vector3 inPos, float inRadi, Color inColor)
	{
		// The circle is spawned at inPos, and the marker is added to the list before
		// SetZoneVisual, which would otherwise find no entry and return without scaling or
		// coloring it.
		ZoneMarker temZone = new ZoneMarker ();
		temZone.type 		= inType;
		temZone.position 	= inPos;
		temZone.radius 		= inRadi;
		temZone.elapsed 	= 0;
		temZone.color 		= inColor;

		GameObject temGobjCircle = Resources.Load ("Models/FX/prefRadarCircle") as GameObject;
		temZone.circleObject = Instantiate(temGobjCircle, inPos, Quaternion.identity) as GameObject;

		MInimapZonList.Add (temZone);

		SetZoneVisual (inType, inRadi, inColor);
	}

	private void UpdateAllyRadar()
	{
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.SURVIVAL) 
		{
			return;
		}

		PlayerManager.inst.SpawnAllyRadarPoints ();
	}

	/// <summary>
	/// 生成蓝色和白色圆圈
	/// </summary>
	private void CreateMInimapZone()
	{
		// TEAMBATTLE gets no rings, so every index-based zone helper below falls back to its early
		// return.
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.TEAMBATTLE) 
		{
			return;
		}

		// Blue is added first so it lands at index 0, matching ZONETYPE.BLUE.
		CreateMInimapRound (ZONETYPE.BLUE, new Vector3 (0, -541f, 0), efZoneBlue, Color.blue);
		CreateMInimapRound (ZONETYPE.WHITE, new Vector3 (0, -540f, 0), efZoneWhite, Color.white);
	}

	/// <summary>
	/// 城市安全区圈圈
	/// </summary>
	private void CreateGuideSphere()
	{
		if (GameModeManager.inst.GetGameMode () != GameModeManager.GAMEMODE.SURVIVAL) 
		{
			return;
		}

		// The guide sphere exists only in SURVIVAL and starts over the blue ring's x and z at
		// height 0.
		GameObject temGobjGuide = Resources.Load ("Models/FX/prefFXSphere") as GameObject;
		GameObject temGobjFx = Instantiate(temGobjGuide, Vector3.zero, Quaternion.identity) as GameObject;
		if (temGobjFx == null) 
		{
			return;
		}

		toTrGuide 		= temGobjFx.transform;

		Vector3 temBlue 	= GetZonePosition (ZONETYPE.BLUE);
		toTrGuide.position 	= new Vector3 (temBlue.x, 0, temBlue.z);
	}

	/// <summary>
	/// 安全区域设置变量
	/// </summary>
	private void SetRandZone()
	{
		// Radii for TEAMMISSION; stages 6 and 7, and any beyond 9, keep the previous values.
		switch (eiZoneCtr) 
		{
		case 1:
			efZoneBlue 	= 15;
			efZoneWhite = 10;
			break;
		case 2:
			efZoneBlue 	= 10;
			efZoneWhite = 5;
			break;
		case 3:
			efZoneBlue 	= 5;
			efZoneWhite = 3;
			break;
		case 4:
			efZoneBlue 	= 3;
			efZoneWhite = 2;
			break;
		case 5:
			efZoneBlue 	= 2;
			efZoneWhite = 1;
			break;
		case 8:
			efZoneBlue 	= 2;
			efZoneWhite = 1;
			break;
		case 9:
			efZoneBlue 	= 2;
			efZoneWhite = 1;
			break;
		}
	}

	/// <summary>
	/// 通过参数查看当前区域范围，更新设置变量
	/// </summary>
	private void SetZoneWithMission()
	{
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.TEAMMISSION) 
		{
			SetRandZone();
			return;
		} 

		// Radii for every other mode; in each stage blue is larger than white, so the blue ring
		// always shrinks.
		switch (eiZoneCtr) 
		{
		case 1:
			efZoneBlue 	= 30;
			efZoneWhite = 25;
			break;
		case 2:
			efZoneBlue 	= 25;
			efZoneWhite = 15;
			break;
		case 3:
			efZoneBlue 	= 15;
			efZoneWhite = 10;
			break;
		case 4:
			efZoneBlue 	= 10;
			efZoneWhite = 5;
			break;
		case 5:
			efZoneBlue 	= 5;
			efZoneWhite = 3;
			break;
		case 6:
			efZoneBlue 	= 3;
			efZoneWhite = 2;
			break;
		case 7:
			efZoneBlue 	= 2;
			efZoneWhite = 1;
			break;
		case 8:
			efZoneBlue 	= 1;
			efZoneWhite = 0.5f;
			break;
		case 9:
			efZoneBlue 	= 0.5f;
			efZoneWhite = 0.1f;
			break;
		}
	}

	/// <summary>
	/// 随机一个接下来的区域
	/// </summary>
	private void NextRandZone()
	{
		// Incremented before the lookup, so the first call uses stage 1.
		eiZoneCtr++;
		SetZoneWithMission ();
		
		Debug.Log ("OnZoneRand = " + eiZoneCtr);
		
		// Stage 1 keeps the white ring at its spawn point. Later stages shift the center randomly
		// by up to half the new blue radius per axis, accumulating. Example: blue 25 gives an
		// offset within ±12.5 on x and z.
		if (eiZoneCtr > 1) 
		{
			float temVecZone = efZoneBlue / 2.0f;
			veBlueZonePos += new Vector2 (Random.Range (-temVecZone, temVecZone), Random.Range (-temVecZone, temVecZone));
			MoveZoneMarker (ZONETYPE.WHITE, veBlueZonePos);
		}
		
		// The blue ring snaps to the new blue radius at once; UpdateZoneEffect then shrinks it
		// toward efZoneWhite.
		SetZoneVisual (ZONETYPE.BLUE, efZoneBlue, Color.blue);
		SetZoneVisual (ZONETYPE.WHITE, efZoneWhite, Color.white);
		
		eeZoneState = ZONESTATE.CHANGE;
		efTimeZone 	= 0;
		
		// Only the caller of this method randomizes; the chosen stage and center are sent so
		// others can apply them unchanged.
		GameState.Instance.SendZoneRandom(eiZoneCtr, veBlueZonePos);
	}
	
	/// <summary>
	/// Same as NextRandZone, but with the stage and center given rather than random, and without
	/// re-broadcasting.
	/// </summary>
	public void ApplyZoneSetup(int inRand, Vector2 veXZ)
	{
		eiZoneCtr = inRand;
		SetZoneWithMission ();
		veBlueZonePos = veXZ;
		
		MoveZoneMarker (ZONETYPE.WHITE, veBlueZonePos);
		SetZoneVisual (ZONETYPE.BLUE, efZoneBlue, Color.blue);
		SetZoneVisual (ZONETYPE.WHITE, efZoneWhite, Color.white);
		eeZoneState = ZONESTATE.CHANGE;
		efTimeZone 	= 0;

		Debug.Log (inRand + " = " + veXZ);
	}
	
	/// <summary>
	/// Must be started with StartCoroutine; it waits one second before sending.
	/// </summary>
	public IEnumerator SendZoneInfoDelayed()
	{
		yield return new WaitForSeconds(1);
		SendZoneInfo();
	}

	/// <summary>
	/// Sends stage, state as int, center and shrink progress, then respawns ally radar points.
	/// </summary>
	public void SendZoneInfo()
	{
		Debug.Log("OnZoneInfo !!");
		GameState.Instance.SendZoneInfo(eiZoneCtr, (int)eeZoneState, veBlueZonePos, efTimeZone);
		UpdateAllyRadar ();
	}
	
	public void ReceiveZoneInfo(int inRand, int inState, Vector2 veXZ, float inTime)
	{
		eiZoneCtr = inRand;
		SetZoneWithMission ();
		veBlueZonePos = veXZ;
		
		MoveZoneMarker (ZONETYPE.WHITE, veBlueZonePos);
		
		// A received timer of 1 or more means the shrink had finished, so blue takes the white
		// radius and position. Otherwise blue keeps its own position and interpolation resumes
		// from inTime.
		if (inTime >= 1.0f) 
		{
			efZoneBlue = efZoneWhite;
			MoveZoneMarker (ZONETYPE.BLUE, veBlueZonePos);
		}
		
		SetZoneVisual (ZONETYPE.BLUE, efZoneBlue, Color.blue);
		SetZoneVisual (ZONETYPE.WHITE, efZoneWhite, Color.white);
		
		// Values matching none of the cases, including NONE, leave the current state as it is.
		switch (inState) 
		{
		case (int)ZONESTATE.START:
			eeZoneState = ZONESTATE.START;
			break;
		case (int)ZONESTATE.CHANGE:
			eeZoneState = ZONESTATE.CHANGE;
			break;
		case (int)ZONESTATE.PLAY:
			eeZoneState = ZONESTATE.PLAY;
			break;
		}
		
		efTimeZone = inTime;
		
		Debug.Log ("ZoneInfoRPC = " + inRand + "/" + inState + "/" + veXZ + "/" + inTime);
		
		UpdateAllyRadar ();
	}
	
	public void MoveZoneMarker(ZONETYPE inType, Vector2 vePos)
	{
		int temInd = (int)inType;
		
		if (temInd >= MInimapZonList.Count) 
		{
			return;
		}
		
		// Keeps the circle's existing height; vePos.y becomes world z.
		Vector3 temPosY = MInimapZonList [temInd].circleObject.transform.position;
		
		MInimapZonList [temInd].circleObject.transform.position = new Vector3 (vePos.x, temPosY.y, vePos.y);
	}
	
	public Vector3 GetZonePosition(ZONETYPE inType)
	{
		int temInd = (int)inType;
		
		if (temInd >= MInimapZonList.Count) 
		{
			// With no rings, callers get the world origin.
			return Vector3.zero;
		}
		
		return MInimapZonList [temInd].circleObject.transform.position;
	}
	
	public void SetZoneVisual(ZONETYPE inType, float inRadi, Color inColor)
	{
		int temInd = (int)inType;
		
		if (temInd >= MInimapZonList.Count) 
		{
			return;
		}
		
		MInimapZonList [temInd].radius 				= inRadi;
		// Radius scales x and z only; y stays 1.
		MInimapZonList [temInd].circleObject.transform.localScale 	= new Vector3 (inRadi, 1, inRadi);
		
		Renderer temRend = MInimapZonList [temInd].circleObject.GetComponent<Renderer> ();
		
		if (temRend != null) 
		{
			temRend.material.color = inColor;
		}
	}
	
	private void SetZoneRadius(ZONETYPE inType, float inRadi)
	{
		int temInd = (int)inType;
		
		if (temInd >= MInimapZonList.Count) 
		{
			return;
		}
		
		MInimapZonList [temInd].radius = inRadi;
	}
	
	private float GetZoneRadius(ZONETYPE inType)
	{
		int temInd = (int)inType;
		
		if (temInd >= MInimapZonList.Count) 
		{
			// With no rings, falls back to the current blue radius.
			return efZoneBlue;
		}
		
		return MInimapZonList[temInd].radius;
	}

	/// <summary>
	/// 安全区外
	/// </summary>
	/// <param name="inVal">In value.</param>
	private void SetGuideSphere(float inVal)
	{
		if (toTrGuide == null) 
		{
			return;
		}

		Renderer temRend = toTrGuide.GetComponent<Renderer> ();
		if (temRend != null) 
		{
			// Sets a gray tint from inVal with full alpha on the shader's _TintColor.
			temRend.material.SetColor("_TintColor", new Color(inVal, inVal,inVal, 1));
		}
	}

	private void SelectTeam(PunTeams.Team inSel)
	{
		// Called every frame, so returning on an unchanged team avoids re-sending it and keeps the
		// hold timer running.
		if (eeTeam == inSel) 
		{
			return;
		}
		
		eeTeam = inSel;
		efHoldTime = 0;
		
		// A change restarts the hold timer, so the new holder's first point needs a full half
		// second.
		GameState.Instance.SetMissionTeam((byte)inSel);
	}

	private void SetMinimapUsable(bool ToUsable)
	{
		ebFocus = ToUsable;
		PlayerManager.inst.SetMinimapVisible (ToUsable);
	}
	
	void Update ()
	{
		// The order matters: the radar step caches the player position and runs the team and
		// damage checks before rings move this frame.
		UpdateRaderPos ();
		
		UpdateZoneEffect ();

		UpdateCaptureScore ();

		CheckZoneOut ();
	}

	private void UpdateRaderPos()
	{
		// Without a player node or radar arrow, the mode-specific checks below are skipped as
		// well.
		if (toPlayerNode == null) 
		{
			return;
		}
		
		if (toRadarArrow == null) 
		{
			return;
		}
		
		vecPlayerMinimapPos		= toPlayerNode.GetPosition ();
		
		float temRotY = toPlayerNode.GetTransform ().localEulerAngles.y;
		
		// The arrow keeps its own height and x/z tilt, taking only the player's x, z and yaw.
		toRadarArrow.position = new Vector3 (vecPlayerMinimapPos.x, toRadarArrow.position.y, vecPlayerMinimapPos.z);
		toRadarArrow.localEulerAngles = new Vector3 (toRadarArrow.localEulerAngles.x, temRotY, toRadarArrow.localEulerAngles.z);

		switch (GameModeManager.inst.GetGameMode()) 
		{
		case GameModeManager.GAMEMODE.TEAMMISSION:
			UpdateMinimapTeam();
			break;
		case GameModeManager.GAMEMODE.SURVIVAL:
			CheckOutZone(vecPlayerMinimapPos);
			break;
		}
	}

	/// <summary>
	/// 更新区域内外状态
	/// </summary>
	private void UpdateMinimapTeam()
	{
		// Runs on every client, but SelectTeam only sends a change.
		PunTeams.Team temTeam = PlayerManager.inst.GetDominantTeamNear (GetZonePosition (ZONETYPE.BLUE), GetZoneRadius (ZONETYPE.BLUE));
		
		SelectTeam (temTeam);
	}
	
	/// <summary>
	/// 判断是否在安全圈内，并产生伤害。
	/// </summary>
	/// <param name="vePos">Ve position.</param>
	private void CheckOutZone(Vector3 vePos)
	{
		// Distance is measured on the x-z plane only.
		Vector3 temBlue 	= GetZonePosition (ZONETYPE.BLUE);
		
		Vector3 temDistance = new Vector3(temBlue.x, 0, temBlue.z) - new Vector3(vePos.x, 0, vePos.z);
		
		float temDisLen = temDistance.magnitude;
		
		// The blue radius is scaled by 4.891 to give the boundary distance. Example: radius 10
		// gives 48.91, and a player 20 away has 28.91 to spare.
		float temRadiW = GetZoneRadius (ZONETYPE.BLUE) * 4.891f;
		
		float ftmDelta = 0.0f;
		
		float temGuideColor = 0.0f;
		
		if (temDisLen >= temRadiW) 
		{
			efOutZone += Time.deltaTime * 2.0f;
			if (efOutZone >= 1.0f) 
			{
				toPlayerNode.TakeDamage(10, toPlayerNode, PlayerNode.DAMAGETYPE.DROWN);
				efOutZone = 0;
			}
		} 
		else 
		{
			ftmDelta = temRadiW - temDisLen ;
			
			// Inside, the tint brightens within 50 units of the edge. Example: 28.91 to spare
			// gives 1 − 0.578 = 0.422, then 0.127 after the 0.3 factor below.
			if(ftmDelta < 50.0f)
			{
				temGuideColor = 1.0f - (ftmDelta / 50.0f);
			}
		}
		
		if (toTrGuide != null) 
		{
			float temGuideColor2 = 0.3f * temGuideColor;
			
			toTrGuide.position = new Vector3 (temBlue.x, 0, temBlue.z);
			
			// The sphere is scaled by the blue radius times 9.4 on all axes and recentered every
			// frame.
			float temRadiH = GetZoneRadius (ZONETYPE.BLUE) * 9.4f;
			toTrGuide.localScale = new Vector3 (temRadiH, temRadiH, temRadiH);
			
			SetGuideSphere (temGuideColor2);
		}
	}
	
	private void UpdateZoneEffect()
	{
		if (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.TEAMBATTLE) 
		{
			return;
		}

		// Only the master leaves NONE on its own.
		if (eeZoneState == ZONESTATE.NONE && PlayerManager.inst.IsLocalMaster ()) 
		{
			// The master starts the first zone after about 33 seconds (1 / 0.03). The other clients
			// follow through ApplyZoneSetup.
			efTimeOut += Time.deltaTime * 0.03f;
			
			if (efTimeOut >= 1.0f) 
			{
				efTimeOut 		= 0;
				eeZoneState 	= ZONESTATE.START;
				NextRandZone();
			}
		}
		
		for (int i=0; i<MInimapZonList.Count; i++) 
		{
			if (MInimapZonList [i].type == ZONETYPE.BLUE) 
			{
				switch (eeZoneState) 
				{
				case ZONESTATE.CHANGE:
					// Radius interpolates between fixed endpoints. Position lerps from the current
					// blue spot toward white, so it closes in faster than linearly and reaches
					// white exactly when t hits 1.
					efTimeZone += Time.deltaTime * 0.015f;
					float temRadi = Mathf.Lerp(efZoneBlue, efZoneWhite, efTimeZone);
					MInimapZonList[i].radius = temRadi;
					
					if(efTimeZone >= 1.0f)
					{
						efTimeZone = 1.0f;
						// Once finished, blue's start radius becomes the white radius, so the next
						// stage shrinks from there.
						efZoneBlue = efZoneWhite;
						MInimapZonList[i].radius = efZoneWhite;
						eeZoneState = ZONESTATE.PLAY;
					}
					
					Vector3 temZonPos = Vector3.Lerp(GetZonePosition (ZONETYPE.BLUE), GetZonePosition (ZONETYPE.WHITE), efTimeZone);
					
					MoveZoneMarker(ZONETYPE.BLUE, new Vector2(temZonPos.x, temZonPos.z));
					
					break;
				case ZONESTATE.PLAY:
					
					ProgressZoneTimer();
					
					break;
				}
			}
			
			// Every ring's stored radius and color are re-applied each frame, including the white
			// ring's.
			SetZoneVisual(MInimapZonList[i].type, MInimapZonList[i].radius, MInimapZonList[i].color);
		}
	}

	private void UpdateCaptureScore()
	{
		if (GameModeManager.inst.GetGameMode () != GameModeManager.GAMEMODE.TEAMMISSION) 
		{
			return;
		}

		if (eeTeam == PunTeams.Team.none) 
		{
			return;
		}
		
		// Only the master scores: its hold timer grows by 2 per second, awarding the holding team
		// a point every half second. true means blue, anything else counts as red.
		if (PlayerManager.inst.IsLocalMaster ()) 
		{
			efHoldTime += Time.deltaTime * 2.0f;
			
			if (efHoldTime >= 1.0f) 
			{
				efHoldTime = 0;
				GameState.Instance.AddMissionScore(eeTeam == PunTeams.Team.blue ? true : false);
			}
		}
	}

	private void CheckZoneOut()
	{
		if (!PlayerManager.inst.IsLocalMaster ()) 
		{
			return;
		}
		
		// Seconds before DeactivateZone runs: 120 by default, 60 in SURVIVAL.
		float temDeltaOut = 120.0f;

		GameModeManager.GAMEMODE temGameMode = GameModeManager.inst.GetGameMode ();

		if (temGameMode == GameModeManager.GAMEMODE.SURVIVAL) 
		{
			temDeltaOut = 60.0f;
		} 

		if (ebOutSafe) 
		{
			efTimeOutSafe += Time.deltaTime;
			if(efTimeOutSafe >= temDeltaOut)
			{
				DeactivateZone();
				efTimeOutSafe = 0.0f;
			}
		}
	}

	/// <summary>
	/// 小地图信息和地图本身发送区域信息
	/// </summary>
	public void ProgressZoneTimer()
	{
		if (PlayerManager.inst.IsLocalMaster () && this.photonView.isMine) 
		{
			// Stage advances stop once the counter passes 9.
			if (eiZoneCtr > 9) 
			{
				return;
			}

			efTimeOut 	+= Time.deltaTime * 0.02f;

			if (efTimeOut >= 1.0f) 
			{
				efTimeOut = 0;
				NextRandZone();
				Debug.Log ("SendZoneTime = " + eeZoneState);
			}
		}
	}

	void OnGUI()
	{
		UpdateZoneStateCtrl ();

		UpdateZoomMinimap ();
	}

	/// <summary>
	/// Has an effect only on the master; the room is closed only if this view is owned locally.
	/// </summary>
	public void DeactivateZone()
	{
		if (!ebOutSafe) 
		{
			return;
		}

		if (PlayerManager.inst.IsLocalMaster ()) 
		{
			if (photonView.isMine) 
			{
				PlayerManager.inst.SetRoomOpen (false);
			}

			ebOutSafe = false;
		}
	}

	private void DrawFrameSafeArea(Rect inRect, Color inColor)
	{
		// Tints the white dot to fill the rect, then restores GUI.color so later draws are
		// unaffected.
		Color temColor = GUI.color;
		GUI.color = inColor;
		GUI.DrawTexture (inRect, toTexMap [1]);
		GUI.color = temColor;
	}

	/// <summary>
	/// 小地图标志给客户端特别提示，安全区域范围变化
	/// </summary>
	private void UpdateZoneStateCtrl()
	{
		if (eeZoneState != ZONESTATE.CHANGE) 
		{
			return;
		}
		
		Color temColor = GUI.color;
		
		// Alpha ping-pongs between 0 and 1, completing one cycle per second.
		float temAlpha = Mathf.PingPong (Time.time * 2, 1);
		GUI.color = new Color (1, 0.4f, 0, temAlpha);
		
		// Banner 20% of screen width, centered, at 15% of screen height.
		Rect temRectPos = new Rect (Screen.width * 0.5f - Screen.width * 0.1f, Screen.height * 0.15f, Screen.width * 0.2f, Screen.height * 0.05f);
		GUI.DrawTexture (temRectPos, toTexMap [0]);
		
		GUI.color = new Color (1, 1, 1, temAlpha);

		string temZoneMessage = (GameModeManager.inst.GetGameMode () == GameModeManager.GAMEMODE.TEAMMISSION) ? "CAPTUREZONE IS SET" : "SAFEZONE IS SET";

		GUI.Label (temRectPos, temZoneMessage, GameHolder.inst.GetTextManager().GetStyle("Text16"));
		
		GUI.color = temColor;
	}

	/// <summary>
	/// 绘制安全区域小地图使用
	/// </summary>
	private void DrawCenteredTexture( Rect updateRect, Texture2D drawTexture2D )
	{
		// Treats the rect's x and y as the center. Example: (100, 100, 20, 20) is drawn at (90,
		// 90).
		Rect drawRect = new Rect(updateRect.x - updateRect.width * 0.5f, updateRect.y - updateRect.height * 0.5f, updateRect.width, updateRect.height);

		GUI.DrawTexture (drawRect, drawTexture2D);
	}
	
	private void UpdateZoomMinimap()
	{
		if (ebFocus == false) 
		{		
			// Collapsed: an invisible button over the small-map area opens the zoomed view, and
			// nothing else is drawn.
			if (GUI.Button (erMinimapRect, string.Empty, GameHolder.inst.GetTextManager().GetStyle("Text16"))) 
			{
				SetMinimapUsable (true);
			}
			
			return;
		}
		
		// Inside the group, coordinates are relative to the zoom rect, with the world origin at
		// its center.
		GUI.BeginGroup (erZoomRect);

		DrawFrameSafeArea (new Rect (0, 0, erZoomRect.width, erZoomRect.height), new Color (0, 0, 0, 0.9f));
		
		GUI.DrawTexture (new Rect (0, 0, erZoomRect.width, erZoomRect.height), toTexMap [2]);

		DrawFrameSafeArea (new Rect (0, 0, erZoomRect.width, 2.0f), new Color (1.0f, 0.5f, 0.0f, 0.8f));
		
		// toSizeX is pixels per world unit. z is negated below because GUI y grows downward.
		float toSizeX = erZoomRect.width * efZoneDelta;
		
		// Rings are hidden until the first stage has started.
		if (ebRadar && eiZoneCtr > 0) 
		{
			GUI.color = Color.blue;
			Vector3 tempBlueArea = GetZonePosition (ZONETYPE.BLUE);
			tempBlueArea.x *= toSizeX;
			tempBlueArea.z *= -toSizeX;
			
			// Radius times toSizeX times 10 is used as the drawn width of the circle texture.
			float temBlueSize = GetZoneRadius(ZONETYPE.BLUE) * toSizeX * 10;
			DrawCenteredTexture(new Rect(erZoomRect.width * 0.5f + tempBlueArea.x , erZoomRect.height * 0.5f + tempBlueArea.z, temBlueSize, temBlueSize), toTexMap [3]);
			
			GUI.color = Color.white;
			
			Vector3 tempWhiteArea = GetZonePosition (ZONETYPE.WHITE);
			tempWhiteArea.x *= toSizeX;
			tempWhiteArea.z *= -toSizeX;
			
			float temWhiteSize = GetZoneRadius(ZONETYPE.WHITE) * toSizeX * 10;
			
			DrawCenteredTexture (new Rect(erZoomRect.width * 0.5f + tempWhiteArea.x, erZoomRect.height * 0.5f + tempWhiteArea.z, temWhiteSize, temWhiteSize), toTexMap [3]);
		}
		
		if (ebSmallMap == false) 
		{
			
			Vector3 temPlayerPos = vecPlayerMinimapPos;
			temPlayerPos.x *= toSizeX;
			temPlayerPos.z *= -toSizeX;
			
			// The marker is 2% of screen height, and the name sits above it with a one-pixel black
			// shadow.
			Rect temRectPlayerPos = new Rect (erZoomRect.width * 0.5f + temPlayerPos.x, erZoomRect.height * 0.5f + temPlayerPos.z, Screen.height * 0.02f, Screen.height * 0.02f);
			DrawCenteredTexture (temRectPlayerPos, toTexMap [4]);
			
			PlayerNode temMyPlayer = PlayerManager.inst.GetLocalNode ();
			
			if (temMyPlayer != null) 
			{
				Rect temText = new Rect (temRectPlayerPos.x, temRectPlayerPos.y - temRectPlayerPos.height * 1.5f, temRectPlayerPos.height, temRectPlayerPos.width);
				
				GUI.color = Color.black;
				GUI.Label(new Rect(temText.x+1, temText.y+1, temText.width, temText.height), temMyPlayer.GetPlayerName(), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
				GUI.color = Color.white;
				GUI.Label (temText, temMyPlayer.GetPlayerName (), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
			}
		} 
		else 
		{
			// Only members of the local player's team are drawn; with team none, nobody is.
			switch (eeMyTeam) 
			{
			case PunTeams.Team.blue:
				int temPlayerCount = PlayerManager.inst.GetBlueCount ();
				for (int i=0; i<temPlayerCount; i++) 
				{
					PlayerNode temPlayerNode = PlayerManager.inst.GetBlueNode (i);
					if (temPlayerNode == null) 
					{
						continue;
					}
					
					Vector3 temAreaBlue = temPlayerNode.GetPosition ();
					temAreaBlue.x *= toSizeX;
					temAreaBlue.z *= -toSizeX;
					Rect temRectAreaBlue = new Rect (erZoomRect.width * 0.5f + temAreaBlue.x, erZoomRect.height * 0.5f + temAreaBlue.z, Screen.height * 0.02f, Screen.height * 0.02f);
					DrawCenteredTexture (temRectAreaBlue, toTexMap [4]);
					
					Rect temTextB = new Rect (temRectAreaBlue.x, temRectAreaBlue.y - temRectAreaBlue.height * 1.5f, temRectAreaBlue.height, temRectAreaBlue.width);
					GUI.color = Color.black;
					GUI.Label(new Rect(temTextB.x+1, temTextB.y+1, temTextB.width, temTextB.height), temPlayerNode.GetPlayerName(), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
					GUI.color = Color.white;
					GUI.Label (temTextB, temPlayerNode.GetPlayerName (), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
				}
				break;
			case PunTeams.Team.red:
				int temPlayerCountR = PlayerManager.inst.GetRedCount ();
				for (int i=0; i<temPlayerCountR; i++) 
				{
					PlayerNode temPlayerNode = PlayerManager.inst.GetRedNode (i);
					if (temPlayerNode == null) 
					{
						continue;
					}
					
					Vector3 temAreaRed = temPlayerNode.GetPosition ();
					temAreaRed.x *= toSizeX;
					temAreaRed.z *= -toSizeX;
					Rect temRectAreaRed = new Rect (erZoomRect.width * 0.5f + temAreaRed.x, erZoomRect.height * 0.5f + temAreaRed.z, Screen.height * 0.02f, Screen.height * 0.02f);
					DrawCenteredTexture (temRectAreaRed, toTexMap [4]);
					
					Rect temTextR = new Rect (temRectAreaRed.x, temRectAreaRed.y - temRectAreaRed.height * 1.5f, temRectAreaRed.height, temRectAreaRed.width);
					GUI.color = Color.black;
					GUI.Label(new Rect(temTextR.x+1, temTextR.y+1, temTextR.width, temTextR.height), temPlayerNode.GetPlayerName(), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
					GUI.color = Color.white;
					GUI.Label (temTextR, temPlayerNode.GetPlayerName (), GameHolder.inst.GetTextManager().GetStyle("Text8Middle"));
				}
				break;
			}
		}

		GUI.color = Color.black;
		// Level name across the top 10% of the map, also with a shadow.
		Rect temRectLevelName = new Rect (0, 0, erZoomRect.width, erZoomRect.height*0.1f);
		GUI.Label (new Rect (temRectLevelName.x+1, temRectLevelName.y+1, temRectLevelName.width, temRectLevelName.height), estLevelName, GameHolder.inst.GetTextManager().GetStyle("Text16"));
		GUI.color = Color.white;
		GUI.Label (temRectLevelName, estLevelName, GameHolder.inst.GetTextManager().GetStyle("Text16"));
		
		GUI.EndGroup ();
		
		// Drawn after EndGroup, so it uses screen coordinates; clicking the same small-map spot
		// closes the zoomed view.
		if (GUI.Button (erMinimapRect, string.Empty, GameHolder.inst.GetTextManager().GetStyle("Text16"))) 
		{
			SetMinimapUsable (false);
		}
	}
}
