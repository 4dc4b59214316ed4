// Stand-in for Photon PUN (classic)'s NetworkingPeer: one client connection to the room server stand-in
// (stubs/RoomServer) over loopback TCP. A reader thread queues what arrives; a hidden DontDestroyOnLoad
// behaviour (PhotonHandler) handles the queue on the main thread in Update, keeps the connection's room,
// players and views, runs RPCs and instantiations, and sends PUN's callbacks by name to every live
// MonoBehaviour, as PUN does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Calls such as CreateRoom check and move State, then write an op frame with RoomProtocol.Send.
/// The server's replies come back as frames that Handle decodes by their first byte, filling
/// CurrentRoom, Players and Views before it fires callbacks. Events from other clients carry an
/// object array whose first element picks RPC (0), spawn (1), destroy (2) or transform (3). While
/// Pump runs a queued action, it points PhotonNetwork.networkingPeer at the owning peer, so static
/// PhotonNetwork calls made from callbacks reach that connection.
/// </summary>
public class NetworkingPeer
{
	internal const string CurrentSceneProperty = "curScn";
	static readonly List<NetworkingPeer> peers = new List<NetworkingPeer>();
	static PhotonHandler handler;

	readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
	TcpClient tcp;
	Stream stream;
	ClientState stateBeforeJoin;
	int lastViewId;

	public ClientState State = ClientState.PeerCreated;
	public string ServerAddress;
	public Room CurrentRoom;
	public int MasterId;
	public readonly PhotonPlayer LocalPlayer;
	public readonly Dictionary<int, PhotonPlayer> Players = new Dictionary<int, PhotonPlayer>();
	public readonly Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
	public RoomInfo[] RoomList = new RoomInfo[0];
	public int PlayersOnline;

	public NetworkingPeer()
	{
		LocalPlayer = new PhotonPlayer(this, true, -1, "");
		lock (peers)
			peers.Add(this);
	}

	public bool Connect(string address, string gameVersion)
	{
		if (State != ClientState.PeerCreated)
			return false;
		EnsureHandler();
		ServerAddress = address;
		State = ClientState.ConnectingToMasterserver;
		try
		{
			string host;
			int port;
			RoomProtocol.Split(address, out host, out port);
			tcp = new TcpClient(AddressFamily.InterNetwork);
			tcp.NoDelay = true;
			// This connect runs synchronously over TCP, so the call blocks the calling thread
			// until the socket connects or fails. PUN's connect returns at once and reports the
			// result only through callbacks.
			tcp.Connect(Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork), port);
		}
		catch (Exception e)
		{
			Debug.Log("Connect to " + address + " failed: " + e.Message);
			tcp = null;
			State = ClientState.PeerCreated;
			inbox.Enqueue(() => SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect));
			return true;
		}
		Stream s = stream = tcp.GetStream();
		Thread t = new Thread(() => Read(s));
		t.IsBackground = true;
		t.Start();
		Send(RoomProtocol.Hello, w => w.Write(gameVersion));
		return true;
	}

	void Read(Stream s)
	{
		try
		{
			byte[] f;
			while ((f = RoomProtocol.ReadFrame(s)) != null)
			{
				byte[] frame = f;
				inbox.Enqueue(() => { if (stream == s) Handle(frame); });
			}
		}
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		inbox.Enqueue(() => { if (stream == s) Closed(); });
	}

	public void Disconnect()
	{
		if (stream != null)
			Closed();
	}

	void Closed()
	{
		tcp.Close();
		tcp = null;
		stream = null;
		bool wasInRoom = CurrentRoom != null;
		ClearRoom();
		State = ClientState.PeerCreated;
		inbox.Enqueue(() =>
		{
			if (wasInRoom)
				SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	public bool JoinLobby()
	{
		if (State != ClientState.ConnectedToMaster)
			return false;
		Send(RoomProtocol.JoinLobby, w => { });
		return true;
	}

	public bool CreateRoom(string roomName, RoomOptions o)
	{
		if (!BeginJoin())
			return false;
		Send(RoomProtocol.CreateRoom, w =>
		{
			w.Write(roomName);
			w.Write(o.MaxPlayers);
			w.Write(o.IsOpen);
			w.Write(o.IsVisible);
			RoomProtocol.WriteProps(w, PhotonCodec.EncodeProps(o.CustomRoomProperties ?? new Hashtable()));
			string[] keys = o.CustomRoomPropertiesForLobby ?? new string[0];
			w.Write(keys.Length);
			foreach (string k in keys)
				w.Write(k);
			WriteLocalPlayer(w);
		});
		return true;
	}

	public bool JoinRoom(string roomName)
	{
		if (!BeginJoin())
			return false;
		Send(RoomProtocol.JoinRoom, w => { w.Write(roomName); WriteLocalPlayer(w); });
		return true;
	}

	public bool JoinRandomRoom(Hashtable expected, byte maxPlayers)
	{
		if (!BeginJoin())
			return false;
		Send(RoomProtocol.JoinRandom, w =>
		{
			RoomProtocol.WriteProps(w, PhotonCodec.EncodeProps(expected));
			w.Write(maxPlayers);
			WriteLocalPlayer(w);
		});
		return true;
	}

	bool BeginJoin()
	{
		if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
		{
			Debug.LogError("Can't join or create a room in state " + State);
			return false;
		}
		stateBeforeJoin = State;
		State = ClientState.Joining;
		return true;
	}

	void WriteLocalPlayer(BinaryWriter w)
	{
		w.Write(LocalPlayer.NickName ?? "");
		RoomProtocol.WriteProps(w, PhotonCodec.EncodeProps(LocalPlayer.CustomProperties));
	}

	public bool LeaveRoom()
	{
		if (CurrentRoom == null)
			return false;
		State = ClientState.Leaving;
		Send(RoomProtocol.LeaveRoom, w => { });
		return true;
	}

	internal void SendRoomProperties(int open, Hashtable props)
	{
		Send(RoomProtocol.SetRoomProps, w => { w.Write((sbyte)open); RoomProtocol.WriteProps(w, PhotonCodec.EncodeProps(props)); });
		inbox.Enqueue(() => SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", props));
	}

	internal void SendPlayerProperties(PhotonPlayer p, Hashtable props)
	{
		Send(RoomProtocol.SetPlayerProps, w => { w.Write(p.ID); RoomProtocol.WriteProps(w, PhotonCodec.EncodeProps(props)); });
		inbox.Enqueue(() => SendMonoMessage("OnPhotonPlayerPropertiesChanged", (object)new object[] { p, props }));
	}

	void RaiseEvent(byte to, byte cacheOp, int key, object[] content)
	{
		Send(RoomProtocol.RaiseEvent, w => { w.Write(to); w.Write(cacheOp); w.Write(key); RoomProtocol.WriteBlob(w, PhotonCodec.Encode(content)); });
	}

	internal void Rpc(PhotonView view, string method, PhotonTargets target, object[] args)
	{
		if (CurrentRoom == null)
		{
			Debug.LogError("RPC " + method + " can only be sent in a room");
			return;
		}
		object[] content = { 0, view.viewID, method, args ?? new object[0] };
		if (target == PhotonTargets.MasterClient && MasterId != LocalPlayer.ID)
			RaiseEvent(RoomProtocol.ToMaster, RoomProtocol.CacheNone, 0, content);
		else if (target != PhotonTargets.MasterClient)
			RaiseEvent(RoomProtocol.ToOthers, RoomProtocol.CacheNone, 0, content);
		if (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && MasterId == LocalPlayer.ID))
			ExecuteRpc(view.viewID, method, (object[])content[3]);
	}

	/// <summary>Runs the [PunRPC] methods of that name on the components of the view's GameObject.</summary>
	void ExecuteRpc(int viewID, string method, object[] args)
	{
		PhotonView view = FindView(viewID);
		if (view == null)
		{
			Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist");
			return;
		}
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			// A [PunRPC] method is picked by name and parameter count alone. PUN also checks the
			// argument types and accepts an extra trailing PhotonMessageInfo parameter, which this
			// stub never supplies.
			MethodInfo m = FindMethod(mb.GetType(), method, args.Length, true);
			if (m == null)
				continue;
			found = true;
			Invoke(mb, m, args);
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + method + "\" marked with [PunRPC] taking " + args.Length + " arguments");
	}

	internal GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation)
	{
		if (CurrentRoom == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate can only be called in a room");
			return null;
		}
		// Ids follow PUN's scheme of actor number times 1000 plus a per-player counter, so actor
		// 2's third object gets 2003. PUN keeps the counter within 1 to 999 and reuses freed ids,
		// but this counter only counts up, so a player's thousandth object gets an id in the next
		// actor's range.
		int viewID = LocalPlayer.ID * 1000 + ++lastViewId;
		GameObject go = Spawn(prefabName, position, rotation, LocalPlayer.ID, viewID);
		RaiseEvent(RoomProtocol.ToOthers, RoomProtocol.CacheAdd, viewID, new object[] { 1, prefabName, position, rotation, viewID });
		return go;
	}

	GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner, int viewID)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate: no prefab at Resources path " + prefabName);
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		go.name = prefab.name;
		PhotonView view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
		view.peer = this;
		view.instantiated = true;
		view.ownerId = owner;
		view.viewID = viewID;
		return go;
	}

	internal void SendTransform(PhotonView view)
	{
		if (CurrentRoom != null)
			RaiseEvent(RoomProtocol.ToOthers, RoomProtocol.CacheNone, 0, new object[] { 3, view.viewID, view.transform.position, view.transform.rotation });
	}

	internal void NetworkDestroy(GameObject go)
	{
		PhotonView view = go.GetComponent<PhotonView>();
		if (view != null && view.instantiated && CurrentRoom != null)
			RaiseEvent(RoomProtocol.ToOthers, RoomProtocol.CacheRemove, view.viewID, new object[] { 2, view.viewID });
		UnityEngine.Object.Destroy(go);
	}

	internal PhotonView FindView(int viewID)
	{
		PhotonView v;
		return Views.TryGetValue(viewID, out v) && v ? v : null;
	}

	void Send(byte op, Action<BinaryWriter> body)
	{
		if (stream == null)
			return;
		EnsureHandler();
		RoomProtocol.Send(stream, op, body);
	}

	void Handle(byte[] frame)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(frame));
		switch (r.ReadByte())
		{
		case RoomProtocol.Connected:
			PlayersOnline = r.ReadInt32();
			State = ClientState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToMaster");
			break;
		case RoomProtocol.RoomList:
			if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
				break;
			PlayersOnline = r.ReadInt32();
			RoomInfo[] list = new RoomInfo[r.ReadInt32()];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = new RoomInfo();
				list[i].Name = r.ReadString();
				list[i].PlayerCount = r.ReadByte();
				list[i].MaxPlayers = r.ReadByte();
				list[i].open = r.ReadBoolean();
				list[i].CustomProperties = PhotonCodec.DecodeProps(RoomProtocol.ReadProps(r));
			}
			RoomList = list;
			if (State == ClientState.ConnectedToMaster)
			{
				State = ClientState.JoinedLobby;
				SendMonoMessage("OnJoinedLobby");
			}
			SendMonoMessage("OnReceivedRoomListUpdate");
			break;
		case RoomProtocol.Joined:
			{
				bool created = r.ReadBoolean();
				CurrentRoom = new Room(this);
				CurrentRoom.Name = r.ReadString();
				CurrentRoom.MaxPlayers = r.ReadByte();
				CurrentRoom.open = r.ReadBoolean();
				r.ReadBoolean();
				CurrentRoom.CustomProperties = PhotonCodec.DecodeProps(RoomProtocol.ReadProps(r));
				LocalPlayer.ID = r.ReadInt32();
				MasterId = r.ReadInt32();
				Players.Clear();
				for (int n = r.ReadInt32(); n > 0; n--)
					ReadPlayer(r);
				CurrentRoom.PlayerCount = Players.Count;
				State = ClientState.Joined;
				if (created)
					SendMonoMessage("OnCreatedRoom");
				SendMonoMessage("OnJoinedRoom");
				SyncScene();
			}
			break;
		case RoomProtocol.OpFailed:
			{
				byte op = r.ReadByte();
				object[] codeAndMsg = { (short)r.ReadInt32(), r.ReadString() };
				State = stateBeforeJoin;
				SendMonoMessage(op == RoomProtocol.CreateRoom ? "OnPhotonCreateRoomFailed" : op == RoomProtocol.JoinRoom ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed", (object)codeAndMsg);
			}
			break;
		case RoomProtocol.PlayerJoined:
			{
				PhotonPlayer p = ReadPlayer(r);
				CurrentRoom.PlayerCount = Players.Count;
				SendMonoMessage("OnPhotonPlayerConnected", p);
			}
			break;
		case RoomProtocol.PlayerLeft:
			{
				PhotonPlayer p = Players[r.ReadInt32()];
				int master = r.ReadInt32();
				Players.Remove(p.ID);
				CurrentRoom.PlayerCount = Players.Count;
				// Here the leaving player's instantiated objects are always destroyed. PUN does
				// this only when the room's automatic cleanup is on, as it is by default.
				DestroyInstantiated(v => v.ownerId == p.ID);
				bool switched = master != MasterId;
				MasterId = master;
				SendMonoMessage("OnPhotonPlayerDisconnected", p);
				if (switched)
					SendMonoMessage("OnMasterClientSwitched", Players[master]);
			}
			break;
		case RoomProtocol.RoomProps:
			{
				CurrentRoom.open = r.ReadBoolean();
				Hashtable props = PhotonCodec.DecodeProps(RoomProtocol.ReadProps(r));
				Merge(CurrentRoom.CustomProperties, props);
				SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", props);
				SyncScene();
			}
			break;
		case RoomProtocol.PlayerProps:
			{
				PhotonPlayer p = Players[r.ReadInt32()];
				Hashtable props = PhotonCodec.DecodeProps(RoomProtocol.ReadProps(r));
				Merge(p.CustomProperties, props);
				SendMonoMessage("OnPhotonPlayerPropertiesChanged", (object)new object[] { p, props });
			}
			break;
		case RoomProtocol.Event:
			{
				int sender = r.ReadInt32();
				object[] ev = (object[])PhotonCodec.Decode(RoomProtocol.ReadBlob(r));
				switch ((int)ev[0])
				{
				case 0: ExecuteRpc((int)ev[1], (string)ev[2], (object[])ev[3]); break;
				case 1: Spawn((string)ev[1], (Vector3)ev[2], (Quaternion)ev[3], sender, (int)ev[4]); break;
				case 2: DestroyInstantiated(v => v.viewID == (int)ev[1]); break;
				case 3:
					PhotonView moved = FindView((int)ev[1]);
					if (moved != null)
					{
						moved.transform.position = (Vector3)ev[2];
						moved.transform.rotation = (Quaternion)ev[3];
					}
					break;
				}
			}
			break;
		case RoomProtocol.Left:
			ClearRoom();
			State = ClientState.ConnectedToMaster;
			SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnConnectedToMaster");
			break;
		}
	}

	PhotonPlayer ReadPlayer(BinaryReader r)
	{
		int actor = r.ReadInt32();
		PhotonPlayer p = actor == LocalPlayer.ID ? LocalPlayer : new PhotonPlayer(this, false, actor, "");
		p.NickName = r.ReadString();
		Merge(p.CustomProperties, PhotonCodec.DecodeProps(RoomProtocol.ReadProps(r)));
		Players[actor] = p;
		return p;
	}

	/// <summary>A non-master client with automaticallySyncScene loads the scene the master loaded with PhotonNetwork.LoadLevel.</summary>
	void SyncScene()
	{
		string scene = CurrentRoom.CustomProperties[CurrentSceneProperty] as string;
		if (scene != null && PhotonNetwork.automaticallySyncScene && MasterId != LocalPlayer.ID && scene != SceneManager.GetActiveScene().name)
			PhotonNetwork.LoadLevel(scene);
	}

	void ClearRoom()
	{
		DestroyInstantiated(v => true);
		CurrentRoom = null;
		Players.Clear();
		LocalPlayer.ID = -1;
		MasterId = 0;
	}

	void DestroyInstantiated(Func<PhotonView, bool> which)
	{
		foreach (PhotonView v in Views.Values.Where(v => v && v.instantiated && which(v)).ToList())
			UnityEngine.Object.Destroy(v.gameObject);
	}

	internal static void Merge(Hashtable into, Hashtable update)
	{
		foreach (KeyValuePair<object, object> kv in update)
		{
			if (kv.Value == null)
				into.Remove(kv.Key);
			else
				into[kv.Key] = kv.Value;
		}
	}

	/// <summary>PUN's SendMonoMessage: calls the method of that name on every live MonoBehaviour that has one.</summary>
	static void SendMonoMessage(string method, params object[] args)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			MethodInfo m = FindMethod(o.GetType(), method, args.Length, false);
			if (m != null)
				Invoke(o, m, args);
			else if ((m = FindMethod(o.GetType(), method, 0, false)) != null)
				Invoke(o, m, new object[0]);
		}
	}

	/// <summary>A method of that name with argCount parameters, declared on the type or a base type.</summary>
	static MethodInfo FindMethod(Type t, string name, int argCount, bool rpc)
	{
		for (; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == name && m.GetParameters().Length == argCount && (!rpc || m.IsDefined(typeof(PunRPC), true)))
					return m;
			}
		}
		return null;
	}

	static void Invoke(object target, MethodInfo m, object[] args)
	{
		try
		{
			m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(m.Name + ": " + e.InnerException);
		}
	}

	void EnsureHandler()
	{
		if (handler)
			return;
		GameObject go = new GameObject("PhotonMono");
		UnityEngine.Object.DontDestroyOnLoad(go);
		handler = go.AddComponent<PhotonHandler>();
	}

	/// <summary>Handles what each connection has queued, unless the queue is held: run on the main thread, once a frame.</summary>
	internal static void Pump()
	{
		NetworkingPeer[] all;
		lock (peers)
			all = peers.ToArray();
		foreach (NetworkingPeer peer in all)
		{
			Action a;
			while (PhotonNetwork.isMessageQueueRunning && peer.inbox.TryDequeue(out a))
			{
				NetworkingPeer current = PhotonNetwork.networkingPeer;
				PhotonNetwork.networkingPeer = peer;
				try
				{
					a();
				}
				finally
				{
					PhotonNetwork.networkingPeer = current;
				}
			}
		}
	}
}

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		NetworkingPeer.Pump();
	}
}
