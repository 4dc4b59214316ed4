// Stand-in for Photon PUN (classic)'s PhotonTransformView: the owner's copy of the object sends its
// position and rotation ten times a second (PUN's default serialization rate) and the other copies take them.
using UnityEngine;

public class PhotonTransformView : MonoBehaviour
{
	void Update()
	{
		PhotonView view = GetComponent<PhotonView>();
		if (view != null && view.viewID != 0 && view.isMine && Time.frameCount % 3 == 0)
			view.Peer.SendTransform(view);
	}
}
