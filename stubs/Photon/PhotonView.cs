// Stand-in for Photon PUN (classic)'s PhotonView, Photon.MonoBehaviour and PunTeams: a network id and owner
// on a GameObject, and RPCs that run the [PunRPC] methods of its components on the chosen clients.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	internal NetworkingPeer peer;
	internal bool instantiated;
	int id;
	public int ownerId;

	internal NetworkingPeer Peer { get { return peer ?? PhotonNetwork.networkingPeer; } }

	/// <summary>Setting the id registers the view with the current connection, so Find and RPCs reach it.</summary>
	public int viewID
	{
		get { return id; }
		set
		{
			peer = Peer;
			peer.Views.Remove(id);
			id = value;
			if (value != 0)
				peer.Views[value] = this;
		}
	}

	/// <summary>Owned by the local player; a scene view (owner 0) is the master client's.</summary>
	public bool isMine { get { return ownerId == Peer.LocalPlayer.ID || (ownerId == 0 && Peer.CurrentRoom != null && Peer.MasterId == Peer.LocalPlayer.ID); } }

	public PhotonPlayer owner { get { PhotonPlayer p; return Peer.Players.TryGetValue(ownerId, out p) ? p : null; } }

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.networkingPeer.FindView(viewID);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Peer.Rpc(this, methodName, target, parameters);
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PunTeams
{
	public enum Team : byte { none, red, blue }

	public const string TeamPlayerProp = "team";
}
