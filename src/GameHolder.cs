/*
 * Keeps one persistent GameHolder that, on Start, reads the screen size and platform to pick a
 * GUISkin and set the high-definition, wide-screen and platform flags. Getters expose these flags,
 * and most of the one-line methods near the end only forward to those getters. OnJoined reads
 * GameModeManager to move GameState into PLAYING. DisableShadows checks GameSettings before
 * removing shadows from scene lights.
 */
using UnityEngine;


public class GameHolder : MonoBehaviour
{
    
	/// <summary>
	/// Toggle flips this flag; IsToggled, IsLogoShowing, IsVRMode and GetTutorialMode all read it.
	/// </summary>
	public bool												toggled								= false;
	public Font												font;
    
    public enum PLATFORM
    {
        PC,
        ANDROID,
        IOS,
        MAX,
    }
    
	private GUISkin											skin;
	private bool											joystickConnected							= false;
	private bool											isHighDefinition								= false;
	private bool											isWideScreen							= false;
    /// <summary>
    /// InitScreen changes this only on Android or iPhone, so every other platform keeps ANDROID and
    /// PC is never assigned.
    /// </summary>
    private PLATFORM platform = PLATFORM.ANDROID;

    
	private static GameHolder			instance								= null;


	
	/// <summary>
	/// On first access this creates a GameObject carrying the component and marks it
	/// DontDestroyOnLoad, so the same instance survives scene loads.
	/// </summary>
	public static GameHolder inst
	{
		get
		{
			if(instance == null)
			{
				instance			            = new GameObject("GameHolder").AddComponent<GameHolder>();
				DontDestroyOnLoad(instance.gameObject);

				if(instance == null)
				{
					Debug.Log("Could not locate a GameHolder object. You have to have exactly one GameHolder in the scene.");
				}
			}

			return instance;
		}
	}
	

	void Awake ()
	{
	}

	/// <summary>
	/// Skin and flags keep their defaults until Unity calls Start, so reads made before then get a
	/// null skin and false flags.
	/// </summary>
	public void Start ()
	{
        Application.runInBackground			= true;

		InitScreen();
	}
	

	void Update ()
	{
		OnUpdate();
	}
	

	private void											InitScreen()
	{
		// A width of 1920 gives true and 1280 gives false.
		isHighDefinition			= (Screen.width > 1800) ? true : false;

		// This is height over width: 1080/2340 ≈ 0.46 counts as wide, while 1080/1920 = 0.5625
		// does not.
		float aspectRatio = (float)Screen.height / (float)Screen.width;
		if ((aspectRatio < 0.48f))
		{
			isWideScreen			            = true;
		}


		// Android forces 1136x640 fullscreen, loads its own skin and clears the HD flag whatever
		// the native width.
		if(Application.platform == RuntimePlatform.Android)
		{
			Screen.SetResolution (1136, 640, true);
			skin			= Resources.Load("UI/Skin/ui_skin_basicAD") as GUISkin;
			isHighDefinition			= false;
		}
		else 
		{
			if(isHighDefinition)
				skin = Resources.Load("UI/Skin/ui_skin_basicHD") as GUISkin;
			else
				skin = Resources.Load("UI/Skin/ui_skin_basic") as GUISkin;
		};

		// -1 equals SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout							= -1;

		if(Application.platform == RuntimePlatform.Android)
		{
			platform = PLATFORM.ANDROID;
		}else if( Application.platform == RuntimePlatform.IPhonePlayer)
		{	
			platform = PLATFORM.IOS;
		}
	}

	
    
	public bool						IsHighDefinition()
    {
        return isHighDefinition;
    }
    
    public bool						IsWideScreen()
    {
        return isWideScreen;
    }
    

	public bool						IsToggled()
	{
		return toggled;
	}

	public void							Toggle()
	{
		toggled	= !toggled;
	}
 
	
	public PLATFORM					GetPlatform()
    {
        return platform;
    }
    
	public Font						GetFont()
	{
		return font;
	}
	
	
	/// <summary>
	/// IsJoystickConnected returns the cached result of the last call here, not a live check.
	/// </summary>
	public void						CheckJoystick() {
		
		if(Input.GetJoystickNames().Length > 0)
        {
			joystickConnected				= true;
        }else
        {
            joystickConnected				= false;
        }
    }
    
	public bool						IsJoystickConnected()
    {
        return joystickConnected;
    }

	public void						Release()
	{
		
	}
	
    
    public void						OnJoined()
    {
		// This passes for SURVIVAL and every later mode up to BOASSRAIDPVP; NONE and SINGLE leave
		// the state unchanged.
		if(GameModeManager.inst.GetGameMode() >= GameModeManager.GAMEMODE.SURVIVAL)
        {
			Debug.Log(" OnJoined");
            GameState.Instance.SetState(GameState.GAMESTATE.PLAYING);
        }
    }
    
    public void						DisableShadows()
    {
		// When the setting is off, every light in the loaded scenes gets its shadows set to None
		// and is logged by name; lights created later keep their shadows.
		bool 			shadowEnabled			= GameSettings.Instance.IsSettingEnabled(GameSettings.SETTINGTYPE.SHOADOW);
        
		if(shadowEnabled)
			return;
        
        Light[] lights		= FindObjectsOfType(typeof(Light)) as Light[];
        
        foreach (Light light in lights)
        {
			light.shadows		= LightShadows.None;
            Debug.Log(light.name);
        }
    }


	private void								OnUpdate()
	{

	}


	public GUISkin								GetSkin()
	{
		return skin;
	}

	/// <summary>
	/// Each alias forwards to one getter above, so changing that getter changes every alias that
	/// uses it.
	/// </summary>
	public GUISkin GetGUISkin() { return GetSkin(); }
	public GUISkin GetGUIStyle() { return GetSkin(); }
	public GUISkin GetGameSkin() { return GetSkin(); }
	public GUISkin GetResManager() { return GetSkin(); }
	public GUISkin GetResources() { return GetSkin(); }
	public GUISkin GetTextManager() { return GetSkin(); }
	public bool IsTest() { return IsWideScreen(); }
	public bool IsWideLayout() { return IsWideScreen(); }
	public bool IsExtraWeaponUnlocked() { return IsWideScreen(); }
	public bool IsBattle() { return IsWideScreen(); }
	public bool IsJp() { return IsWideScreen(); }
	public bool HasRightBanner() { return IsWideScreen(); }
	public bool IsNetworkTest() { return IsHighDefinition(); }
	/// <summary>
	/// This is true whenever LoadingScreen.Instance is in any state other than NONE.
	/// </summary>
	public bool IsLoading() { return LoadingScreen.Instance.GetState() != LoadingScreen.SCREENTYPE.NONE; }
	public bool IsLogoShowing() { return IsToggled(); }
	public bool IsVRMode() { return IsToggled(); }
	public bool GetTutorialMode() { return IsToggled(); }
	public void OnEnterGame() { OnJoined(); }

    public void Log(string text)
	{
		Debug.Log(text);
	}
}
