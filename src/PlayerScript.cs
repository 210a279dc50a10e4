using System.Collections;
using UnityEngine;

/// <summary>
/// The player's root script: references to the player's parts, the player state, and the
/// gamepad controls of the local player. Disabled until PlayerCreator enables it.
/// </summary>
public class PlayerScript : Photon.MonoBehaviour {

	public static ETypes.PlayerState playerState;
	public static ETypes.PlayerState previousPlayerState;

	public bool isControllable;
	public GameObject cameraPos;
	public PlayerAnimate playerAnimate;
	public PlayerAnimate headlessAnimate;
	public AbovePlayerHead abovePlayerHead;
	public GameObject lookUpDetector;
	public int myNum;
	public float height = 1f;
	public EnvironmentAI environmentAI;

	void Awake(){
		// On the other clients the room creator's player is known as HostPlayer.
		if(!photonView.isMine && photonView.owner.isMasterClient){
			gameObject.name = "HostPlayer";
		}
	}

	/// <summary>
	/// The local player's gamepad loop, started once the player is placed.
	/// </summary>
	public IEnumerator XBoxControls(){
		MessageDispatcher.Telegram loaded = new MessageDispatcher.Telegram();
		loaded.genMsg = ETypes.GeneralMessage.playerLoaded;
		MessageDispatcher.DispatchMessage(FindObjectOfType<IntroScript>(), loaded);

		Instructions instructions = FindObjectOfType<Instructions>();
		IdleTimerExhibition idleTimer = GameObject.Find("GameManager").GetComponent<IdleTimerExhibition>();
		while(true){
			// The bodies wire themselves in on their first frame.
			yield return null;
			bool left = Input.GetAxis("LeftTrigger") > 0.5f;
			bool right = Input.GetAxis("RightTrigger") > 0.5f;
			bool back = Input.GetButtonDown("Back");
			// Idle means no input, so any press restarts the exhibition timer.
			if(left || right || back){
				idleTimer.ResetIdleTimer();
			}
			if(back){
				instructions.ShowInstructionsPC();
			}else if(playerState == ETypes.PlayerState.instructions){
				if(left || right){
					instructions.HideInstructions();
				}
			}else{
				// Closing a hand draws.
				playerAnimate.leftHandClose = left;
				playerAnimate.rightHandClose = right;
				headlessAnimate.leftHandClose = left;
				headlessAnimate.rightHandClose = right;
			}
		}
	}
}
