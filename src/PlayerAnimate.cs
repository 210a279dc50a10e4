/*
 * Turns a player's hand, leg and torso flags into Animator floats and Ara trail emission, and
 * syncs those flags over Photon. Awake swaps in the PlayerGearVR controller on Android or Rift.
 * WaitToStart waits for EnvironmentStates, then hooks OnUpdate onto EventManager's eventHandler,
 * which drives the animation; OnDestroy unhooks it. The owner writes the flags and other clients
 * receive them, so remote copies animate and draw from network state.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimate : Photon.MonoBehaviour {
	private Animator anim;
	private RuntimeAnimatorController AnimGearVR;

	public bool leftHandClose;
	public bool rightHandClose;

	private bool leftLegStretch;
	public bool LeftLegStretch {
		get{
			return leftLegStretch;
		}
		// The setter writes the Animator float on every assignment, received values included, so
		// anim must already be set by Awake.
		set{
			if(value == true){
				anim.SetFloat("leftLeg", 1f);
			}else{
				anim.SetFloat("leftLeg", 0f);
			}
			leftLegStretch = value;
		}
	}

	private bool rightLegStretch;
	public bool RightLegStretch {
		get{
			return rightLegStretch;
		}
		set{
			if(value == true){
				anim.SetFloat("rightLeg", 1f);
			}else{
				anim.SetFloat("rightLeg", 0f);
			}
			rightLegStretch = value;
		}
	}

	/// <summary>
	/// OnUpdate compares torsoState with previousTorsoState, and only a change touches the lying
	/// parameters.
	/// </summary>
	public ETypes.TorsoState torsoState;
	private ETypes.TorsoState previousTorsoState;

	[SerializeField] private Ara.AraTrail drawLeft;
	[SerializeField] private Ara.AraTrail drawRight;

	public bool isControllable;

	private DrawingObserver drawingObserver;

	void Awake(){
		anim = GetComponent<Animator>();
		drawingObserver = GameObject.Find("DrawingObserver").GetComponent<DrawingObserver>();
		// On Android or Rift, the Animator's controller is replaced by the PlayerGearVR asset from
		// Resources before any parameter is set.
		if(Application.platform == RuntimePlatform.Android || (RiftManager.isOculusRift)){
			AnimGearVR = Resources.Load("PlayerGearVR") as RuntimeAnimatorController;
			anim.runtimeAnimatorController = AnimGearVR;
		} 
	}

	void Start () {
		StartCoroutine(WaitToStart());
	}

	IEnumerator WaitToStart () {
		// For non-controllable copies this only delays by one frame. Both kinds subscribe; only the
		// local player's trails are handed to EnvironmentChanges.
		if(!isControllable){
			yield return null;
		}
		while(GameObject.Find("EnvironmentStates") == null){
			yield return new WaitForSeconds(0.01f);
		}
		// Hooking in here means OnUpdate runs only once EnvironmentStates exists; the matching
		// removal is in OnDestroy.
		GameObject.Find("GameManager").GetComponent<EventManager>().eventHandler += OnUpdate;

		if(isControllable){
			EnvironmentChanges envChanges = GameObject.Find("EnvironmentStates").GetComponent<EnvironmentChanges>();
			envChanges.drawLeft = drawLeft;
			envChanges.drawRight = drawRight;
		}
		yield return null;
	}

	/// <summary>
	/// A closed hand sets lefty or righty to 1 and turns on that hand's trail. Only the
	/// controllable copy reports drawing to DrawingObserver.
	/// </summary>
	void OnUpdate () {
		if(leftHandClose){
			anim.SetFloat("lefty", 1f);
			drawLeft.emit = true;
		}else{
			anim.SetFloat("lefty", 0f);
			drawLeft.emit = false;
		}
		if(rightHandClose){
			anim.SetFloat("righty", 1f);
			drawRight.emit = true;
		}else{
			anim.SetFloat("righty", 0f);
			drawRight.emit = false;
		}

		if(isControllable){
			drawingObserver.IsDrawingLeft = drawLeft.emit;
			drawingObserver.IsDrawingRight = drawRight.emit;
		}


		// Sitting up clears the previous lying float; lying down sets its own float and clears the
		// other two, so a direct change such as lieLeft to lieBack shows the new pose.
		if(torsoState != previousTorsoState){
			// Both platform switches apply the same changes, e.g. going from lieLeft to sitUp
			// clears only lieLeft and leaves recline and lieRight as they were.
			if(Application.platform == RuntimePlatform.Android){
				switch (torsoState){
					case ETypes.TorsoState.sitUp:
						if(previousTorsoState == ETypes.TorsoState.lieBack){
							anim.SetFloat("recline", 0f);
						}else if(previousTorsoState == ETypes.TorsoState.lieLeft){
							anim.SetFloat("lieLeft", 0f);
						}else if(previousTorsoState == ETypes.TorsoState.lieRight){
							anim.SetFloat("lieRight", 0f);
						}
						break;
					case ETypes.TorsoState.lieBack:
						anim.SetFloat("lieLeft", 0f);
						anim.SetFloat("lieRight", 0f);
						anim.SetFloat("recline", 1f);
						break;
					case ETypes.TorsoState.lieLeft:
						anim.SetFloat("recline", 0f);
						anim.SetFloat("lieRight", 0f);
						anim.SetFloat("lieLeft", 1f);
						break;
					case ETypes.TorsoState.lieRight:
						anim.SetFloat("recline", 0f);
						anim.SetFloat("lieLeft", 0f);
						anim.SetFloat("lieRight", 1f);
						break;
				} //end switch
			}else{
				switch (torsoState){
					case ETypes.TorsoState.sitUp:
						if(previousTorsoState == ETypes.TorsoState.lieBack){
							anim.SetFloat("recline", 0f);
						}else if(previousTorsoState == ETypes.TorsoState.lieLeft){
							anim.SetFloat("lieLeft", 0f);
						}else if(previousTorsoState == ETypes.TorsoState.lieRight){
							anim.SetFloat("lieRight", 0f);
						}
						break;
					case ETypes.TorsoState.lieBack:
						anim.SetFloat("lieLeft", 0f);
						anim.SetFloat("lieRight", 0f);
						anim.SetFloat("recline", 1f);
						break;
					case ETypes.TorsoState.lieLeft:
						anim.SetFloat("recline", 0f);
						anim.SetFloat("lieRight", 0f);
						anim.SetFloat("lieLeft", 1f);
						break;
					case ETypes.TorsoState.lieRight:
						anim.SetFloat("recline", 0f);
						anim.SetFloat("lieLeft", 0f);
						anim.SetFloat("lieRight", 1f);
						break;
				} //end switch
			}
		}
		// Storing the state after every pass applies a change once; later passes with the same
		// state set nothing.
		previousTorsoState = torsoState;
	} //end Update





	/// <summary>
	/// Values are read back in the order they are sent: hands, legs, then torso. Legs go through
	/// the setters, so the Animator updates on receipt, while hand and torso values take effect on
	/// the next OnUpdate.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		if(stream.isWriting){
			//this is how all the variables and info gets sent and recieved over the network. The order and style matter in sending and receiving. Ints can be compressed due to their limited info. Compression saves on network traffic.
			stream.SendNext(leftHandClose);
			stream.SendNext(rightHandClose);
			stream.SendNext(LeftLegStretch);
			stream.SendNext(RightLegStretch);
			stream.SendNext(torsoState);
			
		} else {
			leftHandClose = (bool)stream.ReceiveNext();
			rightHandClose = (bool)stream.ReceiveNext();
			LeftLegStretch = (bool)stream.ReceiveNext();
			RightLegStretch = (bool)stream.ReceiveNext();
			torsoState = (ETypes.TorsoState)stream.ReceiveNext();
		}
	}

	/// <summary>
	/// GameManager may already be gone when this is destroyed, so the unhook is guarded by a null
	/// check.
	/// </summary>
	void OnDestroy(){
		if(GameObject.Find("GameManager") != null){
			GameObject.Find("GameManager").GetComponent<EventManager>().eventHandler -= OnUpdate;
		}
	}
}
