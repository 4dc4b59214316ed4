/*
 * Drives the end-of-match result screen. OnResult records the outcome and computes score and
 * reward values from the local player's stats. It then adds gold, experience and outcome counters
 * to the user and ranking data and starts coroutines that send those totals to the server. Update
 * runs a timer-driven RESULTSTATE machine that resets match state and loads the lobby when its
 * time runs out, and the room master closes the room once while a result is showing. OnGUI draws
 * the panels for the current state with immediate-mode GUI, tinting one texture loaded in Start.
 * Headshots must be counted through AddHeadshot before OnResult runs to be included in the granted
 * totals.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

//=====================================================================[UX_Result]
public class UX_Result : MonoBehaviour {

    //------------------------------------------------------------------
    // 리소스 이미지
    public Texture2D[] m_imgList;

    //------------------------------------------------------------------
    // 전체 결과창 상태
    public enum RESULTSTATE {
        /// <summary>
        /// Idle state: Update and OnGUI do nothing while it holds, and only OnResult moves the
        /// screen out of it.
        /// </summary>
        NONE = 0,                   // 결과창 해제중일때 
        RESULT,                     // 결과창 [유저 정보/보상]
        SCORE,                      // 점수판 [유저 점수]
        REWARD,                     // 보상창
        FINISH,                     // 종료창

        MAX
    };
    /// <summary>
    /// Current screen state; Update advances it on timers and OnGUI chooses which panels to draw
    /// from it.
    /// </summary>
    private RESULTSTATE m_resultState = RESULTSTATE.NONE;

    //------------------------------------------------------------------
    // 결과창 타입
    public enum RESULTTYPE {
        WIN = 0,
        DRAW,
        LOST,
        INVALID,
        MAX
    }
    /// <summary>
    /// Stays DRAW until OnResult stores the real outcome, which then drives the bonus, the headline
    /// text and the win/lose/draw counters.
    /// </summary>
    private RESULTTYPE m_resultType = RESULTTYPE.DRAW;

    //------------------------------------------------------------------
    private Rect m_mainRTPos;
    /// <summary>
    /// Score, kills and deaths are captured by UpdatePlayerInfo at result time, then shown by the
    /// GUI and granted by GrantRewards.
    /// </summary>
    private int m_scoreVal      = 0;
    private int m_killVal       = 0;
    private int m_deadVal       = 0;
    /// <summary>
    /// Seconds spent in the current state; OnResult and every state change reset it, and the lobby
    /// button's countdown is derived from it.
    /// </summary>
    private float m_fTimer      = 0f;
    /// <summary>
    /// Gold and experience are both derived from m_scoreVal by integer division in
    /// UpdatePlayerInfo.
    /// </summary>
    private int m_addGoldVal    = 0;
    private int m_addExpVal     = 0;
    /// <summary>
    /// Grows by one per AddHeadshot call and is added to both the player record and the ranking
    /// data in GrantRewards.
    /// </summary>
    private int m_addHeadshotVal    = 0;
    private int m_addGemVal     = 0;
    private int m_addBonusVal   = 0;
    /// <summary>
    /// In survival mode this holds the count of players still alive when the result is taken;
    /// GrantRewards treats a value of 1 as a survival win.
    /// </summary>
    private int m_rankVal       = 1;                     // 순위
    /// <summary>
    /// Only ever raised by RefreshMaxRank; it multiplies the win and draw score bonus.
    /// </summary>
    private int m_maxRankVal    = 1;                     // 최대 참가 인원
    /// <summary>
    /// One-shot flag so the master closes the room only on the first Update after a result starts.
    /// </summary>
    private bool m_bUpdateRank  = true;

    //------------------------------------------------------------------
    // 보상 상태
    public enum REWARDSTATE {
        /// <summary>
        /// Animation phases stored in RewardItem.m_state.
        /// </summary>
        MARK_ZOOMIN = 0,
        MARK_ZOOMOUT,
        ITEM_ZOOMIN,
        ITEM_ZOOMOUT,
        GLOW,

        MAX
    }

    //------------------------------------------------------------------
    // 시스템 전역
    private static UX_Result g_instance = null;
    /// <summary>
    /// Lazily finds the scene's UX_Result on first access and caches it; if none exists it logs and
    /// returns null, and the search runs again on the next access.
    /// </summary>
    public static UX_Result Instance {
        get {
            if( g_instance==null ) {
                g_instance = GameObject.FindObjectOfType(typeof(UX_Result)) as UX_Result;
                if( g_instance==null ) {
                    Debug.Log("Could not locate a UX_Result object. You have to have exactly one UX_Result in the scene.");
                }
            }
            return g_instance;
        }
    }

    //------------------------------------------------------------------
    public class RewardItem {
        /// <summary>
        /// m_state holds the current REWARDSTATE phase, and the three rects hold the scaled areas
        /// for the mark, the item and the glow.
        /// </summary>
        public REWARDSTATE  m_state;          // 상태
        public int          m_value;          // 상태값

        public Rect  m_markRT;            // 표식 스케일
        public Rect  m_itemRT;            // 아이템 스케일
        public Rect  m_glowRT;            // 광원 스케일     

        public float m_fTimer;
    };

    //------------------------------------------------------------------
    void Start( ) {
        // 결과 이미지 리소스 로딩
        m_imgList = new Texture2D[4];
        // Start replaces any array assigned in the inspector. OnMenuRect draws every rectangle and
        // line with index 3, tinted through GUI.color.
        m_imgList[0] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
        m_imgList[1] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
        m_imgList[2] = Resources.Load("UI/Control/ui_dot_green") as Texture2D;
        m_imgList[3] = Resources.Load("UI/Control/ui_dot_white") as Texture2D;

        // 결과창 위치
        m_mainRTPos = new Rect(0f, 0f, Screen.width, Screen.height*0.3f);
    }

    //------------------------------------------------------------------
    // 최대 인원 갱신
    public void RefreshMaxRank( ) {
        // Keeps the largest player count seen, so players leaving do not shrink the bonus; counts
        // of 6 then 4 leave the value at 6.
        int playerCount = PlayerManager.inst.GetPlayerCount();
        if( playerCount > m_maxRankVal ) {
            m_maxRankVal = playerCount;
        }
    }

    //------------------------------------------------------------------
    // UpdatePlayerInfo
    void UpdatePlayerInfo( ) {        
        // 먼저 플레이어를 가지고온다.
        PhotonPlayer player = PlayerManager.inst.GetLocalPlayer();
        // Without a local player nothing is recomputed, so the fields keep their earlier values.
        if ( player == null ) {
            return;
        }

        // 보상 셋팅하기
        int scoreValue = ItemUtil.GetScore(player);
        // The win bonus is maxRank times 50, or times 100 in survival. With 8 players a survival
        // win adds 800 and another mode adds 400, while a draw adds 8*10=80 in any mode. LOST and
        // INVALID add nothing.
        int rankBonus = 50;
        if( GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL ) {
            rankBonus = 100;
        }
        switch (m_resultType) {
            case RESULTTYPE.WIN:
                scoreValue += m_maxRankVal * rankBonus;
                break;
            case RESULTTYPE.DRAW:
                scoreValue += m_maxRankVal * 10;
                break;
        }

        m_scoreVal = scoreValue;
        m_killVal  = ItemUtil.GetKill(player);
        m_deadVal  = ItemUtil.GetDeath(player);
        
        // Integer division truncates: a score of 800 gives 266 experience and 200 gold.
        m_addExpVal  = m_scoreVal/3; 
        m_addGoldVal = m_scoreVal/4; 

        GameModeManager.GAMEMODE gameMode = GameModeManager.inst.GetGameMode();
        if( gameMode == GameModeManager.GAMEMODE.SURVIVAL ) {
            // Survival rank is the number of players still alive, so the last one standing gets 1.
            m_rankVal = PlayerManager.inst.CountAlivePlayers();
        } else {
            m_rankVal = PlayerManager.inst.GetLocalRank();
        }

        Debug.Log( "UpdatePlayerInfo = " + m_scoreVal + "/" + m_addExpVal + "/" + m_addGoldVal );
    }

    //------------------------------------------------------------------
    public void AddHeadshot( ) {
        // The headshot count is only read when GrantRewards runs, so calls made after OnResult are
        // not granted for this match.
        m_addHeadshotVal ++;
    }

    //------------------------------------------------------------------
    public void AddGem( ) {
        m_addGemVal ++;
    }

    //------------------------------------------------------------------
    public void AddBonus( ) {
        m_addBonusVal ++;
    }

    //------------------------------------------------------------------
    // 결과창 표현하기
    // 표현순서 [유저 정보/보상 -> 점수판 -> 보상창 -> 종료창]
    public void OnResult(RESULTTYPE result) {
        Debug.Log("OnResult = " + result);

        // Entering RESULT with the timer at zero starts Update's 20 second countdown and the lobby
        // button's countdown together.
        m_resultState   = RESULTSTATE.RESULT;
        m_resultType    = result;
        m_fTimer        = 0f;

        // Calls UpdatePlayerInfo before GrantRewards because GrantRewards reads the score, kill,
        // death, gold and experience values it fills in.
        PlayerManager.inst.SetShowTeams( true );

        // 결과 정보 갱신 [Exp]
        UpdatePlayerInfo();

        // 보상 셋팅하기
        PlayerNode node = PlayerManager.inst.GetLocalNode();
        // Cancels aiming and greys out the local character while the result is shown, when a local
        // node exists.
        if ( node != null ) {
            node.CancelAim();
            node.SetGrayScaleEnabled( true );
        }

        // Reward [GOLD, EXP 갱신]
        GrantRewards();
    }

    //------------------------------------------------------------------
    // 보상정보 갱신(GOLD/EXP)
    public void GrantRewards() {
        // DB 정보 가져오기
        int goldVal = UserData.Instance.GetUserProperty( UserData.USERPROPERTY.GOLD );
        
        // Adds the match gold to the stored total and writes the sum back through SetUserProperty.
        goldVal += m_addGoldVal;

        // DB Update
        UserData.Instance.SetUserProperty( UserData.USERPROPERTY.GOLD, goldVal );

        // The kill, death, headshot and outcome counters below go into the record for
        // MatchSession's character slot; NetworkUpdateCurrentInfo reads the same slot when it
        // sends.
        UserData.Player pLVInfo = UserData.Instance.GetPlayer( MatchSession.inst.GetCharacterSlot() );

        // Experience is added through AddScore rather than written directly.
        UserData.Instance.AddScore( MatchSession.inst.GetCharacterSlot(), m_addExpVal );
 
        // massive data
        pLVInfo.kill += m_killVal;
        pLVInfo.death += m_deadVal;
        pLVInfo.Headshot += m_addHeadshotVal;


        // 랭킹 정보 갱신       
        RankService.RankBoardData pAccountData = RankService.inst.GetRankMySelfData();

        // 점수 랭킹
        pAccountData.score += m_scoreVal/10;
        // The ranking score gets a tenth of the match score by integer division, so 800 adds 80
        // and 9 adds 0.
        pAccountData.kill += m_killVal;
        pAccountData.headshot += m_addHeadshotVal;

        // 서바이벌
        GameModeManager.GAMEMODE gameMode = GameModeManager.inst.GetGameMode();
        if( gameMode == GameModeManager.GAMEMODE.SURVIVAL ) {
            // A survival win depends only on rank 1, not on m_resultType.
            if( m_rankVal == 1 ) {
                pLVInfo.SurvivalWin ++;
                pAccountData.survivalWin ++;
            }
        }

        // INVALID changes neither counter. A draw is counted only on the player record, because
        // the ranking data gets no draw increment.
        if ( m_resultType != RESULTTYPE.INVALID ) {
            switch( m_resultType ) {
                case RESULTTYPE.WIN:
                    pLVInfo.Win ++;
                    pAccountData.win ++;
                    break;
                case RESULTTYPE.LOST:
                    pLVInfo.Lose ++;
                    pAccountData.lose ++;
                    break;
                case RESULTTYPE.DRAW:
                    pLVInfo.Draw ++;
                    break;
            }
        }  

        // Starts three coroutines in this order: refresh the user info, send the level record,
        // then send the ranking record.
        UpdateCurrentInfo();
        NetworkUpdateCurrentInfo();
        NetworkUpdateRankInfo();
    }


    //------------------------------------------------------------------
    // 현재 갱신된 정보 보기
    void UpdateCurrentInfo( ) {
        // The coroutine runs on this MonoBehaviour, so Unity stops it if this object is disabled
        // or destroyed.
        StartCoroutine( NetworkCoroutines.inst.RefreshUserInfo() );
    }

    //------------------------------------------------------------------
    // 레벨 정보 서버 전송
    void NetworkUpdateCurrentInfo() {
        UserData.Player pLVInfo = UserData.Instance.GetPlayer( MatchSession.inst.GetCharacterSlot() );
        // When the slot has no record, nothing is sent.
        if( pLVInfo == null ) {
            return;
        }

        // Sends the record's accumulated totals, not just this match's increments.
        StartCoroutine( NetworkCoroutines.inst.SendPlayerResult( 
                                                    MatchSession.inst.GetCharacterSlot(),
                                                    pLVInfo.Score,
                                                    pLVInfo.Win,
                                                    pLVInfo.Lose,
                                                    pLVInfo.Draw,
                                                    pLVInfo.kill,
                                                    pLVInfo.death,
                                                    pLVInfo.Headshot,
                                                    pLVInfo.SurvivalWin ) );
    }

    //------------------------------------------------------------------
    // 랭킹 정보 서버 전송
    void NetworkUpdateRankInfo() {
        RankService.RankBoardData pUserRank = RankService.inst.GetRankMySelfData();
        Debug.Log( "pUserRank = " + pUserRank );
        // When there is no ranking data, nothing is sent.
        if( pUserRank == null ) {
            return;
        }

        StartCoroutine( NetworkCoroutines.inst.SendRankResult( 
                                                    MatchSession.inst.GetCharacterSlot(),
                                                    pUserRank.score,
                                                    pUserRank.win,
                                                    pUserRank.lose,
                                                    pUserRank.kill,
                                                    pUserRank.headshot,
                                                    pUserRank.survivalWin ) );
    }

    //------------------------------------------------------------------
    void Update () {
        // RESULT returns to the lobby after 20 seconds and FINISH after 10. SCORE moves to REWARD
        // after 1 second, and the REWARD check of 0 is met on its first frame, so the state passes
        // straight on to FINISH.
        switch( m_resultState ) {
            case RESULTSTATE.RESULT: {
                    m_fTimer += Time.deltaTime;
                    if( m_fTimer >= 20f ) {
                        // State goes to NONE right after OnStopResult so the lobby load is
                        // triggered only once.
                        OnStopResult();
                        m_fTimer = 0f;
                        m_resultState = RESULTSTATE.NONE;
                    }
                }
                break;
            case RESULTSTATE.SCORE: {
                    m_fTimer += Time.deltaTime;
                    if( m_fTimer >= 1f ) {
                        m_fTimer = 0f;
                        m_resultState = RESULTSTATE.REWARD;
                    }
                }
                break;
            case RESULTSTATE.REWARD: {
                    m_fTimer += Time.deltaTime;
                    if( m_fTimer >= 0f ) {
                        m_fTimer = 0f;
                        m_resultState = RESULTSTATE.FINISH;
                    }
                }
                break;
            case RESULTSTATE.FINISH: {
                    m_fTimer += Time.deltaTime;
                    if( m_fTimer >= 10f ) {
                        OnStopResult();
                        m_fTimer = 0f;
                        m_resultState = RESULTSTATE.NONE;
                    }
                }
                break;
        }

        // 룸 닫기
        if( m_resultState >= RESULTSTATE.RESULT ) {
            // Only the room master closes the room, and m_bUpdateRank keeps this to the first
            // qualifying frame.
            if( m_bUpdateRank && PlayerManager.inst.IsLocalMaster() ) {
                PlayerManager.inst.SetRoomOpen(false);

                m_bUpdateRank = false;
            }
        }   
    }

    //------------------------------------------------------------------
    void FixedUpdate () { 
    }

    //------------------------------------------------------------------
    // close result
    void OnStopResult( ) {
        // Restore Trial Count
        MatchSession.inst.SetTrialCount(1);

        // 초기화
        PlayerManager.inst.ClearRoomState();

        // Lobby Scene
        NetworkClient.LoadLobby();
    }

    //------------------------------------------------------------------
    // 결과창 메인 정보
    void OnResultMain( ) {
        // Dims the whole screen with a 40% black overlay behind the result panels.
        OnMenuRect(new Rect(0f, 0f, Screen.width, Screen.height), new Color(0f, 0f, 0f, 0.4f));

        // Starts as the draw text; the switch replaces it for win, loss and invalid.
        string resultInfo = "D R A W";
        switch (m_resultType) {
            case RESULTTYPE.WIN:
                resultInfo = "V I C T O R Y";
                break;
            case RESULTTYPE.LOST:
                resultInfo = "D E F E A T";
                break;
            case RESULTTYPE.INVALID:
                resultInfo = "I N V A L I D";
                break;
        }

        // 결과 정보
        GUI.color = Color.black;
        // Draws the label in black one pixel down and right, then in white on top, giving a drop
        // shadow.
        GUI.Label( new Rect(m_mainRTPos.x+1, m_mainRTPos.y+1, m_mainRTPos.width, m_mainRTPos.height), resultInfo, GameHolder.inst.GetResManager().GetStyle("Text64") );
        GUI.color = Color.white;
        GUI.Label( m_mainRTPos, resultInfo, GameHolder.inst.GetResManager().GetStyle("Text64") );

        PhotonPlayer player = PlayerManager.inst.GetLocalPlayer();
        if ( player != null ) {
            bool bSurvivalUser = false;
            // The flag passed to the scoreboard is true only for a win while the local player is
            // on the red team.
            if( m_resultType == RESULTTYPE.WIN && TeamResolver.GetTeam(player)==PunTeams.Team.red ) {
                bSurvivalUser = true;
            }

            PlayerManager.inst.DrawScoreboardPanel( bSurvivalUser );
        }
    }

    //------------------------------------------------------------------
    // 결과창 스코어
    void OnResultScore( ) {
        //-------------------[title]
        if( GameModeManager.inst.GetGameMode() != GameModeManager.GAMEMODE.SURVIVAL ) {
            // The scoreboard and reward titles and the score, rank and kill/death columns are
            // drawn only in survival mode.
            return;
        }

        // Saves GUI.color and restores it at the end so later GUI calls keep their tint.
        Color oldColor = GUI.color;

        // Titles sit four title heights above mid-screen: at 1080 pixels high the title height is
        // 54 and the row starts at y 540-216=324.
        float titleHeight = Screen.height*0.05f;
        Rect rt = new Rect( Screen.width*0.08f, Screen.height/2-titleHeight*4f, 
                            Screen.width*0.4f, titleHeight );    
        GUI.Label( new Rect(rt.x, rt.y-rt.height, rt.width, rt.height), "Scoreboard", GameHolder.inst.GetResManager().GetStyle("Text18Italic") );
        // Draws a 2 pixel underline just above the title row, under each of the two headings.
        OnMenuRect(new Rect(rt.x, rt.y-3f, rt.width, 2f), new Color(1f, 1f, 1f, 0.9f) );

        rt.x = Screen.width*0.52f;
        GUI.Label( new Rect(rt.x, rt.y-rt.height, rt.width, rt.height), "Reward", GameHolder.inst.GetResManager().GetStyle("Text18Italic") );
        OnMenuRect(new Rect(rt.x, rt.y-3f, rt.width, 2f), new Color(1f, 1f, 1f, 0.9f) );

        //-------------------[main]
        Rect bgRT = new Rect( m_mainRTPos.x+m_mainRTPos.width*0.13f, m_mainRTPos.height*1.3f, 
                            m_mainRTPos.width*0.35f, m_mainRTPos.height*0.2f );
        // Each value cell is half the background width and 1.5 times its height, with its caption
        // placed 0.7 heights above.
        Rect matchTitleRT = new Rect( bgRT.x, bgRT.y, bgRT.width*0.5f, bgRT.height*1.5f );

        GUI.Label( matchTitleRT, m_scoreVal.ToString(), GameHolder.inst.GetResManager().GetStyle("Text28Italic") );     
        Rect hudRT = new Rect( matchTitleRT.x, matchTitleRT.y-bgRT.height*0.7f, matchTitleRT.width, bgRT.height );
        GUI.Label( hudRT, "#SCORE", GameHolder.inst.GetResManager().GetStyle("Text16") );

        matchTitleRT.x = bgRT.x+bgRT.width*0.5f;
        GUI.Label( matchTitleRT, m_rankVal.ToString(), GameHolder.inst.GetResManager().GetStyle("Text28Italic") );
        hudRT = new Rect( matchTitleRT.x, matchTitleRT.y-bgRT.height*0.7f, matchTitleRT.width, bgRT.height );
        GUI.Label( hudRT, "#RANK", GameHolder.inst.GetResManager().GetStyle("Text16") );

        // extend KD info
        matchTitleRT = new Rect( bgRT.x, bgRT.y+bgRT.height*2.4f, bgRT.width*0.5f, bgRT.height*1.5f );       
        // Three columns are drawn: kills, deaths and the kill/death ratio.
        for( int i = 0; i < 3; i++ ) {
            string kdInfo = m_killVal.ToString();
            switch( i ) {
                case 1:
                    kdInfo = m_deadVal.ToString( );
                     break;
                case 2:   // Kill/Death
                    // The float division does not throw on zero deaths, and the checks below
                    // replace its result. Kills 7 and deaths 2 show "3.50", zero kills show "0"
                    // even with zero deaths, and kills 5 with deaths 0 show "INFINITY".
                    float fRatio = (float)m_killVal/(float)m_deadVal;
                    kdInfo = string.Format("{0:F2}", fRatio);
                    if( m_killVal == 0 ) {
                        kdInfo = "0";
                    } else if( m_deadVal == 0 ) {
                        kdInfo = "INFINITY";
                    } 
                    break;
            }

            // Columns are spaced by 0.3 of the background width, starting at bgRT.x.
            matchTitleRT.x = bgRT.x+i*bgRT.width*0.3f;        
            GUI.Label( matchTitleRT, kdInfo, GameHolder.inst.GetResManager().GetStyle("Text28Italic") );

            hudRT = new Rect( matchTitleRT.x, matchTitleRT.y-bgRT.height*0.7f, matchTitleRT.width, bgRT.height );
            string info = "KILLS";
            switch( i ) {
                case 1:
                    info = "DEATHS";
                    break;
                case 2:
                    info = "K/D RATIO";
                    break;
            }
            GUI.Label( hudRT, info, GameHolder.inst.GetResManager().GetStyle("Text16") );
        }

        GUI.color = oldColor;
    }

    //------------------------------------------------------------------
    // 보상
    void OnResultReward( ) {
        Color oldColor = GUI.color;

        // reward highlight
        Rect titleRT = new Rect( 
                                    m_mainRTPos.x+m_mainRTPos.width*0.55f, m_mainRTPos.height*1.3f, 
                                    m_mainRTPos.width*0.35f, m_mainRTPos.height*0.2f);
        Rect matchTitleRT = new Rect( titleRT.x, titleRT.y, titleRT.width*0.5f, titleRT.height*1.5f );

        // Shows the session's user name under the PLAYER caption in the right-hand panel.
        GUI.Label( matchTitleRT, MatchSession.inst.GetUserName(), GameHolder.inst.GetResManager().GetStyle("Text28Italic") );     
        Rect hudRT = new Rect( matchTitleRT.x, matchTitleRT.y-titleRT.height*0.6f, matchTitleRT.width, titleRT.height );
        GUI.Label( hudRT, "PLAYER", GameHolder.inst.GetResManager().GetStyle("Text16") );

        // Exp
        matchTitleRT.x = titleRT.x+titleRT.width*0.5f;
        // The experience bar is a 2 pixel line at 80% of the cell width, drawn white as the track.
        Rect exrt = new Rect( matchTitleRT.x, matchTitleRT.y+matchTitleRT.height*0.7f, 
                            matchTitleRT.width*0.8f, 2f );       
        // GetExpProgress turns the slot's stored score into the fraction used as the fill width.
        float ratio = GameData.Instance.GetExpProgress( UserData.Instance.GetScore( MatchSession.inst.GetCharacterSlot() ) );
        OnMenuRect(exrt, Color.white );
        // The group clips the full-width orange rect to width times ratio, so a ratio of 0.25 on a
        // 200 pixel bar shows 50 pixels.
        GUI.BeginGroup( new Rect(exrt.x, exrt.y, exrt.width*ratio, exrt.height) );
        OnMenuRect(new Rect(0f, 0f, exrt.width, exrt.height), new Color( 1f, 0.5f, 0f, 0.8f) );
        GUI.EndGroup();

        // FindExpIndex gives a zero-based level index, so the label adds 1.
        int cur_lv = GameData.Instance.FindExpIndex( UserData.Instance.GetScore( MatchSession.inst.GetCharacterSlot() ) );
        Rect lvRT = new Rect( matchTitleRT.x, matchTitleRT.y+matchTitleRT.height*0.4f, matchTitleRT.width*0.8f, titleRT.height*0.2f );    
        GUI.Label( lvRT, "Lv "+(cur_lv+1).ToString(), GameHolder.inst.GetResManager().GetStyle("Text8") );

        // extend reward info
        Rect matchrt = new Rect( titleRT.x, titleRT.y+titleRT.height*2.4f, 
                                titleRT.width*0.5f, titleRT.height*1.5f ); 
        // Columns show experience, gold and a third GEM column whose value stays 0 because the
        // switch has no case for 2.
        for( int i = 0; i < 3; i++ ) {
            int rewardVal = 0;
            switch( i ) {
                case 0:
                    rewardVal = m_addExpVal;
                    break;
                case 1:
                    rewardVal = m_addGoldVal;
                    break;
            }

            Rect valueRT = new Rect( matchrt.x+i*titleRT.width*0.3f, matchrt.y, matchrt.width, matchrt.height );
            GUI.Label( valueRT, rewardVal.ToString(), GameHolder.inst.GetResManager().GetStyle("Text28Italic") );
            hudRT = new Rect( valueRT.x, valueRT.y-titleRT.height*0.7f, valueRT.width, titleRT.height );
            string info = "EXP";
            switch( i ) {
                case 1:
                    info = "GOLD";
                    break;
                case 2:
                    info = "GEM";
                    break;
            }
            GUI.Label( hudRT, info, GameHolder.inst.GetResManager().GetStyle("Text16") );
        }

        //-------------------[Confirm Button]
        Rect btnRT          = new Rect(titleRT.x+titleRT.width*0.5f, titleRT.y+titleRT.height*7f, 
                                titleRT.width*0.4f, titleRT.height*1.1f);

        // The countdown is 21 minus the elapsed seconds, truncated, so it reads 21 at 0 seconds
        // and 1 at 19.5 seconds; Update leaves at 20.
        int remainTimer     = (int)(21f - m_fTimer);
        string menuName     = "Go to lobby (" + remainTimer + ")";
        // Clicking the button goes to the lobby immediately instead of waiting for the timer.
        if( OnMenu(btnRT, menuName, Color.white) ) {
            OnStopResult();
        }

        GUI.color = oldColor;
    }

    //------------------------------------------------------------------
    void OnGUI() {
        // NONE draws nothing. RESULT draws the main, score and reward panels; SCORE draws only the
        // score panel; REWARD and FINISH draw the score and reward panels.
        switch( m_resultState ) {
            case RESULTSTATE.RESULT: {
                    OnResultMain();
                    OnResultScore();
                    OnResultReward();
                }
                break;
            case RESULTSTATE.SCORE: {
                    OnResultScore();
                }
                break;
            case RESULTSTATE.REWARD:
            case RESULTSTATE.FINISH: {
                    OnResultScore();
                    OnResultReward();
                }
                break;
        }
    }

    //------------------------------------------------------------------
    // 선 그리기
    void OnMenuRect(Rect rt, Color color) {
        Color oldColor  = GUI.color;

        GUI.color       = color;
        // Tints the white texture with the requested colour, then restores GUI.color so the
        // caller's tint is unchanged.
        GUI.DrawTexture(rt, m_imgList[3]);
        GUI.color       = oldColor;
    }

    //------------------------------------------------------------------
    bool OnMenu(Rect rt, string name, Color color) {
        // The button gets a 50% black background with a 2 pixel orange top line, and GUI.color is
        // left set to the text colour, so callers restore it themselves.
        OnMenuRect(rt, new Color(0f, 0f, 0f, 0.5f));
        OnMenuRect(new Rect(rt.x, rt.y, rt.width, 2f), new Color(1f, 0.5f, 0f, 0.8f) );

        GUI.color = color;
        return GUI.Button( rt, name, GameHolder.inst.GetResManager().GetStyle("Text16") );
    }
};
