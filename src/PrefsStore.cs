using UnityEngine;

/// <summary>
/// The PlayerPrefs wrapper the settings are stored through. With bSaveDefault, a key that is not
/// stored yet is written with its default, so the file holds every setting after the first read.
/// </summary>
public class PrefsStore {

	public static int GetInt( string key, int defaultValue, bool bSaveDefault ){
		if( !PlayerPrefs.HasKey( key ) && bSaveDefault ){
			SetInt( key, defaultValue );
		}
		return PlayerPrefs.GetInt( key, defaultValue );
	}

	public static void SetInt( string key, int value ){
		PlayerPrefs.SetInt( key, value );
		PlayerPrefs.Save();
	}
}
