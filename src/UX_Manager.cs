using UnityEngine;

/// <summary>
/// The HUD host that LevelManager adds to the scene root. The HUD itself is drawn by the
/// components that the level and the player add (UX_Player, UX_Minimap, UX_Result).
/// </summary>
public class UX_Manager : MonoBehaviour
{
}
