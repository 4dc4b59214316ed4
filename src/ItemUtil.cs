using ExitGames.Client.Photon;

/// <summary>
/// Get/set helpers over a player's custom properties, under the keys of PlayerPropertyKeys.cs; a set reaches
/// every client in the room, and a value never set reads 0. Several names read the same value: kill
/// (GetKill, GetKillCount), death (GetDeath, GetDeathCount), state (GetState, GetStage), slot1 (the
/// main weapon), slot2 (the sub weapon or grenade), country (also the icon id). The kill and death
/// counts that the scoreboard reads are written where a kill is scored: the killer's AddKill (in the kill
/// bonus) counts a kill, the dying player's AddDeath (PlayerNode.Die) a death.
/// </summary>
public static class ItemUtil
{
	// Values that PlayerPropertyKeys.cs holds no key for.
	private const string PlayerAssistProp = "assist";
	private const string PlayerTitleProp = "title";
	private const string PlayerUserIdProp = "userid";
	private const string PlayerKillStreakProp = "killstreak";

	private static int Get(PhotonPlayer player, string key)
	{
		object value = player.CustomProperties[key];
		return value == null ? 0 : (int)value;
	}

	private static void Set(PhotonPlayer player, string key, int value)
	{
		player.SetCustomProperties(new Hashtable { { key, value } });
	}

	private static void Add(PhotonPlayer player, string key, int value)
	{
		Set(player, key, Get(player, key) + value);
	}

	public static int GetScore(PhotonPlayer player)
	{
		return Get(player, PunPlayerScores.PlayerScoreProp);
	}

	public static void SetScore(PhotonPlayer player, int score)
	{
		Set(player, PunPlayerScores.PlayerScoreProp, score);
	}

	public static void AddDeath(PhotonPlayer player, int death)
	{
		Add(player, PunPlayerDeath.PlayerDeathProp, death);
	}

	public static void AddPoint(PhotonPlayer player, int point)
	{
		Add(player, PunPlayerScores.PlayerScoreProp, point);
	}

	public static void AddPlayScore(PhotonPlayer player, int score)
	{
		Add(player, PunPlayerScores.PlayerScoreProp, score);
	}

	public static int GetKillCount(PhotonPlayer player)
	{
		return Get(player, PunPlayerKill.PlayerKillProp);
	}

	public static int GetKill(PhotonPlayer player)
	{
		return GetKillCount(player);
	}

	public static void SetKill(PhotonPlayer player, int kill)
	{
		Set(player, PunPlayerKill.PlayerKillProp, kill);
	}

	public static int GetDeathCount(PhotonPlayer player)
	{
		return Get(player, PunPlayerDeath.PlayerDeathProp);
	}

	public static int GetDeath(PhotonPlayer player)
	{
		return GetDeathCount(player);
	}

	public static void SetDeath(PhotonPlayer player, int death)
	{
		Set(player, PunPlayerDeath.PlayerDeathProp, death);
	}

	public static void SetDeathCount(PhotonPlayer player, int death)
	{
		SetDeath(player, death);
	}

	/// <summary>The level-load progress in percent; 100 means loaded.</summary>
	public static int GetProgress(PhotonPlayer player)
	{
		return Get(player, PunPlayerProgress.PlayerProgressProp);
	}

	public static void SetProgress(PhotonPlayer player, int progress)
	{
		Set(player, PunPlayerProgress.PlayerProgressProp, progress);
	}

	public static int GetState(PhotonPlayer player)
	{
		return Get(player, PunPlayerState.PlayerStateProp);
	}

	public static int GetStage(PhotonPlayer player)
	{
		return GetState(player);
	}

	public static void SetState(PhotonPlayer player, int state)
	{
		Set(player, PunPlayerState.PlayerStateProp, state);
	}

	public static void SetEquipItem(PhotonPlayer player, int item)
	{
		Set(player, PunPlayerSlot1.PlayerSlot1Prop, item);
	}

	public static void SetSlot(PhotonPlayer player, int item)
	{
		SetEquipItem(player, item);
	}

	public static int GetMainWeapon(PhotonPlayer player)
	{
		return Get(player, PunPlayerSlot1.PlayerSlot1Prop);
	}

	public static int GetSelectedItem(PhotonPlayer player)
	{
		return GetMainWeapon(player);
	}

	public static void SetSubWeapon(PhotonPlayer player, int item)
	{
		Set(player, PunPlayerSlot2.PlayerSlot2Prop, item);
	}

	public static int GetSubWeapon(PhotonPlayer player)
	{
		return Get(player, PunPlayerSlot2.PlayerSlot2Prop);
	}

	public static int GetGrenade(PhotonPlayer player)
	{
		return GetSubWeapon(player);
	}

	public static int GetCountry(PhotonPlayer player)
	{
		return Get(player, PunPlayerCountry.PlayerCountryProp);
	}

	public static int GetIconId(PhotonPlayer player)
	{
		return GetCountry(player);
	}

	public static void SetCountry(PhotonPlayer player, int country)
	{
		Set(player, PunPlayerCountry.PlayerCountryProp, country);
	}

	public static int GetLevel(PhotonPlayer player)
	{
		return Get(player, PunPlayerLevel.PlayerLevelProp);
	}

	public static int GetRespawn(PhotonPlayer player)
	{
		return Get(player, PunPlayerRespawn.PlayerRespawnProp);
	}

	public static void SetRespawn(PhotonPlayer player, int respawn)
	{
		Set(player, PunPlayerRespawn.PlayerRespawnProp, respawn);
	}

	public static void SetAssist(PhotonPlayer player, int assist)
	{
		Set(player, PlayerAssistProp, assist);
	}

	public static void SetTitleItem(PhotonPlayer player, int title)
	{
		Set(player, PlayerTitleProp, title);
	}

	public static void SetUserId(PhotonPlayer player, int userId)
	{
		Set(player, PlayerUserIdProp, userId);
	}

	public static void SetKillStreak(PhotonPlayer player, int streak)
	{
		Set(player, PlayerKillStreakProp, streak);
	}

	public static void AddKill(PhotonPlayer player, int kill)
	{
		Add(player, PunPlayerKill.PlayerKillProp, kill);
	}
}
