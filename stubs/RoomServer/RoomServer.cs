// Stand-in for the Photon server (master and game server in one): a small loopback TCP relay for the PUN
// client stand-in (stubs/Photon). It keeps the lobby's room list per game version, rooms with max players,
// open/visible flags and custom properties (only the keys listed for the lobby reach the list), the
// players with their custom properties, the master client and its switch when the master leaves, and
// relays RPCs and instantiations (cached ones are replayed to late joiners and dropped when their sender
// leaves). Values stay opaque byte blobs here. Address and port come from the setting GAME_PHOTON_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class RoomServer
{
	class Client
	{
		public Stream stream;
		public string version = "";
		public bool inLobby;
		public Room room;
		public int actor;
		public string name = "";
		public Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
	}

	class Room
	{
		public string name, version;
		public byte maxPlayers;
		public bool open, visible;
		public Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
		public string[] lobbyKeys;
		public List<Client> players = new List<Client>();
		public int lastActor, master;
		public List<Tuple<int, int, byte[]>> cache = new List<Tuple<int, int, byte[]>>();
	}

	readonly TcpListener listener;
	readonly List<Client> clients = new List<Client>();
	readonly List<Room> rooms = new List<Room>();

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	/// <summary>Starts listening on host:port (port 0 takes a free one) and accepts clients on a background thread.</summary>
	public RoomServer(string host, int port)
	{
		listener = new TcpListener(Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork), port);
		listener.Start();
		Thread t = new Thread(Accept);
		t.IsBackground = true;
		t.Start();
	}

	public void Stop()
	{
		listener.Stop();
	}

	public static void Main(string[] args)
	{
		if (StartUnlessListening() == null)
		{
			Console.WriteLine("a room server already answers on " + RoomProtocol.Setting());
			return;
		}
		Console.WriteLine("room server listening on " + RoomProtocol.Setting());
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Starts a room server at the setting's address unless one already answers there (null then).</summary>
	public static RoomServer StartUnlessListening()
	{
		string host;
		int port;
		RoomProtocol.Split(RoomProtocol.Setting(), out host, out port);
		try
		{
			using (new TcpClient(host, port))
				return null;
		}
		catch (SocketException) { }
		return new RoomServer(host, port);
	}

	void Accept()
	{
		try
		{
			while (true)
			{
				TcpClient tcp = listener.AcceptTcpClient();
				tcp.NoDelay = true;
				Client c = new Client();
				c.stream = tcp.GetStream();
				Thread t = new Thread(() => Serve(c, tcp));
				t.IsBackground = true;
				t.Start();
			}
		}
		catch (SocketException) { }
		catch (ObjectDisposedException) { }
	}

	void Serve(Client c, TcpClient tcp)
	{
		lock (this)
			clients.Add(c);
		try
		{
			byte[] frame;
			while ((frame = RoomProtocol.ReadFrame(c.stream)) != null)
			{
				lock (this)
					Handle(c, new BinaryReader(new MemoryStream(frame)));
			}
		}
		catch (IOException) { }
		lock (this)
		{
			Leave(c);
			clients.Remove(c);
		}
		tcp.Close();
	}

	void Handle(Client c, BinaryReader r)
	{
		byte op = r.ReadByte();
		switch (op)
		{
		case RoomProtocol.Hello:
			c.version = r.ReadString();
			Send(c, RoomProtocol.Connected, w => w.Write(clients.Count));
			break;
		case RoomProtocol.JoinLobby:
			c.inLobby = true;
			SendRoomList(c);
			break;
		case RoomProtocol.CreateRoom:
			{
				Room room = new Room();
				room.name = r.ReadString();
				room.version = c.version;
				room.maxPlayers = r.ReadByte();
				room.open = r.ReadBoolean();
				room.visible = r.ReadBoolean();
				room.props = RoomProtocol.ReadProps(r);
				room.lobbyKeys = new string[r.ReadInt32()];
				for (int i = 0; i < room.lobbyKeys.Length; i++)
					room.lobbyKeys[i] = r.ReadString();
				ReadPlayer(c, r);
				if (room.name.Length == 0)
					room.name = Guid.NewGuid().ToString();
				if (Find(c.version, room.name) != null)
				{
					Fail(c, op, 32766, "A game with the specified id already exist.");
					break;
				}
				rooms.Add(room);
				Join(c, room, true);
			}
			break;
		case RoomProtocol.JoinRoom:
			{
				Room room = Find(c.version, r.ReadString());
				ReadPlayer(c, r);
				if (room == null)
					Fail(c, op, 32758, "Game does not exist");
				else if (!room.open)
					Fail(c, op, 32764, "Game closed");
				else if (IsFull(room))
					Fail(c, op, 32765, "Game full");
				else
					Join(c, room, false);
			}
			break;
		case RoomProtocol.JoinRandom:
			{
				Dictionary<string, byte[]> expected = RoomProtocol.ReadProps(r);
				byte maxPlayers = r.ReadByte();
				ReadPlayer(c, r);
				Room room = rooms.FirstOrDefault(x => x.version == c.version && x.open && x.visible && !IsFull(x)
					&& (maxPlayers == 0 || x.maxPlayers == maxPlayers)
					&& expected.All(e => x.lobbyKeys.Contains(e.Key) && x.props.ContainsKey(e.Key) && x.props[e.Key].SequenceEqual(e.Value)));
				if (room == null)
					Fail(c, op, 32760, "No match found");
				else
					Join(c, room, false);
			}
			break;
		case RoomProtocol.LeaveRoom:
			Leave(c);
			Send(c, RoomProtocol.Left, w => { });
			break;
		case RoomProtocol.SetRoomProps:
			{
				sbyte open = r.ReadSByte();
				Dictionary<string, byte[]> props = RoomProtocol.ReadProps(r);
				if (c.room == null)
					break;
				if (open >= 0)
					c.room.open = open == 1;
				// Unlike the Photon server, which can refuse a change whose expected values no
				// longer match, this merges every update from a player who is in a room.
				RoomProtocol.Merge(c.room.props, props);
				foreach (Client o in c.room.players.Where(o => o != c))
					Send(o, RoomProtocol.RoomProps, w => { w.Write(c.room.open); RoomProtocol.WriteProps(w, props); });
				UpdateLobby();
			}
			break;
		case RoomProtocol.SetPlayerProps:
			{
				int actor = r.ReadInt32();
				Dictionary<string, byte[]> props = RoomProtocol.ReadProps(r);
				Client target = c.room == null ? null : c.room.players.FirstOrDefault(p => p.actor == actor);
				if (target == null)
					break;
				RoomProtocol.Merge(target.props, props);
				foreach (Client o in c.room.players.Where(o => o != c))
					Send(o, RoomProtocol.PlayerProps, w => { w.Write(actor); RoomProtocol.WriteProps(w, props); });
			}
			break;
		case RoomProtocol.RaiseEvent:
			{
				byte to = r.ReadByte();
				byte cacheOp = r.ReadByte();
				int key = r.ReadInt32();
				byte[] data = RoomProtocol.ReadBlob(r);
				Room room = c.room;
				if (room == null)
					break;
				if (cacheOp == RoomProtocol.CacheAdd)
					room.cache.Add(Tuple.Create(c.actor, key, data));
				else if (cacheOp == RoomProtocol.CacheRemove)
					room.cache.RemoveAll(e => e.Item2 == key);
				foreach (Client o in room.players.Where(o => o != c && (to == RoomProtocol.ToOthers || o.actor == room.master)))
					Send(o, RoomProtocol.Event, w => { w.Write(c.actor); RoomProtocol.WriteBlob(w, data); });
			}
			break;
		}
	}

	static bool IsFull(Room room)
	{
		return room.maxPlayers > 0 && room.players.Count >= room.maxPlayers;
	}

	Room Find(string version, string name)
	{
		return rooms.FirstOrDefault(x => x.version == version && x.name == name);
	}

	static void ReadPlayer(Client c, BinaryReader r)
	{
		c.name = r.ReadString();
		c.props = RoomProtocol.ReadProps(r);
	}

	void Fail(Client c, byte op, int code, string message)
	{
		Send(c, RoomProtocol.OpFailed, w => { w.Write(op); w.Write(code); w.Write(message); });
	}

	void Join(Client c, Room room, bool created)
	{
		c.inLobby = false;
		c.room = room;
		c.actor = ++room.lastActor;
		room.players.Add(c);
		if (room.players.Count == 1)
			room.master = c.actor;
		Send(c, RoomProtocol.Joined, w =>
		{
			w.Write(created);
			w.Write(room.name);
			w.Write(room.maxPlayers);
			w.Write(room.open);
			w.Write(room.visible);
			RoomProtocol.WriteProps(w, room.props);
			w.Write(c.actor);
			w.Write(room.master);
			w.Write(room.players.Count);
			foreach (Client p in room.players)
				WritePlayer(w, p);
		});
		foreach (Tuple<int, int, byte[]> e in room.cache)
			Send(c, RoomProtocol.Event, w => { w.Write(e.Item1); RoomProtocol.WriteBlob(w, e.Item3); });
		foreach (Client o in room.players.Where(o => o != c))
			Send(o, RoomProtocol.PlayerJoined, w => WritePlayer(w, c));
		UpdateLobby();
	}

	static void WritePlayer(BinaryWriter w, Client p)
	{
		w.Write(p.actor);
		w.Write(p.name);
		RoomProtocol.WriteProps(w, p.props);
	}

	/// <summary>Takes c out of its room; the lowest remaining actor becomes master if c was; an empty room closes.</summary>
	void Leave(Client c)
	{
		Room room = c.room;
		if (room == null)
			return;
		c.room = null;
		room.players.Remove(c);
		room.cache.RemoveAll(e => e.Item1 == c.actor);
		if (room.players.Count == 0)
			rooms.Remove(room);
		else
		{
			if (room.master == c.actor)
				room.master = room.players.Min(p => p.actor);
			foreach (Client o in room.players)
				Send(o, RoomProtocol.PlayerLeft, w => { w.Write(c.actor); w.Write(room.master); });
		}
		UpdateLobby();
	}

	void UpdateLobby()
	{
		foreach (Client c in clients.Where(c => c.inLobby))
			SendRoomList(c);
	}

	void SendRoomList(Client c)
	{
		List<Room> list = rooms.Where(x => x.version == c.version && x.visible).ToList();
		Send(c, RoomProtocol.RoomList, w =>
		{
			w.Write(clients.Count);
			w.Write(list.Count);
			foreach (Room x in list)
			{
				w.Write(x.name);
				w.Write((byte)x.players.Count);
				w.Write(x.maxPlayers);
				w.Write(x.open);
				RoomProtocol.WriteProps(w, x.props.Where(p => x.lobbyKeys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value));
			}
		});
	}

	static void Send(Client c, byte op, Action<BinaryWriter> body)
	{
		try
		{
			RoomProtocol.Send(c.stream, op, body);
		}
		catch (ObjectDisposedException) { }
	}
}
