using System;
using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static RoomServerHelper;

// Two clients meet on the room server stand-in: `a` is the game's own connection, `b` a second one in the
// same process (PhotonNetwork.networkingPeer is swapped to act as b; the frame loop pumps both).
public class PhotonTests : IDisposable
{
	public class Listener : UnityEngine.MonoBehaviour
	{
		public static List<string> Heard = new List<string>();
		static void Add(string s) { Heard.Add((PhotonNetwork.networkingPeer == first ? "a:" : "b:") + s); }
		void OnCreatedRoom() { Add("OnCreatedRoom"); }
		void OnJoinedRoom() { Add("OnJoinedRoom"); }
		void OnLeftRoom() { Add("OnLeftRoom"); }
		void OnPhotonRandomJoinFailed() { Add("OnPhotonRandomJoinFailed"); }
		void OnPhotonJoinRoomFailed(object[] cause) { Add("OnPhotonJoinRoomFailed " + cause[1]); }
		void OnMasterClientSwitched(PhotonPlayer p) { Add("OnMasterClientSwitched " + p.ID); }
		void OnFailedToConnectToPhoton(object cause) { Add("OnFailedToConnectToPhoton"); }
	}

	public class Probe : Photon.MonoBehaviour
	{
		public static List<string> Calls = new List<string>();
		[PunRPC] void OnHitRPC(int n, string s, Vector3 v) { Calls.Add((photonView.isMine ? "mine " : "theirs ") + n + s + v.y); }
	}

	static NetworkingPeer first;
	readonly RoomServer server;
	readonly NetworkingPeer a = new NetworkingPeer(), b = new NetworkingPeer();

	public PhotonTests()
	{
		EngineLoop.Reset();
		server = RoomServerHelper.Start();
		PhotonNetwork.networkingPeer = first = a;
		PhotonNetwork.isMessageQueueRunning = true;
		Listener.Heard.Clear();
		Probe.Calls.Clear();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("listener").AddComponent<Listener>());
		Connect(a);
		Connect(b);
	}

	public void Dispose()
	{
		Stop(server, a, b);
	}

	static PhotonView FindOn(NetworkingPeer p, int id)
	{
		PhotonView v = null;
		As(p, () => v = PhotonView.Find(id));
		return v;
	}

	void Create(bool open)
	{
		RoomOptions options = new RoomOptions();
		options.MaxPlayers = 2;
		options.IsOpen = open;
		options.CustomRoomProperties = new Hashtable { { "RoomState", "0" }, { "MapType", "1" } };
		options.CustomRoomPropertiesForLobby = new string[] { "MapType" };
		NetworkClient.CreateRoom("war", options, null);
		Until(() => NetworkClient.inRoom);
	}

	void BothIn()
	{
		Create(true);
		As(b, () => NetworkClient.JoinRoom("war"));
		Until(() => b.CurrentRoom != null && a.Players.Count == 2);
	}

	[Fact]
	public void CreatedRoomIsListedWithItsLobbyPropertiesAndJoined()
	{
		As(b, () => NetworkClient.JoinLobby());
		Create(true);
		Until(() => b.RoomList.Length == 1 && b.RoomList[0].PlayerCount == 1);
		RoomInfo listed = b.RoomList[0];
		Assert.Equal("1", listed.customProperties["MapType"]);
		Assert.Null(listed.customProperties["RoomState"]);

		As(b, () => NetworkClient.JoinRoom(listed.Name));
		Until(() => b.CurrentRoom != null && a.CurrentRoom.PlayerCount == 2);
		Assert.Equal("0", b.CurrentRoom.CustomProperties["RoomState"]);
		Assert.Equal(new[] { "a:OnCreatedRoom", "a:OnJoinedRoom", "b:OnJoinedRoom" }, Listener.Heard);
		Assert.True(NetworkClient.isMasterClient);
		As(b, () => Assert.False(NetworkClient.isMasterClient));
	}

	[Fact]
	public void ClosedOrFullRoomRefusesAndRandomJoinMatchesExpectedProperties()
	{
		Create(false);
		As(b, () => NetworkClient.JoinRoom("war"));
		Until(() => Listener.Heard.Contains("b:OnPhotonJoinRoomFailed Game closed"));
		As(b, () => NetworkClient.JoinRandomRoom(new Hashtable { { "MapType", "1" } }, 0));
		Until(() => Listener.Heard.Contains("b:OnPhotonRandomJoinFailed"));

		NetworkClient.room.IsOpen = true;
		As(b, () => NetworkClient.JoinRandomRoom(new Hashtable { { "MapType", "2" } }, 0));
		Until(() => Listener.Heard.FindAll(s => s == "b:OnPhotonRandomJoinFailed").Count == 2);
		As(b, () => NetworkClient.JoinRandomRoom(new Hashtable { { "MapType", "1" } }, 0));
		Until(() => b.CurrentRoom != null);

		NetworkingPeer c = new NetworkingPeer();
		Connect(c);
		As(c, () => NetworkClient.JoinRoom("war"));
		Until(() => Listener.Heard.Contains("b:OnPhotonJoinRoomFailed Game full"));
		c.Disconnect();
	}

	[Fact]
	public void PlayerPropertiesSetOnOneAreReadOnTheOther()
	{
		ItemUtil.SetScore(NetworkClient.player, 5);
		BothIn();
		TeamResolver.SetTeam(NetworkClient.player, PunTeams.Team.red);
		ItemUtil.AddPoint(NetworkClient.player, 2);
		ItemUtil.SetStage(NetworkClient.player, 3);

		PhotonPlayer seen = null;
		As(b, () => seen = PhotonPlayer.Find(a.LocalPlayer.ID));
		Until(() => ItemUtil.GetStage(seen) == 3);
		Assert.Equal(7, ItemUtil.GetScore(seen));
		Assert.Equal(PunTeams.Team.red, TeamResolver.GetTeam(seen));
		Assert.Equal(0, ItemUtil.GetKill(seen));
	}

	[Fact]
	public void RpcRunsOnTheTargetedClients()
	{
		GameObject prefab = new GameObject("soldier_1");
		prefab.AddComponent<Probe>();
		Resources.Register("soldier_1", prefab);
		BothIn();
		GameObject mine = NetworkClient.Instantiate("soldier_1", Vector3.zero, Quaternion.identity, 0);
		int id = mine.GetComponent<PhotonView>().viewID;
		PhotonView theirs = null;
		Until(() => (theirs = FindOn(b, id)) != null);
		Assert.True(mine.GetComponent<Probe>().photonView.isMine);
		Assert.False(theirs.isMine);

		mine.GetComponent<Probe>().photonView.RPC("OnHitRPC", PhotonTargets.All, 1, "x", new Vector3(0, 2, 0));
		mine.GetComponent<Probe>().photonView.RPC("OnHitRPC", PhotonTargets.Others, 3, "y", Vector3.zero);
		As(b, () => theirs.RPC("OnHitRPC", PhotonTargets.MasterClient, 5, "z", Vector3.zero));
		Until(() => Probe.Calls.Count == 4);
		Probe.Calls.Sort();
		Assert.Equal(new[] { "mine 1x2", "mine 5z0", "theirs 1x2", "theirs 3y0" }, Probe.Calls);
	}

	[Fact]
	public void MasterSwitchesWhenTheMasterLeaves()
	{
		Resources.Register("soldier_1", new GameObject("soldier_1"));
		BothIn();
		int id = NetworkClient.Instantiate("soldier_1", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>().viewID;
		Until(() => FindOn(b, id) != null);

		NetworkClient.LeaveRoom();
		Until(() => a.State == ClientState.ConnectedToMaster && b.MasterId == b.LocalPlayer.ID);
		As(b, () => Assert.True(NetworkClient.isMasterClient));
		Assert.Contains("b:OnMasterClientSwitched " + b.LocalPlayer.ID, Listener.Heard);
		Assert.Contains("a:OnLeftRoom", Listener.Heard);
		EngineLoop.Frame();
		Assert.Null(FindOn(b, id));
	}

	[Fact]
	public void JoinerLoadsTheMastersLevelBeforeItsObjectsArrive()
	{
		SceneManager.Register("Room", () => new GameObject("room"));
		SceneManager.Register("Lobby", () => new GameObject("lobby"));
		Resources.Register("soldier_1", new GameObject("soldier_1"));
		NetworkClient.automaticallySyncScene = true;
		Create(true);
		NetworkClient.LoadLevel("Room");
		Until(() => SceneManager.GetActiveScene().name == "Room");
		int id = NetworkClient.Instantiate("soldier_1", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>().viewID;
		SceneManager.LoadScene("Lobby");
		Until(() => SceneManager.GetActiveScene().name == "Lobby");

		As(b, () => NetworkClient.JoinRoom("war"));
		Until(() => FindOn(b, id) != null);
		EngineLoop.Run(3);
		Assert.Equal("Room", SceneManager.GetActiveScene().name);
		Assert.NotNull(FindOn(b, id));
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
		Assert.False(NetworkClient.connected);
		Until(() => Listener.Heard.Contains("a:OnFailedToConnectToPhoton"));
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}
}
