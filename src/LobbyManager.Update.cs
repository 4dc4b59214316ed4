public partial class LobbyManager : UnityEngine.MonoBehaviour
{
    #region INTERNAL FUNCTIONS

    /// <summary>
    /// Counts down the status effects of the current slot. Only effects in state 1 tick, and each
    /// loses Time.deltaTime per frame. On expiry an effect is set to state 0, so later frames skip
    /// it and the expiry work runs once.
    /// </summary>
    void UpdateRoomTimers()
    {
        var effects = UserData.Instance.GetStatusEffects(CurrentSlot);
        if (effects == null)
            return;

        foreach (var key in effects.Keys)
        {
            // Entries that are null or not in state 1 are skipped. Their Duration is left
            // untouched, so a paused or finished effect keeps its remaining time.
            if (effects[key] == null || (effects[key]).state != 1)
                continue;

            effects[key].Duration -= UnityEngine.Time.deltaTime;
            if (effects[key].Duration <= 0)
            {
                // Clamping to 0 keeps a frame's overshoot from leaving a negative Duration; for
                // example, 0.01 left with a deltaTime of 0.016 would give -0.006.
                effects[key].Duration = 0;
                if (effects[key].state != 2)
                {
                    effects[key].state = 0;
                    // Amount picks which slot item is switched off: 1 maps to slot 0, 2 maps to
                    // slot 1, and any other value changes no slot. Amount is then zeroed, so it
                    // does not carry over if the effect is restarted.
                    switch (effects[key].Amount)
                    {
                        case 1:
                            UpdateSlotItem(0, (effects[key]).Id, false);
                            break;
                        case 2:
                            UpdateSlotItem(1, (effects[key]).Id, false);
                            break;
                    }
                    effects[key].Amount = 0;
                }
            }
        }

    }

    /// <summary>
    /// Counts down the item effects of the current slot. Unlike UpdateRoomTimers, it leaves state
    /// unchanged on expiry, so an expired effect stays in state 1 and calls CompleteTraining again
    /// every frame while Duration sits at 0.
    /// </summary>
    void UpdateTrainingTimers()
    {
        // A null collection for the slot means there is nothing to tick this frame.
        var effects = UserData.Instance.GetItemEffects(CurrentSlot);
        if (effects == null)
            return;

        foreach (var key in effects.Keys)
        {
            if (effects[key] == null || (effects[key]).state != 1)
                continue;

            effects[key].Duration -= UnityEngine.Time.deltaTime;
            if (effects[key].Duration <= 0)
            {
                effects[key].Duration = 0;
                // The state was already checked to be 1 above, so this branch runs each frame
                // while Duration is 0.
                if (effects[key].state > 0)
                    CompleteTraining(effects[key]);
            }
        }


    }

    #region LOCAL EVENT

    /// <summary>
    /// A remaining time of exactly 0 means "idle", so the early return keeps an idle timer from
    /// going negative.
    /// </summary>
    void UpdateMessageTimer()
    {
        if (adRemainingTime == 0)
            return;

        // Clamping to 0 on overshoot puts the timer back into the idle value that the early return
        // checks. For example, 0.02 minus a deltaTime of 0.033 becomes 0, not -0.013.
        adRemainingTime -= UnityEngine.Time.deltaTime;
        if (adRemainingTime <= 0)
            adRemainingTime = 0;
    }

    void UpdateCountdown()
    {
        if (isCountdownActive == false)
            return;

        // Time builds up until one second has passed, then OnReadMac runs once and the counter
        // goes back to 0. With steps of 0.3 s it fires on the fourth frame (1.2 s), and the 0.2 s
        // overshoot is dropped rather than carried over.
        countdownElapsed += UnityEngine.Time.deltaTime;
        if (countdownElapsed >= 1.0f)
        {
            OnReadMac();
            countdownElapsed = 0;
        }
    }
    #endregion

    #endregion

    #region UNITY built in function

    void Update()
    {
        // Button input is polled before the timers are ticked, so any handling of this frame's
        // input runs before this frame's countdowns.
        PollGameButtons();

        UpdateRoomTimers();
        UpdateTrainingTimers();
        UpdateMessageTimer();
        UpdateCountdown();
        LoadingScreen.Instance.Update();

        // Lobby statistics are refreshed every frame, but only while online.
        if (isOnline == true)
        {
            OnLobbyStatisticsUpdate();
        }

        // IsWaiting clears itself after 3 seconds of accumulated frame time, and the counter is
        // reset so the next wait starts from zero.
        if (IsWaiting == true)
        {
            elapsedTime += UnityEngine.Time.deltaTime;
            if (elapsedTime >= 3.0f)
            {
                elapsedTime = 0;
                IsWaiting = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Shows or hides one tank model, found by slot plus tankOffset. Every other tank is given the
    /// opposite visibility: visible=true shows only the chosen tank, and visible=false hides it and
    /// shows all the rest.
    /// </summary>
    void ShowTank(int slot, bool visible)
    {
        int index = slot + tankOffset;

        // Indexes at or past the end of the tank list leave every renderer and the light
        // unchanged.
        if (index >= m_listTank.Length)
            return;

        for (int i = 0; i < m_listTank.Length; ++i)
        {
            UnityEngine.Renderer[] renderers = m_listTank[i].GetComponentsInChildren<UnityEngine.Renderer>();

            foreach (UnityEngine.Renderer tankRenderer in renderers)
            {
                // Renderers whose materials array is null keep their current enabled state.
                if (tankRenderer.materials == null)
                    continue;

                if (i == index)
                    tankRenderer.enabled = visible;
                else
                    tankRenderer.enabled = !visible;
            }
        }

        // Indexes 0 to 3 set the light intensity to 1.4; any other index leaves the intensity as
        // it was.
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                m_Light.intensity = 1.4f;
                break;
        }
    }

    /// <summary>
    /// Sets the turret angle of one tank. A tank with no RotationNode component is left unchanged.
    /// </summary>
    void RotateTank(int index, float angle)
    {
        if (index >= m_listTank.Length)
            return;

        RotationNode rotationNode = m_listTank[index].GetComponent<RotationNode>();
        if (rotationNode != null)
        {
            // Tanks at index 3 and above are turned an extra half-turn. For example, 30 degrees at
            // index 4 becomes 210.
            if (index >= 3)
                angle += 180.0f;

            rotationNode.SetTurretAngle(angle);
        }
    }

    void DrawCountrySelection()
    {
        // The backdrop starts 10% of the popup's height above the popup and is 1.3 times as tall,
        // which leaves room for the list and the Select button below it.
        UnityEngine.Rect background = new UnityEngine.Rect(popupRect.x, popupRect.y - popupRect.height * 0.1f,
           popupRect.width, popupRect.height * 1.3f);

        DrawTintedBox(new UnityEngine.Rect(background.x, background.y, background.width, background.height * 1.04f), UnityEngine.Color.black);

        // The title strip is 10% of the backdrop's height. That height is also the unit for the
        // list offset (1.4 strips down), the list height (7 strips), the row height and the button
        // height.
        UnityEngine.Rect titleRect = new UnityEngine.Rect(background.x, background.y, background.width, background.height * 0.1f);
        DrawTintedBox(new UnityEngine.Rect(titleRect.x, titleRect.y, titleRect.width, 2.0f), new UnityEngine.Color(1.0f, 0.5f, 0, 0.8f));

        UnityEngine.GUI.Label(titleRect, "Country Selection", GameHolder.inst.GetSkin().GetStyle("Text16"));

        ListRect = new UnityEngine.Rect(titleRect.x, titleRect.y + titleRect.height * 1.4f,
            titleRect.width, titleRect.height * 7.0f);

        ListContentSize = new UnityEngine.Vector2(ListRect.width, ListRect.height);

        rowSize.x = titleRect.width * 1.0f;
        rowSize.y = titleRect.height * 1.0f;

        UnityEngine.Rect viewRect = new UnityEngine.Rect(ListRect.x, ListRect.y, ListContentSize.x, ListContentSize.y);
        // The content height is the row count times the row height, which is what lets the scroll
        // view scroll past the 7-row-tall view.
        UnityEngine.Rect contentRect = new UnityEngine.Rect(0, 0, rowSize.x, numRows * rowSize.y);
        UnityEngine.GUI.skin.verticalScrollbarThumb = GameHolder.inst.GetSkin().GetStyle("verticalScrollbarThumb");


        scrollPosition = UnityEngine.GUI.BeginScrollView(viewRect, scrollPosition, contentRect, false, false
            , GameHolder.inst.GetSkin().GetStyle("horizontalscrollbar2")
            , GameHolder.inst.GetSkin().GetStyle("verticalscrollbar"));

        UnityEngine.Rect rowRect = new UnityEngine.Rect(0, 0, rowSize.x, rowSize.y);
        // The row count is read from the country catalog on every draw.
        numRows = CountryCatalog.inst.GetCount();

        for (int i = 0; i < numRows; i++)
        {
            // Only rows that overlap the visible scroll window are drawn and can be clicked.
            // rowRect.y still advances for every row, so positions stay correct.
            if (rowRect.yMax >= scrollPosition.y && rowRect.yMin <= scrollPosition.y + viewRect.height)
            {
                // Within a row, the flag starts at 15% of the width and the name at 35%. The
                // highlight bar starts at 12% of the width and spans 90% of it.
                UnityEngine.Rect flagRect = new UnityEngine.Rect(rowRect.x + rowRect.width * 0.15f, rowRect.y, rowRect.width * 0.15f, rowRect.height);
                UnityEngine.Rect nameRect = new UnityEngine.Rect(rowRect.x + rowRect.width * 0.35f, rowRect.y, rowRect.width * 0.6f, rowRect.height);
                CountryCatalog.Country country = CountryCatalog.inst.GetCountry(i);
                if (country != null)
                {
                    // The selected country gets a warm, opaque tint and the other rows a faint
                    // dark one. GUI.color is reset to white afterwards so the flag and name are
                    // drawn untinted.
                    UnityEngine.GUI.color = (i == selectedCountryIndex) ? new UnityEngine.Color(0.6f, 0.5f, 0.3f, 0.9f) : new UnityEngine.Color(0, 0, 0, 0.3f);
                    UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(rowRect.x + rowRect.width * 0.12f, rowRect.y, rowRect.width * 0.9f, rowRect.height), m_imgList[1]);
                    UnityEngine.GUI.color = UnityEngine.Color.white;

                    UnityEngine.GUI.DrawTexture(flagRect, country.flag);
                    UnityEngine.GUI.Label(nameRect, country.name, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
                }

                // An invisible full-row button is drawn over the row so a click anywhere on it
                // selects that country. Only the index is stored; nothing is applied until Select
                // is pressed.
                if (UnityEngine.GUI.Button(rowRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
                {
                    selectedCountryIndex = i;
                }
            }
            rowRect.y += rowSize.y;
        }

        UnityEngine.GUI.EndScrollView();

        // The Select button is centred under the list (x at 30% of its width, 40% wide) and passes
        // the choice on through OnPopupConfirmed.
        if (DrawLabeledButton(new UnityEngine.Rect(ListRect.x + ListRect.width * 0.3f, ListRect.yMax + titleRect.height * 0.5f
            , ListRect.width * 0.4f, titleRect.height), "Select", UnityEngine.Color.white, true))
        {
            OnPopupConfirmed();
        }

    }

    void DrawPopup()
    {
        if (popupType == POPUPTYPE.NONE)
            return;

        // A half-transparent black overlay covers the whole screen behind the popup.
        DrawTintedBox(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), new UnityEngine.Color(0, 0, 0, 0.5f));

        // The country picker has its own layout, so it returns before any of the generic popup
        // parts are drawn.
        if (popupState == POPUPSTATE.COUNTRY)
        {
            DrawCountrySelection();
            return;
        }

        // 7.5% of the screen height is the size unit for the buttons. On a 1000-pixel-tall screen
        // this is 75, so each button is 225 by 67.5.
        float popupheightsingle = (UnityEngine.Screen.height * 0.075f);

        // base img
        DrawTintedBox(popupRect, UnityEngine.Color.black);

        UnityEngine.Rect titleRect = new UnityEngine.Rect(popupRect.x, popupRect.y, popupRect.width, popupRect.height * 0.12f);
        DrawTintedBox(new UnityEngine.Rect(titleRect.x, titleRect.y, titleRect.width, 2.0f), new UnityEngine.Color(1.0f, 0.5f, 0, 0.8f));

        UnityEngine.GUI.Label(titleRect, popupMessage, GameHolder.inst.GetSkin().GetStyle("Text16"));

        if (popupImage != null)
        {
            UnityEngine.Rect imageRect = new UnityEngine.Rect(popupRect.x + popupRect.width * 0.35f, popupRect.y + popupRect.height * 0.15f,
                                popupRect.width * 0.3f, popupRect.height * 0.5f);
            // For unlock popups the image is drawn at half height and moved down by a quarter, so
            // it stays centred on the same point. For example, y=100 and h=100 become y=125 and
            // h=50.
            if (popupState == POPUPSTATE.UNLOCK)
            {
                imageRect.y = imageRect.y + imageRect.height * 0.25f;
                imageRect.height = imageRect.height * 0.5f;
            }
            UnityEngine.GUI.DrawTexture(imageRect, popupImage);
        }

        if (popupState == POPUPSTATE.NICKNAME)
        {
            UnityEngine.Rect inputRect = new UnityEngine.Rect(popupRect.x + popupRect.width * 0.25f, popupRect.y + popupRect.height * 0.3f,
                                 popupRect.width * 0.5f, popupRect.height * 0.15f);

            UnityEngine.GUI.color = new UnityEngine.Color(1, 1, 1, 0.7f);

            DrawBorder(inputRect, new UnityEngine.Color(1.0f, 1.0f, 1.0f, 0.8f));
            // The text area keeps the nickname to at most 8 characters, and its result is written
            // back each frame so typing persists between frames.
            nickname = UnityEngine.GUI.TextArea(inputRect, nickname, 8, GameHolder.inst.GetSkin().GetStyle("Text16"));
        }

        // The message line below is drawn in red while the nickname is being edited, and otherwise
        // in slightly transparent white.
        UnityEngine.GUI.color = new UnityEngine.Color(1, 1, 1, 0.8f);
        if (popupState == POPUPSTATE.NICKNAME)
            UnityEngine.GUI.color = UnityEngine.Color.red;

        UnityEngine.Rect messageRect = new UnityEngine.Rect(popupRect.x, popupRect.y + popupRect.height * 0.6f,
                                             popupRect.width, popupRect.height * 0.12f);
        UnityEngine.GUI.Label(messageRect, inputText, GameHolder.inst.GetSkin().GetStyle("Text16"));

        UnityEngine.GUI.color = UnityEngine.Color.white;

        // The OK button is centred horizontally (its left edge is 1.5 units left of centre, and it
        // is 3 units wide) and sits 1.5 units above the popup's bottom edge.
        UnityEngine.Rect okRect = new UnityEngine.Rect(popupRect.x + popupRect.width / 2 - (popupheightsingle * 1.5f),
                                                                       popupRect.y + popupRect.height - (popupheightsingle * 1.5f),
                                                                       popupheightsingle * 3, popupheightsingle * 0.9f);

        // Cancel and confirm are moved 1.6 units to each side of the OK position. Because each is
        // 3 units wide, they end up 0.2 units apart, and only these two are drawn for yes/no
        // popups.
        UnityEngine.Rect cancelRect = new UnityEngine.Rect(okRect.x - popupheightsingle * 1.6f, okRect.y, okRect.width, okRect.height);
        UnityEngine.Rect confirmRect = new UnityEngine.Rect(okRect.x + popupheightsingle * 1.6f, okRect.y, okRect.width, okRect.height);

        string okLabel = "OK";
        if (popupState == POPUPSTATE.NICKNAME)
            okLabel = "CHANGE";

        switch (popupType)
        {
            case POPUPTYPE.YESNO:
                {
                    UnityEngine.Color prevColor = UnityEngine.GUI.color;

                    UnityEngine.GUI.color = UnityEngine.Color.white;
                    if (DrawLabeledButton(confirmRect, okLabel, UnityEngine.Color.white, true))
                    {
                        OnPopupConfirmed();
                    }
                    // Cancel closes the popup and also resets popupState, so an open state such as
                    // nickname editing does not carry over to the next popup.
                    if (DrawLabeledButton(cancelRect, "CANCEL", UnityEngine.Color.white, true))
                    {
                        ShowPopup(POPUPTYPE.NONE, string.Empty);
                        popupState = POPUPSTATE.NONE;
                    }

                    UnityEngine.GUI.color = prevColor;
                }
                break;

            case POPUPTYPE.OK:

                if (DrawLabeledButton(okRect, okLabel, UnityEngine.Color.white, true))
                {
                    OnPopupConfirmed();
                }
                break;
        }
    }

    /// <summary>
    /// Draws the map picker on the right-hand side. A preview of the focused map, the three fixed
    /// city buttons and the MakeRoom and QuickJoin buttons are all placed relative to buttonGroup.
    /// </summary>
    void DrawMapSelection()
    {
        float popupheightsingle = UnityEngine.Screen.height * 0.1f;

        UnityEngine.Rect buttonGroup = new UnityEngine.Rect(UnityEngine.Screen.width * 0.77f, popupheightsingle * 5.2f
                    , UnityEngine.Screen.width * 0.2f, popupheightsingle * 0.5f);

        // The preview sits above the buttons (starting 5 button-heights up, 4 tall). It is drawn
        // only while focusedButton is a valid index into mapList.
        if (focusedButton < mapList.Count)
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(buttonGroup.x, buttonGroup.y - 5 * buttonGroup.height, buttonGroup.width, buttonGroup.height * 4), mapList[focusedButton].icon);

        UnityEngine.Color prevColor = UnityEngine.GUI.color;

        UnityEngine.GUI.color = new UnityEngine.Color(1, 1, 1, 0.8f);
        for (int i = 0; i < 3; ++i)
        {
            string cityName = "Newyork";
            switch (i)
            {
                case 1:
                    cityName = "Shanghai";
                    break;
                case 2:
                    cityName = "Busan";
                    break;
            }
            // City buttons are stacked with a spacing of 1.05 button heights, so neighbours have a
            // small gap between them.
            UnityEngine.Rect cityRect = new UnityEngine.Rect(buttonGroup.x, buttonGroup.y + i * buttonGroup.height * 1.05f, buttonGroup.width, buttonGroup.height);

            // The focused city gets a bright background with dark text, and the others a faint
            // background with light text.
            UnityEngine.GUI.color = (i == focusedButton) ? new UnityEngine.Color(1, 1, 1, 1) : new UnityEngine.Color(0, 0, 0, 0.2f);
            UnityEngine.GUI.DrawTexture(cityRect, m_imgList[1]);
            UnityEngine.GUI.color = (i == focusedButton) ? new UnityEngine.Color(0.1f, 0.1f, 0.1f, 0.9f) : new UnityEngine.Color(1, 1, 1, 0.8f);
            UnityEngine.GUI.Label(cityRect, cityName, GameHolder.inst.GetSkin().GetStyle("Text16"));

            if (UnityEngine.GUI.Button(cityRect, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")))
            {
                focusedButton = i;
            }
        }

        if (DrawLabeledButton(new UnityEngine.Rect(buttonGroup.x, buttonGroup.y + 4.2f * buttonGroup.height, buttonGroup.width, buttonGroup.height)
            , "MakeRoom", new UnityEngine.Color(1, 1, 1, 0.7f), true))
        {
            CreateRoom();
        }

        // QuickJoin sits 4.2 × 1.375 = 5.775 button heights below the group's top, just under
        // MakeRoom at 4.2.
        if (DrawLabeledButton(new UnityEngine.Rect(buttonGroup.x, buttonGroup.y + 4.2f * 1.375f * buttonGroup.height, buttonGroup.width, buttonGroup.height)
            , "QuickJoin", new UnityEngine.Color(1, 1, 1, 0.7f), true))
        {
            QuickJoin();
        }
        UnityEngine.GUI.color = prevColor;
    }



    void DrawRoomList()
    {

        // 5% of the screen height is the unit for the list. Rows are 22 units wide and 1 tall,
        // starting 15 units left of and 4 units above the screen centre.
        float popupheightsingle = UnityEngine.Screen.height * 0.05f;

        UnityEngine.Rect titleposition = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - popupheightsingle * 15
            , UnityEngine.Screen.height / 2 - popupheightsingle * 4, popupheightsingle * 22, popupheightsingle);


        int cnt = 0;
        UnityEngine.Rect title = new UnityEngine.Rect(titleposition.x, titleposition.y - popupheightsingle * 1.1f, titleposition.width * 0.3f, popupheightsingle);

        DrawTintedBox(title, UnityEngine.Color.black);

        UnityEngine.GUI.Label(title, " Recently Session", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));

        // A 1-pixel vertical divider separates the room list from the map picker column.
        DrawTintedBox(new UnityEngine.Rect(UnityEngine.Screen.width * 0.74f, popupheightsingle * 5f, 1
            , UnityEngine.Screen.height * 0.65f), new UnityEngine.Color(1, 1, 1, 0.1f));

        // At most 10 rooms are shown. Rooms with no players are skipped without advancing cnt, so
        // they leave no gap in the list.
        foreach (var session in PhotonNetwork.GetRoomList())
        {
            if (cnt >= 10)
                break;

            UnityEngine.Rect btn = new UnityEngine.Rect(titleposition.x, titleposition.y + cnt * titleposition.height * 1.1f, titleposition.width, titleposition.height);

            UnityEngine.Rect mapIconRect = new UnityEngine.Rect(btn.x + popupheightsingle * 1, btn.y, popupheightsingle * 2, btn.height);
            UnityEngine.Rect nameRect = new UnityEngine.Rect(mapIconRect.x + popupheightsingle * 2.5f, btn.y, popupheightsingle * 10, btn.height);
            UnityEngine.Rect modeRect = new UnityEngine.Rect(nameRect.x + popupheightsingle * 9, btn.y, popupheightsingle * 5, btn.height);
            UnityEngine.Rect countRect = new UnityEngine.Rect(modeRect.x + popupheightsingle * 3, btn.y, popupheightsingle * 5, btn.height);
            UnityEngine.Rect stateRect = new UnityEngine.Rect(countRect.x + popupheightsingle * 2, btn.y, popupheightsingle * 5, btn.height);

            


            UnityEngine.Debug.Log(session.name + " = " + session.customProperties["RoomState"] + " / " + session.customProperties["MapType"]);
            // The mode is never changed after this line, so every row is labelled "Team".
            GameModeManager.GAMEMODE eMode = GameModeManager.GAMEMODE.TEAMBATTLE;


            int playerCount = session.PlayerCount;

            if (playerCount <= 0)
                    continue;

            int roomState = 0;
            int mapType = 0;

            // A missing RoomState or MapType key leaves the value at 0, which shows as "Making"
            // and uses the first map icon.
            if (session.CustomProperties.ContainsKey("RoomState"))
                roomState = int.Parse(session.customProperties["RoomState"].ToString());

            if (session.CustomProperties.ContainsKey("MapType"))
                mapType = int.Parse(session.customProperties["MapType"].ToString());

            string roomName = session.Name;
            string stateText = "Making";
            switch (roomState)
            {
                case 1:
                    stateText = "Ready";
                    break;
                case 2:
                    stateText = "Playing";
                    break;
            }

            UnityEngine.GUI.color = new UnityEngine.Color(0, 0, 0, 0.5f);
            UnityEngine.GUI.DrawTexture(btn, m_imgList[1]);
            UnityEngine.GUI.color = new UnityEngine.Color(1, 1, 1, 1);
            // A map type past the end of mapList draws the row without an icon.
            if (mapType < mapList.Count)
                UnityEngine.GUI.DrawTexture(mapIconRect, mapList[mapType].icon);

            UnityEngine.GUI.Label(nameRect, roomName, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
            UnityEngine.GUI.Label(modeRect, (eMode == GameModeManager.GAMEMODE.TEAMBATTLE) ? "Team" : "Survival", GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
            UnityEngine.GUI.Label(countRect, playerCount.ToString() + "/" + session.MaxPlayers.ToString(), GameHolder.inst.GetSkin().GetStyle("Text18Italic"));
            UnityEngine.GUI.Label(stateRect, stateText, GameHolder.inst.GetSkin().GetStyle("Text18Italic"));


            // Clicks on a room are ignored while another popup state is active.
            if (UnityEngine.GUI.Button(btn, string.Empty, GameHolder.inst.GetSkin().GetStyle("Text16")) && popupState == POPUPSTATE.NONE)
            {
                // A room with as many players as its maximum shows a notice instead of joining. A
                // room that is not full but already holds 8 or more players is neither joined nor
                // reported.
                if (playerCount >= session.MaxPlayers)
                {
                    ShowPopup(POPUPTYPE.OK, "Enough players for match!");
                    inputText = "Retry new match";
                }
                else if (playerCount < 8)
                {
                    JoinRoom(session.Name);                    
                }
            }
            ++cnt;
        }

        // The empty message depends on the raw room list. If rooms exist but all have zero
        // players, no rows are drawn and no message appears.
        if (PhotonNetwork.GetRoomList().Length == 0)
        {
            UnityEngine.GUI.color = new UnityEngine.Color(0, 0, 0, 0.5f);
            UnityEngine.GUI.DrawTexture(titleposition, m_imgList[1]);

            UnityEngine.Rect title2 = new UnityEngine.Rect(titleposition.x, titleposition.y + titleposition.height * 1.1f, titleposition.width, titleposition.height);
            UnityEngine.GUI.DrawTexture(title2, m_imgList[1]);
            UnityEngine.GUI.color = new UnityEngine.Color(1, 1, 1, 1);

            UnityEngine.GUI.Label(titleposition, "Currently no games are available.", GameHolder.inst.GetSkin().GetStyle("Text16"));
            UnityEngine.GUI.Label(title2, "Rooms will be listed here, when they become available.", GameHolder.inst.GetSkin().GetStyle("Text16"));
        }

        // The map picker is drawn after the list in the same GUI pass.
        DrawMapSelection();
    }
}
