/*
 * Drives the lobby's menus and popups in immediate-mode GUI style, keeping shared state such as
 * the current menu, popup type and state, item counts and the lists of lobby tabs and map buttons.
 * Popup confirmation fans out by popup state into purchases, resets back to the Title scene, or
 * the first-run country-then-nickname flow. Menu changes reset selection and scroll state and
 * switch the garage video on or off. Layout methods fill menuRect first, and later layout and
 * tank-option marking read from it and from lobbyItems. Room creation and joining go through
 * Photon after SetNetworkInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LobbyManager : MonoBehaviour
{
	private void ConfirmCountry()
	{
		// A PROCESS of 0 marks first-time setup; here it saves the country and then chains
		// straight into the nickname popup instead of closing.
		int process = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.PROCESS);
		if (process == 0)
		{
			UserData.Instance.SetUserProperty(UserData.USERPROPERTY.COUNTRY, selectedCountryIndex);
			StartCoroutine(NetworkCoroutines.inst.UpdateCountry());
			// Logs the old value, which is still 0 at this point.
			Debug.Log("NextProcess = " + process);

			ShowPopup(POPUPTYPE.YESNO, "Do you want to change nickname?");
			popupState = POPUPSTATE.NICKNAME;
			inputText = string.Empty;
			popupImage = null;
			nickname = MatchSession.inst.GetNickname();

			// Advancing PROCESS to 1 makes later calls take the ordinary path below.
			UserData.Instance.SetUserProperty(UserData.USERPROPERTY.PROCESS, 1);
			StartCoroutine(NetworkCoroutines.inst.UpdateProcess());
			return;
		}

		// When reached from OnPopupConfirmed the state is still COUNTRY, so the choice is saved;
		// any other state only closes the popup.
		if (popupState == POPUPSTATE.COUNTRY)
		{
			UserData.Instance.SetUserProperty(UserData.USERPROPERTY.COUNTRY, selectedCountryIndex);
			StartCoroutine(NetworkCoroutines.inst.UpdateCountry());
		}

		popupState = POPUPSTATE.NONE;
		ShowPopup(POPUPTYPE.NONE, string.Empty);
	}

	private void AddGameButton(GAMEBUTTON button, string inputName)
	{
		ButtonEntry entry = new ButtonEntry();
		entry.button = button;
		entry.inputName = inputName;
		entry.held = false;
		gameButtons.Add(entry);
	}

	private void OnSceneStartPlaceholder()
	{
	}

	private void OnEnablePlaceholder()
	{
	}

	private void InitTankOptions()
	{
		// Row N lists the option ids for lobby tab N, so this depends on AddMenuTab having filled
		// lobbyItems in the same order first.
		int[][] tankOptions = new int[][]
		{
			new int[] { 0, 2, 3, 4, 6, 8, 10 },
			new int[] { 0, 1, 4, 5, 7, 9, 13 },
			new int[] { 0, 1, 2, 4, 6, 8, 10, 11, 12 },
			new int[] { 1, 3, 4, 7, 9, 10, 12, 13 },
			new int[] { 1, 4, 6, 8, 10, 11, 12, 13, 14 },
			new int[] { 0, 1, 3, 4, 5, 6, 14, 15 },
			new int[] { 0, 5, 6, 7, 8, 11, 12, 15 },
			new int[] { 2, 3, 4, 5, 6, 10, 12, 14, 15 },
		};

		for (int tab = 0; tab < tankOptions.Length; tab++)
		{
			int[] options = tankOptions[tab];
			for (int i = 0; i < options.Length; i++)
			{
				// Tabs beyond lobbyItems.Count are skipped by MarkTankOption, and repeated ids are
				// ignored.
				MarkTankOption(tab, options[i]);
			}
		}
	}

	private void OnDisablePlaceholder()
	{
	}

	private void OnDestroyPlaceholder()
	{
	}

	private void AddItem(int key)
	{
		// A new key gets its own entry, and its count is incremented just like an existing one.
		if (!itemCounts.ContainsKey(key))
		{
			ItemCount item = new ItemCount();
			item.key = key;
			item.count++;
			itemCounts.Add(key, item);
		}
		else
		{
			itemCounts[key].count++;
		}
	}

	private void DecrementItem(int key)
	{
		if (!itemCounts.ContainsKey(key))
		{
			return;
		}

		// The count is clamped at 0 and the key stays in the dictionary, so HasItem treats it as
		// absent while FixedUpdate still counts it in itemCounts.Count.
		itemCounts[key].count--;
		if (itemCounts[key].count <= 0)
		{
			itemCounts[key].count = 0;
		}
	}

	private void ClearItems()
	{
		itemCounts.Clear();
	}

	private void SetCameraFade(float angle)
	{
		if (m_mainCamera == null)
		{
			return;
		}

		ViewLogic view = m_mainCamera.GetComponent<ViewLogic>();
		if (view != null)
		{
			view.SetTargetAngle(angle);
		}
	}

	private void ChangeMenu(MAINMENU menu)
	{
		Debug.Log("OnMenuChange = " + menu);
		// BATTLES is never shown itself; it opens the settings menu instead.
		if (menu == MAINMENU.BATTLES)
		{
			menu = MAINMENU.SETTING;
		}

		// Selecting the menu already shown, or any change while a popup is open, is ignored with
		// no side effects.
		if (menu == currentMenu)
		{
			return;
		}

		if (popupType != POPUPTYPE.NONE)
		{
			return;
		}

		switch (menu)
		{
			case MAINMENU.GARAGE:
				UpdateSlotCounts();
				WeaponManager.Instance.ResetWeapons();
				if (videoNode != null)
				{
					VideoManager.Instance.PlayVideo(CurrentSlot);
					videoNode.SetVideoEnabled(true);
				}
				break;
			case MAINMENU.UPGRADE:
				RefreshSlotCooldowns();
				UpdateSlotCounts();
				WeaponManager.Instance.ResetWeapons();
				ResetSlotCache();
				if (videoNode != null)
				{
					videoNode.SetVideoEnabled(false);
				}
				break;
			default:
				if (videoNode != null)
				{
					videoNode.SetVideoEnabled(false);
				}
				break;
		}

		// currentMenu still holds the menu being left, so settings are saved only when leaving
		// SETTING, before it is overwritten.
		if (currentMenu == MAINMENU.SETTING)
		{
			GameSettings.Instance.SavePlaySettings();
		}

		currentMenu = menu;
		selectedTab = 0;
		SelectedRow = 0;
		SelectedDurationIndex = 0;
		scrollPosition = Vector2.zero;
		// Runs on every real menu change, after the selection indices have been reset.
		OnReadMac();
	}

	private bool HasItem(int key)
	{
		if (!itemCounts.ContainsKey(key))
		{
			return false;
		}

		// A key whose count was decremented to 0 still exists, so the count check is what reports
		// it as not owned.
		if (itemCounts[key].count <= 0)
		{
			return false;
		}

		return true;
	}

	private void LayoutMainButtons()
	{
		// Everything scales with screen height: at 1080 pixels, unit is 54, so menuRect starts at
		// x 108, y 540 - 324 = 216, and is 891 high and Screen.width - 216 wide.
		float unit = Screen.height * 0.05f;
		menuRect = new Rect(unit * 2f, Screen.height / 2 - unit * 6f, Screen.width - unit * 4f, unit * 16.5f);

		AddTopButton(new Rect(menuRect.x + menuRect.width * 0.229f, menuRect.y + unit * 4.1f, unit * 2f, unit * 2f), "Stage1", "Team", m_imgList[11]);
		AddTopButton(new Rect(menuRect.x + menuRect.width * 0.506f, menuRect.y + unit * 1.07f, unit * 2f, unit * 2f), "Stage2", "Team", m_imgList[12]);
		AddTopButton(new Rect(menuRect.x + menuRect.width * 0.49f, menuRect.y + unit * 6.94f, unit * 2f, unit * 2f), "Stage3", "Team", m_imgList[13]);
	}

	private void LayoutSubMenu()
	{
		// Reads menuRect, so LayoutMainButtons must have run first; the cancel area covers the top
		// 80 percent of the menu.
		cancelButtonRect = new Rect(menuRect.x, menuRect.y, menuRect.width, menuRect.height * 0.8f);
	}

	private void AddMenuTab(int tabId, Rect rect, string label, string subLabel, Texture2D icon)
	{
		LobbyItem item = new LobbyItem();
		item.key = 0;
		item.tabId = tabId;
		item.selected = 0;
		item.count = 1;
		item.rect = rect;
		item.label = label;
		item.subLabel = subLabel;
		item.icon = icon;
		// Only main tabs get a tankOptions dictionary, which MarkTankOption relies on; sub-menu
		// tabs go to pendingLobbyItems without one.
		item.tankOptions = new Dictionary<int, bool>();
		lobbyItems.Add(item);
	}

	private void AddSubMenuTab(int tabId, Rect rect, string label, string subLabel, Texture2D icon)
	{
		LobbyItem item = new LobbyItem();
		item.key = 0;
		item.tabId = tabId;
		item.selected = 0;
		item.count = 1;
		item.rect = rect;
		item.label = label;
		item.subLabel = subLabel;
		item.icon = icon;
		pendingLobbyItems.Add(item);
	}

	private void MarkTankOption(int index, int option)
	{
		if (index >= lobbyItems.Count)
		{
			return;
		}

		if (!lobbyItems[index].tankOptions.ContainsKey(option))
		{
			lobbyItems[index].tankOptions.Add(option, true);
		}
	}

	private void AddTopButton(Rect rect, string label, string subLabel, Texture2D icon)
	{
		LobbyMap map = new LobbyMap();
		map.key = 0;
		map.rect = rect;
		map.label = label;
		map.subLabel = subLabel;
		map.icon = icon;
		mapList.Add(map);
	}

	private void ShowPopup(POPUPTYPE type, string message)
	{
		Debug.Log("OnPopup = " + type);
		popupType = type;
		popupMessage = message;
	}

	private void OnPopupConfirmed()
	{
		int gold = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD);

		// Only the cases that break fall through to the close at the end.
		switch (popupState)
		{
			case POPUPSTATE.GETGOLD:
				gold += bonusGold;
				UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GOLD, gold);
				OnSelectCoin();
				break;
			case POPUPSTATE.BUYGOLD:
				if (currentTankStats == null)
				{
					break;
				}
				// SpendCurrency lowers the stored gold, so gold is read again afterward so that
				// Amount is added on top of the spent balance.
				SpendCurrency(currentTankStats.Price + 1, int.Parse(currentTankStats.Currency));
				gold = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD) + currentTankStats.Amount;
				UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GOLD, gold);
				OnSelectCoin();
				break;
			case POPUPSTATE.BUYGEM:
				if (currentTankStats == null)
				{
					break;
				}
				// The purchase is identified by the selected row.
				IapManager.inst.BuyProduct(SelectedRow);
				break;
			case POPUPSTATE.NOMATCH:
				MatchSession.inst.SetMatchState(0);
				break;
			case POPUPSTATE.NICKNAME:
				// Nickname and country handle their own popup state, so they return without the
				// shared close below.
				ConfirmNickname();
				return;
			case POPUPSTATE.USEDEVICE:
				GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
				GameData.Instance.ClearCollections();
				UserData.Instance.Reset();
				LoadingScreen.Instance.LoadScene("Title");
				break;
			case POPUPSTATE.LOGOUT:
				// Logout also disconnects the match session; logout and bad-user additionally
				// reset the country catalog and rank service, which USEDEVICE does not.
				MatchSession.inst.Disconnect(0);
				GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
				GameData.Instance.ClearCollections();
				UserData.Instance.Reset();
				CountryCatalog.inst.Reset();
				RankService.inst.ResetState();
				LoadingScreen.Instance.LoadScene("Title");
				break;
			case POPUPSTATE.BADUSER:
				GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
				GameData.Instance.ClearCollections();
				UserData.Instance.Reset();
				CountryCatalog.inst.Reset();
				RankService.inst.ResetState();
				LoadingScreen.Instance.LoadScene("Title");
				break;
			case POPUPSTATE.COUNTRY:
				ConfirmCountry();
				return;
		}

		popupState = POPUPSTATE.NONE;
		ShowPopup(POPUPTYPE.NONE, string.Empty);
	}

	private void ConfirmNickname()
	{
		// A short name leaves the popup open and shows the error in inputText; a valid one starts
		// the network change and also leaves the popup to be closed elsewhere.
		if (nickname.Length < 3)
		{
			inputText = "Be at least 3 characters!";
			return;
		}

		StartCoroutine(NetworkCoroutines.inst.ChangeNickname(nickname));
	}

	private void SpendCurrency(int currencyType, int amount)
	{
		int gold = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD);
		int gem = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM);

		// Type 0 is gold and 1 is gem; any other value changes nothing. Either balance is clamped
		// so it never goes below 0.
		switch (currencyType)
		{
			case 0:
				gold -= amount;
				if (gold <= 0)
				{
					gold = 0;
				}
				UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GOLD, gold);
				break;
			case 1:
				gem -= amount;
				if (gem <= 0)
				{
					gem = 0;
				}
				UserData.Instance.SetUserProperty(UserData.USERPROPERTY.GEM, gem);
				break;
		}
	}

	private string FormatDuration(double seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(seconds);
		string result = string.Empty;
		// At a day or more the seconds are dropped: 90061 gives 01d:01h:01m, while 3725 gives
		// 01h:02m:05s.
		if (seconds >= 86400d)
		{
			result = string.Format("{0:D2}d:{1:D2}h:{2:D2}m", span.Days, span.Hours, span.Minutes);
		}
		else
		{
			result = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", span.Hours, span.Minutes, span.Seconds);
		}

		return result;
	}

	public MAINMENU GetCurrentMenu()
	{
		return currentMenu;
	}

	public void CreateRoom()
	{
		SetNetworkInfo();

		string mapType = "0";
		string roomState = "0";
		string roomName = MatchSession.inst.GetNickname();
		// Range(0, 3) returns 0, 1 or 2, so each of the three prefixes is equally likely.
		switch (UnityEngine.Random.Range(0, 3))
		{
			case 1:
				roomName = "Shanghai By " + roomName;
				break;
			case 2:
				roomName = "Busan By " + roomName;
				break;
			default:
				roomName = "Newyork By " + roomName;
				break;
		}

		defaultRoomName = roomName;
		DateTime now = DateTime.Now;
		// The time parts are joined without padding, so 13:05:07 appends 1357.
		defaultRoomName = defaultRoomName + " " + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();

		RoomOptions options = new RoomOptions();
		options.MaxPlayers = 8;
		options.IsOpen = false;

		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties.Add("RoomState", roomState);
		properties.Add("MapType", mapType);

		options.CustomRoomProperties = properties;
		// Listing both keys here makes them visible in lobby room listings.
		options.CustomRoomPropertiesForLobby = new string[] { "RoomState", "MapType" };

		Debug.Log("OnMakeRoom = " + defaultRoomName);
		// Match state is reset before the create request is sent.
		MatchSession.inst.ResetMatch();
		MatchSession.inst.SetMatchState(0);
		PhotonNetwork.CreateRoom(defaultRoomName, options, null);
	}

	private void JoinRoom(string roomName)
	{
		SetNetworkInfo();
		PhotonNetwork.JoinRoom(roomName);
	}

	private void ResetTankRotations()
	{
		for (int i = 0; i < m_listTank.Length; i++)
		{
			if (m_listTank[i].transform != null)
			{
				m_listTank[i].transform.eulerAngles = new Vector3(0f, 0f, 0f);
			}
		}
	}

	private void SetPlatformVisible(bool visible)
	{
		// Does not check m_mainCamera itself; SetCameraView checks it before calling.
		ViewManager view = m_mainCamera.GetComponent<ViewManager>();
		if (view != null)
		{
			view.enabled = visible;
		}

		if (m_PlatformRender != null)
		{
			m_PlatformRender.enabled = visible;
		}
	}

	private void SetCameraView(CAMERATYPE cameraType)
	{
		if (m_mainCamera == null)
		{
			return;
		}

		// Tank rotations are cleared before every camera change, so either view starts from
		// unrotated tanks.
		ResetTankRotations();
		switch (cameraType)
		{
			case CAMERATYPE.MAIN:
				SetPlatformVisible(true);
				m_mainCamera.transform.position = new Vector3(0f, 1.24f, 1.85f);
				break;
			case CAMERATYPE.SUB:
				SetPlatformVisible(false);
				// The sub view sets both position and rotation; the main view sets position only.
				m_mainCamera.transform.position = new Vector3(1f, 1.2f, 4.3f);
				m_mainCamera.transform.eulerAngles = new Vector3(2f, -150f, 0f);
				break;
		}
	}

	private void FixedUpdate()
	{
		if (currentMenu != MAINMENU.UPGRADE)
		{
			return;
		}

		// While in UPGRADE, lastRoomId steps toward roomCount by 3 per physics tick and clamps on
		// arrival: from 0 to 10 it goes 3, 6, 9, 10.
		if (itemCounts.Count > 0)
		{
			if (roomCount > lastRoomId)
			{
				lastRoomId += 3;
				if (lastRoomId >= roomCount)
				{
					lastRoomId = roomCount;
				}
			}

			if (roomCount < lastRoomId)
			{
				lastRoomId -= 3;
				if (lastRoomId <= roomCount)
				{
					lastRoomId = roomCount;
				}
			}
		}
		else
		{
			// With no items the value snaps back to 0 rather than stepping down.
			lastRoomId = 0;
		}
	}

	private void SetButtonHeld(int index, bool held)
	{
	}

	private void PollGameButtons()
	{
		for (int i = 0; i < gameButtons.Count; i++)
		{
			// Down and up are checked separately, so a press and release in the same frame both
			// reach SetButtonHeld, down first.
			if (Input.GetButtonDown(gameButtons[i].inputName))
			{
				SetButtonHeld(i, true);
			}

			if (Input.GetButtonUp(gameButtons[i].inputName))
			{
				SetButtonHeld(i, false);
			}
		}
	}
}
