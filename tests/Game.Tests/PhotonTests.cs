using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static RoomServerHelper;

// The game's own helpers over Photon (NetworkClient's two returns, ItemUtil, TeamResolver) on the room
// server stand-in: `a` is the game's own connection, `b` a second one in the same process
// (PhotonNetwork.networkingPeer is swapped to act as b; the frame loop pumps both). The stand-in's own
// part is left to the two-copy MatchTests.
public class PhotonTests : IDisposable
{
	public class Listener : UnityEngine.MonoBehaviour
	{
		public static List<string> Heard = new List<string>();
		void OnFailedToConnectToPhoton(object cause) { Heard.Add("OnFailedToConnectToPhoton"); }
	}

	readonly RoomServer server;
	readonly NetworkingPeer a = new NetworkingPeer(), b = new NetworkingPeer();

	public PhotonTests()
	{
		EngineLoop.Reset();
		server = RoomServerHelper.Start();
		PhotonNetwork.networkingPeer = a;
		PhotonNetwork.isMessageQueueRunning = true;
		Listener.Heard.Clear();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("listener").AddComponent<Listener>());
		Connect(a);
		Connect(b);
	}

	public void Dispose()
	{
		Stop(server, a, b);
	}

	void BothIn()
	{
		RoomOptions options = new RoomOptions();
		options.MaxPlayers = 2;
		PhotonNetwork.CreateRoom("war", options, null);
		Until(() => PhotonNetwork.inRoom);
		As(b, () => PhotonNetwork.JoinRoom("war"));
		Until(() => b.CurrentRoom != null && a.Players.Count == 2);
	}

	[Fact]
	public void PlayerPropertiesSetOnOneAreReadOnTheOther()
	{
		ItemUtil.SetScore(PhotonNetwork.player, 5);
		BothIn();
		TeamResolver.SetTeam(PhotonNetwork.player, PunTeams.Team.red);
		ItemUtil.AddPoint(PhotonNetwork.player, 2);
		ItemUtil.SetState(PhotonNetwork.player, 3);

		PhotonPlayer seen = null;
		As(b, () => seen = PhotonPlayer.Find(a.LocalPlayer.ID));
		Until(() => ItemUtil.GetStage(seen) == 3);
		Assert.Equal(7, ItemUtil.GetScore(seen));
		Assert.Equal(PunTeams.Team.red, TeamResolver.GetTeam(seen));
		Assert.Equal(0, ItemUtil.GetKill(seen));
	}

	[Fact]
	public void LoadLobbyLeavesTheRoomAndLoadsTheLobby()
	{
		SceneManager.Register("Lobby", () => new GameObject("lobby"));
		BothIn();
		NetworkClient.LoadLobby();
		Until(() => a.State == ClientState.ConnectedToMaster);
		Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
		Until(() => b.Players.Count == 1);
	}

	[Fact]
	public void RestartTitleGoesBackToTitleWhenTheServerCannotBeReached()
	{
		SceneManager.Register("Title", () => new GameObject("title"));
		server.Stop();
		NetworkClient.RestartTitle("0.9");
		Assert.False(PhotonNetwork.connected);
		Until(() => Listener.Heard.Contains("OnFailedToConnectToPhoton"));
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}
}
