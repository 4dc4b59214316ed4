/*
 * Holds the current game mode and hard mode in one lazily created plain object that other code
 * reaches through inst.
 */
using UnityEngine;

public class GameModeManager {


	public enum GAMEMODE
	{
		NONE,
		SINGLE,
		SURVIVAL,
		TEAMBATTLE,
		TEAMMISSION,
		BOASSRAID,
		BOASSRAIDPVP,
		MAX
	}

	public enum HARDMODE
	{
		NORMAL,
		DARK,
		MAX
	}

	/// <summary>
	/// Starts as NONE, so GameHolder.OnJoined does nothing until SetGameMode picks SURVIVAL or
	/// later.
	/// </summary>
	GAMEMODE				gameMode		= GAMEMODE.NONE;
	public HARDMODE			hardMode			= HARDMODE.NORMAL;
	private static GameModeManager		instance		= null;

	public static GameModeManager	inst
	{
		get
		{
			if(instance == null)
			{
				instance			= new GameModeManager();
				
				if(instance == null)
				{
					Debug.Log("Could not locate a GameMode object. You have to have exactly one GameMode in the scene.");
				}
			}
			
			return instance;
		}
	}

	/// <summary>
	/// The class is not a MonoBehaviour, so Unity never calls this.
	/// </summary>
	public void Start () {
	}

	public void SetGameMode(GAMEMODE mode)
	{
		gameMode		= mode;
	}

	public GAMEMODE	GetGameMode()
	{
		return gameMode;
	}

	public void SetHardMode(HARDMODE hardmode)
	{
		hardMode			= hardmode;
		Debug.Log (hardmode);
	}

	public HARDMODE GetHardMode()
	{
		return hardMode;
	}
}//class
