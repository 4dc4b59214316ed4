// Stand-in for the Photon wire protocol (not Photon's own): the framing and operation codes that the PUN
// client stand-in (stubs/Photon) and the room server stand-in (stubs/RoomServer) share over TCP. The
// server reads names, numbers and property keys; property values, RPCs and instantiations travel as
// opaque byte blobs that only the clients decode (PhotonCodec.cs).
using System;
using System.Collections.Generic;
using System.IO;

internal static class RoomProtocol
{
	// client -> server
	public const byte Hello = 1, JoinLobby = 2, CreateRoom = 3, JoinRoom = 4, JoinRandom = 5, LeaveRoom = 6,
		SetRoomProps = 7, SetPlayerProps = 8, RaiseEvent = 9;
	// server -> client
	public const byte Connected = 101, RoomList = 102, Joined = 103, OpFailed = 104, PlayerJoined = 105,
		PlayerLeft = 106, RoomProps = 107, PlayerProps = 108, Event = 109, Left = 110;
	// RaiseEvent: who receives it, and what the room's event cache does with it
	public const byte ToOthers = 0, ToMaster = 1;
	public const byte CacheNone = 0, CacheAdd = 1, CacheRemove = 2;

	/// <summary>The room server's address, "host:port", from the setting GAME_PHOTON_SERVER.</summary>
	public static string Setting()
	{
		string s = Environment.GetEnvironmentVariable("GAME_PHOTON_SERVER");
		return string.IsNullOrEmpty(s) ? "localhost:5055" : s;
	}

	/// <summary>Splits "host:port"; an address without a port takes the setting's port.</summary>
	public static void Split(string address, out string host, out int port)
	{
		int i = address.LastIndexOf(':');
		if (i < 0)
		{
			string dummy;
			Split(Setting(), out dummy, out port);
			host = address;
			return;
		}
		host = address.Substring(0, i);
		port = int.Parse(address.Substring(i + 1));
	}

	/// <summary>One frame: the operation code, then what the body writes; a closed stream is let be.</summary>
	public static void Send(Stream s, byte op, Action<BinaryWriter> body)
	{
		MemoryStream payload = new MemoryStream();
		BinaryWriter w = new BinaryWriter(payload);
		w.Write(op);
		body(w);
		w.Flush();
		try
		{
			byte[] len = BitConverter.GetBytes((int)payload.Length);
			s.Write(len, 0, 4);
			payload.WriteTo(s);
			s.Flush();
		}
		catch (IOException) { }
	}

	/// <summary>One whole frame, or null when the other side has closed.</summary>
	public static byte[] ReadFrame(Stream s)
	{
		byte[] len = ReadExactly(s, 4);
		return len == null ? null : ReadExactly(s, BitConverter.ToInt32(len, 0));
	}

	static byte[] ReadExactly(Stream s, int n)
	{
		byte[] buf = new byte[n];
		int got = 0;
		while (got < n)
		{
			int k = s.Read(buf, got, n - got);
			if (k <= 0)
				return null;
			got += k;
		}
		return buf;
	}

	public static void WriteBlob(BinaryWriter w, byte[] blob)
	{
		w.Write(blob == null ? -1 : blob.Length);
		if (blob != null)
			w.Write(blob);
	}

	public static byte[] ReadBlob(BinaryReader r)
	{
		int n = r.ReadInt32();
		return n < 0 ? null : r.ReadBytes(n);
	}

	/// <summary>Custom properties on the wire: key and encoded value; a null value removes the key.</summary>
	public static void WriteProps(BinaryWriter w, Dictionary<string, byte[]> props)
	{
		w.Write(props.Count);
		foreach (KeyValuePair<string, byte[]> kv in props)
		{
			w.Write(kv.Key);
			WriteBlob(w, kv.Value);
		}
	}

	public static Dictionary<string, byte[]> ReadProps(BinaryReader r)
	{
		Dictionary<string, byte[]> props = new Dictionary<string, byte[]>();
		for (int n = r.ReadInt32(); n > 0; n--)
		{
			string key = r.ReadString();
			props[key] = ReadBlob(r);
		}
		return props;
	}

	/// <summary>Applies a property update: set each key, drop the ones set to null.</summary>
	public static void Merge(Dictionary<string, byte[]> into, Dictionary<string, byte[]> update)
	{
		foreach (KeyValuePair<string, byte[]> kv in update)
		{
			if (kv.Value == null)
				into.Remove(kv.Key);
			else
				into[kv.Key] = kv.Value;
		}
	}
}
