using Photon;
using UnityEngine;

/// <summary>
/// Has a leaving player's body part left behind.
/// </summary>
public class PlayerManager : Photon.PunBehaviour {

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		GameObject.Find("PartRepository").GetComponent<PartRepository>().DisconnectAction(otherPlayer.ID);
	}
}
