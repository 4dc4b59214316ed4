// Stand-in for Photon PUN (classic)'s PhotonNetwork and the small types its calls take: the static client
// surface the game calls. Each call goes to the current connection (NetworkingPeer.cs), which talks to the
// room server stand-in (stubs/RoomServer) at PhotonServerSettings.ServerAddress.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
	/// <summary>The current connection. The stand-in keeps it swappable so a test can drive a second client in one process.</summary>
	public static NetworkingPeer networkingPeer = new NetworkingPeer();

	public static ServerSettings PhotonServerSettings = new ServerSettings();

	public static bool automaticallySyncScene;

	/// <summary>While false, what arrives waits unhandled; LoadLevel sets it false until the level has loaded.</summary>
	public static bool isMessageQueueRunning = true;

	public static string ServerAddress { get { return networkingPeer.ServerAddress; } }

	public static ClientState connectionStateDetailed { get { return networkingPeer.State; } }

	public static bool connected { get { return networkingPeer.State != ClientState.PeerCreated && networkingPeer.State != ClientState.ConnectingToMasterserver; } }

	public static bool connecting { get { return networkingPeer.State == ClientState.ConnectingToMasterserver; } }

	public static bool inRoom { get { return networkingPeer.CurrentRoom != null; } }

	public static Room room { get { return networkingPeer.CurrentRoom; } }

	public static PhotonPlayer player { get { return networkingPeer.LocalPlayer; } }

	public static string playerName
	{
		get { return networkingPeer.LocalPlayer.NickName; }
		set { networkingPeer.LocalPlayer.NickName = value; }
	}

	public static PhotonPlayer[] playerList { get { return networkingPeer.Players.Values.OrderBy(p => p.ID).ToArray(); } }

	public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.IsLocal).ToArray(); } }

	public static bool isMasterClient { get { return inRoom && networkingPeer.MasterId == player.ID; } }

	public static int countOfPlayers { get { return networkingPeer.PlayersOnline; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		string address = PhotonServerSettings.ServerAddress;
		return networkingPeer.Connect(string.IsNullOrEmpty(address) ? RoomProtocol.Setting() : address, gameVersion);
	}

	public static bool JoinLobby()
	{
		return networkingPeer.JoinLobby();
	}

	public static RoomInfo[] GetRoomList()
	{
		return networkingPeer.RoomList;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return networkingPeer.CreateRoom(roomName ?? "", roomOptions ?? new RoomOptions());
	}

	public static bool JoinRoom(string roomName)
	{
		return networkingPeer.JoinRoom(roomName);
	}

	public static bool JoinRandomRoom()
	{
		return JoinRandomRoom(null, 0);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return networkingPeer.JoinRandomRoom(expectedCustomRoomProperties ?? new Hashtable(), expectedMaxPlayers);
	}

	public static bool LeaveRoom()
	{
		return networkingPeer.LeaveRoom();
	}

	public static void Disconnect()
	{
		networkingPeer.Disconnect();
	}

	/// <summary>Loads the scene, holding the network messages until it is loaded; the master of a room with
	/// automaticallySyncScene makes the others load it too.</summary>
	public static void LoadLevel(string levelName)
	{
		if (automaticallySyncScene && isMasterClient)
			room.SetCustomProperties(new Hashtable { { NetworkingPeer.CurrentSceneProperty, levelName } });
		isMessageQueueRunning = false;
		SceneManager.sceneLoaded -= Loaded;
		SceneManager.sceneLoaded += Loaded;
		SceneManager.LoadScene(levelName);
	}

	static void Loaded(Scene scene, LoadSceneMode mode)
	{
		SceneManager.sceneLoaded -= Loaded;
		isMessageQueueRunning = true;
	}

	/// <summary>Clones the prefab at a Resources path for every player in the room, with a PhotonView owned by the local player.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return networkingPeer.NetworkInstantiate(prefabName, position, rotation);
	}

	public static void Destroy(GameObject targetGo)
	{
		networkingPeer.NetworkDestroy(targetGo);
	}
}

/// <summary>Stand-in for PUN's server settings asset: where ConnectUsingSettings connects ("host" or "host:port").</summary>
public class ServerSettings
{
	public string ServerAddress = RoomProtocol.Setting();
}

public enum ClientState
{
	PeerCreated,
	ConnectingToMasterserver,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving
}

public enum DisconnectCause
{
	ExceptionOnConnect = 1023
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient
}

public class TypedLobby
{
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsOpen = true;
	public bool IsVisible = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class PunRPC : System.Attribute
{
}
