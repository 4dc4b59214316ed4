// Stand-in for Photon PUN (classic)'s RoomInfo (an entry of the lobby's room list) and Room (the room the
// client is in, whose changes go to the other players through the room server stand-in).
using ExitGames.Client.Photon;

public class RoomInfo
{
	public string Name { get; internal set; }
	public string name { get { return Name; } }
	public int PlayerCount { get; internal set; }
	public byte MaxPlayers { get; internal set; }
	internal bool open;
	public Hashtable CustomProperties { get; internal set; }
	public Hashtable customProperties { get { return CustomProperties; } }
}

public class Room : RoomInfo
{
	readonly NetworkingPeer peer;

	internal Room(NetworkingPeer peer)
	{
		this.peer = peer;
	}

	public bool IsOpen
	{
		get { return open; }
		set
		{
			open = value;
			peer.SendRoomProperties(value ? 1 : 0, new Hashtable());
		}
	}

	/// <summary>Sets the given keys (null removes one) here and for everyone in the room. Expected values are not checked.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		NetworkingPeer.Merge(CustomProperties, propertiesToSet);
		peer.SendRoomProperties(-1, propertiesToSet);
	}
}
