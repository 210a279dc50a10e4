/*
 * Records remote players as they join, keeping view ID, object, position, and body and skin
 * indices from their BodySelection. When a player disconnects, it spawns a local body-part prefab
 * at that player's recorded position, lowered by 0.75 and skinned to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartRepository : Photon.MonoBehaviour {
	//  To spawn body parts to represent dropped players.

	[SerializeField] private GameObject[] playerParts; // 5.
	[SerializeField] private Material[] playerSkins; // 5.
	struct PlayerInfo{
		public int viewID;
		public GameObject playerObj;
		public Vector3 location;
		public int bodyType;
		public int skinTone;
	}
	private List<PlayerInfo> players;
	
	void Start(){
		players = new List<PlayerInfo>();
	}

	/// <summary>
	/// PlayerInit calls this for remote copies. Body and skin are read only once here, so later
	/// changes are not recorded.
	/// </summary>
	public void ConnectAction(int viewID, GameObject pObj){
		PlayerInfo info = new PlayerInfo();
		info.viewID = viewID;
		info.playerObj = pObj;
		Debug.Log ("This is the new player's gameObject: " + info.playerObj.name);
		info.location = pObj.transform.position; //can only set initial position over network (v.lazy).
		Debug.Log("And this is their position: " + info.location);
		BodySelection bs = info.playerObj.transform.Find("Bodies").GetComponent<BodySelection>();
		info.bodyType = bs.currentBody;
		info.skinTone = bs.currentSkin;
		players.Add(info);
	}

	public void DisconnectAction(int playerIDdisconnected){
		print ("begin disconnecting playerID " + playerIDdisconnected);
		PlayerInfo[] infos = players.ToArray();
		for(int i = 0; i<infos.Length; i++){
			//make it fall through
			Vector3 newLoc = infos[i].location;
			newLoc.y -= 0.75f;
			infos[i].location = newLoc;

			// Integer division maps a view ID to a player, e.g. 3002 gives (3002-2)/1000 = 3, so
			// it matches player 3.
			if( (infos[i].viewID - 2) / 1000 == playerIDdisconnected){
				// bodyType indexes playerParts and skinTone indexes playerSkins, so both arrays
				// need an entry for every index BodySelection can pick.
				GameObject go = Instantiate(playerParts[infos[i].bodyType], newLoc, infos[i].playerObj.transform.rotation);
				go.GetComponent<PlayerParts>().myMeshRenderer.material = playerSkins[infos[i].skinTone];
				players.RemoveAt(i); //in theory should work.
			}
		}
	}
}
