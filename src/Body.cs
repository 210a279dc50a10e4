using UnityEngine;

/// <summary>
/// Sets up one body variant. Headed and headless variants both run this, and the headless flag
/// decides which PlayerScript slot it fills.
/// </summary>
public class Body : MonoBehaviour {
	//This script and BodySelection go on the player. While this one has references that should be added for debugging.
	public GameObject camPos;
	[SerializeField] private GameObject camPosRift;
	public GameObject abovePlayerHeadPos;
	public PlayerAnimate myAnim;
	[SerializeField] private bool headless;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	[SerializeField] private PlayerScript playerScript;

	void OnEnable () {
		//Set all the necessary references to this part elsewhere in the Playerscript and wherever needed.
		if(playerScript.isControllable){ //so to tell if the top head is needed or not.
			if(camPos != null){
				playerScript.cameraPos = camPos;
			}
			
			myAnim.isControllable = true;
			if(headless){
				playerScript.headlessAnimate = myAnim;
			}else{
				playerScript.playerAnimate = myAnim;
				// The head is spawned through the network, so every client sees it. MirrorMovement
				// then keeps it following abovePlayerHeadPos.
				GameObject headInstance = PhotonNetwork.Instantiate("AbovePlayerHead", abovePlayerHeadPos.transform.position, abovePlayerHeadPos.transform.rotation, 0);
				GameObject headAnimParent = headInstance.transform.Find("AbovePlayerHeadAnimations").gameObject;
				MirrorMovement mM = headInstance.GetComponent<MirrorMovement>();
				mM.enabled = true;
				mM.otherObject = abovePlayerHeadPos.transform;

				playerScript.abovePlayerHead = headAnimParent.GetComponent<AbovePlayerHead>();
			}
		}else{
			if(!headless){
				// Only the headed body of remote players is moved to layer 18. Iterating a
				// Transform walks its direct children only, not deeper levels.
				gameObject.layer = 18; // 18 is the updated "Player" layer, so it doesn't get rendered over by other effects.
				foreach(Transform childTrans in gameObject.GetComponentInChildren<Transform>(true)){
					childTrans.gameObject.layer = 18;
				}
			}
		}
	}
}
