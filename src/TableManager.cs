using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The client's tables: the catalogue file Data/catalog.txt beside the program, one row a line,
/// fields split by '|', the first field naming the table (weapon, stage, mission, shop, country,
/// melee). Lines starting with '#' are notes. Plain class; TitleManager calls Start.
/// </summary>
public class TableManager {

	List<string[]> m_listRows = null;

	static TableManager instance = null;
	public static TableManager inst {
		get {
			if( instance == null ) {
				instance = new TableManager();
			}
			return instance;
		}
	}

	public void Start () {
		m_listRows = new List<string[]>();
		string path = Path.Combine( AppContext.BaseDirectory, "Data", "catalog.txt" );
		foreach( string line in File.ReadAllLines( path ) ) {
			if( line.Length == 0 || line[0] == '#' ) continue;
			m_listRows.Add( line.Split( '|' ) );
		}
		Debug.Log( "TableManager rows = " + m_listRows.Count );
	}

	// The rows of one table, without the table name.
	public List<string[]> GetRows ( string _strTable ) {
		if( m_listRows == null ) Start();
		List<string[]> rows = new List<string[]>();
		foreach( string[] row in m_listRows ) {
			if( row[0] != _strTable ) continue;
			string[] fields = new string[row.Length - 1];
			Array.Copy( row, 1, fields, 0, fields.Length );
			rows.Add( fields );
		}
		return rows;
	}
}
