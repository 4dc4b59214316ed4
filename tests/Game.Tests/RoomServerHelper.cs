using System;

// Starts the room server stand-in on a free port of this machine (the host named by the setting
// GAME_PHOTON_SERVER, else localhost) and points the game's Photon settings at it.
public static class RoomServerHelper
{
	public static RoomServer Start()
	{
		string setting = Environment.GetEnvironmentVariable("GAME_PHOTON_SERVER") ?? "localhost";
		int colon = setting.LastIndexOf(':');
		string host = colon < 0 ? setting : setting.Substring(0, colon);
		RoomServer server = new RoomServer(host, 0);
		PhotonNetwork.PhotonServerSettings.ServerAddress = host + ":" + server.Port;
		return server;
	}
}
