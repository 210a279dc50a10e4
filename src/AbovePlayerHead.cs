using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; //special required namespace for interfacing with the UI

/// <summary>
/// Head that floats above a player. Only one entry of myHeadAnim is enabled at a time, picked by
/// CurrentAnim, and the index is synced over Photon.
/// </summary>
public class AbovePlayerHead : Photon.MonoBehaviour {
	//contains animations and speech/voice for the player being a weird head constructions.
	public AnimateOrRandomTexture[] myHeadAnim;	// needs to find one with the same name as the piece before it to extend from.
	private int currentAnim = 3;
	private Transform playerCam;
	public AudioClip[] myAudioHallucinations;
	private AudioSource myAudio;


	/// <summary>
	/// Setting a new value restarts SwitchAnim. Setting the same value does nothing, so a repeated
	/// network value neither replays audio nor re-toggles anything.
	/// </summary>
	public int CurrentAnim {
		get{
			return currentAnim;
		}
		set{
			if(currentAnim != value){
				currentAnim = value;
				StartCoroutine(SwitchAnim());
			}
		}
	}

	void Awake(){
		myAudio = GetComponent<AudioSource>();
		playerCam = GameObject.Find("CamMover").transform;
	}

	void Start(){
		StartCoroutine(SwitchAnim());
	}

	IEnumerator SwitchAnim(){
		// An out-of-range index is only logged. Every animation then ends up disabled, since no h
		// matches.
		if(CurrentAnim >= myHeadAnim.Length){
			print ("AboveHead animation #" + CurrentAnim + " hasn't been added yet");
		}
		//Turn on the correct animation
		for(int h=0; h<myHeadAnim.Length; h++){
			if(h == CurrentAnim){
				myHeadAnim[h].enabled = true;
			}else{
				myHeadAnim[h].enabled = false;
			}
		}

		//silently fool the original owner of the voice that the host projections are now sounds being ''heard'' by an active and unseeable does head float :)
		if(!photonView.isMine){
			// Range with ints excludes the upper bound, so any clip may be picked.
			int r = Random.Range(0, myAudioHallucinations.Length);
			myAudio.clip = myAudioHallucinations[r];
			myAudio.Play();
		}else{
			// The owner never sees their own head, so it does not block their view.
			GetComponent<Renderer>().enabled = false;
		}
		yield return null;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		if(stream.isWriting){
			//this is how all the variables and info gets sent and recieved over the network. The order and style matter in sending and receiving. Ints can be compressed due to their limited info. Compression saves on network traffic.
			stream.SendNext(CurrentAnim);
			
		} else {
			// Assigning through the property means that a received change re-runs SwitchAnim on
			// this client.
			CurrentAnim = (int)stream.ReceiveNext();
		}
	}
}
