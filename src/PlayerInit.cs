using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs on every player copy. It names the copy, shows the local player the new-player camera and
/// alerts, and registers remote players with PartRepository.
/// </summary>
public class PlayerInit : Photon.MonoBehaviour {
	//used to brief the new player on what they need to do in order to fulfill their role, until we have something more elegant to offer them.

	public Transform newPlayerCamPos;
	private GameObject newPlayerCam;
	private NewPlayerCam newPlayerCamScript;

	void Awake(){
		newPlayerCam = GameObject.Find("NewPlayerCam");
		newPlayerCamScript = newPlayerCam.GetComponent<NewPlayerCam>();
	}

	void Start () {
		StartCoroutine(InitiateNewPlayerAlert());
		// The 5s delay gives BodySelection time to receive body and skin before ConnectAction
		// copies them.
		Invoke("UpdatePartRepository", 5f);
	}

	void UpdatePartRepository(){
		//let the player parts repository know of the new person in the room.
		if(!photonView.isMine){
			// The view ID is stored here. PartRepository later divides it to match a disconnected
			// player number.
			GameObject.Find("PartRepository").GetComponent<PartRepository>().ConnectAction(photonView.viewID, this.gameObject);
		}
	}
	IEnumerator InitiateNewPlayerAlert () {

		while(GenerateTerrain.finishedGenerating == false) {
			yield return new WaitForSeconds(0.05f);
		}

		//wait a little bit for control over the camera and ui
		yield return new WaitForSeconds(3f);
		if(this.gameObject.name != "HostPlayer"){
			// Each copy is named by its owner's ID, as PlayerCreator names the local player.
			gameObject.name = "Player" + photonView.owner.ID;
			// Only the newcomer's own client is briefed.
			if(!photonView.isMine){ yield break; }
			newPlayerCam.transform.position = newPlayerCamPos.position;
			newPlayerCam.transform.rotation = newPlayerCamPos.rotation;
			newPlayerCamScript.Begin();

			//let everyone now about the new player hallucination if available.
			MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
			telegram.genMsg = ETypes.GeneralMessage.newPlayer;
			telegram.emotionState = ETypes.EmotionState.none;
			// The same telegram goes to both Earthsound and hallucination. Both objects must
			// exist.
			MessageDispatcher.DispatchMessage(GameObject.Find("Earthsound").GetComponent<EarthSounds>(), telegram);
			MessageDispatcher.DispatchMessage(GameObject.Find("hallucination").GetComponent<Hallucinations>(), telegram);
		}
		yield return null;
	}
}
