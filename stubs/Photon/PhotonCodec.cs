// Stand-in for Photon's value serialisation (not its wire format): encodes what PUN sends - numbers,
// strings, bools, Vector2/Vector3/Quaternion, arrays, Hashtable - into the byte blobs that the room server
// stand-in relays unread.
using System;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Values go out as a one-byte tag, which is their index in the types table, then their fields.
/// Arrays take tag 100, the element type's index and the length before each element, and Read
/// reverses this recursively.
/// </summary>
internal static class PhotonCodec
{
	static readonly Type[] types = { null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float),
		typeof(double), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(Hashtable), typeof(object) };
	const byte ArrayTag = 100;

	public static byte[] Encode(object value)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		Write(w, value);
		w.Flush();
		return ms.ToArray();
	}

	public static object Decode(byte[] blob)
	{
		return Read(new BinaryReader(new MemoryStream(blob)));
	}

	static void Write(BinaryWriter w, object v)
	{
		if (v == null) { w.Write((byte)0); return; }
		Array a = v as Array;
		if (a != null)
		{
			w.Write(ArrayTag);
			w.Write((byte)Array.IndexOf(types, a.GetType().GetElementType()));
			w.Write(a.Length);
			foreach (object e in a)
				Write(w, e);
			return;
		}
		int tag = Array.IndexOf(types, v.GetType());
		// Types outside the table throw here. Photon itself also serialises types such as
		// Dictionary and any custom type registered with PhotonPeer.RegisterType.
		if (tag < 1)
			throw new ArgumentException("Photon cannot serialise " + v.GetType());
		w.Write((byte)tag);
		switch (tag)
		{
		case 1: w.Write((bool)v); break;
		case 2: w.Write((byte)v); break;
		case 3: w.Write((short)v); break;
		case 4: w.Write((int)v); break;
		case 5: w.Write((long)v); break;
		case 6: w.Write((float)v); break;
		case 7: w.Write((double)v); break;
		case 8: w.Write((string)v); break;
		case 9: Vector2 v2 = (Vector2)v; w.Write(v2.x); w.Write(v2.y); break;
		case 10: Vector3 v3 = (Vector3)v; w.Write(v3.x); w.Write(v3.y); w.Write(v3.z); break;
		case 11: Quaternion q = (Quaternion)v; w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
		case 12:
			Hashtable h = (Hashtable)v;
			w.Write(h.Count);
			foreach (KeyValuePair<object, object> kv in h)
			{
				Write(w, kv.Key);
				Write(w, kv.Value);
			}
			break;
		}
	}

	static object Read(BinaryReader r)
	{
		byte tag = r.ReadByte();
		switch (tag)
		{
		case 0: return null;
		case 1: return r.ReadBoolean();
		case 2: return r.ReadByte();
		case 3: return r.ReadInt16();
		case 4: return r.ReadInt32();
		case 5: return r.ReadInt64();
		case 6: return r.ReadSingle();
		case 7: return r.ReadDouble();
		case 8: return r.ReadString();
		case 9: return new Vector2(r.ReadSingle(), r.ReadSingle());
		case 10: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		case 11: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		case 12:
			Hashtable h = new Hashtable();
			for (int n = r.ReadInt32(); n > 0; n--)
			{
				object k = Read(r);
				h[k] = Read(r);
			}
			return h;
		case ArrayTag:
			Type et = types[r.ReadByte()];
			Array a = Array.CreateInstance(et, r.ReadInt32());
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Read(r), i);
			return a;
		}
		throw new InvalidDataException("unknown value tag " + tag);
	}

	/// <summary>A Hashtable of custom properties as the server keeps them: string keys, encoded values.</summary>
	public static Dictionary<string, byte[]> EncodeProps(Hashtable props)
	{
		Dictionary<string, byte[]> d = new Dictionary<string, byte[]>();
		foreach (KeyValuePair<object, object> kv in props)
			d[(string)kv.Key] = kv.Value == null ? null : Encode(kv.Value);
		return d;
	}

	public static Hashtable DecodeProps(Dictionary<string, byte[]> props)
	{
		Hashtable h = new Hashtable();
		foreach (KeyValuePair<string, byte[]> kv in props)
			h[kv.Key] = kv.Value == null ? null : Decode(kv.Value);
		return h;
	}
}
