using Photon;
using UnityEngine;

/// <summary>
/// Creates and joins the room; joining is what makes GameManager build the world.
/// </summary>
public class MultiplayerScript : Photon.PunBehaviour {

	public static bool createdRoom;

	void Start(){
		if(createdRoom){
			return;
		}
		PhotonNetwork.offlineMode = GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().offline;
		PhotonNetwork.CreateRoom(null);
		createdRoom = true;
	}
}
