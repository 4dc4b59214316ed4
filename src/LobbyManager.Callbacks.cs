/*
 * Runs the lobby's immediate-mode GUI helpers, touch input and server callbacks. The two draw
 * helpers paint a tinted panel with an optional gold icon and return true only on the frame an
 * enabled button is clicked. A single-finger tap in the upgrade menu is mapped to a weapon row
 * through the same screen-relative layout used for drawing, stored in WeaponManager and reported
 * to the server. UpdateSlotItem keeps the slot/item cross-references in UserData consistent before
 * each SendTankSlot coroutine. Acknowledgement handlers mostly fill the shared popup fields
 * (inputText, popupImage, popupState) after ShowPopup, or start the next NetworkCoroutines
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LobbyManager : MonoBehaviour {

	/// <summary>
	/// The panel is 50% black under a 2-pixel top stripe, orange when enabled and grey when
	/// disabled. GUI.color is left set to color for whatever is drawn afterwards. For areaRect
	/// (100, 50, 200, 40), "Training" starts at x 130, the 24-pixel icon at (200, 60) and text at x
	/// 230. With goldKind 2 no icon is drawn and text stays at x 130.
	/// </summary>
	bool DrawTrainingButton(Rect areaRect, string text, int goldKind, Color color, bool enable = true )
	{
		float textPosX = areaRect.x + areaRect.width*0.15f;
		
		if( enable )
		{
			DrawTintedBox(areaRect, new Color(0f, 0f, 0f, 0.5f));
			DrawTintedBox(new Rect(areaRect.x, areaRect.y, areaRect.width, 2), new Color(1f, 0.5f, 0f, 0.8f));
		}
		else
		{
			DrawTintedBox(areaRect, new Color(0f, 0f, 0f, 0.5f));
			DrawTintedBox(new Rect(areaRect.x, areaRect.y, areaRect.width, 2), new Color(0.5f, 0.5f, 0.5f, 0.8f));
		}
		
		GUI.color = color;
		
		GUI.Label(new Rect(textPosX, areaRect.y, areaRect.height*3, areaRect.height), "Training", GameHolder.inst.GetResources().GetStyle("Text18Italic"));
		
		float drawPosX = areaRect.x + areaRect.width*0.5f - areaRect.height*0.5f;
		
		Texture2D img = null;
		
		Rect imgRect = new Rect(drawPosX+areaRect.height*0.5f, areaRect.y+areaRect.height*0.25f, areaRect.height*0.6f, areaRect.height*0.6f);
		
		// Kinds 0 and 1 each pick an enabled/disabled texture pair from m_imgList; any other value
		// draws nothing.
		switch(goldKind)
		{
		case 0:
			img = enable ? m_imgList[21] : m_imgList[22];
			GUI.DrawTexture(imgRect, img);
			break;
			
		case 1:
			img = enable ? m_imgList[23] : m_imgList[24];
			GUI.DrawTexture(imgRect, img);
			break;
			
		case 2: 
			break;
		}

		if( goldKind != 2)
		{
			textPosX = areaRect.x + areaRect.width*0.65f;
		}
		
		GUI.Label(new Rect(textPosX, areaRect.y, areaRect.height*text.Length, areaRect.height), text, GameHolder.inst.GetResources().GetStyle("Text18Italic"));
		
		
		// A disabled button returns false without creating a GUI.Button, so clicks on it are never
		// reported.
		if(!enable)
		{
			return enable;
		}
		
		// The empty button is drawn last so it covers the whole panel and reports the click.
		return GUI.Button(areaRect, "", GameHolder.inst.GetResources().GetStyle("Text16"));	
		
	}

	/// <summary>
	/// Same layout and return rule as DrawTrainingButton, except the "Finish" label starts at 20%
	/// of the width instead of 15%.
	/// </summary>
	bool DrawFinishButton(Rect areaRect, string text, int goldKind, Color color, bool enable = true )
	{
		float textPosX = areaRect.x + areaRect.width*0.2f;
		
		if( enable )
		{
			DrawTintedBox(areaRect, new Color(0f, 0f, 0f, 0.5f));
			DrawTintedBox(new Rect(areaRect.x, areaRect.y, areaRect.width, 2), new Color(1f, 0.5f, 0f, 0.8f));
		}
		else
		{
			DrawTintedBox(areaRect, new Color(0f, 0f, 0f, 0.5f));
			DrawTintedBox(new Rect(areaRect.x, areaRect.y, areaRect.width, 2), new Color(0.5f, 0.5f, 0.5f, 0.8f));
		}
		
		GUI.color = color;
		
		GUI.Label(new Rect(textPosX, areaRect.y, areaRect.height*3, areaRect.height), "Finish", GameHolder.inst.GetResources().GetStyle("Text18Italic"));
		
		float drawPosX = areaRect.x + areaRect.width*0.5f - areaRect.height*0.5f;
		
		Texture2D img = null;
		
		Rect imgRect = new Rect(drawPosX+areaRect.height*0.5f, areaRect.y+areaRect.height*0.25f, areaRect.height*0.6f, areaRect.height*0.6f);
		
		switch(goldKind)
		{
		case 0:
			img = enable ? m_imgList[21] : m_imgList[22];
			GUI.DrawTexture(imgRect, img);
			break;
			
		case 1:
			img = enable ? m_imgList[23] : m_imgList[24];
			GUI.DrawTexture(imgRect, img);
			break;
			
		case 2: 
			break;
		}

		if( goldKind != 2 )
		{
			textPosX = areaRect.x + areaRect.width*0.65f;
		}
		GUI.Label(new Rect(textPosX, areaRect.y, areaRect.height*text.Length, areaRect.height), text, GameHolder.inst.GetResources().GetStyle("Text18Italic"));
		
		
		if(!enable)
		{
			return enable;
		}
		
		return GUI.Button(areaRect, "", GameHolder.inst.GetResources().GetStyle("Text16"));	
		
	}

	private void ClearPendingEvent()
	{
	}

	/// <summary>
	/// On touch devices a finger drags the lists, and a tap on the weapon list selects its row.
	/// </summary>
	private void ProcessPendingEvent()
	{
		// Scrolling runs every call, before the tap check.
		MoveScrollInCircle();

		// Only the first frame of a single-finger touch counts, so drags and multi-touch never
		// select a row.
		if( Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began )
		{
			// Touch y counts up from the screen bottom and GUI y counts down from the top, so it
			// is flipped.
			Vector2 pos = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
			if( IsUpgradeButtonHit(pos) )
			{
				HandleUpgradeTouch(pos);
			}
		}
	}

	void ClearPendingCount()
	{

	}

	/// <summary>
	/// Rebuilds the weapon list area from screen size alone. On a 1920x1080 screen it spans x 384
	/// to 902.4 and y 248.4 to 1080.
	/// </summary>
	bool IsUpgradeButtonHit(Vector2 pos)
	{
		float wMargin = Screen.height*0.1f;

		Rect titleRect = new Rect(Screen.width*0.05f, wMargin*2.3f, Screen.width*0.15f, wMargin*1.1f);

		Rect buttonRect = new Rect(titleRect.x+titleRect.width*1.0f, titleRect.y, titleRect.width*1.8f, titleRect.height*7);

		return buttonRect.Contains(pos);
	}

	void HandleUpgradeTouch(Vector2 pos)
	{
		switch(currentMenu)
		{
		case MAINMENU.UPGRADE:
			SelectItemAtTouch(pos);
			break;
		}
	}

	/// <summary>
	/// Rows start at the integer part of scrollOffset and step by 0.605 of the button height. On a
	/// 1080-pixel screen that is a 71.874-pixel step with 71.28-pixel rows. At most 10 rows are
	/// tested, and the first hit ends the loop.
	/// </summary>
	void SelectItemAtTouch(Vector2 pos)
	{
		Debug.Log("TouchButton = " + pos);

		float lineMargin = Screen.height * 0.1f;

		Rect btnRect = new Rect(Screen.width*0.05f, lineMargin*2.3f, Screen.width*0.15f, lineMargin*1.1f);

		int weaponCount = 0;
		int startIdx = (int) scrollOffset;

		for(int i=startIdx; i< GameData.Instance.GetWeaponCount(); i++)
		{
			if (weaponCount >= 10)
				continue;

			Rect weaponRect = new Rect(btnRect.x+btnRect.width*1.0f, btnRect.y+weaponCount*1.1f*btnRect.height*0.55f, btnRect.width*1.8f, btnRect.height*0.6f);

			if (weaponRect.Contains(pos))
			{
				SelectedRow = i;

				WeaponManager.Instance.SetCurrWeaponIndex(selectedTab, SelectedRow);
				WeaponManager.Instance.SaveWeapon();

				if( SelectedUpgrade != null )
				{
					// The display change is sent only when the selected upgrade's state is 1.
					if( SelectedUpgrade.state == 1)
					{
						StartCoroutine(NetworkCoroutines.inst.SendChangeTankDisplay(CurrentSlot, SelectedUpgrade.Id));
					}
				}
				
				break;
			}
			weaponCount += 1;
		}
	}

	/// <summary>
	/// SelectedRow is updated in any menu, but it is only stored, saved and reported while the
	/// upgrade menu is open.
	/// </summary>
	void SelectSlot(int weaponIdx)
	{
		SelectedRow = weaponIdx;

		if( currentMenu != MAINMENU.UPGRADE )
			return;

		WeaponManager.Instance.SetCurrWeaponIndex(selectedTab, SelectedRow);
		WeaponManager.Instance.SaveWeapon();

		if( SelectedUpgrade != null )
		{
			if( SelectedUpgrade.state == 1)
			{
				StartCoroutine(NetworkCoroutines.inst.SendChangeTankDisplay(CurrentSlot, SelectedUpgrade.Id));
			}
		}
	}

	public void OnTankDrag(Vector2 delta)
	{
		if( currentMenu != MAINMENU.UPGRADE )
			return;
		
		if( CurrentSlot >= m_listTank.Length)
			return;
		
		// Dragging upward (negative delta.y) scrolls forward. A delta of -40 adds 2, and the
		// result is clamped to the 0 to 10 range.
		scrollOffset += -delta.y * 0.05f;
		
		if( scrollOffset <= 0 )
		{
			scrollOffset = 0;
		}

		if( scrollOffset >= 10 )
		{
			scrollOffset = 10;
		}

		if( m_listTank[CurrentSlot] == null)
			return;		

	}
	
	/// <summary>
	/// For indexes above 4, the selected country lands as the fourth visible row. Index 7 gives
	/// startIdx 4 and a scroll of 4 rows, each 13% of the popup height.
	/// </summary>
	void SetCurrentPage(int countryIndex)
	{
		selectedCountryIndex = countryIndex;

		int countryCount = CountryCatalog.inst.GetCountryCount();

		int startIdx = 0;

		if( countryIndex > 4 )
		{
			startIdx = selectedCountryIndex - 3;
		}

		rowSize.y = popupRect.height * 0.13f;
		scrollPosition.y = startIdx * rowSize.y;
	}

	public void RotateTank( float fAngle ) 
	{
		if( CurrentSlot >= m_listTank.Length)
			return;
		// Sets an absolute yaw and resets the x and z rotation to zero.
		m_listTank[CurrentSlot].transform.localEulerAngles = new Vector3(0,fAngle,0);
	}

	/// <summary>
	/// Count on a slot entry holds the equipped item index plus one, and Amount on an item holds
	/// its slot plus one. Zero means empty or unequipped. With isRefresh true the item is equipped
	/// into saveSlot; with false it is removed from it.
	/// </summary>
	void UpdateSlotItem(int saveSlot, int weaponIdx, bool isRefresh = true )
	{
		Debug.Log("UpdateSlotItem = " + saveSlot + "/" + weaponIdx + "/" + isRefresh );

		UserData.ItemSlotEntry saveWeaponInfo = UserData.Instance.ItemSlotInfo(CurrentSlot, saveSlot);

		if( saveWeaponInfo == null )
			return;

		UserData.StatusEffect slotItemNode = UserData.Instance.GetStatusEffect(CurrentSlot, weaponIdx);
		if( slotItemNode == null )
		{
			return;
		}

		Dictionary<int, UserData.StatusEffect> itemNodeList = UserData.Instance.GetStatusEffects(CurrentSlot);
		if( itemNodeList == null)
		{
			return;
		}

		if( !isRefresh )
		{
			int deleteIdx = weaponIdx+1;

			Debug.Log("false = " + saveWeaponInfo.Count + "/" + deleteIdx);

			// Removal happens only if saveSlot currently holds this very item.
			if(saveWeaponInfo.Count == deleteIdx)
			{
				saveWeaponInfo.Count = 0;

				slotItemNode.Amount = 0;
				// States of 2 or more are kept; only lower states are reset to 0.
				if(slotItemNode.state < 2)
				{
					slotItemNode.state = 0;
				}

				// Slot 0 is refilled right away. If slot 1 holds item 0 (Count 1), that item moves
				// to slot 0 and slot 1 is cleared; otherwise item 0 is equipped into slot 0. The
				// recursive call uses the equip path, which sends its own server update.
				if( saveSlot == 0 )
				{
					bool secondWeapon = false;
					
					UserData.ItemSlotEntry node = UserData.Instance.ItemSlotInfo(CurrentSlot, 1);
					if( node != null && node.Count == 1 )
					{
						secondWeapon = true;
					}
					
					if( secondWeapon )
					{
						saveWeaponInfo.Count = 1;
						node.Count = 0;						
						
						UpdateSlotItem(0, 0);
					}
					else 
					{
						UpdateSlotItem(saveSlot, 0);
					}
				}
				else 
				{
					// For other slots, only the removed item's cleared record is sent.
					StartCoroutine(NetworkCoroutines.inst.SendTankSlot(CurrentSlot, slotItemNode.Id, slotItemNode.state, slotItemNode.Amount));
				}
			}

			WeaponManager.Instance.ResetWeapons();

			return;
		}
		
		// Any item still marked as sitting in this slot is cleared first, so at most one item
		// points at the slot.
		foreach(int idx in itemNodeList.Keys)
		{
			if( itemNodeList[idx] != null && itemNodeList[idx].Amount == saveSlot+1 )
			{
				itemNodeList[idx].Amount = 0;					
			}
		}
		
		// When the slot held a different item, its record, already zeroed by the loop above, is
		// sent. Example: slot 1 held item 2 (Count 3) and item 5 is equipped. Item 2 is sent with
		// Amount 0, then item 5 gets Amount 2 and the slot gets Count 6.
		if( saveWeaponInfo.Count != weaponIdx+1 ) // change item 
		{
			UserData.StatusEffect beforeItemNode = UserData.Instance.GetStatusEffect(CurrentSlot, saveWeaponInfo.Count-1);
			if( beforeItemNode != null )
			{
				Debug.Log("preItemNode = " + saveWeaponInfo.Count);

				StartCoroutine(NetworkCoroutines.inst.SendTankSlot(CurrentSlot, beforeItemNode.Id, beforeItemNode.state, beforeItemNode.Amount));
			}			
		}
		
		slotItemNode.Amount = saveSlot+1;
		
		saveWeaponInfo.Count = weaponIdx+1;

		WeaponManager.Instance.ResetWeapons();

		StartCoroutine(NetworkCoroutines.inst.SendTankSlot(CurrentSlot, slotItemNode.Id, slotItemNode.state, slotItemNode.Amount));

		Debug.Log("UpdateSlotItem " + saveSlot + " = " + saveWeaponInfo.Count);
	}

	#region 충전 구매 관련 함수
	/// <summary>
	/// After filling the unlock popup with the weapon's name and icon, lobby data is requested
	/// again.
	/// </summary>
	void OnGetDayPass(GameData.WeaponInfo weapon)
	{
		ShowPopup(POPUPTYPE.OK, "Get 1 Day Pass!");
		
		inputText = weapon.Name;
		
		popupImage = weapon.Icon;
		
		popupState = POPUPSTATE.UNLOCK;
		
		OnSelectCoin();
	}
	#endregion

	private void ResetSlotCache()
	{
	}

	#region 유저 스테이터스 함수

	/// <summary>
	/// Sends the stored record for the current user to the server and shows nothing. It returns
	/// early when no player entry exists.
	/// </summary>
	private void ShowPlayerStats()
	{
		UserData.Player userData = UserData.Instance.GetPlayer(MatchSession.inst.GetUserId());
		if( userData == null)
			return;
		
		StartCoroutine(NetworkCoroutines.inst.SendUserStatus(MatchSession.inst.GetUserId(), userData.Score, userData.Win, userData.Lose, userData.Draw, userData.kill, userData.death, userData.Headshot, userData.SurvivalWin));
	}

	#endregion

	#region 장비 슬롯 초기화
	private void RefreshSlot(int slotIdx, UserData.StatusEffect node)
	{
		// The node's Id is passed as the item index.
		UpdateSlotItem(slotIdx, node.Id, true);
		ResetSlotCache();
	}
	#endregion

	/// <summary>
	/// Moves the effect back to state 0, counts one more completion in Source and reports both
	/// values.
	/// </summary>
	private void CompleteTraining(UserData.ItemEffect effect)
	{
		effect.state = 0;
		effect.Source++;
		StartCoroutine(NetworkCoroutines.inst.SendItemEffectState(CurrentSlot, effect.Id, effect.state, effect.Source));
	}

	public void OnNicknameResult(int result)
	{
		// Codes -1 and -2 only change the popup text. Code 0 closes the popup and applies the
		// nickname locally and as the network player name. Other codes are ignored.
		switch(result)
		{
		case -1:
			inputText = "Nickname Already In use!";
			break;
		case -2:
			inputText = "Change Failed!";
			break;
		case 0:
			popupState = POPUPSTATE.NONE;
			ShowPopup(POPUPTYPE.NONE, "");
			MatchSession.inst.SetNickname(nickname);
			PhotonNetwork.playerName = MatchSession.inst.GetNickname();
			break;
		}
	}

	public void SetItemValue(int slotIdx, int itemIdx, int value)
	{
		UserData.StatusEffect node = UserData.Instance.GetStatusEffect(slotIdx, itemIdx);
		if( node != null )
		{
			node.Duration = value;
		}
	}

	public void OnTrainingTimeUpdate(int slotIdx, int itemIdx, int remainTime)
	{
		UserData.ItemEffect effect = UserData.Instance.GetItemEffect(slotIdx, itemIdx);
		if( effect != null )
		{
			effect.Duration = remainTime;
			// Completion fires only from state 1. Because CompleteTraining sets state 0, later
			// updates at zero time don't complete it twice.
			if( effect.state == 1 && effect.Duration <= 0f )
			{
				CompleteTraining(effect);
			}
		}
	}

	#region 무료 보상 광고 시청
	public void OnWatchAdAck()
	{
		Debug.Log("OnWatchADSACK !");
		
		StartCoroutine(NetworkCoroutines.inst.SendReadADSTime());
	}

	public void OnReadAdTimeAck(int nADSTime)
	{
		adRemainingTime = nADSTime;
		Debug.Log("OnReadADSTimeACK = " + nADSTime);
	}
	#endregion

	#region 데이터 입력
	private void OnReadMac()
	{
		Debug.Log("OnReadMAC!");
		// Once the device popup is showing, the request is not sent again.
		if(popupState==POPUPSTATE.USEDEVICE)
			return;
		
		StartCoroutine(NetworkCoroutines.inst.SendMacUser(1));
	}
	
	public void OnReadMacAck()
	{
		Debug.Log("OnReadMACACK !");
		ShowPopup(POPUPTYPE.OK, "Connected to other device");
		inputText = "You will be logged out";
		
		popupImage = m_imgList[33];
		
		popupState = POPUPSTATE.USEDEVICE;
		
		// Clears isCountdownActive along with showing the logout popup.
		isCountdownActive = false;
	}

	private void OnReadAuthority()
	{
		Debug.Log("OnReadAthoruty!");
		// Once the blocked-user popup is showing, the request is not sent again.
		if(popupState==POPUPSTATE.BADUSER)
			return;
		
		StartCoroutine(NetworkCoroutines.inst.SendUserAuthority());
	}

	public void OnReadAuthorityAck(int kind)
	{
		// Only kind 4 blocks the user; every other value is ignored.
		if (kind != 4)
		{
			return;
		}

		Debug.Log("OnReadAthorutyACK !");		
		ShowPopup(POPUPTYPE.OK, "Sorry! You can not use the game\nbecause you are identified as a negative user");
		inputText = "Contact: support@mail.example";
		
		popupImage = m_imgList[33];
		
		popupState = POPUPSTATE.BADUSER;
	}

    public void OnReadLocationAck(int readResult)
    {
        Debug.Log("OnReadLocationACK ! = " + readResult);
        // The game is readied whatever readResult is.
        CountryCatalog.inst.ReadyStartGame();
    }

	#endregion

	public void ReloadLobby()
	{
		UpdateCharacterSlots();
	}

	public void OnSelectCoin()
	{
		RequestLobbyData();
	}

	public void RequestLobbyData()
	{
		StartCoroutine(NetworkCoroutines.inst.SendDynamicAdKind());
	}

	public void OnAdResult(bool isOn)
	{
		// A failed view is only reported to the server, and no popup is shown.
		if( isOn == false )
		{
			StartCoroutine(NetworkCoroutines.inst.SendADSFail());
			return;
		}	

		ShowPopup(POPUPTYPE.OK, "Congratulations!");
		// Random.Range with ints excludes the maximum, so the bonus is 100 to 199.
		bonusGold = UnityEngine.Random.Range(100, 200);
		inputText = "Get Gold "+bonusGold.ToString();
		
		GameData.ShopProduct productInfo = GameData.Instance.GetGoldProduct(0);
		if(productInfo != null)
		{
			popupImage = productInfo.Icon;
		}

		popupState = POPUPSTATE.GETGOLD;

		StartCoroutine(NetworkCoroutines.inst.SendADSComplete());
	}

	public void OnAdFailed()
	{
		ShowPopup(POPUPTYPE.OK, "AD View failed");
		inputText = "Please try again later";
		popupImage = m_imgList[14];
	}

	public void OnBuyGem(int eventType )
	{
		int userGem = UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM);
		GameData.ShopProduct productInfo = GameData.Instance.GetGemProduct( eventType );
		// The gem balance is raised locally from the product's Amount before the purchase is
		// reported with type 1.
		userGem += productInfo.Amount;

		UserData.Instance.SetUserProperty ( UserData.USERPROPERTY.GEM, userGem );

		OnSelectCoin();
		StartCoroutine ( NetworkCoroutines.inst.SendPurchaseProduct( 1, eventType) );
	}

}
