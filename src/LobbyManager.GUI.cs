/*
 * Draws the whole lobby screen with Unity's immediate-mode GUI, which redraws everything each time
 * OnGUI runs. OnGUI is the single entry point. It first checks the Photon connection and shows
 * only an error popup when the connection is down. Otherwise it draws the panel for currentMenu,
 * the tab bar, the status bars, the top buttons and the popup, with the loading screen drawn last.
 * Clicks on the tabs and top buttons change currentMenu, so the choice takes effect in the next
 * pass. The small Draw* helpers tint textures from m_imgList through GUI.color and are shared by
 * every panel.
 */
using UnityEngine;

public partial class LobbyManager : MonoBehaviour
{
    void		DrawTopButtons()
    {
        // GUI.color is saved here and restored at the end so that the 0.7 alpha used for both
        // icons does not fade whatever is drawn after this method.
        Color prevColor = GUI.color;

        float btnSize = Screen.height * 0.1f;
        // The square button is 10% of the screen height, placed near the bottom-left corner. At
        // 1080 pixels high it is 108 px wide and sits at x 97.2, y 885.6.
        Rect btnRT = new Rect(btnSize * 0.9f, Screen.height - btnSize * 1.8f, btnSize, btnSize);
        if ( GameHolder.inst.IsJp() )
        {
            btnRT.x = Screen.width * 0.07f;
        }

        GUI.color = new Color( 1f, 1f, 1f, 0.7f);
        GUI.DrawTexture(btnRT, m_imgList[28]);
        // The button is drawn on top of the icon with an empty label, so the texture drawn just
        // before it is the only thing visible.
        if ( GUI.Button(btnRT, string.Empty, GameHolder.inst.GetGameSkin().GetStyle("Text16")) )
        {
            currentMenu = MAINMENU.SETTING;
            if ( videoNode != null )
            {
                videoNode.SetVideoEnabled(false);
            }
            EnsureCharacter();
        }

        // The next button is moved right by 1.2 widths, which leaves a gap of 0.2 button widths
        // (21.6 px at 1080p).
        btnRT.x += btnRT.width * 1.2f;
        GUI.DrawTexture(btnRT, m_imgList[29]);
        if ( GUI.Button(btnRT, string.Empty, GameHolder.inst.GetGameSkin().GetStyle("Text16")) )
        {
            currentMenu = MAINMENU.RANK;
            if ( videoNode != null )
            {
                videoNode.SetVideoEnabled(false);
            }
            EnsureCharacter();
            // Rank state is reset before the two requests start, so the panel does not show the
            // previous board while the new data loads. Both requests ask for page 0.
            RankService.inst.ResetState();
            StartCoroutine( NetworkCoroutines.inst.RequestRankList(0));
            StartCoroutine( NetworkCoroutines.inst.RequestMyRank(MatchSession.inst.GetUserId(), 0));
        }

        GUI.color = prevColor;
    }

	void		DrawPopupBackground()
	{
		float btnSize = Screen.height * 0.1f;
		// The popup background takes the left 45% of the screen, running from 1.3 to 8.3 button
		// units down, which is 13% to 83% of the screen height.
		Rect btnRT = new Rect( 0, btnSize * 1.3f, Screen.width * 0.45f, btnSize * 7f);
		GUI.Box( btnRT, string.Empty, GameHolder.inst.GetGameSkin().GetStyle("PopupBG"));
	}

    void        DrawErrorPopup(int errorCode)
    {
        float textSize = Screen.height * 0.075f;

        string retryStr = "Network connection is lost\n Restart";
        string errorStr = "Network Error Code " + errorCode.ToString();
        // Code 1 also turns the bottom button into Retry. The branch further down gives that
        // button a different action.
        if ( errorCode == 1 )
        {
            retryStr = "Server Connetion Failed";
        }

        DrawTintedBox( popupRect, Color.black);
        // Every element is laid out as a fraction of popupRect: the title strip takes the top 12%,
        // the image takes 15–65%, the code label starts at 60%, and the button sits at the bottom
        // edge.
        Rect rt = new Rect(popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.12f);
        DrawTintedBox( new Rect(rt.x, rt.y, rt.width, 2), new Color( 1f, 0.5f, 0f, 0.8f));
        GUI.Label( rt, retryStr, GameHolder.inst.GetGameSkin().GetStyle("Text16"));

        rt = new Rect(popupRect.x + popupRect.width * 0.35f, popupRect.y + popupRect.height * 0.15f, popupRect.width * 0.3f, popupRect.height * 0.5f);
        GUI.DrawTexture(rt, m_imgList[33]);

        rt = new Rect(popupRect.x, popupRect.y + popupRect.height * 0.6f, popupRect.width, popupRect.height * 0.12f);
        GUI.Label( rt, errorStr, GameHolder.inst.GetGameSkin().GetStyle("Text16"));

        rt = new Rect(popupRect.x + popupRect.width / 2f - textSize * 1.5f, popupRect.y + popupRect.height - textSize * 1.5f, textSize * 3f, textSize * 0.9f);
        string okStr = "OK";
        if ( errorCode == 1 )
        {
            okStr = "Retry";
        }
        if ( DrawLabeledButton(rt, okStr, Color.white) )
        {
            // Retry restarts the title through the network client. The other code clears the game
            // mode, the collections and the user data before it loads the Title scene, so the next
            // session starts from an empty state.
            if ( errorCode == 1 )
            {
                isRankingVisible = false;
                NetworkClient.RestartTitle("0.9");
            }
            else
            {
                GameModeManager.inst.SetGameMode(GameModeManager.GAMEMODE.NONE);
                GameData.Instance.ClearCollections();
                UserData.Instance.Reset();

                LoadingScreen.Instance.ChangeScene("Title");
            }
        }
    }

    void OnGUI()
    {
        // While the connection is down, only the error popup is drawn and the method returns
        // before any lobby UI. errorCode 0 means no popup, 2 means the plain "lost" popup, and 1
        // means the Retry popup.
        if ( !PhotonNetwork.connected)
        {
            int errorCode = 0;
            // An attempt still in progress leaves errorCode at 0, so no popup appears while
            // connecting.
            if ( PhotonNetwork.connecting )
            {

            }
            else
            {
                errorCode = 2;
            }
            // The ranking flag takes priority over both cases above. It selects the Retry popup
            // even while a connection attempt is still in progress.
            if ( isRankingVisible )
            {
                errorCode = 1;
            }

            if ( errorCode > 0 )
            {
                DrawErrorPopup(errorCode);
            }

            return;
        }

        switch( currentMenu )
        {
        case MAINMENU.GARAGE: 
            DrawCharacterSelection();
            break;
        case MAINMENU.UPGRADE: 
            DrawWeaponPanel();
            break;
        case MAINMENU.SKILLS: 
            DrawTrainingPanel();
            break;
        case MAINMENU.STORE: 
            DrawGoodsPanel();
            break;
        case MAINMENU.BATTLES: 
            DrawOptionPanel();
            break;
        case MAINMENU.SETTING:
            DrawOptionPanel();
            break;
        case MAINMENU.RANK:
            DrawRankPanel();
            break;
        }

		// 상단 선 표시
		DrawTintedBox( new Rect( 0, Screen.height * 0.13f, Screen.width, 1 ), new Color( 1, 1, 1, 0.1f));		
		Rect baseRT = panelRect;
		// One tab is drawn for each menu from GARAGE through BATTLES. Each tab is moved right by
		// its enum value times 1.06 panel widths, so the tab's position follows the enum's numeric
		// value.
		for (MAINMENU i = MAINMENU.GARAGE; i <= MAINMENU.BATTLES; i++)
		{
			int id = (int)i;
			baseRT = panelRect;
			baseRT.x += id * baseRT.width * 1.06f;

			if ( GUI.Button(baseRT, string.Empty, GameHolder.inst.GetGameSkin().GetStyle("Text16")) )
			{
                if ( IsWaiting )
                {
                    // This break leaves the whole for loop, not just this button. While IsWaiting
                    // is set, a click stops the remaining tabs from being drawn in this pass.
                    break;
                }

                // Leaving GARAGE for any other tab first makes sure a valid character slot is
                // selected.
                if ( currentMenu == MAINMENU.GARAGE && i != MAINMENU.GARAGE )
                {
                    EnsureCharacter();
                }

                ChangeMenu(i);                    
            }

			string menuStr = "Soldier";
			switch (i)
			{
				case MAINMENU.UPGRADE:	menuStr = "Loadout"; break;
				case MAINMENU.SKILLS:	menuStr = "Training"; break;
                case MAINMENU.STORE:	menuStr = "Store"; break;
				case MAINMENU.BATTLES:	menuStr = "Option"; break;
			}

            // The text is drawn twice: first in black, one pixel down and to the right, as a drop
            // shadow, then in white in place.
            GUI.color = Color.black;
			GUI.Label( new Rect( baseRT.x + 1, baseRT.y + 1, baseRT.width, baseRT.height), menuStr, GameHolder.inst.GetGameSkin().GetStyle("Text16"));
            GUI.color = Color.white;
            GUI.Label( baseRT, menuStr, GameHolder.inst.GetGameSkin().GetStyle("Text16"));
        }

		baseRT = panelRect;
		// The underline slot is worked out from currentMenu in the same way as the tab positions.
		// Menus at or after SETTING, other than SETTING itself, get no underline.
		baseRT.x += (int)currentMenu * baseRT.width * 1.06f;
		// Only menus before SETTING get an underline in their own slot.
		if ( currentMenu < MAINMENU.SETTING )
		{
			DrawTintedBox( new Rect( baseRT.x, Screen.height * 0.13f, baseRT.width, 2), new Color( 1f, 0.5f, 0f, 1f));
		}

		if ( currentMenu == MAINMENU.SETTING )	
		{
			// SETTING has no tab of its own, so its underline is drawn one slot to the left of its
			// computed position.
			DrawTintedBox( new Rect( baseRT.x - baseRT.width * 1.06f, Screen.height * 0.13f, baseRT.width, 2), new Color( 1f, 0.5f, 0f, 1f));
		}

		DrawLevelBar();
		DrawCurrencyBar();
        DrawTopButtons();

        DrawPopup();

        // Pending events are handled only on iOS and Android. Other platforms discard them in
        // every pass so they do not pile up.
        if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
        {
            ProcessPendingEvent();
        }
        else
        {
            ClearPendingEvent();
        }

		// Immediate-mode GUI draws in call order, so drawing the loading screen last puts it above
		// all lobby elements.
		LoadingScreen.Instance.Draw();
	}
		
    void			EnsureCharacter()
    {
        // If the current slot has no player, the method falls back to slot 0. It shows that tank,
        // selects it for the match and rebuilds the weapon node from the tank list, offset by
        // tankOffset.
        UserData.Player player = UserData.Instance.GetPlayer(CurrentSlot);
		Debug.Log("CheckCharacter = " + player);
		if ( player == null )
		{
		    CurrentSlot = 0;
		    ShowTank( CurrentSlot, true );
		    MatchSession.inst.SelectCharacter( CurrentSlot );

		    WeaponManager.Instance.MakeWeaponNode( m_listTank[CurrentSlot + tankOffset]);
		    WeaponManager.Instance.ResetWeapons();
		}
    }

    void        DrawSlotFrame(Rect rect, Color color, bool shadow = false, bool corners = false)
    {
        Color prevColor = GUI.color;
        if ( shadow )
        {
            GUI.color = new Color( 0f, 0f, 0f, 0.7f);
            // The top and left edges get a faint grey line and the bottom and right edges a darker
            // one. Each line is offset by one pixel, which gives the frame a raised look.
            DrawTintedBox( new Rect( rect.x + 1, rect.y - 1, rect.width, 1), new Color( 0.5f, 0.5f, 0.5f, 0.2f));
            DrawTintedBox( new Rect( rect.x - 1, rect.y - 1, 1, rect.height), new Color( 0.5f, 0.5f, 0.5f, 0.2f));
            DrawTintedBox( new Rect( rect.x + 1, rect.y + rect.height, rect.width, 1), new Color( 0f, 0f, 0f, 0.5f));
            DrawTintedBox( new Rect( rect.x + rect.width, rect.y + 1, 1, rect.height), new Color( 0f, 0f, 0f, 0.5f));
        }

        GUI.color = color;
        GUI.DrawTexture( rect, m_imgList[1]);

        if ( corners )
        {
            // Each corner dot's size is 0.3% of the screen height, about 3.2 px at 1080p.
            float dot = Screen.height * 0.003f;
            Color dotColor = new Color( 1f, 1f, 1f, 0.5f);
            DrawTintedBox( new Rect( rect.x, rect.y, dot, dot), dotColor);
            DrawTintedBox( new Rect( rect.x + rect.width - dot, rect.y, dot, dot), dotColor);
            DrawTintedBox( new Rect( rect.x, rect.y + rect.height - dot, dot, dot), dotColor);
            DrawTintedBox( new Rect( rect.x + rect.width - dot, rect.y + rect.height - dot, dot, dot), dotColor);
        }
        GUI.color = prevColor;
    }

    void        DrawTintedBox(Rect rect, Color color)
    {
        Color prevColor = GUI.color;
        GUI.color = color;
        // The caller's GUI.color is restored after drawing, so tinted boxes can be drawn between
        // other tinted calls without affecting them.
        GUI.DrawTexture( rect, m_imgList[30]);
        GUI.color = prevColor;
    }

    void        DrawBorder(Rect rect, Color color)
    {
        // All four lines are 1 px wide and lie inside the rect's bounds.
        DrawTintedBox( new Rect( rect.x, rect.y, rect.width, 1), color);
        DrawTintedBox( new Rect( rect.x, rect.y + rect.height - 1, rect.width, 1), color);
        DrawTintedBox( new Rect( rect.x, rect.y, 1, rect.height), color);
        DrawTintedBox( new Rect( rect.x + rect.width - 1, rect.y, 1, rect.height), color);
    }

    bool        DrawHighlightButton(Rect rect, string text, Color color, bool enabled = true)
    {
        DrawTintedBox( rect, new Color( 0f, 0f, 0f, 0.5f));
        // enabled only changes the colour of the top line here. The button still returns clicks
        // when it is disabled.
        Color lineColor = enabled ? new Color( 1f, 0.5f, 0f, 0.8f) : new Color( 0.5f, 0.5f, 0.5f, 0.8f);
        DrawTintedBox( new Rect( rect.x, rect.y, rect.width, 2), lineColor);

        // GUI.color is left set to color after the method returns, so the caller has to reset it.
        GUI.color = color;
        return GUI.Button( rect, text, GameHolder.inst.GetGameSkin().GetStyle("Text16"));
    }

    bool        DrawLabeledButton(Rect rect, string text, Color color, bool enabled = true)
    {
        DrawTintedBox( rect, new Color( 0f, 0f, 0f, 0.5f));
        Color lineColor = enabled ? new Color( 1f, 0.5f, 0f, 0.8f) : new Color( 0.5f, 0.5f, 0.5f, 0.8f);
        DrawTintedBox( new Rect( rect.x, rect.y, rect.width, 2), lineColor);

        GUI.color = color;
        return GUI.Button( rect, text, GameHolder.inst.GetGameSkin().GetStyle("Text16"));
    }

    bool        DrawBuyRow(Rect rect, string price, int currency, Color color, bool enabled = true)
    {
        return DrawPriceRow( rect, "Buy", price, currency, color, enabled, 0.2f, 0.6f);
    }

    bool        DrawUnlockRow(Rect rect, string price, int currency, Color color, bool enabled = true)
    {
        return DrawPriceRow( rect, "Unlock", price, currency, color, enabled, 0.5f, 0.65f);
    }

    bool        DrawPriceRow(Rect rect, string title, string price, int currency, Color color, bool enabled, float iconOffset, float priceOffset)
    {
        GUIStyle italicStyle = GameHolder.inst.GetGameSkin().GetStyle("Text18Italic");

        float posX = rect.x + rect.width * 0.2f;
        DrawTintedBox( rect, new Color( 0f, 0f, 0f, 0.5f));
        Color lineColor = enabled ? new Color( 1f, 0.5f, 0f, 0.8f) : new Color( 0.5f, 0.5f, 0.5f, 0.8f);
        DrawTintedBox( new Rect( rect.x, rect.y, rect.width, 2), lineColor);

        GUI.color = color;
        GUI.Label( new Rect( posX, rect.y, rect.height * 3f, rect.height), title, italicStyle);

        // Example for a rect at x 0, width 400, height 50: posX becomes 175. Buy puts the icon at
        // x 185 and the price at x 240. Unlock puts the icon at x 200 and the price at x 260.
        posX = rect.x + rect.width * 0.5f - rect.height * 0.5f;
        Texture2D icon = null;
        Rect iconRT = new Rect( posX + rect.height * iconOffset, rect.y + rect.height * 0.25f, rect.height * 0.6f, rect.height * 0.6f);
        switch ( currency )
        {
        case 0:
            icon = enabled ? m_imgList[21] : m_imgList[22];
            GUI.DrawTexture( iconRT, icon);
            break;
        case 1:
            icon = enabled ? m_imgList[23] : m_imgList[24];
            GUI.DrawTexture( iconRT, icon);
            break;
        // Currency 2 has no icon, and the price keeps the centred posX. Values other than 0–2 also
        // get no icon, but the price is still placed at priceOffset.
        case 2:
            break;
        }

        if ( currency != 2 )
        {
            posX = rect.x + rect.width * priceOffset;
        }
        // The label's width grows by one rect height for each character of the price.
        GUI.Label( new Rect( posX, rect.y, rect.height * price.Length, rect.height), price, italicStyle);

        if ( !enabled )
        {
            // A disabled row draws everything but no button, so it can never report a click.
            return false;
        }
        return GUI.Button( rect, string.Empty, GameHolder.inst.GetGameSkin().GetStyle("Text16"));
    }

    /// <summary>
    /// The rank board filled by RequestRankList, with the player's own row from RequestMyRank
    /// under it.
    /// </summary>
    void        DrawRankPanel()
    {
        Color prevColor = GUI.color;

        float unit = Screen.height * 0.1f;
        Rect titleRT = new Rect( Screen.width * 0.05f, unit * 2.3f, Screen.width * 0.6f, unit * 0.5f);
        if ( GameHolder.inst.IsJp() )
        {
            titleRT.x = Screen.width * 0.07f;
        }
        DrawTintedBox( titleRT, Color.black);
        GUI.Label( titleRT, " Ranking", GameHolder.inst.GetGameSkin().GetStyle("Text18Italic"));

        // One row a board entry under the title (the server sends a page at a time), then the own row.
        int count = RankService.inst.GetRankBoardSize();
        // Rows use the title's height, half a unit. At 1000 px high the title is at y 230, with
        // rows at 282.5, 335 and so on. Null entries are skipped and leave no gap.
        Rect rowRT = titleRT;
        for ( int i = 0; i < count; i++ )
        {
            RankService.RankBoardData data = RankService.inst.GetRankBoardData(i);
            if ( data != null )
            {
                rowRT.y += rowRT.height * 1.05f;
                DrawRankRow( rowRT, data, new Color( 0f, 0f, 0f, 0.3f));
            }
        }
        // The player's own row is separated from the board by a larger 1.25-height step.
        rowRT.y += rowRT.height * 1.25f;
        DrawRankRow( rowRT, RankService.inst.GetRankMySelfData(), new Color( 0.6f, 0.5f, 0.3f, 0.9f));

        GUI.color = prevColor;
    }

    void        DrawRankRow(Rect rowRT, RankService.RankBoardData data, Color color)
    {
        GUIStyle style = GameHolder.inst.GetGameSkin().GetStyle("Text16");
        GUI.color = color;
        GUI.DrawTexture( rowRT, m_imgList[1]);
        GUI.color = Color.white;
        // The columns split the row width 15/40/20/25, which adds up to the full width. The
        // wins/losses column is shown as "win/lose".
        GUI.Label( new Rect( rowRT.x, rowRT.y, rowRT.width * 0.15f, rowRT.height), data.rank.ToString(), style);
        GUI.Label( new Rect( rowRT.x + rowRT.width * 0.15f, rowRT.y, rowRT.width * 0.4f, rowRT.height), data.name, style);
        GUI.Label( new Rect( rowRT.x + rowRT.width * 0.55f, rowRT.y, rowRT.width * 0.2f, rowRT.height), data.win + "/" + data.lose, style);
        GUI.Label( new Rect( rowRT.x + rowRT.width * 0.75f, rowRT.y, rowRT.width * 0.25f, rowRT.height), data.score.ToString(), style);
    }
}
