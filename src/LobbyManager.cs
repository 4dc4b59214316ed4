/*
 * Sets up the lobby scene on top of Photon networking and the game's session and user data. Awake
 * points Photon at the session's server address and connects only from a fresh peer. Start loads
 * the lobby textures from Resources, sizes the panel and popup rectangles from the screen, shows
 * the current slot's tank and runs a fixed chain of refresh steps. Those steps read the slot's
 * status and item effects from UserData, correct local states and counts, and start
 * NetworkCoroutines requests for entries still timed or unlockable. Start ends by turning a stored
 * match result or an unset PROCESS property into a popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class LobbyManager:MonoBehaviour
{
	/// <summary>
	/// Start replaces whatever the inspector assigned with a 40-element array; other code reads
	/// these textures by position, for example HandleMatchResult uses index 33, so the load order
	/// in Start is the lookup table.
	/// </summary>
	public	Texture2D[]	m_imgList;
	public	Texture2D[]	m_imgItem;
	public	Texture2D[]	m_imgCommon;
	public	Texture2D[]	m_imgCustom;
	/// <summary>
	/// Declared as Texture, but Start fills it with Texture2D assets.
	/// </summary>
	public	Texture[]	m_imgPattern;
	public	Light 		m_Light;
	public	Camera		m_RenderCamera;
	public	SkillNode	m_SkillNode;
	private Rect panelRect;
	private MAINMENU currentMenu;
	private int selectedTab;
	private int SelectedRow;
	private int SelectedDurationIndex;
	/// <summary>
	/// Read once in Start from MatchSession and used as the slot key for every UserData and
	/// NetworkCoroutines call in this file.
	/// </summary>
	private int CurrentSlot;
	/// <summary>
	/// Added to CurrentSlot to index m_listTank; Start sets it to 0 before SetupWeaponManager reads
	/// it.
	/// </summary>
	private int tankOffset;
	private int focusedButton;
	private int sortMode;
	private GameData.WeaponInfo SelectedItem;
	private GameData.StageInfo SelectedSkill;
	private float scrollOffset;
	public	GameObject[] m_listTank;
	private Rect popupRect;
	private POPUPSTATE popupState;
	private POPUPTYPE popupType;
	private Texture2D popupImage;
	private Rect menuRect;
	private Rect cancelButtonRect;
	private float popupAnimTime;
	public	Camera m_mainCamera;
	private LobbyItem selectedLobbyItem;
	private GameData.ShopProduct currentTankStats;
	private int bonusGold;
	private int roomCount;
	private int lastRoomId;
	private bool isLoading;
	private bool isConnecting;
	private UserData.StatusEffect SelectedUpgrade;
	private int slotCount;
	public	Transform m_transPlayer;
	private PLAYERTYPE playerType;
	public	Renderer m_PlatformRender;
	private bool isPlatformReady;
	private GameObject roomPanel;
	private GameObject matchPanel;
	private bool isRankingVisible;
	private bool isReady;
	private string errorDialogText;
	/// <summary>
	/// Absolute Time.time deadline, written only by the ErrorDialog setter.
	/// </summary>
	private double errorDialogTimeout;
	private float adRemainingTime;
	private bool isOnline;
	private bool isCountdownActive;
	private float countdownElapsed;
	private VideoNode videoNode;
	private float hoverTime;
	private float dragDistance;
	private Rect ListRect;
	private Vector2 ListContentSize;
	/// <summary>
	/// Start first loads this from the COUNTRY user property; CheckCountryChange may then overwrite
	/// it with a language code.
	/// </summary>
	private int selectedCountryIndex;
	private bool IsWaiting;
	private float elapsedTime;
	private string popupMessage = "Text\n";
	private string inputText = "Text\n";
	private bool isAutoMatching = true;
	private List<LobbyItem> lobbyItems = new List<LobbyItem>();
	private List<LobbyItem> pendingLobbyItems = new List<LobbyItem>();
	private List<LobbyMap> mapList = new List<LobbyMap>();
	private Dictionary<int,ItemCount> itemCounts = new Dictionary<int, ItemCount>();
	private int pendingMatchId=-1;
	private List<ButtonEntry> gameButtons = new List<ButtonEntry>();
	private GAMEBUTTON pressedGameButton = GAMEBUTTON.MAX;
	private string defaultRoomName = "myRoom";
	private string nickname="";
	private int HighlightedRow=-1;
	
	public string ErrorDialog
	{
		get
		{
			return errorDialogText;
		}
		private set
		{
			// The deadline is moved only for non-empty text, so clearing the dialog leaves the old
			// deadline in place. Example: setting text at Time.time 10 gives a deadline of 14.
			errorDialogText = value;
			if (!string.IsNullOrEmpty(value))
			{
				errorDialogTimeout = Time.time + 4;
			}
		}
	}
	
	public Vector2 scrollPosition = Vector2.zero;
	public float inertiaDuration = 0.15f;
	public int numRows = 18;

	public Vector2 rowSize = new Vector2(300, 50);

	void	Awake()
	{
		Debug.Log(MatchSession.inst.ServerIp);
		// The address must be set before ConnectUsingSettings below, or the connection uses the
		// address from the settings asset.
		PhotonNetwork.PhotonServerSettings.ServerAddress = MatchSession.inst.ServerIp;
		PhotonNetwork.automaticallySyncScene = true;
		// A connection is opened only from the PeerCreated state, so returning to the lobby while
		// already connected does not reconnect. With automaticallySyncScene on, Photon loads the
		// master client's scene on the other clients in the room.
		if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
			PhotonNetwork.ConnectUsingSettings("0.9");
		}
	  
		// The int overload of Random.Range excludes the upper bound, so guest names run from
		// Guest1 to Guest9998. Start replaces this name with the character name anyway.
		if (String.IsNullOrEmpty(PhotonNetwork.playerName)) {
			PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1, 9999);
		}
	}

	// Use this for initialization
	void Start ()
	{
		isPlatformReady = GameHolder.inst.GetTutorialMode();

		m_imgList = new Texture2D[40];
		m_imgList[0] = Resources.Load("UI/Lobby/ui_lobby_layout") as Texture2D;
		m_imgList[1] = Resources.Load("UI/Lobby/ui_lobby_focus") as Texture2D;
		m_imgList[2] = Resources.Load("UI/Lobby/ui_lobby_makeroom") as Texture2D;
		m_imgList[3] = Resources.Load("UI/Lobby/ui_lobby_quickjoin") as Texture2D;
		m_imgList[4] = Resources.Load("UI/Lobby/ui_lobby_room_start") as Texture2D;
		m_imgList[5] = Resources.Load("UI/Lobby/ui_lobby_room_start") as Texture2D;
		m_imgList[6] = Resources.Load("UI/Lobby/ui_lobby_room_start") as Texture2D;
		m_imgList[7] = Resources.Load("UI/Lobby/ui_lobby_room_start") as Texture2D;
		m_imgList[8] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[9] = Resources.Load("UI/Lobby/ui_lobby_room_start") as Texture2D;
		m_imgList[10] = Resources.Load("UI/Lobby/ui_lobby_room_cancel") as Texture2D;
		m_imgList[11] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[12] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[13] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[14] = Resources.Load("UI/Common/ui_common_sign") as Texture2D;
		m_imgList[15] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[16] = Resources.Load("UI/Lobby/ui_lobby_partsbox") as Texture2D;
		m_imgList[17] = Resources.Load("UI/Lobby/ui_lobby_button") as Texture2D;
		m_imgList[18] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[19] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[20] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[21] = Resources.Load("UI/Lobby/ui_lobby_gold") as Texture2D;
		m_imgList[22] = Resources.Load("UI/Lobby/ui_lobby_gold_disable") as Texture2D;
		m_imgList[23] = Resources.Load("UI/Lobby/ui_lobby_gem") as Texture2D;
		m_imgList[24] = Resources.Load("UI/Lobby/ui_lobby_gem_disable") as Texture2D;
		m_imgList[25] = Resources.Load("UI/Lobby/ui_lobby_coin") as Texture2D;
		m_imgList[26] = Resources.Load("UI/Lobby/ui_exp_gauge") as Texture2D;
		m_imgList[27] = Resources.Load("UI/Lobby/ui_lobby_arrow") as Texture2D;
		m_imgList[28] = Resources.Load("UI/Lobby/ui_lobby_setting") as Texture2D;
		m_imgList[29] = Resources.Load("UI/Lobby/ui_lobby_rank") as Texture2D;
		m_imgList[30] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;
		m_imgList[31] = Resources.Load("UI/Lobby/ui_lobby_lock") as Texture2D;
		m_imgList[32] = Resources.Load("UI/Lobby/ui_lobby_ready") as Texture2D;
		m_imgList[33] = Resources.Load("UI/Lobby/ui_lobby_disconnect") as Texture2D;
		m_imgList[34] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
		m_imgList[35] = Resources.Load("UI/Lobby/ui_lobby_edit") as Texture2D;
		m_imgList[36] = Resources.Load("UI/Lobby/ui_lobby_logout") as Texture2D;
		m_imgList[37] = Resources.Load("UI/Lobby/ui_lobby_go") as Texture2D;
		m_imgList[38] = Resources.Load("UI/Lobby/ui_lobby_arrow_r") as Texture2D;
		
		
		m_imgItem = new Texture2D[8];
		m_imgItem[0] = Resources.Load("UI/Item/ui_parts_icon_bg") as Texture2D;
		m_imgItem[1] = Resources.Load("UI/Item/ui_parts_icon_focus") as Texture2D;
		m_imgItem[2] = Resources.Load("UI/Item/ui_item_remove_button") as Texture2D;
		m_imgItem[3] = Resources.Load("UI/Item/ui_item_disable") as Texture2D;
		m_imgItem[4] = Resources.Load("UI/Item/ui_item_wp_01") as Texture2D;
		m_imgItem[5] = Resources.Load("UI/Item/ui_item_wp_11") as Texture2D;
		m_imgItem[6] = Resources.Load("UI/Item/ui_item_wp_31") as Texture2D;
		m_imgItem[7] = Resources.Load("UI/Item/ui_item_wp_focus") as Texture2D;
		
		m_imgCommon = new Texture2D[3];
		m_imgCommon[0] = Resources.Load("UI/Control/ui_button_noframe") as Texture2D;
		m_imgCommon[1] = Resources.Load("UI/Control/ui_check_button_false") as Texture2D;
		m_imgCommon[2] = Resources.Load("UI/Control/ui_check_button_true") as Texture2D;
		
		m_imgCustom = new Texture2D[5];
		m_imgCustom[0] = Resources.Load("UI/Custom/ui_custom_pattern_00") as Texture2D;
		m_imgCustom[1] = Resources.Load("UI/Custom/ui_custom_pattern_00") as Texture2D;
		m_imgCustom[2] = Resources.Load("UI/Custom/ui_custom_pattern_00") as Texture2D;
		m_imgCustom[3] = Resources.Load("UI/Custom/ui_custom_pattern_00") as Texture2D;
		m_imgCustom[4] = Resources.Load("UI/Custom/ui_custom_pattern_00") as Texture2D;
		
		m_imgPattern = new Texture[4];
		m_imgPattern[0] = Resources.Load("UI/Custom/ui_tex_pattern_01") as Texture2D;
		m_imgPattern[1] = Resources.Load("UI/Custom/ui_tex_pattern_02") as Texture2D;
		m_imgPattern[2] = Resources.Load("UI/Custom/ui_tex_pattern_03") as Texture2D;
		m_imgPattern[3] = Resources.Load("UI/Custom/ui_tex_pattern_04") as Texture2D;
		
		// setting rect
		float h = Screen.height * 0.1f;
		// All sizes scale with the screen. At 1920x1080, h is 108, and the panel sits at x 518.4,
		// y 54 with size 201.6 by 75.6; test mode moves x to 614.4 and narrows the width to 172.8.
		panelRect = new Rect(Screen.width * 0.27f,
								  Screen.height * 0.05f,
								  Screen.width * 0.105f,
								  h*0.7f);
		if(GameHolder.inst.IsTest())
		{
			panelRect.x = Screen.width * 0.32f;
			panelRect.width = Screen.width * 0.09f;
		}
		
		// CurrentSlot and tankOffset must be set before ShowTank and before every refresh below,
		// since all of them index by slot.
		CurrentSlot = MatchSession.inst.GetCurrentSlot();
		tankOffset = 0;
		ShowTank(CurrentSlot, true);

		
		// popup
		h = Screen.width * 0.45f;
		// Centres a box whose width is 45% of screen width and whose height is half the screen
		// height. At 1920x1080 that gives x 528, y 270, width 864, height 540.
		popupRect = new Rect((Screen.width/2) - (h*0.5f),
							   (Screen.height/2) - (Screen.height*0.25f),
							   (h*1.0f),
							   Screen.height*0.5f
							   );
		
		SetCameraView(CAMERATYPE.MAIN);
		
		// Overwrites the random guest name set in Awake.
		PhotonNetwork.playerName = MatchSession.inst.GetCharName();
		nickname = MatchSession.inst.GetCharName();
		
		// UpdateCharacterSlots runs here, and UpdateSlotCounts runs later, so for the PRIMARY and
		// SECONDARY entries UpdateSlotCounts has the last word, and it sets them to 0 when no
		// effect matches.
		UpdateCharacterSlots();
		OnSceneStartPlaceholder();
		OnEnablePlaceholder();
		InitTankOptions();
		OnDestroyPlaceholder();
		LayoutMainButtons();
		LayoutSubMenu();
		
		AddGameButton(GAMEBUTTON.FIRE, "Fire1");
		AddGameButton(GAMEBUTTON.COVER, "Run");
		AddGameButton(GAMEBUTTON.SCOPE, "Aim");
		AddGameButton(GAMEBUTTON.GEAR, "Weapon");
		AddGameButton(GAMEBUTTON.GRENADE, "Fire2");
		AddGameButton(GAMEBUTTON.MELEE, "Fire3");
		
		RefreshSlotCooldowns();
		RefreshActiveSlots();
		RequestMissingTanks();
		UpdateSlotCounts();
		SetupWeaponManager();
		UpdateRank();
		HandleMatchResult();
		
		// The coroutine runs on this MonoBehaviour, so Unity stops it if the lobby object is
		// destroyed or disabled.
		StartCoroutine(NetworkCoroutines.inst.RequestVideoLogin());
		
		UpdateNotice();
		OnReadMac();
		OnReadAuthority();
		SetupVideoNode();
		
		// CheckCountryChange, called next, may replace this value when the PROCESS property is 0.
		selectedCountryIndex = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.COUNTRY);
		CheckCountryChange();
	}
	
	/// <summary>
	/// Maps the stored result code to lobby state. Code 1 is cleared back to 0. Codes 2 and 3 open
	/// an OK popup with the disconnect texture and set NOMATCH. Other codes change nothing. If
	/// CheckCountryChange also fires later in Start, popupState ends as COUNTRY.
	/// </summary>
	private void HandleMatchResult()
	{
		switch(MatchSession.inst.GetMatchingResult())
		{
		case 1:
			MatchSession.inst.SetMatchingResult(0);
			break;
		case 2:
			ShowPopup(POPUPTYPE.OK, "Matching failed");
			inputText = "Retry new match";
			// Needs m_imgList to be loaded, which is why this runs after the texture loads in
			// Start.
			popupImage = m_imgList[33];
			popupState = POPUPSTATE.NOMATCH;
			break;
		case 3:
			ShowPopup(POPUPTYPE.OK, "Match already started");
			inputText = "Retry new match";
			popupImage = m_imgList[33];
			popupState = POPUPSTATE.NOMATCH;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Entries with state 2 or higher are left alone. A remaining entry whose Duration is 0 or less
	/// is reset in place to state 0 and Amount 0. After that reset, the request condition can only
	/// be met by Duration above 0. Example: state 1 with Duration 0 becomes state 0 and sends
	/// nothing; state 0 with Duration 30 sends a status update.
	/// </summary>
	private void RefreshSlotCooldowns()
	{
		Dictionary<int,UserData.StatusEffect> listEffect = UserData.Instance.GetStatusEffects(CurrentSlot);
		if(listEffect == null)
		{
			return;
		}
		// Only fields of the stored values are changed, not the dictionary itself, so enumerating
		// Keys stays valid.
		foreach (int key in listEffect.Keys) {
			if(listEffect[key] == null)
			{
				continue;
			}
			if(listEffect[key].state >= 2)
			{
				continue;
			}
			if(listEffect[key].Duration <= 0)
			{
				listEffect[key].state = 0;
				listEffect[key].Amount = 0;
			}
			if(listEffect[key].state == 1 ||
				listEffect[key].Duration > 0)
			{
				StartCoroutine(NetworkCoroutines.inst.RequestStatusUpdate(CurrentSlot, listEffect[key].Id));
			}
		}
	}
	
	/// <summary>
	/// Unlike RefreshSlotCooldowns, nothing is reset here and there is no state filter: an entry is
	/// refreshed if its state is 1 or its Duration is positive.
	/// </summary>
	private void RefreshActiveSlots()
	{
		Dictionary<int,UserData.ItemEffect> listEffect = UserData.Instance.GetItemEffects(CurrentSlot);
		if(listEffect == null)
		{
			return;
		}
		foreach (int key in listEffect.Keys) {
			if(listEffect[key] == null)
			{
				continue;
			}
			if(listEffect[key].state == 1 ||
				listEffect[key].Duration > 0f)
			{
				StartCoroutine(NetworkCoroutines.inst.RequestItemEffectUpdate(CurrentSlot, listEffect[key].Id));
			}
		}
	}
	
	/// <summary>
	/// Scans every stage index and asks the server to unlock a stage only when the slot has no item
	/// effect for it and the experience index is at most one level short. Example: with exp index
	/// 4, a stage of level 5 is requested (4 + 1 &gt;= 5) but a stage of level 6 is not.
	/// </summary>
	private void RequestMissingTanks()
	{
		for( int i=0; i<GameData.Instance.GetStageCount(); ++i )
		{
			GameData.StageInfo stage = GameData.Instance.GetStage(i);
			if( stage == null )
				continue;
			
			UserData.ItemEffect effect = UserData.Instance.GetItemEffect(CurrentSlot, i);
			if( effect == null )
			{
				int level = UserData.Instance.GetExpIndex();
				if( level + 1 >= stage.level )
				{
					StartCoroutine(NetworkCoroutines.inst.RequestStageUnlock(CurrentSlot, stage.Id, 0, 0));
				}
			}
		}
	}
	
	/// <summary>
	/// Amount selects the item slot: 1 for primary, 2 for secondary. That slot's Count becomes the
	/// effect's Id plus 1. If several entries share an Amount, the one the enumeration reaches last
	/// wins. Amounts other than 1 or 2 are ignored, and an unmatched slot gets 0.
	/// </summary>
	private void UpdateSlotCounts()
	{
		Dictionary<int,UserData.StatusEffect> listEffect = UserData.Instance.GetStatusEffects(CurrentSlot);
		if(listEffect == null)
		{
			return;
		}
		int firstCount = 0;
		int secondCount = 0;
		foreach (int key in listEffect.Keys) {
			if(listEffect[key] == null)
			{
				continue;
			}
			if(listEffect[key].Amount == 0)
			{
				continue;
			}
			switch(listEffect[key].Amount)
			{
			case 1:
				firstCount = listEffect[key].Id + 1;
				break;
			case 2:
				secondCount = listEffect[key].Id + 1;
				break;
			}
		}
		UserData.ItemSlotEntry firstSlot = UserData.Instance.ItemSlotInfo(CurrentSlot, (int)UserData.ITEMSLOT.PRIMARY);
		if(firstSlot != null)
		{
			firstSlot.Count = firstCount;
		}
		UserData.ItemSlotEntry secondSlot = UserData.Instance.ItemSlotInfo(CurrentSlot, (int)UserData.ITEMSLOT.SECONDARY);
		if(secondSlot != null)
		{
			secondSlot.Count = secondCount;
		}
	}
	
	private void SetupWeaponManager()
	{		
		// The component is added before WeaponManager.Instance is read on the next line; the node
		// is built for the tank at CurrentSlot plus tankOffset.
		gameObject.AddComponent(typeof(WeaponManager));
		
		WeaponManager.Instance.MakeWeaponNode(m_listTank[CurrentSlot+tankOffset]);
	  
	}

	/// <summary>
	/// A player slot's Amount is a 1-based item slot index: Amount 2 writes to item slot 1, and
	/// that slot's Count becomes the effect's Id plus 1. Slots with an amount of 0 or below are skipped.
	/// </summary>
	private void UpdateCharacterSlots()
	{
		// Walks effects by position 0 to cnt minus 1 through GetStatusEffect, whereas the other
		// refresh methods enumerate the keyed dictionary.
		int cnt = UserData.Instance.GetStatusEffectCount(CurrentSlot);
		
		Debug.Log("UpdateCharSlot = " + cnt);
		for( int i=0; i<cnt; ++i )
		{
			UserData.StatusEffect tValue = UserData.Instance.GetStatusEffect(CurrentSlot, i);
			if( tValue == null )
				continue;
			
			if( tValue.Amount <= 0 )
				continue;
			UserData.ItemSlotEntry pInfo = UserData.Instance.ItemSlotInfo(CurrentSlot, tValue.Amount - 1);
			if( pInfo == null )
				continue;
			
			Debug.Log(pInfo.Slot);
			pInfo.Count = tValue.Id + 1;
		}
	}
	
	/// <summary>
	/// Adds a VideoNode to this object and attaches it at a viewport-like position relative to the
	/// main camera's transform, then plays the current slot's video. m_mainCamera must be assigned
	/// in the inspector. Test mode shifts x from 0.295 to 0.355, matching the wider-right panel
	/// layout in Start.
	/// </summary>
	private void SetupVideoNode()
	{
		videoNode = gameObject.AddComponent(typeof(VideoNode)) as VideoNode;
		if (videoNode == null)
			return;
	
		float pos = 0.295f;
		if(GameHolder.inst.IsTest())
		{
			pos = 0.355f;
		}
		
		videoNode.Attach(new Vector3(pos,0.08f,0.89f), new Vector3(0.37f,0.1f,1), m_mainCamera.transform);
		
		VideoManager.Instance.PlayVideo(CurrentSlot);
	}
	
	private int GetLanguageCode()
	{
		// English and any language not listed both yield 163. Example: a Japanese system returns
		// 76.
		int code = 163;
		
		switch (Application.systemLanguage) {
		case SystemLanguage.Korean:
			code = 141;
			break;
		case SystemLanguage.English:
			code = 163;
			break;
		case SystemLanguage.Japanese:
			code = 76;
			break;
		case SystemLanguage.Chinese:
			code = 23;
			break;
		case SystemLanguage.German:
			code = 53;
			break;
		default:
			break;
		}
		return code;
	}
	/// <summary>
	/// Only runs when the PROCESS user property is 0. It then replaces selectedCountryIndex with
	/// the system-language code, opens an OK popup, sets popupState to COUNTRY and passes the same
	/// code to SetCurrentPage. Any other PROCESS value leaves everything as Start set it.
	/// </summary>
	private void CheckCountryChange()
	{
		int process = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.PROCESS);
		if(process != 0) 
		{
			return;
		}
		else
		{
			selectedCountryIndex = GetLanguageCode();
		
			Debug.Log ("m_idxCountry = " + selectedCountryIndex);
		
			ShowPopup(POPUPTYPE.OK, "Do you want to change country?");
			popupState = POPUPSTATE.COUNTRY;
			SetCurrentPage(selectedCountryIndex);		
		}
 	}

	/// <summary>
	/// Asks the server for the player's own rank row, which a finished match may have changed.
	/// </summary>
	private void UpdateRank()
	{
		StartCoroutine(NetworkCoroutines.inst.RequestMyRank(MatchSession.inst.GetUserId(), 0));
	}

	/// <summary>
	/// The lobby has no notice view; notices are read on the Title screen.
	/// </summary>
	private void UpdateNotice()
	{
	}
}
