// Stand-in for Photon PUN (classic)'s PhotonPlayer: a player in the room with its actor number, name and
// custom properties; setting properties updates them here and on the other clients (through the room server).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	readonly NetworkingPeer peer;
	public readonly bool IsLocal;
	public int ID { get; internal set; }
	public string NickName;
	public readonly Hashtable CustomProperties = new Hashtable();

	internal PhotonPlayer(NetworkingPeer peer, bool isLocal, int id, string name)
	{
		this.peer = peer;
		IsLocal = isLocal;
		ID = id;
		NickName = name;
	}

	public bool IsMasterClient { get { return peer.CurrentRoom != null && peer.MasterId == ID; } }

	public static PhotonPlayer Find(int ID)
	{
		PhotonPlayer p;
		return PhotonNetwork.networkingPeer.Players.TryGetValue(ID, out p) ? p : null;
	}

	/// <summary>Sets the given keys (null removes one); in a room they go to everyone, outside one the local player's go with the next join.</summary>
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		NetworkingPeer.Merge(CustomProperties, propertiesToSet);
		if (peer.CurrentRoom != null)
			peer.SendPlayerProperties(this, propertiesToSet);
	}

	public override string ToString()
	{
		return "#" + ID + " '" + NickName + "'";
	}
}
