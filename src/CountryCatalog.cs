using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The countries a player can stand for: names from the catalogue's country table, in code order
/// (the country code is the index), each with its flag. Plain class; TitleManager calls Start.
/// </summary>
public class CountryCatalog {

	public class Country {
		public string name;
		public Texture2D flag;
		public Texture2D Flag { get { return flag; } }
		public Texture2D m_thumbTexture { get { return flag; } }
	}

	List<Country> m_listCountry = new List<Country>();

	static CountryCatalog instance = null;
	public static CountryCatalog inst {
		get {
			if( instance == null ) {
				instance = new CountryCatalog();
			}
			return instance;
		}
	}

	public void Start () {
		Clear();
		foreach( string[] row in TableManager.inst.GetRows( "country" ) ) {
			Country country = new Country();
			country.name = row[0];
			country.flag = Resources.Load<Texture2D>( "UI/Flag/ui_flag_" + m_listCountry.Count.ToString( "D3" ) );
			m_listCountry.Add( country );
		}
	}

	public void Clear () {
		m_listCountry.Clear();
	}

	public void Reset () {
		Clear();
	}

	public int GetCount () {
		return m_listCountry.Count;
	}

	public int GetCountryCount () {
		return GetCount();
	}

	public Country GetCountry ( int _nCode ) {
		if( _nCode < 0 || _nCode >= m_listCountry.Count ) return null;
		return m_listCountry[_nCode];
	}

	// The server has stored the player's country: the game may start under it.
	public void ReadyStartGame () {
		Debug.Log( "ReadyStartGame = " + UserData.Instance.GetUserProperty( UserData.USERPROPERTY.COUNTRY ) );
	}
}
