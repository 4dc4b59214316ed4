/*
 * Runs a loading overlay as a state machine. Each load call records a load kind and a target, then
 * enters FADEIN. Update steps the fade, starts the load once the fade-in finishes, and then runs
 * UpdateState, which moves through LOADING, READY and then FADEOUT or a matchmaking STANDBY.
 * CurrentScreen, asyncOp, ReadyTimer and FadeAlpha are shared by Update, SetState and Draw, which
 * paints the backdrop, texts and spinning icon during the GUI pass. Start must run before Draw,
 * because Draw indexes Textures. The file also has helpers that wrap and scale labels drawn at a
 * different font size.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public partial class LoadingScreen
{
	/// <summary>
	/// True while Update is ramping FadeAlpha; it is cleared once alpha reaches 1 on a fade-in or 0
	/// on a fade-out.
	/// </summary>
	private bool isFading	= true;
	/// <summary>
	/// Spinner rotation in degrees; it keeps growing without wrapping and is passed to
	/// RotateAroundPivot.
	/// </summary>
	private float spinAngle = 0.0f;
    private Rect spinnerRect = new Rect(0, 0, 0, 0);

	/// <summary>
	/// The direction of the fade: true ramps alpha up and then starts the load, false ramps it down
	/// to hide the overlay.
	/// </summary>
	private bool fadeIn = true;				// state to process fade

	/// <summary>
	/// The usual path is FADEIN, LOADING, READY and then FADEOUT or STANDBY; NOMATCH is turned into
	/// NONE as soon as it is set, and NONE hides the overlay.
	/// </summary>
	public enum SCREENTYPE
	{
		NONE		= 0,
		FADEIN,
		LOADING,
		READY,
		STANDBY,
		NOMATCH,
		FADEOUT,
		MAX
	}

	public SCREENTYPE CurrentScreen	= SCREENTYPE.FADEIN;

	//Load
	public Texture2D[] Textures;				// ui screen asset
	private string statusText			= "Loading...";
	/// <summary>
	/// This is the target for the ASYNC, ASYNCADD and SYNC kinds; ASYNCINDEX uses SceneIndex
	/// instead.
	/// </summary>
	private string sceneName			= string.Empty;

	private GUISkin skin = null;

	/// <summary>
	/// Only set while LOADING, so it keeps its last value afterwards.
	/// </summary>
	private string percentText = string.Empty;

	public enum LOADTYPE
	{
		ASYNC		= 0	,
		ASYNCINDEX		,
		ASYNCADD		,
		SYNC			,
		MAX
	}

	/// <summary>
	/// Chosen by the load methods and read by Update at the moment the fade-in completes.
	/// </summary>
	public LOADTYPE LoadKind;

	public int SceneIndex;

	/// <summary>
	/// Assigned when the fade-in completes for the async kinds; LOADING reads its progress and
	/// READY releases scene activation.
	/// </summary>
	private AsyncOperation asyncOp;
	
	public float FadeAlpha;

	/// <summary>
	/// Shared by READY, which is reset on entry, and by STANDBY's 30-second timeout; READY zeroes
	/// it again before leaving.
	/// </summary>
	public float ReadyTimer;

	/// <summary>
	/// Runs from 0 to 100 and is pushed to PlayerManager by UpdateLoadProgress.
	/// </summary>
	public int LoadPercent = 0;

	private static LoadingScreen instance;
	
	/// <summary>
	/// Lazily constructs a single shared object on first access.
	/// </summary>
	public static LoadingScreen Instance
	{
		get
		{
			
			if (instance == null)
			{
				instance = new LoadingScreen ();
				
				if (instance == null)
				{
                    Debug.Log("Could not locate a UX_Screen object. You have to have exactly one UX_Screen in the scene.");
				}
			}
			
			return instance;
		}
	}

	public void Start()
	{
		Textures	= new Texture2D[3];

		Textures[0] = Resources.Load("UI/Control/ui_dot_black") as Texture2D;
		Textures[1] = Resources.Load("UI/Frame/ui_loading") as Texture2D;

		// The spinner is 11% of the screen height, so a 1080-pixel screen gives a 118.8-pixel
		// square; Draw recomputes the rect at 78% of the height.
		float size = Screen.height * 0.11f;
        spinnerRect = new Rect((Screen.width / 2) - (size / 2),
							(Screen.height / 2) - (size / 2),
							size, 
							size);
	}

//--------------------------------------------------------------------------------
// Scene
//--------------------------------------------------------------------------------

	// 그냥 씬 이름으로 씬 이동. (씬 이름 string으로 해놓은 것들은 이거 써야됨.)
    public void LoadScene(string name)
    {
		// Loads at once with no fade and without touching the state machine.
		SceneManager.LoadScene(name);
    }

	public void LoadSceneAsync(string name)
	{
		LoadKind = LOADTYPE.ASYNC;
		sceneName = name;

		// The fields above belong to this object and the state change to the shared instance; they
		// match when called through Instance.
		Instance.SetState(SCREENTYPE.FADEIN);
	}

	public void LoadSceneAsync(int index)
	{
		LoadKind = LOADTYPE.ASYNCINDEX;
		SceneIndex = index;

		Instance.SetState(SCREENTYPE.FADEIN);
	}

	// 추가로 씬 로딩하는 함수. additive scene only
	// scene name이 utility manager로 시작하는 것만 추가 로딩 시킬 것.
	public void LoadAdditiveScene(string name)
    {
		// Ignored while a fade-in is pending, so that load's kind and scene name are not
		// overwritten.
		if (CurrentScreen == SCREENTYPE.FADEIN)
			return;

		// 이미 utility scene이 로딩되어 있으면 return
		GameObject worldManager = GameObject.Find("WorldManager");
		if (worldManager != null)
			return;

		LoadKind = LOADTYPE.ASYNCADD;
		sceneName = name;

		Instance.SetState(SCREENTYPE.FADEIN);
    }

	public void LoadSceneSync(string name)
	{
		LoadKind = LOADTYPE.SYNC;
		sceneName = name;
		
		// Even the blocking load waits for the fade-in; Update runs it.
		Instance.SetState(SCREENTYPE.FADEIN);
	}

//--------------------------------------------------------------------------------
// Screen
//--------------------------------------------------------------------------------

	public void SetState(SCREENTYPE state)
	{
		// Assigned first so a case can override it, as NOMATCH does.
		CurrentScreen = state;

		switch(CurrentScreen)
		{
		case SCREENTYPE.FADEIN:
			statusText = "Loading...";
			isFading = true;
			fadeIn = true;
			// Alpha starts at 1, so the next Update finds it at or above 1 and starts the load at
			// once.
			FadeAlpha = 1.0f;
			LoadPercent = 0;
			break;
		case SCREENTYPE.FADEOUT:
			statusText = "Load Complete";
			isFading = true;
			fadeIn = false;
			// Fades out from fully opaque; Update lowers alpha by deltaTime, so hiding takes about
			// one second.
			FadeAlpha = 1.0f;
			break;
		case SCREENTYPE.READY:
			statusText = "Ready";
			ReadyTimer = 0;
			break;
		case SCREENTYPE.NOMATCH:
			PlayerManager.inst.OnNoMatch();
			// Hides the overlay at once with no fade-out.
			CurrentScreen = SCREENTYPE.NONE;
			break;
		}
	}
	
	/// <summary>
	/// Thin aliases that forward to SetState, LoadSceneAsync, Draw or UpdateLoadProgress.
	/// </summary>
	public void ScreenFadeOut(SCREENTYPE state) { SetState(state); }
	public void ActiveUI(SCREENTYPE state) { SetState(state); }
	public void FadeToScene(string name) { LoadSceneAsync(name); }
	public void ScreenFadeIn(string name) { LoadSceneAsync(name); }
	public void ChangeScene(string name) { LoadSceneAsync(name); }
	public void LoadLevel(string name) { LoadSceneAsync(name); }
	public void ScreenFadeInFrame() { Draw(); }
	public void DrawGUI() { Draw(); }
	public void UpdateFade() { UpdateLoadProgress(); }

	public SCREENTYPE GetState()
	{
		return CurrentScreen;
	}
	
	public void SetText(string text)
	{
		statusText = text;
	}

	private void UpdateState()
	{
		switch (CurrentScreen)
		{
		case SCREENTYPE.LOADING:
			if(asyncOp.isDone == false)
			{
				// AP 로딩 처리
				float progress = Mathf.Clamp01(asyncOp.progress / 0.9f);
				int percent = (int)(progress * 100);
				LoadPercent = percent;
				percentText = percent.ToString();

				// The point where the load is done but activation is still held; this branch is
				// re-checked every frame while progress stays there.
				if (asyncOp.progress == 0.9f)
				{
					// 서버 게임 
					if (GameModeManager.inst.GetGameMode() > GameModeManager.GAMEMODE.NONE)
					{
						if (GameState.Instance.GetState() == GameState.GAMESTATE.LOADLEVEL)
						{
							PhotonPlayer _pLocalPlayer = PlayerManager.inst.GetLocalPlayer();
				
							if (_pLocalPlayer != null)
							{
								if (ItemUtil.GetStage(_pLocalPlayer) == 1)
								{
									ItemUtil.SetState(_pLocalPlayer, 2);
								}
							}

							if (PlayerManager.inst.IsLocalLoaded())
								Instance.SetState(SCREENTYPE.READY);
						}
						else
						{
							Instance.SetState(SCREENTYPE.READY);
						}
					}
					else
					{
						Instance.SetState(SCREENTYPE.READY);
					}
					
				}
			}
			break;
		case SCREENTYPE.READY:
			{
				// Waits 1 second, or 2 seconds during LOADLEVEL in a game mode; at 60 fps, 1
				// second takes about 60 frames.
				bool waitForMatch = false;
				int waitTime = 1;
				
				if (GameModeManager.inst.GetGameMode() > GameModeManager.GAMEMODE.NONE)
				{
					if (GameState.Instance.GetState() == GameState.GAMESTATE.LOADLEVEL)
					{
						waitForMatch = true;
						waitTime = 2;
					}
				}

				ReadyTimer += Time.deltaTime;
				
				if (ReadyTimer >= waitTime)
				{
					// Releases the held activation so the loaded scene becomes active.
					asyncOp.allowSceneActivation = true;
					ReadyTimer = 0;

					if (waitForMatch == false)
						Instance.SetState(SCREENTYPE.FADEOUT);
					else
						Instance.SetState(SCREENTYPE.STANDBY);
				}
			}
			break;
		// Polled every frame: at stage 2 with WorldManager present, an open room advances to stage
		// 3, otherwise NOMATCH; at stage 3, a full room where the local player is highest, or 30
		// seconds, gives NOMATCH.
		case SCREENTYPE.STANDBY:
			{
				PhotonPlayer _pLocalPlayer = PlayerManager.inst.GetLocalPlayer();

				if (_pLocalPlayer != null)
				{
					int stage = ItemUtil.GetStage(_pLocalPlayer);

					// 매치메이킹 진행
					if (stage == 2)
					{
						GameObject worldManager = GameObject.Find("WorldManager");
						if (worldManager != null)
						{
							if (RoomManager.inst.IsRoomOpen() == true)
							{
								ItemUtil.SetState(_pLocalPlayer, 3);
							}
							else
							{
								Instance.SetState(SCREENTYPE.NOMATCH);
							}
						}
					}
					// 매치 체크.
					else if ( stage == 3)
					{
						if(PlayerManager.inst.IsLocalHighestInFullRoom() == true)
						{
							Instance.SetState(SCREENTYPE.NOMATCH);
						}
						// 30초 넘으면 로딩 종료
						else
						{
							ReadyTimer += Time.deltaTime;

							if (ReadyTimer >= 30.0f)
							{
								ReadyTimer = 0;
								Instance.SetState(SCREENTYPE.NOMATCH);
							}
						}
					}

					// Checked in the same frame after the stage logic: state 1 starts the map and
					// fades out, state 2 gives NOMATCH.
					switch(PlayerManager.inst.GetLocalState())
					{
					// 매칭됨
					case 1:
						RoomManager.inst.StartMap();
						Instance.SetState(SCREENTYPE.FADEOUT);
						break;
					// 매칭 안됨
					case 2:
						Instance.SetState(SCREENTYPE.NOMATCH);
						break;
					}
				}
			}
			break;
		case SCREENTYPE.NOMATCH:
			break;
		}
	}

	/// <summary>
	/// Not called from Update, so callers must invoke it, or UpdateFade, to publish progress during
	/// LOADLEVEL.
	/// </summary>
	public void UpdateLoadProgress()
	{
		if (GameState.Instance.GetState() == GameState.GAMESTATE.LOADLEVEL)
		{
			PlayerManager.inst.SetLocalLoadProgress(LoadPercent);
		}
	}

	/// <summary>
	/// Fading comes before UpdateState, so the asyncOp created when a fade-in ends is already set
	/// when LOADING first reads it in that frame.
	/// </summary>
	public void Update()
	{
		if (isFading == true)
		{
			if (fadeIn == true)
			{
				// Alpha rises by one unit per second.
				FadeAlpha += Time.deltaTime;
				
				if (FadeAlpha >= 1.0f)
				{
					isFading = false;
					FadeAlpha = 1.0f;
					// Set directly rather than through SetState, so no status text or timer
					// changes.
					CurrentScreen = SCREENTYPE.LOADING;

					switch(LoadKind)
					{
					case LOADTYPE.ASYNC:
						asyncOp = SceneManager.LoadSceneAsync(sceneName);
						// Holding activation keeps the current scene until READY allows the
						// switch.
						asyncOp.allowSceneActivation = false;
						break;
					case LOADTYPE.ASYNCINDEX:
						asyncOp = SceneManager.LoadSceneAsync(SceneIndex);
						asyncOp.allowSceneActivation = false;
						break;
					case LOADTYPE.ASYNCADD:
						asyncOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
						asyncOp.allowSceneActivation = false;
						break;
					case LOADTYPE.SYNC:
						// A SYNC load assigns no asyncOp, which LOADING and READY read, so it goes
						// straight on to the fade-out.
						SceneManager.LoadScene(sceneName);
						Instance.SetState(SCREENTYPE.FADEOUT);
						break;
					}


				}
			}
			else
			{
				FadeAlpha -= Time.deltaTime;
				
				if (FadeAlpha <= 0)
				{
					isFading = false;
					FadeAlpha = 0;
					// NONE makes Draw return early, hiding the overlay.
					CurrentScreen = SCREENTYPE.NONE;
				}
			}
		}

		if (CurrentScreen != SCREENTYPE.NONE)
		{
			// 400 degrees per second, which is about 6.7 degrees per frame at 60 fps.
			spinAngle += Time.deltaTime * 400;
		}

		UpdateState();
	}

//--------------------------------------------------------------------------------
// Draw
//--------------------------------------------------------------------------------

	private void DrawProgress()
	{
		// Clears PlayerManager's draw cache only in a game mode, in LOADING, READY or STANDBY,
		// during LOADLEVEL.
		if (GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.NONE)
			return;

		switch (CurrentScreen)
		{
		case SCREENTYPE.LOADING:
		case SCREENTYPE.READY:
		case SCREENTYPE.STANDBY:
			break;
		default:
			return;
		}

		if (GameState.Instance.GetState() != GameState.GAMESTATE.LOADLEVEL)
			return;

		PlayerManager.inst.ClearDrawCache();
	}

	/// <summary>
	/// Uses GUI calls, so it must run in the GUI pass; InitText runs even while hidden.
	/// </summary>
	public void Draw()
	{
		// init text
		TextManager.inst.InitText();
		
		if (CurrentScreen == SCREENTYPE.NONE)
			return;

		// Matrix and color are saved because RotateAroundPivot and the tint change them; both are
		// restored at the end.
		Matrix4x4 matrix = GUI.matrix;

		Color color = GUI.color;
		// FadeAlpha tints the backdrop, labels and spinner alike.
		GUI.color = new Color(1, 1, 1, FadeAlpha);

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Textures[0]);

		// The status text sits at 85% of the height and the percent at 73%; both are skipped when
		// the status text is empty.
		if (statusText.Length > 0)
		{
			GUI.Label(new Rect(0, Screen.height * 0.85f, Screen.width, Screen.height * 0.1f), statusText, GameHolder.inst.GetSkin().GetStyle("Text16"));
			GUI.Label(new Rect(0, Screen.height * 0.73f, Screen.width, Screen.height * 0.1f), percentText, GameHolder.inst.GetSkin().GetStyle("Text16"));
		}

		DrawProgress();

		// The pivot matches the spinner rect's centre, so the icon turns in place.
		Vector2 pivot = new Vector2(Screen.width / 2, Screen.height * 0.78f);
		GUIUtility.RotateAroundPivot(spinAngle, pivot);

		float size = Screen.height * 0.11f;
        spinnerRect = new Rect((Screen.width / 2) - (size / 2),
								(Screen.height * 0.78f) - (size / 2),
								size, 
								size);
		GUI.DrawTexture(spinnerRect, Textures[1]);
		GUI.color = color;
		GUI.matrix = matrix;
	}

	/// <summary>
	/// Breaks text into lines that fit areaSize.x once drawn scaled by baseFontSize/targetFontSize;
	/// with 20 and 10, a measured 150 pixels counts as 300.
	/// </summary>
	private void WrapText(	Vector2 areaSize,        // 출력 사이즈
									float baseFontSize,         // 원본 폰트 사이즈
									float targetFontSize,         // 변경되는 폰트 사이즈.
									GUIStyle style,          // 스타일
									string text,         // 출력 문구
									out string result)    // 최종 문구
	{
		Vector2 outSize = areaSize;
		float fontSize = baseFontSize;
		GUIStyle guiStyle = style;

		// 폰트 사이즈가 일치하거나 개행 처리가 안되는 경우 입력 문구 그대로 반환한다.
		if (fontSize == targetFontSize || guiStyle.wordWrap == false)
		{
			result = text;
			return;
		}

		// 원본폰트 기준으로 출력 문구를 구한다.
		string source = text;
		Vector2 textSize = guiStyle.CalcSize(new GUIContent(source));

		// 변경 폰트사이즈로 출력문구를 측정할 경우 문구의 가로사이즈를 구한다.
		textSize.x *= fontSize / targetFontSize;

		// 문구길이가 출력 가능한 사이즈내에 있으면 입력된 문구를 그대로 반환한다.
		if (textSize.x < outSize.x)
		{
			result = text;
			return;
		}

		List<string> lines = new List<string>();
		// index is the newest character examined, start is where the current line begins, and
		// length is how many characters of it are measured.
		int index = 0;
		int lastSpace = -1;

		int start = 0;
		int breakPos = 0;
		int length = 1;
		
		// The pre-increment starts index at 1, so character 0 is never recorded as a space.
		while ((index = index + 1) < source.Length)
		{
			// 문구를 조금씩 늘려가면서 가로 사이즈가 넓어질 때 끊어줍니다.
			string part = source.Substring(start, length);

			Vector2 partSize = guiStyle.CalcSize(new GUIContent(part));
			partSize.x *= fontSize / targetFontSize;

			// 출력영역을 넘어가면 개행해준다.
			if (partSize.x > outSize.x)
			{
				// 개행은 빈칸을 기준으로 할 수 있도록 개행 시점은 가장 최근 빈칸 위치로 지정해준다.
				// 빈칸이 없을 경우 현재위치로 개행처리해준다.
				if (lastSpace > 0)
				{
					breakPos = lastSpace;
				}
				else
				{
					breakPos = start + length;
				}

				string line = source.Substring(start, breakPos - start);
				lines.Add(line);
				
				// 개행문자가 추가 될꺼니까 + 1: the newline takes the place of the space at the break;
				// a break with no space skips nothing.
				start = (lastSpace > 0) ? breakPos + 1 : breakPos;

				// 남은 문구의 가로 사이즈 길이를 체크해서 출력 가능할 경우 넘어가고, 아니라면 문구를 계속 확장한다.
				string rest = source.Substring(start, source.Length - start);
				Vector2 restSize = guiStyle.CalcSize(new GUIContent(rest));
				restSize.x *= fontSize / targetFontSize;

				// If the remainder fits, it becomes the last line; index then stays short of the
				// length, so the tail check below adds nothing more.
				if (restSize.x < outSize.x)
				{
					lines.Add(rest);
					break;
				}

				// The length++ below makes the new line one character long, and source[start] is
				// checked for a space.
				index = start;
				length = 0;
				lastSpace = -1;
			}

			length++;

			if (source[index] == ' ')
			{
				lastSpace = index;
			}
		}

		// The loop never measures the last character, so a tail left too wide only by it ends the
		// loop unadded.
		if (index >= source.Length)
			lines.Add(source.Substring(start, source.Length - start));

		result = string.Empty;

		foreach (string each in lines)
		{
			// Every line, the last included, ends in a newline.
			result += each + "\n";
		}

		// GUIStyle is a reference type, so this changes the caller's style; GetPivot then sees
		// UpperLeft.
		style.alignment = TextAnchor.UpperLeft;

	}

	/// <summary>
	/// Wraps the text, anchors a pivot from the style's alignment, scales the GUI around it by
	/// base/target (12 over 24 gives 0.5), draws, and restores the matrix.
	/// </summary>
	public void DrawScaledLabel(string text, Rect rect, float baseFontSize, float targetFontSize, GUIStyle style)
	{
		string wrapped = string.Empty;

		WrapText(new Vector2(rect.width, rect.height), baseFontSize, targetFontSize, style, text, out wrapped);

		Vector2 position = new Vector2(rect.x, rect.y);

		Vector2 pivot;
		GetPivot(ref style, position, new Vector2(rect.width, rect.height), out pivot);

		Matrix4x4 matrix = GUI.matrix;

		GUIUtility.ScaleAroundPivot(new Vector2(baseFontSize / targetFontSize, baseFontSize / targetFontSize), pivot);

		GUI.Label(new Rect(position.x, position.y, rect.width, rect.height), wrapped, style);

		GUI.matrix = matrix;
	}

	// The point of the rect that the style's alignment anchors the text to (TextAnchor runs
	// upper/middle/lower rows of left/center/right).
	private void GetPivot(ref GUIStyle style, Vector2 position, Vector2 size, out Vector2 pivot)
	{
		// TextAnchor runs from UpperLeft = 0 to LowerRight = 8; MiddleCenter = 4 gives column 1
		// and row 1, so the pivot is the rect's centre.
		int anchor = (int)style.alignment;
		pivot = new Vector2(position.x + size.x * 0.5f * (anchor % 3), position.y + size.y * 0.5f * (anchor / 3));
	}
}
