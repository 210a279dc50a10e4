using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 

/// <summary>
/// Spawns the local networked player after terrain generation, then places it on terrain inside
/// X_pos and Z_pos, offset by the terrain centre.
/// </summary>
public class PlayerCreator : VariableExtension {
	//located on the InitiFader gameobject.
	public Range X_pos;
	public Range Z_pos;

	Range X_adj;
	Range Z_adj;

	public float personalSpaceBubble;
	public int maxAttempts = 100;
	[SerializeField] private int placementAttempts;
	public float PlayerViewClearanceDistance = 5f;

	bool otherPlayerPositionsReceived;
	GameObject[] otherPlayers;

	void Start () {
		StartCoroutine(CreatePlayer());
	}

	IEnumerator CreatePlayer () {
		while(GenerateTerrain.finishedGenerating == false) {
			yield return new WaitForSeconds(0.05f);
		}

		//fix space available for players.
		X_adj = new Range(X_pos.minimum + GenerateTerrain.centerX, X_pos.maximum + GenerateTerrain.centerX);
		Z_adj = new Range(Z_pos.minimum + GenerateTerrain.centerZ, Z_pos.maximum + GenerateTerrain.centerZ);
		
		// Spawned at the origin. Other clients treat a zero position as not yet placed.
		GameObject player = PhotonNetwork.Instantiate("Player", new Vector3(0f, 0f, 0f), Quaternion.identity, 0);
		player.name = "Player" + PhotonNetwork.player.ID;
		PlayerScript PS = player.GetComponent<PlayerScript>();
		PS.enabled = true;
		PS.myNum = PhotonNetwork.player.ID;
		GameManager.localPlayer = player;
		if(!SaveLoad.hasSavedGame){
			// A new seed is snapshotted into prePlayerPlacement. With a saved game, that state is
			// restored, so placement repeats the same random sequence.
			UnityEngine.Random.InitState(DateTime.Now.Millisecond); //only once, after we have snapshotted.
			GenerateTerrain.prePlayerPlacement = UnityEngine.Random.state;
		}else{
			print ("Using saved random state to place player.");
			UnityEngine.Random.state = GenerateTerrain.prePlayerPlacement;
		}
		PS.isControllable = true;
		while(otherPlayerPositionsReceived == false){
			// Polls every 0.5s until no earlier player is still at the origin. If a remote player
			// never moves, this loops forever.
			otherPlayerPositionsReceived = true;
			otherPlayers = GameObject.FindGameObjectsWithTag("Player");
			//this means no one else has entered the room yet, so this is fine.
			if(otherPlayers.Length == 1) break;

			//for each new otherPlayer (all the others, but not us) see if their position has been settled.
			for(int i = 0; i< otherPlayers.Length; i++){
				// Only the players found before our own object are checked. This relies on the
				// local player being returned last.
				if(otherPlayers[i] == player){ // we are always last regardless.
					break;
				}
				if(otherPlayers[i].transform.position == Vector3.zero){
					otherPlayerPositionsReceived = false;
				}
				Debug.Log ("Waiting for player info for #" + i);
			}
			yield return new WaitForSeconds(0.5f);
		}

		RandomPosition(player, PS);
		enabled = false;
	} //end CreatePlayer

	void RandomPosition(GameObject player, PlayerScript PS){
		//ensures the player is put in a playable space and has a designated separation from other players.
		placementAttempts++;
		// After maxAttempts retries, placement gives up and the world is rebuilt with this client
		// as host.
		if(placementAttempts > maxAttempts){
			Debug.Log("Too many attempts to find space for player, creating new room as host");
			StartCoroutine(GameManager.RebuildWorldAsHost());
			placementAttempts = 0;
			return;
		}
		List<Vector3> possiblePositions = new List<Vector3>();

		for(int i = 0; i < GenerateTerrain.vertices.Length; i++){
			Vector3 pos = GenerateTerrain.vertices[i];
			if(pos.x > X_adj.minimum && pos.x < X_adj.maximum && pos.z > Z_adj.minimum && pos.z < Z_adj.maximum){
				possiblePositions.Add(pos);
			}
		}
		Vector3[] possiblePositionsArray = possiblePositions.ToArray(); //for speed of picking a random index.
		// If no vertex lies strictly inside the range, the array is empty and indexing fails.
		int randomIndex = UnityEngine.Random.Range(0, possiblePositionsArray.Length);
		Vector3 selectedPos = possiblePositionsArray[randomIndex];

		//check all players positions and set a required bubble around each.
		GameObject[] allOtherPlayers = GameObject.FindGameObjectsWithTag("Player");
		// Every picked vertex already passed the strict bounds test, so this branch cannot be
		// reached from the list.
		if(selectedPos.x < X_adj.minimum || selectedPos.x > X_adj.maximum || selectedPos.z < Z_adj.minimum || selectedPos.z > Z_adj.maximum){
			print ("out of bounds");
			RandomPosition(player, PS);
			return;
		}
		for(int p=0; p< allOtherPlayers.Length; p++){
			if(allOtherPlayers[p] != player){
				// Retrying recurses. Depth is limited only by maxAttempts, and each level rescans
				// all vertices.
				if(Vector3.Distance(allOtherPlayers[p].transform.position, selectedPos) < personalSpaceBubble || allOtherPlayers[p].transform.position == player.transform.position){
					//other player in space, restart.
					RandomPosition(player, PS);
					return;
				}
			}
		}

		//otherwise, all good to go.
		selectedPos.y += PS.height;
		player.transform.position = selectedPos;
		Vector3 cameraHead = GameObject.Find("PlayerCenter").transform.position;
		cameraHead.y = player.transform.position.y;
		player.transform.LookAt(cameraHead);

		Vector3 fwd = player.transform.TransformDirection(Vector3.forward);
		// The ray starts from the player and covers PlayerViewClearanceDistance along its forward
		// direction.
		RaycastHit[] hits = Physics.RaycastAll(player.transform.position, fwd, PlayerViewClearanceDistance);
		foreach(RaycastHit hit in hits){
			if(hit.collider != null){
				// Large objects, the terrain itself or scatter within range cause another
				// placement attempt.
				if(hit.collider.gameObject.tag == "massive" || hit.collider.gameObject.name == "ProceduralGrid" || hit.collider.gameObject.tag == "envScatter"){
					Debug.Log ("Something blocking player when they are at " + player.transform.position); 
					RandomPosition(player, PS);
					return;
				}
			} 
		}
		PS.environmentAI = GameObject.Find("ProceduralGrid").GetComponent<EnvironmentAI>();
		// Controls start only after a successful placement.
		StartCoroutine(PS.XBoxControls());
	} //end RandomPosition
}
