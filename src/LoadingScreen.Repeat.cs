/*
 * Drives a full-screen loading overlay as a small state machine. The Load methods store a target
 * scene and load mode and enter FADEIN. Update runs the fade and starts the load once the fade-in
 * ends, then UpdateLoading moves through LOADING and READY, plus STANDBY in networked level loads,
 * before the fade-out. State changes go through the shared Instance, and Update must run each
 * frame for a load to progress. DrawScreen must be called from a GUI pass to paint the backdrop,
 * status text, network HUD and spinning icon, and a helper pair wraps and scales labels by the
 * ratio of a current to a reference screen width.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public partial class LoadingScreen {

    private static LoadingScreen instance = null;
	/// <summary>
	/// Created with new on first read and then reused; the Load methods and UpdateLoading route
	/// their state changes through it.
	/// </summary>
	public static LoadingScreen Instance
	{
		get {
			if ( instance == null ) {

				instance = new LoadingScreen();
				if( instance == null ) {
					Debug.Log("Could not locate a UX_Screen object. You have to have exactly one UX_Screen in the scene.");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Order matters: Update spins the icon in every state after NONE, and DrawScreen draws nothing
	/// in NONE.
	/// </summary>
	public enum ScreenState
	{
		NONE=0,
		FADEIN,
        LOADING,
        READY,
        STANDBY,
        NOMATCH,
        FADEOUT,
		MAX
	}

	/// <summary>
	/// Picked by the Load methods and read once by Update when the fade-in ends, to choose which
	/// SceneManager call starts the load.
	/// </summary>
	public enum LoadMode
	{
		ASYNC=0,
        ASYNCINDEX,
        ASYNCADD,
		SYNC,
		MAX
	}


	public Texture2D[] Textures;
	public LoadMode PendingLoadMode;

	Rect m_kLoadingRect = new Rect(0f,0f,0f,0f);
	/// <summary>
	/// Icon rotation in degrees; Update adds 400 per second, a little over one turn a second.
	/// </summary>
	float m_fAngle;
    public float Alpha = 0f;
	/// <summary>
	/// m_bEffFlag marks a fade in progress; m_bEffOutFlag picks its direction, true raising Alpha
	/// toward 1 and false lowering it to 0.
	/// </summary>
	bool m_bEffFlag = true;
    bool m_bEffOutFlag = true;
    public ScreenState CurrentState = ScreenState.FADEIN;
    GUISkin m_GuiSkin;

    string m_sLoadingText = "Loading...";
    /// <summary>
    /// Last load percentage as text, drawn above the status line.
    /// </summary>
    string m_sLoadLogText = string.Empty;

    string sceneName = string.Empty;
    /// <summary>
    /// Set by Update for the async modes and read by UpdateLoading in LOADING and READY.
    /// </summary>
    AsyncOperation asyncOperation;
    public int SceneIndex = 0;
    public int Progress = 0;

    /// <summary>
    /// Loads the backdrop into slot 0 and the spinner icon into slot 1, which DrawScreen draws by
    /// index; the icon is a square 11% of screen height, about 118.8 pixels at 1080 high.
    /// </summary>
    public void Start()
	{
		Textures = new Texture2D[3];
		Textures[0] = Resources.Load("UI/Control/ui_dot_black") as Texture2D;
        Textures[1] = Resources.Load("UI/Frame/ui_loading") as Texture2D;

		float fScreenHeight = Screen.height * 0.11f;
		m_kLoadingRect = new Rect(Screen.width/2-fScreenHeight/2f, Screen.height/2-fScreenHeight/2f, fScreenHeight, fScreenHeight );		
    }

    /// <summary>
    /// Loads the scene at once, outside the state machine, so no fade or progress is shown.
    /// </summary>
    public void LoadScene(string name)
	{
		SceneManager.LoadScene(name);
	}


	//! 비동기 신 로딩
	public void LoadAsync(string inName)
	{
        // Only records the request; the load itself starts in Update once the fade-in ends.
        PendingLoadMode = LoadMode.ASYNC;
        sceneName = inName;
        Instance.SetState(ScreenState.FADEIN);
	}

    public void LoadAsyncByIndex(int nIdx)
    {
        PendingLoadMode = LoadMode.ASYNCINDEX;
        SceneIndex = nIdx;
        Instance.SetState(ScreenState.FADEIN);
    }

	//! 비동기 신 로딩 추가개념.
	public void LoadAdditive(string inName)
	{
        // Ignored while a fade-in is pending, and also while an active object named WorldManager
        // exists.
        if (ScreenState.FADEIN == CurrentState) {
            return;
        }
        GameObject world = GameObject.Find("WorldManager");

        if (world != null) {
             return;
        }

        PendingLoadMode = LoadMode.ASYNCADD;
        sceneName = inName;
        Instance.SetState(ScreenState.FADEIN);
    }

    //! 동기 신 로딩
    public void LoadSync(string inName)
    {
        PendingLoadMode = LoadMode.SYNC;
        sceneName = inName;
        Instance.SetState(ScreenState.FADEIN);
    }

    /// <summary>
    /// Entering a state resets the fields it depends on; Update sets LOADING and NONE directly
    /// instead of calling this.
    /// </summary>
    public void SetState(ScreenState ss)
    {
        CurrentState = ss;
        switch (CurrentState) {
            case ScreenState.FADEIN:
                m_sLoadingText = "Loading...";
                m_bEffFlag = true;
                m_bEffOutFlag = true;
                // Alpha starts at 1, so the first Update afterwards already reaches the fade-in
                // threshold and starts the load.
                Alpha = 1f;
                Progress = 0;
                break;
            case ScreenState.FADEOUT:
                m_sLoadingText = "Load Complete";
                m_bEffFlag = true;
                // False turns Update's fade the other way, lowering Alpha from 1 to 0 over about
                // one second before the state becomes NONE.
                m_bEffOutFlag = false;
                Alpha = 1f;
                break;
            case ScreenState.READY:
                m_sLoadingText = "Ready";
                // Restarts the timer READY waits on before allowing scene activation.
                ElapsedTime = 0;
                break;
            case ScreenState.NOMATCH:
                // NOMATCH is not kept: after asking PlayerManager to restart the match, the state
                // drops straight to NONE, hiding the overlay with no fade.
                PlayerManager.inst.RestartMatch();
                CurrentState = ScreenState.NONE;
                break;
            default:
                break;
        }
    }

    public ScreenState GetScreenState()
    {
        return CurrentState;
    }

    public void SetStatusText(string inText) {
        m_sLoadingText = inText;
    }

    public float ElapsedTime;

    /// <summary>
    /// Runs once per frame from Update; LOADING and READY read asyncOperation, and for SYNC both
    /// are left in the same frame they are entered.
    /// </summary>
    void UpdateLoading()
    {
        switch(CurrentState) {
            case ScreenState.LOADING:
                if (asyncOperation.isDone == false) {
                    //! 로딩률
                    float fPercent = Mathf.Clamp01(asyncOperation.progress / 0.9f);
                    // With activation held, Unity stops progress at 0.9, so dividing by 0.9 maps
                    // the load to 0-100; 0.45 gives 0.5 and so 50.
                    int nPercent = (int)(fPercent * 100);
                    Progress = nPercent;
                    m_sLoadLogText = nPercent.ToString();
                    //---------------------------------------
                    //! 로딩 완료
                    if (asyncOperation.progress == 0.9f) {
                        // In a networked level load, the player's own load state goes from 1 to 2
                        // and READY waits until every player reports complete, rechecked each
                        // frame while progress stays at 0.9; otherwise READY follows at once.
                        if ((int)SessionManager.inst.GetPlayerCount() > 0) {
                            if (GameState.inst.GetCurrState() == GameState.GameMode.LOADLEVEL) {
                                PlayerData pData = PlayerManager.inst.GetMyData();
                                if(pData != null) {
                                    if (PlayerStatus.GetLoadState(pData) == 1)
                                        PlayerStatus.SetLoadState(pData, 2);
                                }
                                if (PlayerManager.inst.IsPlayerAllLoadComplete()) {
                                    Instance.SetState(ScreenState.READY);
                                }
                            } else {
                                Instance.SetState(ScreenState.READY);
                            }
                        } else
                            Instance.SetState(ScreenState.READY);
                    }
                }
                break;
            case ScreenState.READY:
                bool bNetworkLoadCheck = false;
                // Seconds to stay in READY: 1 normally, 2 when a networked level load continues
                // into STANDBY.
                int EndTime = 1;
                if ((int)SessionManager.inst.GetPlayerCount() > 0) {
                    if (GameState.inst.GetCurrState() == GameState.GameMode.LOADLEVEL) {
                        bNetworkLoadCheck = true;
                        EndTime = 2;
                    }
                }

                ElapsedTime += Time.deltaTime;
                // ElapsedTime was zeroed on entering READY, so this counts from that moment.
                if (ElapsedTime >= EndTime) {
                    asyncOperation.allowSceneActivation = true;  // 완료하면 자동으로 Scene으로 전환합니다.
                    // Zeroed again so STANDBY's 30-second timeout starts fresh.
                    ElapsedTime = 0;
                    if (bNetworkLoadCheck == false) {
                        Instance.SetState(ScreenState.FADEOUT);
                    }
                    else Instance.SetState(ScreenState.STANDBY);
                }
                break;
            case ScreenState.STANDBY:
                // At load state 2, once WorldManager exists, a slave client moves to 3 and any
                // other client ends in NOMATCH; at 3 it waits for every player to finish viewing,
                // for at most 30 seconds.
                PlayerData pd = PlayerManager.inst.GetMyData();
                if(pd != null) {
                    switch(PlayerStatus.GetLoadState(pd)) {
                        case 2:
                            GameObject world = GameObject.Find("WorldManager");
                            if (world != null) {
                               if (RoomManager.inst.IsSlaveClient()) {                                
                                    PlayerStatus.SetLoadState(pd, 3);
                                }
                                else {
                                    Instance.SetState(ScreenState.NOMATCH);
                                }
                            }
                            break;
                        case 3:
                            if (PlayerManager.inst.IsPlayerAllViewComplete()) {
                                Instance.SetState(ScreenState.NOMATCH);
                            }
                            else {
                                ElapsedTime += Time.deltaTime;
                                if (ElapsedTime >= 30f) {
                                    ElapsedTime = 0f;
                                    Instance.SetState(ScreenState.NOMATCH);
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Runs after the switch above in the same frame, so its result can replace a
                    // transition just made: 1 announces the end of loading and fades out, 2
                    // restarts through NOMATCH.
                    switch(PlayerManager.inst.SetMyViewState())
                    {
                        case 1:
                            RoomManager.inst.LoadingEndRPCCall();
                            Instance.SetState(ScreenState.FADEOUT);
                            break;
                        case 2:
                            Instance.SetState(ScreenState.NOMATCH);
                            break;
                    }
                }

                break;
            case ScreenState.NOMATCH:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pushes the current percentage to PlayerManager, only during a LOADLEVEL game state.
    /// </summary>
    public void ReportProgress()
    {
        if (GameState.inst.GetCurrState() == GameState.GameMode.LOADLEVEL) {
            PlayerManager.inst.SetLoadRatio(Progress);
        }
    }

	//====================================================
	//! Update
	public void Update()
	{
		// The direction set by SetState decides whether Alpha rises to 1 and starts the load or
		// falls to 0 and ends in NONE.
		if( m_bEffFlag)
		{
			if( m_bEffOutFlag)
			{
				Alpha += Time.deltaTime;
				if( Alpha>=1.0f)
				{
					m_bEffFlag = false;
					Alpha = 1f;
					// Every async mode holds activation until READY enables it. SYNC loads
					// immediately and sets no asyncOperation, which UpdateLoading reads in LOADING
					// and READY, so it goes straight on to the fade-out.
					CurrentState = ScreenState.LOADING;
					switch( PendingLoadMode)
					{
						case LoadMode.ASYNC:
							asyncOperation = SceneManager.LoadSceneAsync(sceneName);
							asyncOperation.allowSceneActivation = false;
							break;
                        case LoadMode.ASYNCINDEX:
                            asyncOperation = SceneManager.LoadSceneAsync(SceneIndex);
                            asyncOperation.allowSceneActivation = false;
                            break;
						case LoadMode.ASYNCADD:
                            // Additive keeps the current scenes loaded alongside the new one.
                            asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive );
                            asyncOperation.allowSceneActivation = false;
                            break;
						case LoadMode.SYNC:
                            SceneManager.LoadScene(sceneName);
                            Instance.SetState(ScreenState.FADEOUT);
							break;
					}
				}
			}
			else
			{
				Alpha -= Time.deltaTime;
				if( Alpha<=0)
				{
					m_bEffFlag = false;
					Alpha = 0f;
					// NONE hides the overlay and stops the icon spin.
					CurrentState = ScreenState.NONE;
				}
			}
			
		}

		
		if( CurrentState > ScreenState.NONE) {
			m_fAngle += Time.deltaTime * 400f;
        }

        UpdateLoading();
    }

	//! OnGUI
	public void DrawScreen()
	{
        // Overlay drawing runs in every GUI pass, even while the loading screen is hidden.
        OverlayManager.inst.OnGUI();

        if (ScreenState.NONE == CurrentState)
                    return;

         // Matrix and color are saved because the rotation and alpha below affect all later GUI
         // drawing until restored at the end.
         Matrix4x4 matrixBackup = GUI.matrix;

        Color c = GUI.color;
		GUI.color =new Color(1f,1f,1f,Alpha);
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),Textures[0]);

        // An empty status text also hides the percentage label.
        if (m_sLoadingText.Length > 0) {
            GUI.Label(new Rect(0, Screen.height*0.85f, Screen.width, Screen.height * 0.1f), m_sLoadingText, UI_SkinLoader.inst.GetSkin().GetStyle("Text16"));
            GUI.Label(new Rect(0, Screen.height * 0.73f, Screen.width, Screen.height * 0.1f), m_sLoadLogText, UI_SkinLoader.inst.GetSkin().GetStyle("Text16"));
        }
        
        //! 로딩 씬에서 나오는 HUD 표시
        StateLoadRenderHUD();
        //---------------------------

        // 01. Rotate GUI
        Vector2 ptRot = new Vector2(Screen.width / 2, Screen.height * 0.78f);
        // The pivot is the icon rect's centre, at half width and 78% of height, so the icon spins
        // in place.
        GUIUtility.RotateAroundPivot(m_fAngle, ptRot);
		//--------------
		
		// 02. Draw Loading Icon
		float fScreenHeight = Screen.height * 0.11f;
		m_kLoadingRect = new Rect( Screen.width/2-fScreenHeight/2f, (Screen.height * 0.78f)-fScreenHeight/2f, fScreenHeight, fScreenHeight);
        GUI.DrawTexture(m_kLoadingRect, Textures[1]);
		//--------------

		GUI.color=c;
		GUI.matrix = matrixBackup;
    }

    /// <summary>
    /// Draws the network HUD only with players in the session, in LOADING, READY or STANDBY, and in
    /// a LOADLEVEL game state.
    /// </summary>
    private void StateLoadRenderHUD()
    {
        if ((int)SessionManager.inst.GetPlayerCount() == 0)
            return;

        switch (CurrentState) {
            case ScreenState.LOADING:
            case ScreenState.READY:
            case ScreenState.STANDBY:
                break;
            default:
                return;
        }

        if (GameState.inst.GetCurrState() != GameState.GameMode.LOADLEVEL)
            return;

        PlayerManager.inst.RenderNetworkLoadHUD();
    }

    /// <summary>
    /// Breaks text into lines whose measured width, scaled by lastScreenWidth/defaultScreenWidth,
    /// stays under border.x; only the wrapping path sets the caller's style to UpperLeft, and the
    /// early returns leave it unchanged.
    /// </summary>
    void LabelWithAdjustedBounds(Vector2 border, float lastScreenWidth, float defaultScreenWidth, GUIStyle style, string text, out string result)
    {
        Vector2 _ptBorder = border;
        float adjustedScreenWidth = lastScreenWidth;
        GUIStyle _gsStyle = style;

        //Try to use single line
        if (adjustedScreenWidth == defaultScreenWidth || !_gsStyle.wordWrap) {
            result = text;
            return;
        }

        //Wrap text
        string msg = text;
        Vector2 _vecCalc = _gsStyle.CalcSize(new GUIContent(msg));
        // At 1920 against a 1280 default, a 100-pixel measurement counts as 150.
        _vecCalc.x *= adjustedScreenWidth / defaultScreenWidth;

        //Make sure the text can be whole displayed in one line
        if (_vecCalc.x < _ptBorder.x) {
            result = text;
            return;
        }

        //Adjust rects size by adding enough "\n"

        List<string> _vecSub = new List<string>();
        int i = 0;
        int _lastValidSpace = -1;

        int substringStart = 0;
        int substringLength = 0;
        int substringLength_Temp = 1;

        // Grows a candidate line one character at a time from substringStart; _lastValidSpace
        // keeps the absolute index of the last space seen, used as the cut.
        while (++i < msg.Length) {
            string substring = msg.Substring(substringStart, substringLength_Temp);

            _vecCalc = _gsStyle.CalcSize(new GUIContent(substring));
            _vecCalc.x *= adjustedScreenWidth / defaultScreenWidth;

            if (_vecCalc.x > _ptBorder.x) {
                //cut the line
                if (_lastValidSpace > 0) {
                    // Absolute end index: if "hello world" overflows after the space at 5, the
                    // line is "hello" and the next starts at 6.
                    substringLength = _lastValidSpace;
                }
                else {
                    substringLength = substringStart + substringLength_Temp;
                }

                string sub = msg.Substring(substringStart, substringLength - substringStart);
                _vecSub.Add(sub);

                // The next line starts one past the cut, which skips the space at the break; a cut
                // with no space skips nothing.
                substringStart = (_lastValidSpace > 0) ? substringLength + 1 : substringLength;
                string temp = msg.Substring(substringStart, msg.Length - substringStart);

                _vecCalc = _gsStyle.CalcSize(new GUIContent(temp));
                _vecCalc.x *= adjustedScreenWidth / defaultScreenWidth;

                // If the whole rest fits, it becomes the last line and the loop stops early.
                if (_vecCalc.x < _ptBorder.x) {
                    _vecSub.Add(temp);
                    break;
                }

                // Restart from the new line's start; the increment below makes the candidate one
                // character long again.
                i = substringStart;
                substringLength_Temp = 0;
                _lastValidSpace = -1;   // next substring
            }
            ++substringLength_Temp;
            if (msg[i] == ' ') {
                _lastValidSpace = i;
            }
        }

        // The loop never measures the last character, so a remainder too wide only by it ends the
        // loop unadded.
        if (i >= msg.Length)
            _vecSub.Add(msg.Substring(substringStart, msg.Length - substringStart));

        result = string.Empty;
        foreach (string line in _vecSub) {
            // Every line, the last included, ends with a newline.
            result = result + line + "\n";
        }

        //Previous code above may cause unwanted change of Alignment style
        //It must be reset. If the language be forced to change to one
        //of those languages which use right-to-left writing system, then UI will be a mess.
        _gsStyle.alignment = TextAnchor.UpperLeft;
    }

    public void DrawWrappedLabel(string text, Rect rect, float lastScreenWidth, float defaultScreenWidth, GUIStyle style)
    {
        string wrapped;

        LabelWithAdjustedBounds(new Vector2(rect.width, rect.height), lastScreenWidth, defaultScreenWidth, style, text, out wrapped);

        Vector2 ptBase = new Vector2(rect.x, rect.y);
        Vector2 pivot;

        // Fills pivot from the style, the rect position and its size, for the scaling below.
        GenStringPivotPoint(ref style, ptBase, new Vector2(rect.width, rect.height), out pivot);

        Matrix4x4 matrixBackup = GUI.matrix;
        // Uniform scale by the width ratio: 1920 over 1280 draws the label 1.5 times larger about
        // the pivot.
        GUIUtility.ScaleAroundPivot(new Vector2(lastScreenWidth / defaultScreenWidth, lastScreenWidth / defaultScreenWidth), pivot);
        GUI.Label(new Rect(ptBase.x, ptBase.y, rect.width, rect.height), wrapped, style);
        GUI.matrix = matrixBackup;
    }
}
