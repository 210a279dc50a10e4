using Photon;
using UnityEngine;

/// <summary>
/// Keeps the newest player's ID, and has a leaving player's body part left behind.
/// </summary>
public class PlayerManager : Photon.PunBehaviour {

	public static int newestPlayerID;

	void OnPhotonPlayerConnected(PhotonPlayer newPlayer){
		newestPlayerID = newPlayer.ID;
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		GameObject.Find("PartRepository").GetComponent<PartRepository>().DisconnectAction(otherPlayer.ID);
	}
}
