using UnityEngine;
using System.Collections.Generic;

public partial class LobbyManager : MonoBehaviour
{
    public static readonly string SceneNameMenu = "DemoWorker-Scene";
    public static string SceneNameGame = "DemoWorkerGame-Scene";

    public enum CAMERATYPE
    {
        MAIN = 0,
        SUB,
    }

    public enum POPUPSTATE
    {
        NONE = 0,
        COUNTRY,
        GETGOLD,                    // 골드 부족
        BUYGOLD,                    // 골드 구매
        BUYGEM,                     // 젬 구매
        NOMATCH,
        UNLOCK,                     // 잠금해제
        NICKNAME,                   // 닉네임
        USEDEVICE,                  // 디바이스 구별
        BADUSER,
        LOGOUT,
    }

    public enum POPUPTYPE
    {
        NONE = 0,
        YESNO,
        OK,
        UNIT = NONE,                // no popup open: the soldier panel's own controls take clicks
    }

    public class ButtonEntry
    {
        public GAMEBUTTON   button;
        public string       inputName;
        public bool         held;
    }

    public enum PLAYERTYPE
    {
        USA,
        RUSSIA,
    }

    public enum GAMEBUTTON
    {
        FIRE,
        MELEE,
        SCOPE,
        GRENADE,
        RANK,
        COVER,
        CROUCH,
        SPRINT,
        GEAR,
        PAUSE,
        MAX
    }

    public enum MAINMENU
    {
        GARAGE,
        UPGRADE,
        SKILLS,
        STORE,
        BATTLES,
        SETTING,
        RANK,
        MAX
    }

    #region private 변수

    private class LobbyItem
    {
        public int                   key;
        public int                   tabId;
        public int                   selected;
        public int                   count;
        public Rect                  rect;
        public string                label;
        public string                subLabel;
        public Texture2D             icon;
        public Dictionary<int, bool> tankOptions;
    }

    private class LobbyMap
    {
        public int                  key;
        public Rect                 rect;
        public string               label;
        public string               subLabel;
        public Texture2D            icon;
    }

    private string purchaseFailedDetail;
    private Texture2D purchaseFailedIcon;
    private int countryId;
    private int selectedMapIndex;
    private bool connectFailed;
    private int touchedRow;
    private int scrollVelocity;
    private float inertiaStartTime;
    private Vector2 listWindowSize;
    private Vector2 listWindowPosition;

    #endregion

    public void OnBuyFailed()
    {
        ShowPurchaseFailed();
    }

    public void ShowPurchaseFailed()
    {
        ShowPopup(POPUPTYPE.OK, "In-app purchase Failed");
        purchaseFailedDetail = "Please try again later";
        purchaseFailedIcon = m_imgList[14];
    }

    // 네트워크 그룹에 정보 셋팅
    private void SetNetworkInfo()
    {
        // Without a local player there is nothing to publish to, so no loadout or stats are set.
        if( PhotonNetwork.player == null )
            return;

        // Slots 0 and 1 come from the same selected character; slot 0's count is published as the equip
        // item and slot 1's as the sub weapon.
        UserData.ItemSlotEntry primarySlot = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetSelectedCharacter(), (int)UserData.ITEMSLOT.PRIMARY);
        if( primarySlot != null )
        {
            Debug.Log("OnPlayerNetworkSlot =" + primarySlot.Count);
            ItemUtil.SetEquipItem(PhotonNetwork.player, primarySlot.Count);
        }

        UserData.ItemSlotEntry secondarySlot = UserData.Instance.ItemSlotInfo(MatchSession.inst.GetSelectedCharacter(), (int)UserData.ITEMSLOT.SECONDARY);
        if( secondarySlot != null )
        {
            ItemUtil.SetSubWeapon(PhotonNetwork.player, secondarySlot.Count);
        }

        // Team starts as none, and kill, death, score and assist are zeroed so each match begins
        // from zero for this player.
        TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.none);

        ItemUtil.SetKill(PhotonNetwork.player, 0);
        ItemUtil.SetDeath(PhotonNetwork.player, 0);
        ItemUtil.SetScore(PhotonNetwork.player, 0);
        ItemUtil.SetAssist(PhotonNetwork.player, 0);

        ItemUtil.SetCountry(PhotonNetwork.player, countryId);

        ItemUtil.SetTitleItem(PhotonNetwork.player, UserData.Instance.ReturnCurrentUsedTitle());
    }
    
    // A new room was created
    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom");
    }

    // No new room could be created
    public void OnPhotonCreateRoomFailed()
    {
        ErrorDialog = "Error: Can't create room (room name maybe already used).";
        Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
    }

    // No room was joined 
    public void OnPhotonJoinRoomFailed( object[] cause  )
    {
        // This reads cause[1], so the array must hold at least two entries or this throws.
        ErrorDialog =  "Error: Can't join room (full or unknown room name). " + cause[1];
        Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
    }

    // No matching room found to join
    public void OnPhotonRandomJoinFailed()
    {
        ErrorDialog = "Error: Can't join random room (none found).";
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
        // A failed random join falls back to creating a room, so the player does not stay in the
        // lobby.
        CreateRoom();
    }

    // A new room was created. Called locally when you created a room
    public void OnCreatedRoom()
    {
        Debug.Log("OnCreatedRoom");
        switch(selectedMapIndex)
        {
            case 0:
                SceneNameGame = "WorldWar_01";
                break;
            case 1:
                SceneNameGame = "WorldWar_03";
                break;
            case 2:
                SceneNameGame = "WorldWar_04";
                break;
        }

        SceneNameGame = "Room";
        PhotonNetwork.LoadLevel(SceneNameGame);
    }

    //called after Disconnection from Photon when the virtual room is exited
    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("Disconnected from Photon.");
    }

    // called when the connection to the photon master got established but failed afterwards.
    public void OnFailedToConnectToPhoton(object parameters)
    {
        connectFailed = true;
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
    }
    
    // Called when connected to the master - Joins the lobby or if you don't want this - something else.
    public void OnConnectedToMaster()
    {
        Debug.Log("As OnConnectedToMaster() got called, the PhotonServerSetting.AutoJoinLobby must be off. Joining lobby by calling PhotonNetwork.JoinLobby().");
        // The log assumes AutoJoinLobby is off, so the lobby is joined here by hand after the
        // master connection.
        PhotonNetwork.JoinLobby();
    }

    // This is useful usually so that we can show how many players we have on the servers. You would call this a few times, unlike the initial value which we call only once when this game scene loads
    public void OnLobbyStatisticsUpdate()
    {
        Debug.Log(PhotonNetwork.countOfPlayers.ToString() + " Players Online");
    }

    void OnApplicationQuit()
    {
        OnLobbyStatisticsUpdate();
    }

    private void ServerConnect()    // 서버에 접속하는 함수
    {
        // The connect runs as a coroutine so it can span several frames without blocking the menu.
        StartCoroutine(NetworkCoroutines.inst.ConnectToPhoton());
    }

    /// <summary>
    /// A one-finger touch drags the list, and a flick on release starts inertia that decays
    /// linearly to zero over inertiaDuration. With zero or two or more fingers, only the inertia
    /// runs and any pending row tap is dropped.
    /// </summary>
    private void MoveScrollInCircle()
    {
        if (Input.touchCount != 1)
        {
            // -1 means no row is waiting to be selected.
            touchedRow = -1;
            if (scrollVelocity != 0)
            {
                // Compute how far along the inertia has progressed, as a proportional of max inertia
                float t = (Time.time - inertiaStartTime) / inertiaDuration;

                // If we've gone too far past the background limits, reverse direction of speed
                if (scrollPosition.y <= 0 || scrollPosition.y >= numRows * rowSize.y - listWindowSize.y)
                    scrollVelocity = -scrollVelocity;

                // Lerp interpolates between 2 values, used here to make speed less as the removeal becomes more recent
                float easedSpeed = Mathf.Lerp(scrollVelocity, 0, t);
                // The speed falls linearly with t, e.g. a flick of 800 at t = 0.5 moves 400 per
                // second, and at t = 1 it stops.
                scrollPosition.y += easedSpeed * Time.deltaTime;

                // cancel inertial movement at end
                if (t >= 1.0f)
                    scrollVelocity = 0;
            }
        }
        else
        {
            Touch touch = Input.touches[0];
            bool touchInWindow = ScrollWindowContainsTouchPoint(touch.position);
            if (touch.phase == TouchPhase.Began && touchInWindow)
            {
                // handle initial start only
                touchedRow = CalculateRowFromTouchPosition(touch.position);
                // A new touch stops any running inertia.
                scrollVelocity = 0;
            }
            else if (touch.phase == TouchPhase.Canceled || !touchInWindow)
            {
                // touch is no longer on display area, cancel any inertial panning
                touchedRow = -1;
            }
            else if (touch.phase == TouchPhase.Moved && touchInWindow)
            {
                // Any movement cancels the pending tap, so a drag never selects a row.
                touchedRow = -1;
                // handle manual touch movement
                scrollPosition.y += touch.deltaPosition.y;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                // Only a touch that began in the window and ended without moving still holds a
                // row, and that counts as a selection.
                if (touchedRow > -1 && touchInWindow)
                    Debug.Log("Player selected row " + touchedRow);
                else
                {
                    // handle touch release
                    if (Mathf.Abs(touch.deltaPosition.y) >= 10)
                        scrollVelocity = (int)(touch.deltaPosition.y / touch.deltaTime);
                    // The flick speed is pixels per second, e.g. 20 px in a 0.02 s frame gives
                    // 1000. A last-frame move under 10 px keeps the earlier speed, but the inertia
                    // clock restarts either way.
                    inertiaStartTime = Time.time;
                }
            }
        }
    }

    private class ItemCount
    {
        public int      key;
        public int      count;
    }

    /// <summary>
    /// The touch y is flipped from bottom-up to top-down, offset by the scroll and divided by the
    /// row height. For example, screen 1000, touch y 700, scroll 100 and row 80 give (300+100)/80 =
    /// row 5. The result is capped at the last row, numRows - 1.
    /// </summary>
    private int CalculateRowFromTouchPosition(Vector2 pos)
    {
        float yPos = Screen.height - pos.y;

        // take into consideration how far we have scrolled
        yPos += scrollPosition.y;

        // calculate base on y touch position which row this touch is for, assumes 1 column
        int row = (int)(yPos / rowSize.y);

        // cap rows at maximum row index
        row = Mathf.Min(row, numRows - 1);

        return row;
    }

    private bool ScrollWindowContainsTouchPoint(Vector2 point)
    {
        // The y is flipped to a top-left origin to match the window rect.
        Vector2 correctedPoint = new Vector2(point.x, Screen.height - point.y);
        Rect correctRect = new Rect(listWindowPosition.x, listWindowPosition.y, listWindowSize.x, listWindowSize.y);
        return correctRect.Contains(correctedPoint);
    }
}
