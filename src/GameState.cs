/*
 * Runs the match for a Photon-networked shooter. It holds the current GAMESTATE, the team and
 * mission scores, the remaining play time and the countdown after a death, and ends the match
 * through OnGameResult, which picks a win, loss or draw for the local player. The master client
 * changes scores, time, zones and respawns and pushes them to the other clients by RPC, whose
 * handlers write the same fields. Update moves the respawn countdown, the timer and end checks,
 * the mission bar, and the ageing of kill feed, toast and banner entries forward. OnGUI draws them
 * according to the state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameState : Photon.MonoBehaviour
{
	public enum GAMESTATE
	{
		CONNECT = 0,
		LOBBY,
		JOIN,
		ROOM,
		LOADLEVEL,
		LAYOUT,
		PLAYING,
		FAILED,
		RESULT,
		BOSS,
		BOSSBATTLE,
		MOVELEVEL,
		MAX
	}
	
	/// <summary>
	/// Filled in Awake by fixed slot, and every draw call reads it by index: 0 banner background, 2
	/// and 3 score backgrounds, 4, 5, 8 and 9 kill icons, 6 the fill used by DrawBorder, 7 the
	/// panel behind toasts and the kill cam name. Awake must run before anything draws.
	/// </summary>
	public	Texture2D[]		m_imgList;
	
	private	GAMESTATE		m_eGameState	= GAMESTATE.CONNECT;
	/// <summary>
	/// Seconds left in the FAILED state. StartFailCountdown sets it to 10, UpdatePlayState counts
	/// it down, starts the kill cam below 6 and respawns at 0.
	/// </summary>
	private	float			m_fRespawnTime	= 0;

	/// <summary>
	/// Seconds left in a timed match. Only the master decrements it, and the other clients receive
	/// whole seconds through OnPlayTimeRPC.
	/// </summary>
	private	float			m_fRemainTime	= 0;
	/// <summary>
	/// Adds up frame time so the master sends the play time about once per second and not every
	/// frame.
	/// </summary>
	private	float			m_fPlayerTime	= 0;
	
	/// <summary>
	/// Set by SetTargetNode when another player kills the local one. It is cleared when the kill
	/// cam starts or stops, and DoShowDeadCamera draws nothing while it is still set.
	/// </summary>
	private	bool			m_bFailedRespawn = false;

	public	int				m_nBlueTeam		= 0;
	public	int				m_nRedTeam		= 0;
	
	/// <summary>
	/// Team that holds the mission, compared with PunTeams.Team values when drawn. Zero shows NONE
	/// and starts no bar animation.
	/// </summary>
	private	int				m_nMissionTeam		= 0;
	/// <summary>
	/// Mission percentages per team. Either one reaching 100 ends the match through DoPlayResult.
	/// </summary>
	private	int				m_nBlueMission	= 0;
	private	int				m_nRedMission	= 0;
	/// <summary>
	/// While this is true, m_fMissionMove grows from 0 to 1 at 0.3 per second, about 3.3 seconds,
	/// and AddMissionScore ignores points.
	/// </summary>
	private	bool			m_bMissionMove		= false;
	private	float			m_fMissionMove		= 0;

	/// <summary>
	/// Only ever raised, never lowered, by SetAliveCount.
	/// </summary>
	private	int				m_nMaxAliveCount	= 0;
	private	int				m_nSurvivedCount = 0;
	private	int				m_nReservedCount = 0;
	/// <summary>
	/// Kill feed metrics set in Start: x is the pixel width of one MeasureTextWidth unit and one
	/// icon unit, y is the row height.
	/// </summary>
	private	Vector2			VEC_KILLEDSIZE;
	
	public	GameObject[]	m_pref3DText;
	private	TextMesh		m_txtTimer;
	private	TextMesh		m_txtGreenScore;
	private	TextMesh		m_txtRedScore;
	
	/// <summary>
	/// Looks up the scene's GameState on first access and caches it. If none exists it logs and
	/// returns null, and every later access searches the scene again.
	/// </summary>
	public static GameState Instance																		// singleton game manager
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (GameState)) as GameState;
				
				if (instance == null)
				{
					Debug.Log("Could not locate a GameState object. You have to have exactly one GameState in the scene.");
				}
			}
			
			return instance;
		}
	}
	private static GameState instance = null;
	
	private	PlayerNode		m_oPlayerNode	= null;
	private	PlayerNode		m_oTargetNode	= null;
	
	/// <summary>
	/// One banner added by ShowCenterMessage. UpdateChatText removes it once lifeTime reaches 2
	/// seconds.
	/// </summary>
	public class CenterMessage
	{
		public Rect		bounds;
		
		public string	text;
		public float	lifeTime;
	};
	private List<CenterMessage> m_listCenterMessage = new List<CenterMessage>();
	
	/// <summary>
	/// One kill feed row. For kills, text is the killer's name. For system rows it is the name plus
	/// the message, and no victim is drawn. textWidth is in MeasureTextWidth units, iconWidth in
	/// VEC_KILLEDSIZE.x units, and the row is removed at 5 seconds.
	/// </summary>
	public class KillFeedEntry
	{
		public PlayerNode.DAMAGETYPE	damageType;
		/// <summary>
		/// AddKillFeed stores the weapon order index here, not a score.
		/// </summary>
		public int						points;
		
		public Vector2	layout;
		
		public bool		isSelf;
		
		public bool		team;
		public bool		victimIsBlue;
		
		public string	text;
		public string	victimName;
		
		public int		textWidth;
		public Texture2D	icon;
		
		public float		iconWidth;
		public float		lifeTime;
	};
	private List<KillFeedEntry> m_listKilledInfo = new List<KillFeedEntry>();		// 킬 컨테이너
	
	/// <summary>
	/// One bonus toast driven by UpdateFloatingScore: state 0 counts the score up and fades in,
	/// state 1 holds, state 2 fades out and removes the entry.
	/// </summary>
	public class FloatingScore
	{
		public PlayerNode.DAMAGETYPE	damageType;
		public int						state;
		
		public float	displayedScore;
		public int		targetScore;
		
		public string	text;
		public Texture2D	icon;
		
		public float	lifeTime;
		public float	stateTimer;
	};
	private List<FloatingScore> m_listFloatingScore = new List<FloatingScore>();
	
	public enum TEXT3DTYPE
	{
		MIDDLE = 0,
		
		MAX
	};

	void Awake ()
	{
		// Runs before the textures load, so a GameState starts each scene in CONNECT with zeroed
		// scores and an empty kill feed.
		InitializeGameState();
		
		m_imgList = new Texture2D[10];
		
		m_imgList[0] = Resources.Load("UI/Play/ui_message_container") as Texture2D;
		m_imgList[1] = Resources.Load("UI/Play/ui_icon_gem") as Texture2D;
		m_imgList[2] = Resources.Load("UI/Play/ui_play_score_green") as Texture2D;
		m_imgList[3] = Resources.Load("UI/Play/ui_play_score_red") as Texture2D;
		m_imgList[4] = Resources.Load("UI/Play/ui_play_killed_melee") as Texture2D;
		m_imgList[5] = Resources.Load("UI/Play/ui_play_killed_grenade") as Texture2D;
		m_imgList[6] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		m_imgList[7] = Resources.Load("UI/Lobby/ui_lobby_focus") as Texture2D;
		m_imgList[8] = Resources.Load("UI/Play/ui_play_killed_headshot") as Texture2D;
		m_imgList[9] = Resources.Load("UI/Play/ui_play_killed_drown") as Texture2D;
		
		// Sized by TEXT3DTYPE.MAX so the bounds check in Show3DText matches the prefab slots.
		m_pref3DText = new GameObject[(int)TEXT3DTYPE.MAX];
		
		m_pref3DText[(int)TEXT3DTYPE.MIDDLE] = Resources.Load("Model/Text/3DTextMiddle") as GameObject;
	}
	
	void Start ()
	{
		// Rows and text units are doubled in network test mode: 20 pixels per unit and 60-pixel
		// rows instead of 10 and 30.
		VEC_KILLEDSIZE = (GameHolder.inst.IsNetworkTest())? new Vector2(20.0f, 60.0f) : new Vector2(10.0f, 30.0f);
	}
	
	/// <summary>
	/// Resets the state, timers, scores, mission bar and kill feed. The toast and banner lists, the
	/// kill cam flag and target, and the survival counts are left as they are.
	/// </summary>
	void InitializeGameState()
	{
		m_eGameState	= GAMESTATE.CONNECT;
		
		m_fRemainTime	= 0.0f;
		m_fPlayerTime	= 0.0f;
		
		m_fRespawnTime	= 0.0f;
		
		m_nBlueTeam		= 0;
		m_nRedTeam		= 0;
		
		m_nMissionTeam		= 0;
		m_nBlueMission	= 0;
		m_nRedMission	= 0;
		
		m_bMissionMove	= false;
		m_fMissionMove	= 0.0f;
		
		m_listKilledInfo.Clear();
	}
	
	public void SetLocalPlayer(PlayerNode oPlayer)
	{
		m_oPlayerNode = oPlayer;
	}
	
	/// <summary>
	/// Builds a quad from -width to width and -height to height, so its size is twice the
	/// arguments, set 0.01 forward on z and made of two triangles (0,1,2 and 0,2,3). The UVs swap
	/// axes against the vertices, so the texture's u runs up the quad and v runs across it.
	/// </summary>
	private Mesh GenerateMesh (float width, float height)
	{
		Mesh m = new Mesh();
		m.name = "ScriptedMesh";
		m.vertices = new Vector3[] {
			new Vector3(-width, -height, 0.01f),
			new Vector3(width, -height, 0.01f),
			new Vector3(width, height, 0.01f),
			new Vector3(-width, height, 0.01f)
		};
		m.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
			new Vector2 (1, 0)
		};
		m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		m.RecalculateNormals();
		
		return m;
	}
	
	/// <summary>
	/// Because the parent is set before the local position, rotation and scale, those values are
	/// relative to oParent. bTransparent picks the transparent unlit shader so the score images
	/// keep their alpha. Reading renderer.material gives each plane its own material instance.
	/// </summary>
	private GameObject CreateMeshPlane (string label, Vector3 vPos, Vector3 vRot, Vector3 vScale, Texture2D oTexture, bool bTransparent = false, Transform oParent = null)
	{
		GameObject obj = new GameObject(label);
		
		MeshFilter filter = (MeshFilter)obj.AddComponent(typeof(MeshFilter));
		filter.mesh = GenerateMesh(1.0f, 1.0f);
		filter.transform.parent = oParent;
		filter.transform.localPosition = vPos;
		filter.transform.localEulerAngles = vRot;
		filter.transform.localScale = vScale;
		
		MeshRenderer renderer = obj.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		renderer.material.shader = Shader.Find(bTransparent ? "Unlit/Transparent" : "Unlit/Texture");
		renderer.material.mainTexture = oTexture;
		
		return obj;
	}
	
	private GameObject Create3DTextPlane (string label, Vector3 vPos, Vector3 vRot, float vScale, string text, Transform oParent)
	{
		GameObject obj = new GameObject(label);
		
		return obj;
	}
	
	/// <summary>
	/// Builds the world-space header for VR as children of Camera.main, about 0.3 units ahead: two
	/// score backgrounds and three text objects. Each local rotation is set again after creation
	/// and replaces the one passed in. The TextMesh components are kept so that UpdatePlayStateUI
	/// can write the timer text.
	/// </summary>
	public void BuildVRMenu(GameObject pCamera)
	{	
		GameObject pGreenScore 	= CreateMeshPlane ("GreenTeam", new Vector3(-0.11f, 0.25f, 0.3f), new Vector3(0,0,90), new Vector3(0.02f, 0.06f, 1), m_imgList[2], true, Camera.main.transform);
		pGreenScore.transform.localEulerAngles = new Vector3(0, 180, 90);
		
		GameObject pRedScore 	= CreateMeshPlane ("RedTeam", new Vector3(0.11f, 0.25f, 0.3f), new Vector3(0,0,90), new Vector3(0.02f, 0.06f, 1), m_imgList[3], true, Camera.main.transform);
		pRedScore.transform.localEulerAngles = new Vector3(0, 180, 90);
		
		GameObject pGameTime	= Create3DTextPlane ("GameTime", new Vector3(0.0f, 0.26f, 0.3f), new Vector3(180,180,180), 0.02f, "0000", Camera.main.transform);
		pGameTime.transform.localEulerAngles = new Vector3(180, 180, 180);
		
		m_txtTimer = pGameTime.GetComponent<TextMesh>();
		
		GameObject pGreenPoint 	= Create3DTextPlane ("GreenPoint", new Vector3(-0.09f, 0.245f, 0.28f), new Vector3(180,180,180), 0.02f, "0", Camera.main.transform);
		pGreenPoint.transform.localEulerAngles = new Vector3(180, 180, 180);
		
		m_txtGreenScore = pGreenPoint.GetComponent<TextMesh>();
		
		GameObject pRedPoint		= Create3DTextPlane ("RedPoint", new Vector3(0.09f, 0.245f, 0.28f), new Vector3(180,180,180), 0.02f, "0", Camera.main.transform);
		pRedPoint.transform.localEulerAngles = new Vector3(180, 180, 180);
		
		m_txtRedScore = pRedPoint.GetComponent<TextMesh>();

	    Debug.Log("BuildVRMenu");
	}

	/// <summary>
	/// True from the moment another player kills the local one until the kill cam turns on during
	/// the FAILED countdown.
	/// </summary>
	public bool IsKillCamPending()
	{
		return m_bFailedRespawn;
	}
	
	/// <summary>
	/// Keeps the highest count seen. For example, 8 then 5 leaves the maximum at 8 and the survivor
	/// count at 5.
	/// </summary>
	public void SetAliveCount(int nCount)
	{
		if(nCount > m_nMaxAliveCount)
			m_nMaxAliveCount = nCount;
		
		m_nSurvivedCount = nCount;
	}
	
	/// <summary>
	/// Recounts the live players and ends the match when one or none is left. Repeated calls after
	/// that are ignored by the RESULT guard in OnGameResult.
	/// </summary>
	public void CheckSurvivalEnd()
	{
		m_nSurvivedCount = PlayerManager.inst.CountAlivePlayers();
		
		if(m_nSurvivedCount <= 1)
		{
			OnGameResult(false);
		}
	}
	
	public void SetState( GAMESTATE state )
	{
		m_eGameState = state;
		Debug.Log(m_eGameState);
	}
	public GAMESTATE GetState()
	{
		return m_eGameState;
	}
	
	public void SetPlayTime( float nPlayTime )
	{
		m_fRemainTime = nPlayTime;
		
		Debug.Log("SetPlayTime = " + nPlayTime);
	}
	
	public float GetPlayTime()
	{
		return m_fRemainTime;
	}
	
	/// <summary>
	/// Only the owning master sends, and the time is cut to whole seconds, so 59.7 goes out as 59.
	/// Receivers' clocks jump to that integer each second.
	/// </summary>
	public void SendPlayTime()
	{
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			int nTime = (int)GetPlayTime();
			photonView.RPC( "OnPlayTimeRPC", PhotonTargets.Others, new object[]{nTime} );
		}
	}
	
	[PunRPC]
	void OnPlayTimeRPC( int nTime )
	{
		m_fRemainTime	= nTime;
	}
	
	/// <summary>
	/// Only the master loads the map chosen by the room index. Other clients get no load from this
	/// call.
	/// </summary>
	public void StartGameIfHost()
	{	
		if(PlayerManager.inst.IsLocalMaster()) {
			StartMap(RoomManager.inst.GetRoomIndex());
		}
	}
	
	[PunRPC]
	void OnGameStartRPC( int idxMap )
	{
	}

	/// <summary>
	/// Leaves the room, enters LOADLEVEL and sets room state 2 before the scene loads additively.
	/// Index 1 loads map 03, 2 loads 04, 3 loads 02, and any other value, including 0 or a negative
	/// one, loads 01.
	/// </summary>
	public void StartMap(int idxMap)
	{	
		RoomManager.inst.ExitRoom();
		
		SetState(GAMESTATE.LOADLEVEL);
		
		PlayerManager.inst.SetRoomState(2);
		
		if(idxMap == 1)
			LoadingScreen.Instance.LoadAdditiveScene("WorldWar_03");
		else if(idxMap == 2)
			LoadingScreen.Instance.LoadAdditiveScene("WorldWar_04");
		else if(idxMap == 3)
			LoadingScreen.Instance.LoadAdditiveScene("WorldWar_02");
		else
			LoadingScreen.Instance.LoadAdditiveScene("WorldWar_01");
	}
	
	public void SendMapChange(int eMapType)
	{	
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{	
			// Sent to All, so the master also runs OnMapChangeRPC and stores the room index, while
			// SetMapType below runs on the master alone.
			photonView.RPC( "OnMapChangeRPC", PhotonTargets.All, new object[]{eMapType} );
			
			PlayerManager.inst.SetMapType(eMapType);
		}
	}
	[PunRPC]
	void OnMapChangeRPC( int index )
	{	
		RoomManager.inst.SetRoomIndex(index);
	}
	
	public void SendPlayerState( int index )
	{
		// Sent only by the owner of this view, to the other clients.
		if(photonView.isMine )
		{
			photonView.RPC( "OnPlayerStateRPC", PhotonTargets.Others, new object[]{index} );
		}
	}
	[PunRPC]
	void OnPlayerStateRPC( int index )
	{
	}
	
	public void SendPlayerRespawn( int index, int respawn )
	{	Debug.Log("SendPlayerRespawn = " + index + "/" + respawn + "/" + PlayerManager.inst.IsLocalMaster());
		// Only the master acts. It applies the respawn locally first, then forwards the same index
		// and value to the others if it owns the view. Calls from other clients only log.
		if(PlayerManager.inst.IsLocalMaster())
		{	
			PlayerManager.inst.SetRespawnByIndex(index, respawn);
			
			if(photonView.isMine )
			{	
				Debug.Log("SendPlayerRespawn 2 = " + index + "/" + respawn);
				photonView.RPC( "OnPlayerRespawnRPC", PhotonTargets.Others, new object[]{index, respawn} );
			}
		}
	}
	[PunRPC]
	void OnPlayerRespawnRPC( int index, int respawn )
	{	Debug.Log("OnPlayerRespawnRPC = " + index + "/" + respawn);
		
		PlayerManager.inst.SetRespawnByIndex(index, respawn);
	}
	
	/// <summary>
	/// 전송
	/// </summary>
	/// <param name="nScore">Score.</param>
	public void AddBlueScore(int nScore)
	{
		// Adds locally, checks the end thresholds, then sends the totals rather than the delta, so
		// receivers overwrite both scores in SetScore. On a non-master the local total changes but
		// SendScore sends nothing.
		m_nBlueTeam += nScore;
		
		DoPlayResult();
		
		SendScore();
	}
	public void AddRedScore(int nScore) 
	{
		m_nRedTeam += nScore;
		
		DoPlayResult();
		
		SendScore();
	}
	public void SendScore()
	{	
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			photonView.RPC( "OnScoreRPC", PhotonTargets.Others, new object[]{m_nBlueTeam, m_nRedTeam} );
		}
	}
	
	/// <summary>
	/// 수신
	/// </summary>
	/// <param name="nBlueTeam">Blue team.</param>
	/// <param name="nRedTeam">Red team.</param>
	[PunRPC]
	void OnScoreRPC( int nBlueTeam, int nRedTeam )
	{
		// Receivers take the master's totals and run their own end check through SetScore.
		SetScore(nBlueTeam, nRedTeam);
	}
	
	/// <summary>
	/// 적용
	/// </summary>
	/// <param name="nBlueTeam">Blue team.</param>
	/// <param name="nRedTeam">Red team.</param>
	public void SetScore( int nBlueTeam, int nRedTeam )
	{
		// Sets both scores outright instead of adding, so a repeated RPC gives the same result.
		m_nBlueTeam = nBlueTeam;
		m_nRedTeam = nRedTeam;
		
		DoPlayResult();
	}
	
	/// <summary>
	/// Ends the match at 1000 team points or 100 mission percent on either side, in every game
	/// mode. For example, blue at 990 plus 20 reaches 1010 and ends the match; 999 does not.
	/// </summary>
	private void DoPlayResult()
	{	
		if(m_nBlueTeam >= 1000 || m_nRedTeam >= 1000) {
			OnGameResult(false);
			return;
		}
		
		if(m_nBlueMission >= 100 || m_nRedMission >= 100) {
			OnGameResult(false);
			return;
		}
	}
	
	public void SendZoneRandom(int nZoneState, Vector2 vZonePosition)
	{	
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			photonView.RPC( "OnZoneRandRPC", PhotonTargets.Others, new object[]{nZoneState, vZonePosition} );
		}
	}
	[PunRPC]
	void OnZoneRandRPC( int nZoneState, Vector2 vZonePosition )
	{
		// Zone data is dropped without notice when there is no local player node or minimap yet.
		PlayerNode oPlayerNode = PlayerManager.inst.GetLocalNode();
		if ( oPlayerNode == null )
			return;
			
		UX_Minimap oMinimap = oPlayerNode.GetMinimap();
		if ( oMinimap == null )
			return;
		
		oMinimap.ApplyZoneSetup(nZoneState, vZonePosition);
	}
	
	public void SendZoneInfo(int nZoneState, int eZoneState, Vector2 vZonePosition, float fZoneTime)
	{	
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			photonView.RPC( "OnZoneInfoRPC", PhotonTargets.Others, new object[]{nZoneState, eZoneState, vZonePosition, fZoneTime} );
		}
	}
	[PunRPC]
	void OnZoneInfoRPC( int nZoneState, int eZoneState, Vector2 vZonePosition, float fZoneTime )
	{
		PlayerNode oPlayerNode = PlayerManager.inst.GetLocalNode();
		if ( oPlayerNode == null )
			return;
			
		UX_Minimap oMinimap = oPlayerNode.GetMinimap();
		if ( oMinimap == null )
			return;
		
		oMinimap.ReceiveZoneInfo(nZoneState, eZoneState, vZonePosition, fZoneTime);
	}
	
	public void RequestZoneInfo()
	{
		// A non-master asks the master client for the current zone. On the master itself the call
		// does nothing.
		if(!PlayerManager.inst.IsLocalMaster())
		{	Debug.Log("RequestZoneInfo !! = " + photonView.isMine);
			photonView.RPC( "RequestZoneInfoRPC", PhotonTargets.MasterClient, new object[]{true} );
		}
	}
	[PunRPC]
	void RequestZoneInfoRPC( bool bForce )
	{	Debug.Log("RequestZoneInfoRPC !!");
		// Only the master answers, by letting its own minimap send the zone info.
		if(PlayerManager.inst.IsLocalMaster())
		{
			PlayerNode oPlayerNode = PlayerManager.inst.GetLocalNode();
			UX_Minimap oMinimap = oPlayerNode.GetMinimap();
			if(oMinimap != null)
			{
				oMinimap.SendZoneInfo();
			}
		}
	}
	
	public void SetMissionTeam( int nTeam )
	{
		// A positive team restarts the bar animation from 0, and mission points are ignored until
		// it ends. Team 0 clears the displayed team but leaves a running animation alone. The
		// master then broadcasts the team.
		m_nMissionTeam = nTeam;
		
		if(m_nMissionTeam > 0) {
			m_bMissionMove = true;
			m_fMissionMove = 0.0f;
		}
		
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			photonView.RPC( "OnMissionTeamChangeRPC", PhotonTargets.Others, new object[]{nTeam} );
		}
	}
	[PunRPC]
	void OnMissionTeamChangeRPC( int team )
	{
		// Applies the same bar restart as SetMissionTeam on receiving clients.
		m_nMissionTeam = team;
		
		if(m_nMissionTeam > 0) {
			m_bMissionMove = true;
			m_fMissionMove = 0.0f;
		}
	}
	
	public void AddMissionScore(bool bBlueTeam)
	{
		// Points that arrive while the mission bar is still animating are thrown away.
		if(m_bMissionMove)
			return;
		
		if(bBlueTeam)
			m_nBlueMission ++;
		else
			m_nRedMission ++;
		
		// The new absolute value is sent, not the increment, so receivers set it directly in
		// OnMissionTeamRPC.
		int nScore = (bBlueTeam)? m_nBlueMission : m_nRedMission;
		
		if(PlayerManager.inst.IsLocalMaster() && photonView.isMine )
		{
			photonView.RPC( "OnMissionTeamRPC", PhotonTargets.Others, new object[]{bBlueTeam, nScore} );
		}
		
		DoPlayResult();
	}
	[PunRPC]
	void OnMissionTeamRPC( bool bBlueTeam, int nScore )
	{	
		if(bBlueTeam)
			m_nBlueMission = nScore;
		else
			m_nRedMission = nScore;
		
		DoPlayResult();
	}
	
	public void ShowCenterMessage(string chat)
	{
		// The box is 40% of the screen wide and 15% high, centred across, with its top 15% down.
		// On 1920x1080 that gives x 576, y 162, width 768, height 162.
		Vector2 SIZE = new Vector2(Screen.width * 0.4f, Screen.height * 0.15f);
		
		CenterMessage aInfo = new CenterMessage();
		aInfo.bounds = new Rect((Screen.width / 2 - SIZE.x/2), Screen.height*0.15f, SIZE.x, SIZE.y);
		aInfo.text = chat;
		aInfo.lifeTime = 0.0f;
		m_listCenterMessage.Add(aInfo);
	}
	
	public void AddSystemFeed(PlayerNode oPlayer, string sMessage)
	{
		// The team flag is refreshed from PlayerManager so that the row colour follows the current
		// team.
		oPlayer.m_bBlueteam = PlayerManager.inst.IsBlueTeamActor(oPlayer.actorID);
		
		KillFeedEntry aInfo = new KillFeedEntry();
		aInfo.damageType = PlayerNode.DAMAGETYPE.SYSTEM;
		aInfo.points = 0;
		// Marked as self so no victim name is drawn. Icon and iconWidth keep their defaults
		// because UpdateKilledInfo draws SYSTEM rows as text only.
		aInfo.isSelf = true;
		
		aInfo.team = oPlayer.m_bBlueteam;
		aInfo.victimIsBlue = oPlayer.m_bBlueteam;
		
		aInfo.text			= oPlayer.GetPlayerName() + " " + sMessage;
		aInfo.victimName	= oPlayer.GetPlayerName();
		
		aInfo.textWidth = MeasureTextWidth(aInfo.text);
		aInfo.lifeTime = 0.0f;
		
		m_listKilledInfo.Add(aInfo);
		
		// Keeps at most three rows, dropping the oldest first.
		if(m_listKilledInfo.Count > 3)
		{
			m_listKilledInfo.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Adds a kill row and trims it to three, then picks the icon. The entry is still referenced,
	/// so setting it after the Add works. It then checks survival end, aims the kill cam at the
	/// killer, awards a team point for cross-team kills and gives the local killer a bonus. A
	/// suicide marks the row as self, sets no kill cam and awards no team point.
	/// </summary>
	public void AddKillFeed(PlayerNode oKiller, PlayerNode oVictim, PlayerNode.DAMAGETYPE eKillerRule, int nWeapon = 0)
	{
		oKiller.m_bBlueteam = PlayerManager.inst.IsBlueTeamActor(oKiller.actorID);
		oVictim.m_bBlueteam = PlayerManager.inst.IsBlueTeamActor(oVictim.actorID);
		
		KillFeedEntry aInfo = new KillFeedEntry();
		aInfo.damageType = eKillerRule;
		aInfo.points = nWeapon;
		aInfo.isSelf = (oKiller == oVictim)? true : false;
		
		aInfo.team = oKiller.m_bBlueteam;
		aInfo.victimIsBlue = oVictim.m_bBlueteam;
		
		aInfo.text			= oKiller.GetPlayerName();
		aInfo.victimName	= oVictim.GetPlayerName();
		
		aInfo.textWidth = MeasureTextWidth(aInfo.text);
		aInfo.lifeTime = 0.0f;

		Debug.Log("AddKilledText = " + eKillerRule);
		switch (aInfo.damageType)
		{
			// Icon width in row units: 9 for SYSTEM, 3 for everything else, which puts the victim
			// name 4 units after the icon.
			case PlayerNode.DAMAGETYPE.SYSTEM:	aInfo.iconWidth = 9.0f;	break;
			default:							aInfo.iconWidth = 3.0f;	break;
		}
		
		m_listKilledInfo.Add(aInfo);
		
		if(m_listKilledInfo.Count > 3)
		{
			m_listKilledInfo.RemoveAt(0);
		}
		
		// Types that no case matches, and weapons with no info, leave icon null.
		switch (eKillerRule)
		{
			case PlayerNode.DAMAGETYPE.WEAPON:	
				GameData.WeaponInfo oWeapon = GameData.Instance.GetWeaponInfoByOrderIndex(nWeapon);
				if(oWeapon != null)
				{
					aInfo.icon = oWeapon.Icon;
				}
				break;
				
			case PlayerNode.DAMAGETYPE.HEADSHOT:	aInfo.icon =  m_imgList[8];	break;
			case PlayerNode.DAMAGETYPE.MELEE:	aInfo.icon =  m_imgList[4];	break;
			case PlayerNode.DAMAGETYPE.GRENADE:	aInfo.icon =  m_imgList[5];	break;
			case PlayerNode.DAMAGETYPE.DROWN:	aInfo.icon =  m_imgList[9];	break;
		}
		
		if(GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL)
			CheckSurvivalEnd();
		
		// Only a kill of the local player by someone else starts the kill cam.
		if(oVictim == PlayerManager.inst.GetLocalNode() && oKiller != PlayerManager.inst.GetLocalNode())
		{
			SetTargetNode(oKiller);
		}
		
		if(oKiller.m_bBlueteam != oVictim.m_bBlueteam)
			PlayerManager.inst.AwardTeamPoint(oKiller.actorNr);
		
		// Bonus points go only to the client whose own player made the kill.
		if(oKiller != PlayerManager.inst.GetLocalNode())
			return;
		
		AddBonusByBeKilled(eKillerRule, aInfo.icon);
	}
	
	void SetTargetNode(PlayerNode oTarget)
	{
		m_oTargetNode = oTarget;
		m_bFailedRespawn = true;
	}
	
	/// <summary>
	/// Counts OtherLetter characters, such as Hangul syllables or CJK ideographs, as 2 units and
	/// everything else as 1. For example, "Ab" plus one Hangul syllable gives 1 + 1 + 2 = 4.
	/// Callers multiply the result by VEC_KILLEDSIZE.x to get pixels.
	/// </summary>
	public int MeasureTextWidth(string sText)
	{
		int byteLen = 0;
	
		char[] textArray = sText.ToCharArray();
	
		// 변수 ch에 1개의 문자를 저장
		foreach (char ch in textArray)
		{
			if (char.GetUnicodeCategory(ch) == System.Globalization.UnicodeCategory.OtherLetter)	// ㄱㄴㄷㅋㅌㄹㅎ 를 다 더한 문자 ( ㄱ + ㄴ + ㄷ + ㅋ + ㅌ +ㄹ+ㅎ )
				byteLen += 2;
			else
				byteLen += 1;
		}
		
		return byteLen;
	}
	
	/// <summary>
	/// Starts at 50 points and adds 40 for a headshot, 60 for melee and 30 for a grenade, giving
	/// 90, 110 or 80. Weapon kills and other types stay at 50 with no toast. With a local
	/// PhotonPlayer, it also adds one kill.
	/// </summary>
	private void AddBonusByBeKilled(PlayerNode.DAMAGETYPE eKillerRule, Texture2D imgType)
	{
		int	nPoint	= 50;
		
		switch (eKillerRule)
		{
			case PlayerNode.DAMAGETYPE.WEAPON:	
				break;
				
			case PlayerNode.DAMAGETYPE.HEADSHOT:	nPoint += 40;	AddFloatingScore(eKillerRule, 40, "Headshot Point +", imgType);	UX_Result.Instance.AddHeadshot();	break;
			case PlayerNode.DAMAGETYPE.MELEE:		nPoint += 60;	AddFloatingScore(eKillerRule, 60, "Melee Finish Point +", imgType); UX_Result.Instance.AddGem();		break;
			case PlayerNode.DAMAGETYPE.GRENADE:		nPoint += 30;	AddFloatingScore(eKillerRule, 30, "Grenade Point +", imgType); UX_Result.Instance.AddBonus();		break;
		}
		
		
		PhotonPlayer oPlayer = PlayerManager.inst.GetLocalPlayer();
		if(oPlayer != null)
		{
			Debug.Log("AddBonusPoint = " + nPoint);
			
			ItemUtil.AddKill(oPlayer, 1);
			ItemUtil.AddPlayScore(oPlayer, nPoint);
		}
	}
	
	public void AddFloatingScore(PlayerNode.DAMAGETYPE eKillerRule, int nScore, string fStr, Texture2D imgType)
	{
		FloatingScore aInfo = new FloatingScore();
		aInfo.state = 0;
		aInfo.damageType = eKillerRule;
		aInfo.displayedScore = 0.0f;
		aInfo.targetScore = nScore;
		aInfo.text = fStr;
		aInfo.icon = imgType;
		aInfo.lifeTime = 0.0f;
		aInfo.stateTimer = 0.0f;
		
		m_listFloatingScore.Add(aInfo);
	}
	
	/// <summary>
	/// Spawns the prefab at vPos tilted to (45, 315, 0) and coloured gold if critical or pale
	/// otherwise. A black copy 0.05 lower is parented to it as a shadow, so the two move together.
	/// An out-of-range type returns before anything is spawned.
	/// </summary>
	public void Show3DText(TEXT3DTYPE eShowType, Vector3 vPos, string szText, bool bCritical = false)
	{
		int nShowType = (int)eShowType;
		if(nShowType >= m_pref3DText.Length)
			return;
		
		GameObject pTextPlane = GameObject.Instantiate(m_pref3DText[nShowType], vPos, Quaternion.identity) as GameObject;
		if(pTextPlane == null)
			return;
		
		pTextPlane.transform.localEulerAngles = new Vector3(45, 315, 0);
		
		pTextPlane.GetComponent<TextMesh>().text = szText;
		pTextPlane.GetComponent<TextMesh>().GetComponent<Renderer>().material.color =  (bCritical)? new Color(0.8f, 0.6f, 0.0f, 0.9f) : new Color(0.8f, 0.8f, 0.7f, 0.9f);
		
		GameObject pTextShadow = GameObject.Instantiate(m_pref3DText[nShowType], vPos + new Vector3(0.0f, -0.05f, 0.0f), Quaternion.identity) as GameObject;
		if(pTextShadow == null)
			return;
	
		pTextShadow.transform.localEulerAngles = new Vector3(45, 315, 0);
			
		pTextShadow.GetComponent<TextMesh>().text = szText;
		pTextShadow.GetComponent<TextMesh>().GetComponent<Renderer>().material.color = Color.black;
		
		pTextShadow.transform.parent = pTextPlane.transform;
	}
	
	
	/// <summary>
	/// Writes the state directly, so there is no log line, and starts the 10-second countdown that
	/// UpdatePlayState runs.
	/// </summary>
	public void StartFailCountdown()
	{
		m_eGameState = GAMESTATE.FAILED;
		m_fRespawnTime = 10.0f;
	}
	
	public void OnGameResult(bool bInvalid = false)
	{	
		Debug.Log("OnGameResult");
		
		// Once in RESULT, later calls do nothing, so several end conditions firing in the same
		// frame show one result.
		if(m_eGameState == GAMESTATE.RESULT)
			return;
		
		SetState( GAMESTATE.RESULT );
		
		if(bInvalid) 
		{
			UX_Result.Instance.OnResult(UX_Result.RESULTTYPE.INVALID);
			return;
		}
		
		UX_Result.Instance.OnResult(GetResultType());
	}
	
	/// <summary>
	/// In survival, returns WIN when one or no players are alive and LOST otherwise. In team modes,
	/// compares team points, or mission percentages in TEAMMISSION, against the local player's
	/// team. For example, blue 700 against red 650 is a WIN for a blue player and a LOST for anyone
	/// else. No local PhotonPlayer, or equal scores, gives DRAW.
	/// </summary>
	public UX_Result.RESULTTYPE GetResultType()
	{	
		if(GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL) 
		{
			m_nSurvivedCount = PlayerManager.inst.CountAlivePlayers();
			if(m_nSurvivedCount <= 1)
			{
				return UX_Result.RESULTTYPE.WIN;
			}
			
			return UX_Result.RESULTTYPE.LOST;
		}
		
		PhotonPlayer oPlayer = PlayerManager.inst.GetLocalPlayer();
		if ( oPlayer == null )
			return UX_Result.RESULTTYPE.DRAW;
		
		int nBlueScore = m_nBlueTeam;
		int nRedScore = m_nRedTeam;
		if(GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.TEAMMISSION) {
			nBlueScore = m_nBlueMission;
			nRedScore = m_nRedMission;
		}
		
		if ( nBlueScore > nRedScore )
		{
			if ( TeamResolver.GetTeam(oPlayer) == PunTeams.Team.blue )
				return UX_Result.RESULTTYPE.WIN;
			
			return UX_Result.RESULTTYPE.LOST;
		}
		else if ( nBlueScore < nRedScore )
		{
			if ( TeamResolver.GetTeam(oPlayer) == PunTeams.Team.blue )
				return UX_Result.RESULTTYPE.LOST;
			
			return UX_Result.RESULTTYPE.WIN;
		}
		
		return UX_Result.RESULTTYPE.DRAW;
	}
	
	/// <summary>
	/// Turns the killer's VR camera, camera control and follow on or off. Turning them off also
	/// drops the target and clears the pending flag, and with no target nothing happens.
	/// </summary>
	private void SetKillCamEnabled(bool bFadeIn)
	{
		if(m_oTargetNode != null)
		{	
			m_oTargetNode.SetVrCameraEnabled(bFadeIn);
			m_oTargetNode.SetCameraControl(bFadeIn);
			m_oTargetNode.SetSmoothFollowEnabled(bFadeIn);
		
			if(!bFadeIn) {
				m_oTargetNode = null;
				m_bFailedRespawn = false;
			}
		}
	}
	/// <summary>
	/// Only FAILED does work here. Starting at 10, the kill cam turns on once the time drops below
	/// 6, about 4 seconds in, if a killer is pending. At 0 it turns off, the state returns to
	/// PLAYING and the local player respawns, so SetLocalPlayer must have been called.
	/// </summary>
	private void UpdatePlayState()
	{
		switch (m_eGameState) 
		{
			case GAMESTATE.BOSS:		break;
			case GAMESTATE.MOVELEVEL:	break;
			case GAMESTATE.RESULT:		break;
								
			case GAMESTATE.FAILED:
				m_fRespawnTime -= Time.deltaTime;
				if(m_bFailedRespawn && m_fRespawnTime < 6.0f)
				{
					SetKillCamEnabled(true);
					m_bFailedRespawn = false;
				}
				if(m_fRespawnTime <= 0.0f)
				{
					m_fRespawnTime = 0.0f;
					
					SetKillCamEnabled(false);
					
					m_eGameState = GAMESTATE.PLAYING;
					m_oPlayerNode.RespawnPlayer();
				}
				break;
				
			default:					break;
		}
	}
	
	/// <summary>
	/// Runs only while PLAYING. ICE_01 skips the check. DARK_04 ends the match without zeroing the
	/// timer when CanStartMatch fails, and every other level zeroes the timer before ending.
	/// </summary>
	private void UpdateGameState()
	{
		if(m_eGameState != GAMESTATE.PLAYING)
			return;
		
		switch (LevelManager.inst.GetLevelType())
		{
			case LevelManager.LEVELTYPE.ICE_01:
				return;
				
			case LevelManager.LEVELTYPE.DARK_04:
				if(!PlayerManager.inst.CanStartMatch()) 
				{
					OnGameResult(false);
					return;
				}	
				break;
		}
		
		if(!PlayerManager.inst.CanStartMatch()) 
		{	
			m_fRemainTime = 0.0f;
			
			OnGameResult(false);
			return;
		}
	}
	
	private void UpdateMissionMove()
	{
		if (m_bMissionMove)
		{
			m_fMissionMove += Time.deltaTime * 0.3f;
			if (m_fMissionMove >= 1.0f)
			{
				m_fMissionMove = 1.0f;
				
				m_bMissionMove = false;
			}
		}
	}
	
	/// <summary>
	/// The list loops run backwards because each update may remove its own index, and that removal
	/// does not shift the entries still to be visited.
	/// </summary>
	void Update ()
	{
		UpdatePlayState();
		UpdatePlayResult();
		UpdateGameState();
		
		UpdateMissionMove();
		
		for(int i=m_listKilledInfo.Count - 1; i >= 0; i --)
		{
			UpdateKilledText(i);
		}
		
		for(int i=m_listFloatingScore.Count - 1; i >= 0; i --)
		{
			UpdateFloatingScore(i);
		}
		
		for(int i=m_listCenterMessage.Count - 1; i >= 0; i --)
		{
			UpdateChatText(i);
		}
	}
	
	private void UpdateChatText(int index)
	{
		m_listCenterMessage[index].lifeTime += Time.deltaTime;
		
		if(m_listCenterMessage[index].lifeTime >= 2.0f)
		{
			m_listCenterMessage[index].lifeTime = 0.0f;
			
			m_listCenterMessage.RemoveAt(index);
		}
	}
	
	private void UpdateKilledText(int index)
	{
		m_listKilledInfo[index].lifeTime += Time.deltaTime;
		
		// Kill feed rows expire 5 seconds after they are added.
		if(m_listKilledInfo[index].lifeTime >= 5.0f)
		{
			m_listKilledInfo[index].lifeTime = 0.0f;
			
			m_listKilledInfo.RemoveAt(index);
		}
	}
	
	/// <summary>
	/// The score counts up at 50 per second only during the first second while alpha rises to 1. It
	/// then holds for 3 seconds and fades out at twice the speed, 0.5 seconds. For example, a
	/// target of 40 is reached at 0.8 seconds, and the toast is gone about 4.5 seconds after it
	/// appears.
	/// </summary>
	private void UpdateFloatingScore(int index)
	{
		FloatingScore oScore = m_listFloatingScore[index];
		
		switch (oScore.state)
		{
			case 0:
				oScore.displayedScore += Time.deltaTime * 50.0f;
				if(oScore.displayedScore >= oScore.targetScore)
					oScore.displayedScore = oScore.targetScore;
				
				oScore.lifeTime += Time.deltaTime;
				if(oScore.lifeTime >= 1.0f)
				{
					oScore.lifeTime = 1.0f;
					oScore.state = 1;
				}
				break;
				
			case 1:
				oScore.stateTimer += Time.deltaTime;
				if(oScore.stateTimer >= 3.0f)
				{
					oScore.lifeTime = 1.0f;
					oScore.stateTimer = 0.0f;
					oScore.state = 2;
				}
				break;
				
			case 2:
				oScore.lifeTime -= Time.deltaTime * 2.0f;
				if(oScore.lifeTime <= 0.0f)
				{
					oScore.lifeTime = 0.0f;
					m_listFloatingScore.RemoveAt(index);
				}
				break;
		}
	}
	
	private void UpdatePlayResult()
	{	
		// The timer runs only while PLAYING or FAILED and only in timed modes. TEAMMISSION and
		// SURVIVAL end through scores or survivors.
		switch (m_eGameState) 
		{
			case GAMESTATE.PLAYING:
			case GAMESTATE.FAILED:		break;
			default:					return;
		}
		
		switch(GameModeManager.inst.GetGameMode())
		{
			case GameModeManager.GAMEMODE.TEAMMISSION:
			case GameModeManager.GAMEMODE.SURVIVAL:
				return;
		}
		
		if(PlayerManager.inst.IsLocalMaster()) 
		{
			m_fRemainTime -= Time.deltaTime;
			
			m_fPlayerTime += Time.deltaTime;
			if(m_fPlayerTime >= 1.0f) {
				m_fPlayerTime = 0.0f;
				SendPlayTime();
			}
		}
		
		// Every client ends the match when its copy reaches 0. Non-masters get there through the
		// times the master sends.
		if(m_fRemainTime <= 0.0f)
		{
			m_fRemainTime = 0.0f;
			
			OnGameResult(false);
		}
	}
	
	void Respawn(int nLayerType)
	{
	}
		
	/// <summary>
	/// Chooses the overlays by state. JOIN and RESULT show only the kill feed, and FAILED adds the
	/// kill cam label and the respawn countdown.
	/// </summary>
	void OnGUI()
	{	
		GUISkin oSkin = GameHolder.inst.GetGUISkin();
		
		Color color = GUI.color;
		
		switch(m_eGameState)
		{
			case GAMESTATE.CONNECT:
				break;
				
			case GAMESTATE.JOIN:
				UpdateKilledInfo(oSkin);
				break;
				
			case GAMESTATE.PLAYING:
				UpdatePlayStateUI(oSkin);
				UpdateKilledInfo(oSkin);
				UpdateToast(oSkin);
				UpdateChatInfo(oSkin);
				break;
				
			case GAMESTATE.RESULT:
				UpdateKilledInfo(oSkin);
				break;
				
			case GAMESTATE.FAILED:
				UpdatePlayStateUI(oSkin);
				UpdateKilledInfo(oSkin);
				UpdateToast(oSkin);
				DoShowDeadCamera(oSkin);
				
				GUI.color = new Color(0.8f, 0.8f, 0.8f);
				// Rounds up for display, so 9.3 seconds left shows 10 and 0.4 shows 1.
				int nRespawn = (int)m_fRespawnTime + 1;
				string temp = "Waiting For Respawn ";
				temp = temp + nRespawn.ToString();
				
				GUI.Label(new Rect(Screen.width*0.3f, Screen.height*0.8f, Screen.width*0.4f, 20), temp, oSkin.GetStyle("Text32"));
				
				DrawBorder(new Rect(Screen.width * 0.3f, Screen.height * 0.78f, Screen.width * 0.4f, 2), new Color(1, 1, 1, 0.9f));
				break;
		}

		GUI.color = color;
	}
	
	/// <summary>
	/// Lays the two team scores out around PT_DEFAULT in steps of 2% of the screen width. The
	/// backgrounds sit at -5.6 and +3 steps and the labels at -4 and +4. A gray copy 1 pixel down
	/// and right is drawn first as a shadow.
	/// </summary>
	void DoShowBlueTeam(GUISkin oSkin, Rect PT_DEFAULT)
	{
		Color color = GUI.color;
		
		float fSIZE = Screen.width * 0.02f;
		
		GUI.DrawTexture(new Rect(PT_DEFAULT.x-fSIZE*5.6f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[2]);
		GUI.DrawTexture(new Rect(PT_DEFAULT.x+fSIZE*3.0f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[3]);
		
		Rect rtBlueTeam	= new Rect(PT_DEFAULT.x-fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		Rect rtRedTeam	= new Rect(PT_DEFAULT.x+fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		
		GUI.color = Color.gray;
		GUI.Label(new Rect(rtBlueTeam.x+1, rtBlueTeam.y+1, rtBlueTeam.width, rtBlueTeam.height), m_nBlueTeam.ToString(), oSkin.GetStyle("Text28Italic"));
		GUI.Label(new Rect(rtRedTeam.x+1, rtRedTeam.y+1, rtRedTeam.width, rtRedTeam.height), m_nRedTeam.ToString(), oSkin.GetStyle("Text28Italic"));
		
		GUI.color = Color.white;
		GUI.Label(rtBlueTeam, m_nBlueTeam.ToString(), oSkin.GetStyle("Text28Italic"));
		GUI.Label(rtRedTeam, m_nRedTeam.ToString(), oSkin.GetStyle("Text28Italic"));
		
		GUI.color = color;
	}
	
	/// <summary>
	/// Same layout as the team score, showing mission percentages. The team box blinks, since
	/// PingPong on twice the time takes alpha from 0 to 1 and back once a second. While the bar
	/// animates, its width is scaled by m_fMissionMove. With no team, the label stays fully opaque.
	/// </summary>
	void DoShowMissionTeam(GUISkin oSkin, Rect PT_DEFAULT)
	{	
		Color color = GUI.color;
		
		float fSIZE = Screen.width * 0.02f;
		
		GUI.DrawTexture(new Rect(PT_DEFAULT.x-fSIZE*5.6f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[2]);
		GUI.DrawTexture(new Rect(PT_DEFAULT.x+fSIZE*3.0f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[3]);
		
		Rect rtBlueTeam	= new Rect(PT_DEFAULT.x-fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		Rect rtRedTeam	= new Rect(PT_DEFAULT.x+fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		
		GUI.color = Color.gray;
		GUI.Label(new Rect(rtBlueTeam.x+1, rtBlueTeam.y+1, rtBlueTeam.width, rtBlueTeam.height), m_nBlueMission.ToString() + "%", oSkin.GetStyle("Text28Italic"));
		GUI.Label(new Rect(rtRedTeam.x+1, rtRedTeam.y+1, rtRedTeam.width, rtRedTeam.height), m_nRedMission.ToString() + "%", oSkin.GetStyle("Text28Italic"));
		
		GUI.color = Color.white;
		GUI.Label(rtBlueTeam, m_nBlueMission.ToString() + "%", oSkin.GetStyle("Text28Italic"));
		GUI.Label(rtRedTeam, m_nRedMission.ToString() + "%", oSkin.GetStyle("Text28Italic"));
		
		float fParameter = Mathf.PingPong(Time.time*2, 1);
		
		Rect rtMission	= new Rect((Screen.width*0.47f), rtBlueTeam.y, (Screen.width*0.065f), rtBlueTeam.height*1.1f);
		string sText = "NONE";
		switch(m_nMissionTeam)
		{	
			case (int)PunTeams.Team.blue:	GUI.color = new Color(0.27f, 0.58f, 0.7f, fParameter);			sText = "BLUE";		break;
			case (int)PunTeams.Team.red:	GUI.color = new Color(1.0f, 0.3f, 0.2f, fParameter);			sText = "RED";			break;
			default:		GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);																break;
		}
		
		if(m_bMissionMove)
		{
			DrawBorder(new Rect(rtMission.x, rtMission.y, rtMission.width * m_fMissionMove, rtMission.height), GUI.color);
		}
		else
		{
			DrawBorder(rtMission, GUI.color);
		}
		
		
		if(m_nMissionTeam == 0)
			fParameter = 1.0f;
		
		GUI.color = new Color(1.0f, 1.0f, 1.0f, fParameter);
		GUI.Label(rtMission, sText, GameHolder.inst.GetGUISkin().GetStyle("Text16"));
		
		GUI.color = color;
	}
	
	/// <summary>
	/// Survival header: the survivor count on the left and the local player's kill count on the
	/// right, or 0 when there is no local node.
	/// </summary>
	void DoShowGameState(GUISkin oSkin, Rect PT_DEFAULT)
	{
		Color color = GUI.color;
		
		float fSIZE = Screen.width * 0.02f;
		
		GUI.DrawTexture(new Rect(PT_DEFAULT.x-fSIZE*5.6f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[2]);
		GUI.DrawTexture(new Rect(PT_DEFAULT.x+fSIZE*3.0f, PT_DEFAULT.y, PT_DEFAULT.width*2.3f, PT_DEFAULT.height*1.2f), m_imgList[3]);
		
		Rect rtSurvivedCount	= new Rect(PT_DEFAULT.x-fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		Rect rtKillCount	= new Rect(PT_DEFAULT.x+fSIZE*4, PT_DEFAULT.y, PT_DEFAULT.width, PT_DEFAULT.height);
		
		int nKillCount = 0;
		PlayerNode oPlayerNode = PlayerManager.inst.GetLocalNode();
		if(oPlayerNode != null)
		{
			nKillCount = oPlayerNode.killcount;
		}
		
		GUI.color = Color.gray;
		GUI.Label(new Rect(rtSurvivedCount.x+1, rtSurvivedCount.y+1, rtSurvivedCount.width, rtSurvivedCount.height), m_nSurvivedCount.ToString(), oSkin.GetStyle("Text28Italic"));
		GUI.Label(new Rect(rtKillCount.x+1, rtKillCount.y+1, rtKillCount.width, rtKillCount.height), nKillCount.ToString(), oSkin.GetStyle("Text28Italic"));
		
		GUI.color = Color.white;
		GUI.Label(rtSurvivedCount, m_nSurvivedCount.ToString(), oSkin.GetStyle("Text28Italic"));
		GUI.Label(rtKillCount, nKillCount.ToString(), oSkin.GetStyle("Text28Italic"));
		
		GUI.color = color;
	}
	
	/// <summary>
	/// Sizes the header from 2% of the screen height. On a screen 1080 high that gives a 86.4 by
	/// 32.4 box centred across, 10.8 from the top. TEAMMISSION clears the text, so only the mission
	/// panel shows. The VR timer text is updated even while the logo shows, but the screen labels
	/// are not drawn then.
	/// </summary>
	private void UpdatePlayStateUI(GUISkin oSkin)
	{
		if(GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.NONE)
			return;
		
		float fSIZE = Screen.height * 0.02f;
		
		string szText = string.Empty;
		
		Rect rtComponent = new Rect(Screen.width / 2 - fSIZE*2, fSIZE*0.5f, fSIZE*4, fSIZE*1.5f);
		
		switch(GameModeManager.inst.GetGameMode())
		{
			case GameModeManager.GAMEMODE.SURVIVAL:
				szText = GetTextAlivePlayer();
				
				DoShowGameState(oSkin, rtComponent);
				break;
				
			case GameModeManager.GAMEMODE.TEAMBATTLE:
				szText = FormatTime((int)m_fRemainTime);
				
				DoShowBlueTeam(oSkin, rtComponent);
				break;
				
			case GameModeManager.GAMEMODE.TEAMMISSION:
				szText = FormatTime((int)m_fRemainTime);
			
				szText = string.Empty;
			
				DoShowMissionTeam(oSkin, rtComponent);
				break;
		}
		
		if(m_txtTimer != null)
			m_txtTimer.text = szText;
		
		if(GameHolder.inst.IsLogoShowing())
			return;
		
		Color color = GUI.color;
		GUI.color = Color.gray;
		
		GUI.Label(new Rect(rtComponent.x+1, rtComponent.y+1, rtComponent.width, rtComponent.height), szText, oSkin.GetStyle("Text28Italic"));
		
		GUI.color = Color.white;
		GUI.Label(rtComponent, szText, oSkin.GetStyle("Text28Italic"));
		
		GUI.color = color;
	}
	
	void UpdateChatInfo(GUISkin oSkin)
	{
		for(int i= 0; i < m_listCenterMessage.Count; i ++)
		{
			Color color = GUI.color;
			
			GUI.color = new Color(1, 1, 1, 2.0f - m_listCenterMessage[i].lifeTime);
			
			GUI.DrawTexture(m_listCenterMessage[i].bounds, m_imgList[0]);
			
			GUI.Label(m_listCenterMessage[i].bounds, m_listCenterMessage[i].text, oSkin.GetStyle("Text32"));
			
			GUI.color = color;
		}
	}
	
	/// <summary>
	/// Shown only after the kill cam has started, which clears the pending flag, and while a killer
	/// is still set.
	/// </summary>
	void DoShowDeadCamera(GUISkin oSkin)
	{
		if(m_bFailedRespawn)
			return;
		
		if(m_oTargetNode == null)
			return;
		
		Color color = GUI.color;
		
		Rect rtTargetBG = new Rect(Screen.width*0.4f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.08f);
		GUI.color = new Color(0, 0, 0, 0.5f);
		GUI.DrawTexture(rtTargetBG, m_imgList[7] );
		
		Rect rtContainer	= new Rect(Screen.width*0.4f, Screen.height*0.35f, Screen.width*0.2f, Screen.height*0.04f);
		
		GUI.color = new Color(1.0f, 0.3f, 0.0f, 1.0f);
		GUI.Label(rtContainer, "KILLED BY", GameHolder.inst.GetGUISkin().GetStyle("Text16"));
		
		GUI.color = Color.white;
		GUI.Label(rtTargetBG, m_oTargetNode.GetPlayerName(), GameHolder.inst.GetGUISkin().GetStyle("Text32"));
		
		GUI.color = color;
	}
	
	/// <summary>
	/// Formats as mm:ss, padding each part to two digits. Whole hours are dropped, so 125 gives
	/// "02:05" and 3725 (62 minutes) also gives "02:05".
	/// </summary>
	public string FormatTime(int nRemainTime)
	{
		string temp = string.Empty;
		
		int playTime = nRemainTime;
		int min = playTime / 60;
		int sec = playTime % 60;
		if(min > 0)
		{
			min = min % 60;
			if(min < 10)
				temp += "0" + min.ToString() + ":";
			else
				temp += min.ToString() + ":";
		}
		else
		{
			temp += "00:";
		}
		
		if(sec < 10)
			temp += "0" + sec.ToString();
		else
			temp += sec.ToString();
		
		return temp;
	}
	
	/// <summary>
	/// Pads each score to two digits, so 7 against 12 gives "Blue 07 VS 12 Red".
	/// </summary>
	string GetTextTeamScore()
	{
		string temp = "Blue ";
		temp += (m_nBlueTeam < 10)? "0" : "";
		temp += m_nBlueTeam.ToString() + " VS ";
		temp += (m_nRedTeam < 10)? "0" : "";
		temp += m_nRedTeam.ToString() + " Red";
		
		return temp;
	}
	
	string GetTextZoneScore()
	{
		string temp = "Blue ";
		float fBlue = 1.0f;
		int fPer = (int)(100.0f - fBlue);
		temp += (fPer < 10)? "0" : "";
		temp += fPer.ToString() + "% VS ";
		float fRed = 100.0f;
		fPer = (int)(100.0f - fRed);
		temp += (fPer < 10)? "0" : "";
		temp += fPer.ToString() + "% Red";
		
		return temp;
	}
	
	string GetTextAlivePlayer()
	{
		string temp = "Alive  Kill";
		
		return temp;
	}
	
	/// <summary>
	/// Stacks the toasts down the screen from 18% of its height. Each row is 16% of the width and
	/// 3% of the height, centred across. Text alpha follows lifeTime, and the number shown is the
	/// whole part of displayedScore.
	/// </summary>
	void UpdateToast(GUISkin oSkin)
	{
		Color color = GUI.color;
		
		Vector2 SIZE = new Vector2(Screen.width * 0.16f, Screen.height * 0.03f);
		Rect rtBase = new Rect(Screen.width * 0.5f - SIZE.x * 0.5f, Screen.height * 0.18f, SIZE.x, SIZE.y);
		
		for(int i= 0; i < m_listFloatingScore.Count; i ++)
		{
			Rect rtItem = new Rect(rtBase.x, rtBase.y + i * rtBase.height, rtBase.width, rtBase.height);
			
			GUI.color = new Color(1.0f, 0.4f, 0.0f, 0.8f);
			GUI.DrawTexture(rtItem, m_imgList[7]);
			
			string temp = m_listFloatingScore[i].text + ((int)m_listFloatingScore[i].displayedScore).ToString();
			
			GUI.color = new Color(0.0f, 0.0f, 0.0f, m_listFloatingScore[i].lifeTime);
			GUI.Label(new Rect(rtItem.x+1, rtItem.y+1, rtItem.width, rtItem.height), temp, GameHolder.inst.GetGUISkin().GetStyle("Text16"));
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, m_listFloatingScore[i].lifeTime);
			GUI.Label(new Rect(rtItem.x, rtItem.y, rtItem.width, rtItem.height), temp, GameHolder.inst.GetGUISkin().GetStyle("Text16"));
		}
		
		GUI.color = color;
	}
	
	
	/// <summary>
	/// Row i sits at 20% of the screen height plus i row heights, 3% in from the left plus 2% more
	/// in VR. For example, with 10-pixel units the name "Alice" (5 units) is 50 pixels wide. The
	/// icon starts right after it and is 30 pixels wide, and the victim name starts 40 pixels after
	/// the icon's left edge.
	/// </summary>
	void UpdateKilledInfo(GUISkin oSkin)
	{	
		Color color = GUI.color;
		
		float fOffset = 0.0f;
		if(GameHolder.inst.IsVRMode())
		{
			fOffset = Screen.width * 0.02f;
		}
		
		for(int i= 0; i < m_listKilledInfo.Count; i ++)
		{
			float posX = Screen.width * 0.03f + fOffset;
			float posY = Screen.height * 0.2f + i * VEC_KILLEDSIZE.y;
			
			Rect rtUIContainer = new Rect(posX, posY, m_listKilledInfo[i].textWidth * VEC_KILLEDSIZE.x, VEC_KILLEDSIZE.y);
			if(m_listKilledInfo[i].damageType == PlayerNode.DAMAGETYPE.SYSTEM)
			{
				GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.9f);
				GUI.Label(new Rect(rtUIContainer.x+1, rtUIContainer.y+1, rtUIContainer.width, rtUIContainer.height), m_listKilledInfo[i].text, oSkin.GetStyle("Text18Italic"));

				GUI.color = Color.yellow;
				GUI.Label(rtUIContainer, m_listKilledInfo[i].text, oSkin.GetStyle("Text18Italic"));
				
				GUI.color = color;
			}
			else
			{
				// killer
				GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.9f);
				GUI.Label(new Rect(rtUIContainer.x+1, rtUIContainer.y+1, rtUIContainer.width, rtUIContainer.height), m_listKilledInfo[i].text, oSkin.GetStyle("Text18Italic"));

				// Blue-team names are drawn blue and all others orange. The victim colour uses the
				// same rule below.
				GUI.color = (m_listKilledInfo[i].team)? new Color(0.0f, 0.3f, 1.0f, 1.0f) : new Color(1.0f, 0.3f, 0.0f, 1.0f);
				GUI.Label(rtUIContainer, m_listKilledInfo[i].text, oSkin.GetStyle("Text18Italic"));
				
				// killed image
				float posImageX = rtUIContainer.x + m_listKilledInfo[i].textWidth * VEC_KILLEDSIZE.x;
				
				GUI.color = new Color(1, 1, 1, 0.8f);
				Rect rtUIContainerImg = new Rect(posImageX, rtUIContainer.y, VEC_KILLEDSIZE.x*m_listKilledInfo[i].iconWidth, rtUIContainer.height);
				GUI.DrawTexture(rtUIContainerImg, m_listKilledInfo[i].icon );
				
				if(m_listKilledInfo[i].isSelf)
					continue;
				
				// target
				Rect rtUIContainerTarget = new Rect(posImageX + VEC_KILLEDSIZE.x* (m_listKilledInfo[i].iconWidth + 1.0f), rtUIContainer.y, rtUIContainer.width, rtUIContainer.height);
				
				GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.9f);
				GUI.Label(new Rect(rtUIContainerTarget.x+1, rtUIContainerTarget.y+1, rtUIContainerTarget.width, rtUIContainerTarget.height), m_listKilledInfo[i].victimName, oSkin.GetStyle("Text18Italic"));

				GUI.color = (m_listKilledInfo[i].victimIsBlue)? new Color(0.0f, 0.3f, 1.0f, 1.0f) : new Color(1.0f, 0.3f, 0.0f, 1.0f);
				GUI.Label(rtUIContainerTarget, m_listKilledInfo[i].victimName, oSkin.GetStyle("Text18Italic"));
			}
		}
		
		GUI.color = color;
	}
	
	/// <summary>
	/// Fills the whole rectangle with the tinted white dot rather than outlining it, then restores
	/// the previous GUI colour.
	/// </summary>
	void DrawBorder(Rect position, Color color) {
		Color color1 = GUI.color;
		GUI.color = color;
		
		GUI.DrawTexture(position, m_imgList[6]);

		GUI.color = color1;
	}
}
