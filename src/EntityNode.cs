/*
 * Holds a player object set in the inspector and hands it out.
 */
using UnityEngine;

public class EntityNode : MonoBehaviour {

	public GameObject m_Player;

	void Start () {
	}

	public GameObject GetPlayer(){
		return m_Player;
	}
}
