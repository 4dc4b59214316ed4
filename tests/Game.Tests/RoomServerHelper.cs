using System;
using System.Threading;
using UnityEngine;
using Xunit;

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

	// Runs the game's calls as the client of that peer (a second client in one process).
	public static void As(NetworkingPeer p, Action act)
	{
		NetworkingPeer keep = PhotonNetwork.networkingPeer;
		PhotonNetwork.networkingPeer = p;
		try { act(); } finally { PhotonNetwork.networkingPeer = keep; }
	}

	public static void Connect(NetworkingPeer p)
	{
		As(p, () => Assert.True(PhotonNetwork.ConnectUsingSettings("0.9")));
		Until(() => p.State == ClientState.ConnectedToMaster);
	}

	// Runs frames until done, then asserts it.
	public static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineLoop.Frame();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	// Ends the clients and the server, and gives the game a fresh client and settings.
	public static void Stop(RoomServer server, params NetworkingPeer[] peers)
	{
		foreach (NetworkingPeer p in peers) p.Disconnect();
		EngineLoop.Frame();
		server.Stop();
		PhotonNetwork.networkingPeer = new NetworkingPeer();
		PhotonNetwork.PhotonServerSettings = new ServerSettings();
		PhotonNetwork.automaticallySyncScene = false;
	}
}
