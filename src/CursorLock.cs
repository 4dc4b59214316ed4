/*
 * Holds one global mouse-capture flag: setting it true hides and locks the cursor, and setting it
 * false shows and frees it.
 */
using UnityEngine;
public static class CursorLock
{
	private static bool mouseLocked;
	public static bool MouseLocked
	{
		get {return mouseLocked;}
		set {
			mouseLocked = value;
			Cursor.visible = !value;
			if (Cursor.visible)
				Cursor.lockState = CursorLockMode.None;
			else
				Cursor.lockState = CursorLockMode.Locked;
		}
	}		
}
