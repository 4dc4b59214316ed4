/*
 * Draws two immediate-mode GUI panels of the lobby for the current slot: a record panel on the
 * right and a weapon loadout panel on the left. The record panel shows win, lose, kill, headshot
 * and survival figures when the slot has a player. Otherwise it shows the mission description and
 * a buy row that unlocks the slot and spends gold or gems. The weapon panel draws tab cells and a
 * scrolling weapon list whose clicks and drawing set SelectedRow, SelectedItem and
 * SelectedUpgrade, then passes the selected item and a lock flag to the DrawWeaponPanel overload.
 * Both methods save GUI.color first and restore it at the end, because every tint step overwrites
 * it.
 */
using UnityEngine;
using System;


public partial class LobbyManager : MonoBehaviour
{
	void DrawRecordPanel()
	{
		GameData.MissionInfo pntInfo = GameData.Instance.GetMission(CurrentSlot);
		// Returns before any drawing or colour change, so with no mission for the slot nothing
		// needs restoring.
		if (pntInfo == null)
			return;

		Color bkgC = GUI.color;

		// Layout is in tenths of screen height: on a 1080-pixel-high screen modifyHeight is 108,
		// so the panel starts at y 302.4 and is 518.4 tall.
		float modifyHeight = Screen.height * 0.1f;
		Rect detailRt = new Rect(Screen.width * 0.73f	, modifyHeight*2.8f,Screen.width*0.2f, modifyHeight*4.8f);
		// The title bar sits directly above detailRt and is 12% of its height tall.
		Rect titleRt = new Rect(detailRt.x, detailRt.y - detailRt.height * 0.12f, detailRt.width, detailRt.height * 0.12f);

		DrawTintedBox(titleRt, Color.black);
		GUI.Label(titleRt, " Record", GameHolder.inst.GetGUIStyle().GetStyle("Text18Italic"));

		GUI.color = new Color(0, 0, 0, 0.3f);
		GUI.DrawTexture(new Rect(detailRt.x, detailRt.y, detailRt.width, detailRt.height * 0.78f), m_imgList[1]);

		Rect nameRt = new Rect(detailRt.x, detailRt.y + detailRt.height *0.07f, detailRt.width, detailRt.height * 0.08f);

		GUI.color = new Color(1, 1, 1, 0.9f);
		Rect picRect = new Rect(detailRt.x + detailRt.width * 0.18f, detailRt.y + detailRt.height * 0.2f, detailRt.width * 0.8f, detailRt.height * 0.08f);

		UserData.Player userBtl = UserData.Instance.GetPlayer (CurrentSlot);
		if (userBtl != null) {
			// heightRt's height is the row unit for the stat grid: value cells sit 4 units down
			// and 7 units down, and each caption sits one unit above its cell.
			Rect heightRt = new Rect (detailRt.x, detailRt.y, detailRt.width * 0.5f, nameRt.height);

			int nWin	= userBtl.Win;
			int nLose	= userBtl.Lose;
			int nKill	= userBtl.kill;
			int nDeath	= userBtl.death;
			int nHead	= userBtl.Headshot;
			int nSurvive= userBtl.SurvivalWin;

			// Three columns start 12% into the panel, 26% of its width apart; with a 384-pixel
			// panel they fall at 46.08, 145.92 and 245.76 pixels from its left edge.
			for (int i=0; i<3; i++) {
				string nValueStr = nWin.ToString ();

				switch (i) {
				case 1:
					nValueStr = nLose.ToString ();
						break;
				case 2:
					
					// Float division by zero does not throw, so the ratio is computed first and
					// then replaced by the checks. Three wins and two losses give "1.50", five
					// wins and no losses give "INF", and 0/0 shows "0" because nWin is checked
					// first.
					float value = (float)nWin / (float)nLose;
					nValueStr = string.Format("{0:F2}", value);
					if (nWin == 0) {
						nValueStr = ("0");
					} else if (nLose == 0) {
						nValueStr = "INF";
					}
					break;
				}

				Rect topRt = new Rect (heightRt.x + detailRt.width * 0.12f + i * detailRt.width * 0.26f, heightRt.y + heightRt.height * 4, heightRt.width * 0.48f, heightRt.height);

				DrawTintedBox (topRt, new Color (0, 0, 0, 0.2f));
				// A 2-pixel strip along the cell's top edge is grey for the middle column and
				// orange for the other two.
				DrawTintedBox (new Rect (topRt.x, topRt.y, topRt.width, 2), i == 1 ? new Color (0.5f, 0.5f, 0.5f, 0.8f) : new Color (1.0f, 0.5f, 0, 0.7f));
				GUI.Label (topRt, nValueStr, GameHolder.inst.GetGUIStyle().GetStyle("Text16"));

				Rect UnderWinRt = new Rect (topRt.x, topRt.y - heightRt.height * (1f), topRt.width, topRt.height);
				string buttonName = "WIN";
				switch (i) {
				case 1:
					buttonName = "LOSE";
					break;
				case 2:
					buttonName = "W/L";
					break;
				}

				GUI.Label (UnderWinRt, buttonName, GameHolder.inst.GetGUIStyle().GetStyle("Text8Middle"));
			}

			for (int i=0; i<3; i++) {
				string nValueStr = nKill.ToString ();

				switch (i) {
				case 1:
					nValueStr = nHead.ToString ();
					break;
				case 2:
					nValueStr = nSurvive.ToString ();
					break;
				}

				// The second row reuses the same column positions, 7 row units below the panel
				// top.
				Rect midRt = new Rect (heightRt.x + detailRt.width * 0.12f + i * detailRt.width * 0.26f, heightRt.y + heightRt.height * 7, heightRt.width * 0.48f, heightRt.height);
				DrawTintedBox (midRt, new Color (0, 0, 0, 0.2f));
				DrawTintedBox (new Rect (midRt.x, midRt.y, midRt.width, 2), i == 1 ? new Color (0.5f, 0.5f, 0.5f, 0.8f) : new Color (1.0f, 0.5f, 0, 0.7f));

				GUI.Label (midRt, nValueStr, GameHolder.inst.GetGUIStyle().GetStyle("Text16"));

				Rect underKillRt = new Rect (midRt.x, midRt.y - heightRt.height * (1f), midRt.width, midRt.height);
				string buttonName = "KILL";
				switch (i) {
				case 1:
					buttonName = "HEAD";
					break;
				case 2:
					buttonName = "SURVIVE";
					break;
				}
				GUI.Label (underKillRt, buttonName, GameHolder.inst.GetGUIStyle().GetStyle("Text8Middle"));
			}
		}
		else {
			GUI.Label (picRect, pntInfo.Description, GameHolder.inst.GetGUIStyle().GetStyle("Text8"));
			// IsComplete selects the currency. When it is 0 the price is Target in gold; for any
			// other value the price is Progress in gems. nKind is passed on so the buy row and the
			// spend use the same kind.
			int nKind = pntInfo.IsComplete;
			// Stays true unless the chosen balance is below the price, and is handed to DrawBuyRow
			// with it.
			bool isEnough = true;
			int nBuyVal = nKind == 0 ? pntInfo.Target : pntInfo.Progress;

			if(nKind == 0)
			{
				if(UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GOLD) < nBuyVal)
				{
					isEnough = false;
				}
			}else
			{
				if(UserData.Instance.GetUserProperty(UserData.USERPROPERTY.GEM) < nBuyVal)
				{
					isEnough = false;
				}
			}

			Rect buyRect = new Rect(detailRt.x, detailRt.y + detailRt.height *0.9f, detailRt.width, detailRt.height * 0.13f);
			// On a click, the unlock coroutine is started, the price is spent through
			// SpendCurrency, and the lobby is reloaded, all in the same GUI call.
			if (DrawBuyRow (buyRect, nBuyVal.ToString(), nKind, Color.white,isEnough)) {
				StartCoroutine(NetworkCoroutines.inst.Unlock(CurrentSlot));
				SpendCurrency (nKind, nBuyVal);
				ReloadLobby ();
			}
		}

		
		// Start Battle is offered only for a slot with a player record while the UNIT popup is
		// active.
		if(userBtl != null && popupType == POPUPTYPE.UNIT)
		{
			Color bkgC2 = Color.white;
			// PingPong of time×2 over length 1 repeats every second, so alpha swings between 0.3
			// and 1.3.
			bkgC2.a = 0.3f+ Mathf.PingPong (Time.time * 2, 1f); // start blink 

			Rect startRt = new Rect(Screen.width * 0.5f - detailRt.width * 0.5f, 	Screen.height-detailRt.height*0.4f,	detailRt.width	, detailRt.height * 0.14f);

			// The button is drawn and evaluated first, so it still shows while waiting; only the
			// QuickJoin call is held back by IsWaiting.
			if (DrawHighlightButton (startRt, "Start Battle", bkgC2 ,true)  && !IsWaiting) {

				QuickJoin();
			}
		}

        // While waiting, a dark full-width banner is drawn over the panels with an orange top
        // edge.
        if (IsWaiting)
        {
            Rect bkgRect = new Rect(0, Screen.height / 2 - Screen.height * 0.1f, Screen.width, Screen.height * 0.2f);
            DrawTintedBox(bkgRect, new Color(0, 0, 0, 0.7f));
            DrawTintedBox(new Rect(bkgRect.x, bkgRect.y, bkgRect.width, 2f), new Color(1.0f, 0.5f, 0, 0.8f));
            GUI.Label(bkgRect, "Please wait a moment!", GameHolder.inst.GetGUIStyle().GetStyle("Text28Italic"));
        }

		GUI.color = bkgC;
	}

	void DrawWeaponPanel()
	{
		float modifyHeight = Screen.height * 0.1f;
		// The tab column sits at 5% of screen width, or at 7% when the extra weapon is unlocked.
		Rect listOutlineRt = new Rect (Screen.width * 0.05f		, modifyHeight*2.3f	, Screen.width*0.15f		, modifyHeight*1.1f);

		if(GameHolder.inst.IsExtraWeaponUnlocked())
		{
			listOutlineRt.x = Screen.width * 0.07f;
		}

		Rect titleRt = new Rect (listOutlineRt.x, listOutlineRt.y, listOutlineRt.width, listOutlineRt.height*0.6f );
		DrawTintedBox (titleRt, Color.black);
		GUI.Label(titleRt, " Weapon", GameHolder.inst.GetGUIStyle().GetStyle("Text18Italic"));

		Color bkgC = GUI.color;
		GUI.color = new Color(1, 1, 1, 0.8f);

		// Draws the two tab cells, for i = 0 and i = 1.
		for(int i=0; i<2; i++)
		{
			string	 name = "Primary";

			switch(i)
			{
			case 1:
				name = "Secondary";
				break;
			case 2:
				name = "Grenade";
				break;
			}

			// Tabs are spaced 1.05 outline heights apart and pushed down by the 0.6-height title
			// above them.
			Rect weaponSizeRt = new Rect (listOutlineRt.x, 	listOutlineRt.y + i * listOutlineRt.height*1.05f, 	listOutlineRt.width, listOutlineRt.height);
			weaponSizeRt.y += listOutlineRt.height * 0.6f;

			GUI.color = (i == selectedTab) ? new Color(0.6f, 0.5f, 0.3f, 0.9f) : new Color(0, 0, 0, 0.3f);
			GUI.DrawTexture(weaponSizeRt, m_imgList[1]);

			if(i == selectedTab)
			{
				DrawTintedBox (weaponSizeRt, new Color(1.0f, 0.5f, 0, 0.8f));
			}
			else
			{
				DrawTintedBox (weaponSizeRt, new Color(0, 0, 0, 0.3f));
			}
				
			if(i == selectedTab)
				GUI.color = new Color(0, 0, 0f, 1);

			GUI.color = (i == selectedTab) ? new Color(1, 1, 1f, 1) : new Color(1, 1, 1, 0.8f);
			GUI.Label(new Rect(weaponSizeRt.x + weaponSizeRt.width*0.05f, weaponSizeRt.y-weaponSizeRt.height*(0.4f),weaponSizeRt.width, weaponSizeRt.height), name, GameHolder.inst.GetGUIStyle().GetStyle("Text8"));

			// Count minus one is used as the index for the slot's status effect; a Count of 3
			// reads the effect at index 2.
			UserData.ItemSlotEntry	weaponInfo = UserData.Instance.ItemSlotInfo(CurrentSlot, i);
			if(weaponInfo != null && weaponInfo.Count > 0)
			{
				int nLv = weaponInfo.Count-1;
				GUI.Label(weaponSizeRt, weaponInfo.Count.ToString(), GameHolder.inst.GetGUIStyle().GetStyle("Text18Italic"));

				UserData.StatusEffect	effect = UserData.Instance.GetStatusEffect(CurrentSlot, nLv);
				effect = UserData.Instance.GetStatusEffect(CurrentSlot, nLv);
				if(effect != null)
				{
					// The effect's Id is used as an order index to find the weapon whose icon is
					// drawn in the tab.
					GameData.WeaponInfo	weaponData = GameData.Instance.GetWeaponInfoByOrderIndex(effect.Id);
					Texture2D   weaponTexture	= weaponData.Icon;
					Rect weaponImgRt = new Rect(weaponSizeRt.x + weaponSizeRt.width*0.1f, weaponSizeRt.y, weaponSizeRt.width*0.8f, weaponSizeRt.height);
					GUI.DrawTexture(weaponImgRt, weaponTexture);
				}
			}

			// An invisible button covers the whole tab. Clicking it switches tab, moves the
			// selection back to the first row and calls ResetSlot.
			if(GUI.Button(weaponSizeRt, string.Empty, GameHolder.inst.GetGUIStyle().GetStyle("Text16")))
			{
				selectedTab = i;
				SelectedRow = 0;
				WeaponManager.Instance.ResetSlot ();
			}
		}

		// The list sits right of the tabs, 1.6 tab widths wide and ten title heights tall.
		ListRect = 	new Rect ( listOutlineRt.x + listOutlineRt.width*1, listOutlineRt.y, listOutlineRt.width*1.6f	, listOutlineRt.height*0.6f*10);
		ListContentSize = new Vector2(ListRect.width, ListRect.height);

		rowSize.x = listOutlineRt.width*1.8f;
		rowSize.y = listOutlineRt.height*0.6f;

		Rect rectLineBg = new Rect (ListRect.x, ListRect.y, ListContentSize.x, ListContentSize.y);
		// The content height uses numRows as stored by the previous call, because numRows is
		// refreshed only further down.
		Rect stateAreaRect	= new Rect (0, 0, rowSize.x, numRows * rowSize.y);

		GUI.skin.verticalScrollbarThumb = GameHolder.inst.GetGUIStyle().GetStyle ("verticalScrollbarThumb");
		scrollPosition = GUI.BeginScrollView(rectLineBg, scrollPosition, stateAreaRect, false, false, GameHolder.inst.GetGUIStyle().GetStyle("horizontalscrollbar2"), GameHolder.inst.GetGUIStyle().GetStyle("verticalscrollbar"));

		Rect rowRect = new Rect(0, 0, rowSize.x, rowSize.y);
		numRows = GameData.Instance.GetWeaponCount ();

		bool b_RedUnlockButton = false;

        for (int i = 0; i < numRows; i++)
        {
            // Rows outside the visible window are not drawn but still advance rowRect.y, so later
            // rows keep their positions. With 35-pixel rows, scroll at 100 and a 350-pixel view,
            // row 0 (0–35) is skipped and row 3 (105–140) is drawn.
            if (rowRect.yMax < scrollPosition.y || rowRect.yMin > scrollPosition.y + rectLineBg.height)
            {
                rowRect.y += rowSize.y;
                continue;
            }

            GameData.WeaponInfo pntInfo = GameData.Instance.GetWeaponInfoByOrderIndex(i);
            // A null weapon skips the rest of the loop body but still advances rowRect.y, so it
            // leaves an empty row, as rows outside the scroll window do.
            if (pntInfo == null)
            {
                rowRect.y += rowSize.y;
                continue;
            }

            GUI.color = (i == SelectedRow) ? new Color(0.6f, 0.5f, 0.3f, 0.9f) : new Color(0, 0, 0, 0.3f);
            GUI.DrawTexture(rowRect, m_imgList[1]);
            // Rows whose Id is 0, 7, 13, 17 or 18 get a white strip across 70% of their top edge.
            if (pntInfo.Id == 0 || pntInfo.Id == 7 || pntInfo.Id == 13 || pntInfo.Id == 17 || pntInfo.Id == 18)
            {
                GUI.color = Color.white;
                GUI.DrawTexture(new Rect(rowRect.x, rowRect.y, rowRect.width * 0.7f, 2f), m_imgList[1]);
            }

            // SelectedItem is refreshed only while the selected row is visible; otherwise it keeps
            // its earlier value.
            if (i == SelectedRow)
            {
                SelectedItem = pntInfo;
                GUI.color = new Color(0, 0, 0, 1);
            }

            GUI.color = (i == SelectedRow) ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0.8f);
            GUI.DrawTexture(new Rect(rowRect.x + rowRect.width * 0.05f, rowRect.y, rowRect.width * 0.25f, rowRect.height), pntInfo.Icon);
            GUI.Label(new Rect(rowRect.x + rowRect.width * 0.35f, rowRect.y, rowRect.width, rowRect.height), pntInfo.Name, GameHolder.inst.GetGUIStyle().GetStyle("Text8"));

            Rect lockRt = new Rect(rowRect.x + rowRect.width * 0.65f, rowRect.y, rowRect.height, rowRect.height);
            // The effect is looked up by list position i. SelectedUpgrade ends up holding the
            // effect of the last visible row that has one.
            UserData.StatusEffect effect = UserData.Instance.GetStatusEffect(CurrentSlot, i);

            if (effect != null)
            {
                SelectedUpgrade = effect;

                if (effect.Amount > 0)
                {
                    GUI.DrawTexture(new Rect(lockRt.x + lockRt.width * 0.3f, lockRt.y + lockRt.height * 0.2f, lockRt.width * 0.6f, lockRt.height * 0.6f), m_imgList[32]);
                }

            }
            else
            {
                int	nHighAbleLevel = UserData.Instance.GetExpIndex();

                // A row with no effect is locked when its level exceeds the experience index plus
                // one; with index 4, levels up to 5 are open and level 6 shows the lock.
                if (nHighAbleLevel + 1 < pntInfo.level)
                {
                    if (i == SelectedRow)
                    {
                        // A locked selected row makes the unlock button red.
                        b_RedUnlockButton = true;
                    }

                    GUI.DrawTexture(lockRt, m_imgList[31]);
                }
            }

            bool clicked = false;

            if (i == HighlightedRow)
            {
                clicked = GUI.Button(rowRect, string.Empty, GameHolder.inst.GetGUIStyle().GetStyle("Text16"));
            }

            else
            {
                clicked = GUI.Button(rowRect, string.Empty, GameHolder.inst.GetGUIStyle().GetStyle("Text16"));
            }

            // A click selects the row and passes its index to SelectSlot.
            if (clicked)
            {
                SelectedRow = i;
                SelectSlot(i);
            }

            rowRect.y += rowSize.y;
        }

		// Must pair with BeginScrollView before any drawing in screen coordinates resumes.
		GUI.EndScrollView ();
		GUI.color = bkgC;

		if (SelectedItem != null) {
			// Repeats the lock test when the loop did not set the flag, for example when the
			// selected row was culled. This time the lookup uses SelectedItem.Id rather than the
			// row index.
			if (!b_RedUnlockButton) {
				
				UserData.StatusEffect effect = UserData.Instance.GetStatusEffect (CurrentSlot, SelectedItem.Id);
				if (effect == null)
				{
					
					int	nHighAbleLevel = UserData.Instance.GetExpIndex();
					if(nHighAbleLevel+1 < SelectedItem.level)
					{
						b_RedUnlockButton = true;
					}
				}
			}

			// The overload receives the selected weapon and whether its unlock button should be
			// red.
			DrawWeaponPanel (SelectedItem, b_RedUnlockButton);
		}
	}
}
