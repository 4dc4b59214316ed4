/*
 * Draws the lobby's immediate-mode GUI and starts Photon matchmaking from it. DrawSessionList
 * builds a scrolling list of rooms from PhotonNetwork.GetRoomList() and passes the clicked row's
 * room to DrawRoomInfo, which offers Join, QuickJoin and MakeRoom. DrawQuickMatchPanel starts a
 * random join, either unfiltered or filtered by MapType. DrawLevelBar and DrawCurrencyBar show
 * experience, gold, gem and a rewarded-ad button, and DrawCharacterSelection switches slots and
 * tank sets. The methods share SelectedRow, scrollPosition, numRows, popupState, IsWaiting,
 * CurrentSlot and tankOffset across frames, and they must run during a GUI pass because they call
 * GUI functions.
 */
using System;
using UnityEngine;
using ExitGames.Client.Photon;

public partial class LobbyManager : MonoBehaviour
{
	private void DrawSessionList()
	{
		// Most sizes scale from unit, a tenth of the screen height, so the layout follows
		// resolution. At 1080 px, unit is 108, so the tab rect starts at y 248.4 and is 118.8
		// tall.
		float unit = Screen.height * 0.1f;
		Rect tabRect = new Rect(Screen.width * 0.05f, unit * 2.3f, Screen.width * 0.15f, unit * 1.1f);
		if (GameHolder.inst.IsWideScreen())
		{
			tabRect.x = Screen.width * 0.07f;
		}
		// The header covers the top 60% of the tab rect, and each tab button is pushed down by
		// that same 0.6 height below.
		Rect headerRect = new Rect(tabRect.x, tabRect.y, tabRect.width, tabRect.height * 0.6f);
		DrawTintedBox(headerRect, Color.black);
		GUI.Label(headerRect, " Sessions", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		Color savedColor = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, 0.8f);
		// The loop runs once, so the only tab is index 0, labelled ALL.
		for (int i = 0; i < 1; i++)
		{
			Rect tabButtonRect = new Rect(tabRect.x, tabRect.y + i * 1.05f * tabRect.height, tabRect.width, tabRect.height);
			tabButtonRect.y += tabRect.height * 0.6f;
			if (i == selectedTab)
			{
				DrawTintedBox(tabButtonRect, new Color(1f, 0.5f, 0f, 0.8f));
			}
			else
			{
				DrawTintedBox(tabButtonRect, new Color(0f, 0f, 0f, 0.3f));
			}
			if (i == selectedTab)
			{
				GUI.color = new Color(0f, 0f, 0f, 1f);
			}
			GUI.color = ((i == selectedTab) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.8f));
			Rect tabLabelRect = new Rect(tabButtonRect.x + tabButtonRect.width * 0.25f, tabButtonRect.y, tabButtonRect.width * 0.5f, tabButtonRect.height);
			GUI.Label(tabLabelRect, "ALL", GameHolder.inst.GetSkin().GetStyle("Text16"));
			// An empty-text button over the whole tab catches the click, and selecting a tab
			// resets the row selection to the first room.
			if (GUI.Button(tabButtonRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				selectedTab = i;
				SelectedRow = 0;
			}
		}
		int row = 0;
		// These stay 0 when no drawn row matches SelectedRow, and DrawRoomInfo then gets a null
		// room.
		int selectedMapType = 0;
		int selectedRoomState = 0;
		// The list is 3.4 tab widths wide and ten rows tall, with a row height of 0.6 tab heights.
		// With a 118.8 px tab, a row is 71.28 px and the list is 712.8 px tall.
		ListRect = new Rect(tabRect.x + tabRect.width * 1f, tabRect.y, tabRect.width * 3.4f, tabRect.height * 0.6f * 10f);
		ListContentSize = new Vector2(ListRect.width, ListRect.height);
		rowSize.x = tabRect.width * 3.4f;
		rowSize.y = tabRect.height * 0.6f;
		Rect viewRect = new Rect(ListRect.x, ListRect.y, ListContentSize.x, ListContentSize.y);
		// The content height uses numRows before it is refreshed below, so a change in room count
		// resizes the scroll area on the next frame.
		Rect contentRect = new Rect(0f, 0f, rowSize.x, numRows * rowSize.y);
		GUI.skin.verticalScrollbarThumb = GameHolder.inst.GetSkin().GetStyle("verticalScrollbarThumb");
		// Inside the scroll view, coordinates are relative to the content rect, so rows start at
		// 0,0. EndScrollView after the loop closes this view.
		scrollPosition = GUI.BeginScrollView(viewRect, scrollPosition, contentRect, false, false, GameHolder.inst.GetSkin().GetStyle("horizontalscrollbar2"), GameHolder.inst.GetSkin().GetStyle("verticalscrollbar"));
		Rect rowRect = new Rect(0f, 0f, rowSize.x, rowSize.y);
		numRows = PhotonNetwork.GetRoomList().Length;
		RoomInfo selectedRoom = null;
		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			// Only rows that overlap the visible scroll window, and the selected row, are drawn
			// (the scroll view clips it). Rows outside it still advance rowRect and row, so row
			// indices keep matching positions in the room list.
			if (row == SelectedRow || rowRect.yMax >= scrollPosition.y && rowRect.yMin <= scrollPosition.y + viewRect.height)
			{
				Rect cellRect = rowRect;
				// The tint multiplies the row texture, giving the selected row a warm highlight
				// and the other rows a faint dark band.
				GUI.color = ((row == SelectedRow) ? new Color(0.6f, 0.5f, 0.3f, 0.9f) : new Color(0f, 0f, 0f, 0.3f));
				GUI.DrawTexture(cellRect, m_imgList[1]);
				if (row == SelectedRow)
				{
					GUI.color = new Color(0f, 0f, 0f, 1f);
				}
				// Cells are placed left to right by unit offsets. With unit 108 and the icon at x
				// 21.6, the name starts at 183.6, info at 561.6 and count at 777.6, and count and
				// state each take half the row height.
				Rect mapIconRect = new Rect(cellRect.x + unit * 0.2f, cellRect.y, unit * 1.3f, cellRect.height);
				Rect nameRect = new Rect(mapIconRect.x + unit * 1.5f, cellRect.y, unit * 10f, cellRect.height);
				Rect infoRect = new Rect(nameRect.x + unit * 3.5f, cellRect.y, unit * 5f, cellRect.height);
				Rect countRect = new Rect(infoRect.x + unit * 2f, cellRect.y, unit * 5f, cellRect.height * 0.5f);
				Rect stateRect = new Rect(countRect.x, cellRect.y + cellRect.height * 0.5f, unit * 5f, cellRect.height * 0.5f);
				int playerCount = room.PlayerCount;
				// Rooms with no players are skipped inside the visibility check, but their slot is
				// still counted, as for rows outside it. They leave a blank gap in the list, and their
				// row index can still be selected.
				if (playerCount <= 0)
				{
					rowRect.y += rowSize.y;
					row++;
					continue;
				}
				int roomState = 0;
				int mapType = 0;
				if (room.CustomProperties.ContainsKey("RoomState"))
				{
					// A property whose text is not an integer makes int.Parse throw.
					roomState = int.Parse(room.customProperties["RoomState"].ToString());
				}
				if (room.CustomProperties.ContainsKey("MapType"))
				{
					mapType = int.Parse(room.customProperties["MapType"].ToString());
				}
				// The selected row's state, map type and room are captured here, also while that
				// row is scrolled out of view.
				if (row == SelectedRow)
				{
					selectedRoomState = roomState;
					selectedMapType = mapType;
					selectedRoom = room;
				}
				string roomName = room.Name;
				// State 1 shows READY, state 2 shows PLAYING, and every other value shows MAKING.
				string stateText = "MAKING";
				if (roomState == 1)
				{
					stateText = "READY";
				}
				else if (roomState == 2)
				{
					stateText = "PLAYING";
				}
				GUI.color = new Color(1f, 1f, 1f, 1f);
				// A map type at or past mapList.Count draws no icon.
				if (mapType < mapList.Count)
				{
					GUI.DrawTexture(mapIconRect, mapList[mapType].icon);
				}
				GUI.Label(nameRect, roomName, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
				GUI.Label(countRect, playerCount.ToString() + "/" + room.MaxPlayers.ToString(), GameHolder.inst.GetSkin().GetStyle("Text8"));
				GUI.Label(stateRect, stateText, GameHolder.inst.GetSkin().GetStyle("Text8"));
				// The transparent full-row button only takes clicks while no popup is open.
				if (popupState == POPUPSTATE.NONE && GUI.Button(rowRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
				{
					SelectedRow = row;
				}
			}
			rowRect.y += rowSize.y;
			row++;
		}
		GUI.EndScrollView();
		// The empty-list message is drawn after EndScrollView, so it uses screen coordinates next
		// to the tabs rather than scroll-content coordinates.
		if (PhotonNetwork.GetRoomList().Length == 0)
		{
			Rect emptyTitleRect = new Rect(tabRect.x + tabRect.width * 1.02f, tabRect.y, tabRect.width * 3.4f, tabRect.height * 0.6f);
			GUI.color = new Color(0f, 0f, 0f, 0.5f);
			GUI.DrawTexture(emptyTitleRect, m_imgList[1]);
			Rect emptyHintRect = new Rect(emptyTitleRect.x, emptyTitleRect.y + emptyTitleRect.height * 1.05f, emptyTitleRect.width, emptyTitleRect.height);
			GUI.DrawTexture(emptyHintRect, m_imgList[1]);
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.Label(emptyTitleRect, " Currently no games are available.", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
			GUI.Label(emptyHintRect, " Rooms will be listed here, when they become available.", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		}
		GUI.color = savedColor;
		// DrawRoomInfo receives either the selected room or null with state and map 0.
		DrawRoomInfo(selectedRoom, selectedRoomState, selectedMapType);
	}

	private void DrawRoomInfo(RoomInfo room, int roomState, int mapType)
	{
		// Map type 1 is Shanghai and 2 is Busan, and any other value shows the default name.
		string mapName = "Newyork";
		if (mapType == 1)
		{
			mapName = "Shanghai";
		}
		else if (mapType == 2)
		{
			mapName = "Busan";
		}
		Color savedColor = GUI.color;
		float unit = Screen.height * 0.1f;
		// The panel sits at 73% of the screen width, with its header drawn just above it at 12% of
		// the panel height.
		Rect panelArea = new Rect(Screen.width * 0.73f, unit * 2.8f, Screen.width * 0.2f, unit * 4.8f);
		Rect headerRect = new Rect(panelArea.x, panelArea.y - panelArea.height * 0.12f, panelArea.width, panelArea.height * 0.12f);
		DrawTintedBox(headerRect, Color.black);
		GUI.Label(headerRect, " Info", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		Rect mapNameRect = new Rect(panelArea.x, panelArea.y + panelArea.height * 0.4f, panelArea.width, panelArea.height * 0.12f);
		GUI.color = new Color(1f, 1f, 1f, 1f);
		GUI.DrawTexture(mapNameRect, m_imgList[1]);
		GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.9f);
		GUI.Label(mapNameRect, mapName, GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.color = new Color(1f, 1f, 1f, 1f);
		if (mapType < mapList.Count)
		{
			GUI.DrawTexture(new Rect(panelArea.x, panelArea.y, panelArea.width, panelArea.height * 0.4f), mapList[mapType].icon);
		}
		// Join is enabled only for a selected room whose state is 1, the READY state.
		bool canJoin = false;
		if (room != null && roomState == 1)
		{
			canJoin = true;
		}
		Rect joinRect = new Rect(panelArea.x + panelArea.width * 0.05f, panelArea.y + panelArea.height * 0.6f, panelArea.width * 0.9f, panelArea.height * 0.12f);
		if (DrawLabeledButton(joinRect, "Join", Color.white, canJoin) && popupState == POPUPSTATE.NONE && canJoin)
		{
			// A full room opens an OK popup instead of joining. A room below MaxPlayers is joined
			// only while it holds fewer than 8 players.
			if (room.PlayerCount >= room.MaxPlayers)
			{
				ShowPopup(POPUPTYPE.OK, "Enough players for match!");
				inputText = "Retry new match";
			}
			else if (room.PlayerCount < 8)
			{
				JoinRoom(room.Name);
			}
		}
		// QuickJoin and MakeRoom are always enabled. They sit at 0.88 and 1.06 panel heights, so
		// the second one lies below the panel area.
		Rect quickJoinRect = new Rect(panelArea.x, panelArea.y + panelArea.height * 0.88f, panelArea.width, panelArea.height * 0.13f);
		if (DrawLabeledButton(quickJoinRect, "QuickJoin", Color.white, true))
		{
			QuickJoin();
		}
		Rect makeRoomRect = new Rect(panelArea.x, panelArea.y + panelArea.height * 1.06f, panelArea.width, panelArea.height * 0.13f);
		if (DrawLabeledButton(makeRoomRect, "MakeRoom", Color.white, true))
		{
			CreateRoom();
		}
		GUI.color = savedColor;
	}

	private void DrawQuickMatchPanel()
	{
		Color savedColor = GUI.color;
		float unit = Screen.height * 0.1f;
		// The ALL tile is column 0, and each map tile i is drawn at column i + 1, offset by 1.04
		// tile widths per column.
		Rect allRect = new Rect(Screen.width * 0.09f, unit * 2.4f, Screen.width * 0.2f, unit * 2.4f);
		Rect allInfoRect = new Rect(allRect.x, allRect.y + allRect.height, allRect.width, allRect.height);
		Rect allTitleRect = new Rect(allInfoRect.x, allInfoRect.y, allInfoRect.width, allInfoRect.height * 0.25f);
		Rect allHintRect = new Rect(allInfoRect.x, allTitleRect.y + allTitleRect.height, allInfoRect.width, allInfoRect.height * 0.1f);
		DrawTintedBox(allRect, new Color(1f, 1f, 1f, 0.8f));
		GUI.color = new Color(0f, 0f, 0f, 0.8f);
		GUI.Label(allRect, "ALL", GameHolder.inst.GetSkin().GetStyle("Text28Italic"));
		DrawTintedBox(allInfoRect, new Color(0f, 0f, 0f, 0.6f));
		GUI.color = new Color(1f, 1f, 1f, 0.9f);
		GUI.Label(allTitleRect, "Quick Match", GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.Label(allHintRect, "YOU CAN JOIN IN ANY MATCH MODE", GameHolder.inst.GetSkin().GetStyle("Text8Middle"));
		// Both the picture tile and the info block under it start the same unfiltered random join.
		if (GUI.Button(allRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
		{
			QuickJoin();
		}
		if (GUI.Button(allInfoRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
		{
			QuickJoin();
		}
		for (int i = 0; i < mapList.Count; i++)
		{
			int column = i + 1;
			Rect mapRect = new Rect(allRect.x + column * allRect.width * 1.04f, allRect.y, allRect.width, allRect.height);
			Rect mapInfoRect = new Rect(mapRect.x, mapRect.y + mapRect.height, mapRect.width, mapRect.height);
			Rect mapTitleRect = new Rect(mapInfoRect.x, mapInfoRect.y, mapInfoRect.width, mapInfoRect.height * 0.25f);
			GUI.DrawTexture(mapRect, mapList[i].icon);
			DrawTintedBox(mapInfoRect, new Color(0f, 0f, 0f, 0.6f));
			// The mode label follows the map index: 1 gives Mission Match, 2 gives Survival Match,
			// and every other index gives Death Match.
			string modeName = "Death Match";
			if (i != 1)
			{
				if (i == 2)
				{
					modeName = "Survival Match";
				}
			}
			else
			{
				modeName = "Mission Match";
			}
			GUI.Label(mapTitleRect, modeName, GameHolder.inst.GetSkin().GetStyle("Text16"));
			if (GUI.Button(mapRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				focusedButton = i;
				QuickJoinByType(focusedButton);
			}
			if (GUI.Button(mapInfoRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				focusedButton = i;
				QuickJoinByType(focusedButton);
			}
		}
		GUI.color = savedColor;
	}

	private void QuickJoin()
	{
		// IsWaiting is set before the join request, and DrawCharacterSelection ignores slot clicks
		// while it is true.
		IsWaiting = true;
		SetNetworkInfo();
		PhotonNetwork.JoinRandomRoom();
	}

	private void QuickJoinByType(int matchType)
	{
		// Match type 1 maps to "1", 2 maps to "2", and every other value maps to "0". The filter
		// sends the value as a string.
		string mapType = "0";
		if (matchType != 1)
		{
			if (matchType == 2)
			{
				mapType = "2";
			}
		}
		else
		{
			mapType = "1";
		}
		Debug.Log("QuickJoinByType = " + mapType);
		SetNetworkInfo();
		Hashtable expectedProperties = new Hashtable
		{
			{
				"MapType",
				mapType
			}
		};
		// As in QuickJoin, IsWaiting keeps the character from changing during matchmaking.
		IsWaiting = true;
		// An expected max-player count of 0 does not filter on room size, so only MapType narrows
		// the search.
		PhotonNetwork.JoinRandomRoom(expectedProperties, 0);
	}

	private void OnModeChanged(int mode)
	{
	}

	private void DrawLevelBar()
	{
		float unit = Screen.height * 0.1f;
		// On wide screens the level icon and the name both shift right by 5.3% of the screen
		// width.
		Rect nameRect = new Rect(Screen.width * 0.0753f, unit * 0.12f, Screen.width * 0.133f, unit * 0.4f);
		Rect iconRect = new Rect(0f, 0f, unit * 1.4f, unit * 1.4f);
		if (GameHolder.inst.IsWideScreen())
		{
			float offset = Screen.width * 0.053f;
			iconRect.x += offset;
			nameRect.x += offset;
		}
		int level = UserData.Instance.GetExpIndex();
		GUI.DrawTexture(iconRect, GameData.Instance.GetLevelIcon(level));
		GUI.Label(nameRect, MatchSession.inst.GetPlayerName(), GameHolder.inst.GetSkin().GetStyle("Text28Italic"));
		// The fill is drawn at full bar width inside a group only progress times as wide, and the
		// group clips it. A progress of 0.25 on a 255 px bar shows 63.75 px of fill.
		float progress = GameData.Instance.GetExpProgress(UserData.Instance.GetScore(MatchSession.inst.GetCurrentSlot()));
		Rect barRect = new Rect(nameRect.x, nameRect.y + nameRect.height * 1.7f, nameRect.width * 1f, nameRect.height * 0.15f);
		DrawTintedBox(barRect, new Color(0f, 0f, 0f, 0.2f));
		GUI.BeginGroup(new Rect(barRect.x, barRect.y, barRect.width * progress, barRect.height));
		DrawTintedBox(new Rect(0f, 0f, barRect.width, barRect.height), new Color(1f, 0.5f, 0f, 0.8f));
		GUI.EndGroup();
		// The experience index is zero-based, so index 0 shows Lv 1. "(MAX)" is added once the
		// index reaches GetExpCount().
		string levelText = "Lv " + (level + 1).ToString();
		if (level >= GameData.Instance.GetExpCount())
		{
			levelText += " (MAX)";
		}
		Rect levelRect = new Rect(barRect.x + barRect.width * 1.05f, barRect.y, barRect.width * 0.5f, nameRect.height * 0.15f);
		GUI.Label(levelRect, levelText, GameHolder.inst.GetSkin().GetStyle("Text8"));
	}

	private void DrawCurrencyBar()
	{
		Color savedColor = GUI.color;
		Rect barRect = panelRect;
		// Only panelRect's height is used: the bar takes the right quarter of the top edge at 55%
		// of that height.
		barRect = new Rect(Screen.width * 0.75f, 0f, Screen.width * 0.25f, barRect.height * 0.55f);
		GUI.color = new Color(0f, 0f, 0f, 0.8f);
		GUI.color = Color.black;
		GUI.DrawTexture(barRect, m_imgList[1]);
		GUI.color = Color.white;
		int gold = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD);
		int gem = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM);
		// Gold fills the left half and gem the right half, each with a square icon as tall as the
		// bar.
		Rect itemRect = new Rect(barRect.x, barRect.y, barRect.width * 0.5f, barRect.height);
		GUI.DrawTexture(new Rect(itemRect.x, itemRect.y, itemRect.height, itemRect.height), m_imgList[21]);
		GUI.Label(new Rect(itemRect.x + itemRect.width * 0.2f, itemRect.y - itemRect.height * 0.1f, itemRect.height, itemRect.height), gold.ToString(), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		itemRect.x += barRect.width * 0.5f;
		GUI.DrawTexture(new Rect(itemRect.x, itemRect.y, itemRect.height, itemRect.height), m_imgList[23]);
		GUI.Label(new Rect(itemRect.x + itemRect.width * 0.2f, itemRect.y - itemRect.height * 0.1f, itemRect.height, itemRect.height), gem.ToString(), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		Rect rewardRect = new Rect(barRect.x + barRect.width * 0.4f, barRect.y + barRect.height * 1.8f, barRect.width * 0.5f, barRect.height);
		if (GameHolder.inst.IsWideScreen())
		{
			rewardRect.x = barRect.x + barRect.width * 0.265f;
			rewardRect.width = barRect.width * 0.45f;
		}
		// While the ad cooldown runs, a disabled button shows the formatted remaining time.
		// Otherwise a pulsing Free Reward button is drawn.
		if (adRemainingTime > 0f)
		{
			string remainingText = FormatDuration(adRemainingTime);
			DrawLabeledButton(rewardRect, remainingText, Color.white, false);
		}
		else
		{
			DrawTintedBox(rewardRect, new Color(0f, 0f, 0f, 0.5f));
			DrawTintedBox(new Rect(rewardRect.x, rewardRect.y, rewardRect.width, 2f), new Color(1f, 0.5f, 0f, 0.8f));
			Color pulseColor = Color.white;
			// PingPong moves between 0 and 0.5 over a one-second cycle, so the label alpha swings
			// between 0.3 and 0.8.
			pulseColor.a = 0.3f + Mathf.PingPong(Time.time * 1f, 0.5f);
			GUI.color = pulseColor;
			GUI.Label(rewardRect, "Free Reward", GameHolder.inst.GetSkin().GetStyle("Text16"));
			// The click area spans from half a height above the label to half a height below it,
			// twice the label's height.
			if (GUI.Button(new Rect(rewardRect.x, rewardRect.y - rewardRect.height * 0.5f, rewardRect.width, rewardRect.height + rewardRect.height * 1f), string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				AdsManager.Instance.ShowRewardedAd(true);
			}
		}
		GUI.color = savedColor;
	}

	private void DrawCharacterSelection()
	{
		// While loading, nothing here is drawn, and that includes the record panel.
		if (GameHolder.inst.IsLoading())
		{
			return;
		}
		float unit = Screen.height * 0.1f;
		Rect listRect = new Rect(Screen.width * 0.05f, unit * 3f, unit * 4.5f, unit * 0.8f);
		if (GameHolder.inst.IsWideScreen())
		{
			listRect.x = Screen.width * 0.07f;
		}
		Color savedColor = GUI.color;
		Rect headerRect = new Rect(listRect.x, listRect.y - listRect.height * 0.8f, listRect.width, listRect.height * 0.8f);
		DrawTintedBox(headerRect, Color.black);
		GUI.Label(headerRect, " Character Selection", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
		GUI.color = new Color(1f, 1f, 1f, 0.8f);
		// There is one entry per mission, stacked at 1.05 entry heights.
		for (int i = 0; i < GameData.Instance.GetMissionCount(); i++)
		{
			GameData.MissionInfo mission = GameData.Instance.GetMission(i);
			string title = mission.Title;
			Rect itemRect = new Rect(listRect.x, listRect.y + i * 1.05f * listRect.height, listRect.width, listRect.height);
			GUI.color = ((i == CurrentSlot) ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0.3f));
			GUI.DrawTexture(itemRect, m_imgList[1]);
			GUI.color = ((i == CurrentSlot) ? new Color(0.1f, 0.1f, 0.1f, 0.9f) : new Color(1f, 1f, 1f, 0.8f));
			GUI.Label(itemRect, title, GameHolder.inst.GetSkin().GetStyle("Text16"));
			if (GUI.Button(itemRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
			{
				// While matchmaking is pending, a click is ignored, and the break also skips
				// drawing the remaining entries this frame.
				if (IsWaiting)
				{
					break;
				}
				// The slot is stored first, then the tank, session character, cooldowns and counts
				// are updated. Weapons are rebuilt on the tank at CurrentSlot + tankOffset, and
				// finally the slot's video plays.
				CurrentSlot = i;
				ShowTank(CurrentSlot, true);
				MatchSession.inst.SelectCharacter(CurrentSlot);
				RefreshSlotCooldowns();
				UpdateSlotCounts();
				WeaponManager.Instance.MakeWeaponNode(m_listTank[CurrentSlot + tankOffset]);
				WeaponManager.Instance.ResetWeapons();
				VideoManager.Instance.PlayVideo(i);
			}
		}
		Color pulseColor = Color.white;
		pulseColor.a = 0.3f + Mathf.PingPong(Time.time * 1f, 0.5f);
		GUI.color = pulseColor;
		float toggleSize = unit * 1.6f;
		// The square toggle is 1.6 units wide and placed one toggle width right of screen centre,
		// level with the header.
		Rect toggleRect = new Rect(Screen.width / 2f + toggleSize * 1f, headerRect.y, toggleSize, toggleSize);
		GUI.DrawTexture(toggleRect, m_imgList[38]);
		if (GUI.Button(toggleRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
		{
			// tankOffset alternates between 0 and 3, choosing the second group of entries in
			// m_listTank. For slot 1 with offset 3, weapons attach to m_listTank[4].
			if (tankOffset == 0)
			{
				tankOffset = 3;
			}
			else
			{
				tankOffset = 0;
			}
			ShowTank(CurrentSlot, true);
			WeaponManager.Instance.MakeWeaponNode(m_listTank[CurrentSlot + tankOffset]);
			WeaponManager.Instance.ResetWeapons();
		}
		GUI.color = savedColor;
		DrawRecordPanel();
	}
}
