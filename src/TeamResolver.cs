using ExitGames.Client.Photon;

/// <summary>
/// A player's team, kept in its custom properties so that every client in the room reads the same.
/// A player whose team was never set is on none.
/// </summary>
public static class TeamResolver
{
	public static PunTeams.Team GetTeam(PhotonPlayer player)
	{
		object team = player.CustomProperties[PunTeams.TeamPlayerProp];
		return team == null ? PunTeams.Team.none : (PunTeams.Team)(byte)team;
	}

	public static void SetTeam(PhotonPlayer player, PunTeams.Team team)
	{
		player.SetCustomProperties(new Hashtable { { PunTeams.TeamPlayerProp, (byte)team } });
	}
}
