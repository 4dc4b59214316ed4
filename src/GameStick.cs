using UnityEngine;

/// <summary>
/// The local soldier's movement stick: the stick axes go to PlayerNode.SetMoveInput every frame.
/// Aiming on the right half of the screen is GameButton's job.
/// </summary>
public class GameStick : MonoBehaviour {

	private PlayerNode m_Player;

	void Start () {
		m_Player = GetComponent<PlayerNode>();
	}

	void Update () {
		if( m_Player == null )
			return;

		Vector2 v = new Vector2( Input.GetAxis( "Horizontal" ), Input.GetAxis( "Vertical" ) );
		if( v.magnitude > 1.0f )
			v.Normalize();

		// Same angle convention as the sprint call in PlayerNode.Update: forward (0,1) is -90.
		float angle = -Mathf.Atan2( v.y, v.x ) * Mathf.Rad2Deg;
		m_Player.SetMoveInput( v, angle );
	}
}
