/*
 * Holds two lists of setting entries behind a lazily created shared instance: graphics settings
 * indexed by SETTINGTYPE and play settings indexed by PLAYSETTYPE. Start rebuilds both lists with
 * defaults and then overwrites them with values read through PrefsStore. SavePlaySettings writes
 * every value back under the same keys. Lookups use the enum value as the list index, so entries
 * must be added in enum order, and the getters return fixed fallbacks until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSettings {
	public enum SETTINGTYPE{
		QUALITY,
		BLOOM,
		COLOR,
		SHOADOW,
		MAX,
	}
	public enum CONTROLTYPE{
		ONOFF = 0,
		SWITCH,
		SLIDER,
		MAX,
	}
	public enum PLAYSETTYPE{
		SENSITIVITY,
		AUTOSHOOT,
		MAX,
	}
	
	/// <summary>
	/// One row of either list. Its Id equals its enum value and its position in the list.
	/// </summary>
	public class SettingEntry
	{
		public int Id;
		public CONTROLTYPE ControlType;
		public string Label ;
		public bool Enabled;
		public int state;
		public float Value;
	}
	
	List<SettingEntry> settingList = new List<SettingEntry>();
	List<SettingEntry> playSettingList = new List<SettingEntry>();
	
	static GameSettings instance = null;
	/// <summary>
	/// Built on first access with a plain constructor, so no scene object is needed.
	/// </summary>
	public static GameSettings Instance{
		get{
			if( instance == null ){
				instance = new GameSettings();
				if( instance == null ){
					Debug.Log("Could not locate a GameSetting object. You have to have exactly one GameSetting in the scene.");
				}
			}			
			return instance;
		}
	}
	
	// Use this for initialization
	public void Start () {
		Init();
		// MAX acts as a count, so this adds QUALITY, BLOOM, COLOR and SHOADOW at indices 0 to 3.
		// QUALITY keeps the "Quality" label but becomes a SWITCH, and the rest are ONOFF.
		for( int i = 0; i < (int)SETTINGTYPE.MAX; ++i ){
			string strName = "Quality";
			CONTROLTYPE type = CONTROLTYPE.ONOFF;
			switch( (SETTINGTYPE)i ){
				case SETTINGTYPE.QUALITY:
				type = CONTROLTYPE.SWITCH;
					break;
				case SETTINGTYPE.BLOOM:
					strName = "Bloom";
					break;
				case SETTINGTYPE.COLOR:
					strName = "Color";
					break;
				case SETTINGTYPE.SHOADOW:
					strName = "Shadow";
					break;
			}
			AddSetting( i, type, strName, true, 0, 100f );
		}
		// SENSITIVITY stays a SLIDER labelled "Sensitive", while AUTOSHOOT becomes ONOFF. Both
		// start enabled with Value 100.
		for( int i = 0; i < (int)PLAYSETTYPE.MAX; ++i ){
			string strName = "Sensitive";
			CONTROLTYPE type = CONTROLTYPE.SLIDER;
			switch( (PLAYSETTYPE)i ){
				
				case PLAYSETTYPE.SENSITIVITY:
					break;
				case PLAYSETTYPE.AUTOSHOOT:
					strName = "Autoshoot";
					type = CONTROLTYPE.ONOFF;
					break;
			}
			AddPlaySetting( i, type, strName , true, 0, 100f );
		}
		LoadPlayerSetting();
	}
	
	private void Init(){
		settingList.Clear();
		playSettingList.Clear();
	}
	
	public void AddSetting( int idx, CONTROLTYPE type, string name, bool active, int state, float value ){
		SettingEntry s  = new SettingEntry();
		s.Id = idx;
		s.ControlType = type;
		s.Label = name;
		s.Enabled = active;
		s.state = state;
		s.Value = value;		
		settingList.Add( s );
	}
	
	public void AddPlaySetting( int idx, CONTROLTYPE type, string name, bool active, int state, float value ){
		SettingEntry s  = new SettingEntry();
		s.Id = idx;
		s.ControlType = type;
		s.Label = name;
		s.Enabled = active;
		s.state = state;
		s.Value = value;		
		playSettingList.Add( s );
	}
	
	public int GetSettingCount(){
		return settingList.Count;
	}
	
	/// <summary>
	/// An index at or past Count gives null instead of throwing.
	/// </summary>
	public SettingEntry GetSettingEntry( int index ){
		if( index >= settingList.Count ) return null;
		return settingList[ index ];
	}
	
	public int GetPlaySettingCount(){
		return playSettingList.Count;
	}
	
	public SettingEntry GetPlaySettingEntry( int index ){
		if( index >= playSettingList.Count ) return null;
		return playSettingList[ index ];
	}
	
	public bool IsSettingEnabled( SETTINGTYPE type ){
		int index = (int)type;
		// While the list is still empty, every setting reports enabled, and GetSettingState below
		// reports 2.
		if( index >= settingList.Count ) return true;
		return settingList[ index ].Enabled;
	}
	
	public int GetSettingState( SETTINGTYPE type ){
		int index = (int)type;
		if( index >= settingList.Count ) return 2;
		return settingList[ index ].state;
	}
	
	public float GetSensitivity(){
		int index = (int)PLAYSETTYPE.SENSITIVITY;
		// Before Start has filled the list, sensitivity falls back to the stored default of 100.
		if( index >= playSettingList.Count ) return 100;
		return playSettingList[ index ].Value;
	}

	public bool IsPlaySettingEnabled( PLAYSETTYPE type ){
		int index = (int)type;
		if( index >= playSettingList.Count ) return true;
		return playSettingList[ index ].Enabled;
	}

	public void SetSettingEnabled( int index, bool active ){
		if( index >= settingList.Count ) return;
		settingList[ index ].Enabled = active;
		
	}
	public void SetSettingState( int index, int state ){
		if( index >= settingList.Count ) return;
		settingList[ index ].state = state;
	}

	/// <summary>
	/// The value parameter is an int, so sensitivity set here is always a whole number, which
	/// matches the int that SavePlaySettings stores.
	/// </summary>
	public void SetPlaySettingValue( int index, int value ){
		if( index >= playSettingList.Count ) return;
		playSettingList[ index ].Value = value;
	}

	public void SetPlaySettingEnabled( int index, bool active ){
		if( index >= playSettingList.Count ) return;
		playSettingList[ index ].Enabled = active;
	}

	/// <summary>
	/// Only a stored 1 counts as enabled, so a stored 2 reads as disabled. Bloom defaults to off on
	/// Android and on elsewhere.
	/// </summary>
	void LoadSetting(){
		int quality = PrefsStore.GetInt( "SETTYPE0", 0, true );
		SetSettingState( (int)SETTINGTYPE.QUALITY, quality );

		int defaultValue = 1;
		if( Application.platform == RuntimePlatform.Android)
			defaultValue = 0;
		
		int bloom = PrefsStore.GetInt( "SETTYPE1", defaultValue, true );
		SetSettingEnabled( (int)SETTINGTYPE.BLOOM, bloom==1?true:false );
		int color = PrefsStore.GetInt( "SETTYPE2", 1, true );
		SetSettingEnabled( (int)SETTINGTYPE.COLOR, color==1?true:false );
		int shadow = PrefsStore.GetInt( "SETTYPE3", 1, true );
		SetSettingEnabled( (int)SETTINGTYPE.SHOADOW, shadow==1?true:false );
	}
	
	/// <summary>
	/// Keys SETTYPE0 to SETTYPE3 must match LoadSetting. If this is called before Start, it writes
	/// the fallbacks: state 2 and enabled 1.
	/// </summary>
	public void SaveSettings()
	{
		Debug.Log("SaveSetting!");
		PrefsStore.SetInt( "SETTYPE0", GetSettingState( SETTINGTYPE.QUALITY ) );
		PrefsStore.SetInt( "SETTYPE1", IsSettingEnabled( SETTINGTYPE.BLOOM )?1:0 );
		PrefsStore.SetInt( "SETTYPE2", IsSettingEnabled( SETTINGTYPE.COLOR )?1:0 );
		PrefsStore.SetInt( "SETTYPE3", IsSettingEnabled( SETTINGTYPE.SHOADOW )?1:0 );
	}
	
	
	/// <summary>
	/// Graphics settings load first, then the two play settings, with sensitivity defaulting to 100
	/// and autoshoot to on.
	/// </summary>
	void LoadPlayerSetting(){
		LoadSetting();
		int sensitive = PrefsStore.GetInt( "PLAYSETTYPE0", 100, true );
		SetPlaySettingValue( (int)PLAYSETTYPE.SENSITIVITY, sensitive );
		
		int autoshoot = PrefsStore.GetInt( "PLAYSETTYPE1", 1, true );
		SetPlaySettingEnabled( (int)PLAYSETTYPE.AUTOSHOOT, autoshoot==1?true:false );
		
	}
	
	public void SavePlaySettings()
	{
		SaveSettings();
		Debug.Log("SavePlaySetting!");
		// The cast truncates the float, so 42.9 is stored as 42.
		PrefsStore.SetInt( "PLAYSETTYPE0", (int)GetSensitivity() );
		PrefsStore.SetInt( "PLAYSETTYPE1", IsPlaySettingEnabled( PLAYSETTYPE.AUTOSHOOT )?1:0 );
	}
	
}
