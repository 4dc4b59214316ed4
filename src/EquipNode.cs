/*
 * Holds inspector-assigned bone transforms; GetBone returns null for an index past the end of the
 * array.
 */
using UnityEngine;

public class EquipNode : MonoBehaviour {

	public enum EQUIPTYPE{
		PRIMARY,
		SECONDARY,
		MAX
	}
	
	public Transform[] m_transBone;

	void Start () {
	}

	public Transform GetBone( int _idx ){
		if( _idx >= m_transBone.Length )
			return null;
		return m_transBone[ _idx ];
	}


}
