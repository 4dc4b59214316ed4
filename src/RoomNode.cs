using UnityEngine;

/// <summary>
/// Holds a private smoke field that nothing shown assigns or reads; Start is empty.
/// </summary>
public class RoomNode : MonoBehaviour
{
	private GameObject smoke_01;
	
	// Use this for initialization
	void Start ()
	{
	}
}
