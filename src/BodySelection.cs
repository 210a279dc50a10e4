using UnityEngine;

/// <summary>
/// Picks a body and a skin locally for the owner, then sends both indices so that other clients
/// show the same choice.
/// </summary>
public class BodySelection : Photon.MonoBehaviour {
	//manage the characteristics of all the players body parts and bodies.
	public GameObject[] bodies;
	/// <summary>
	/// This must be index-aligned with bodies and at least as long, because ChangeBody indexes both
	/// arrays with the same n.
	/// </summary>
	public GameObject[] bodies_headless;
	public int currentBody;
	private bool initialized = false;
	public Material[] skinTones;
	public int currentSkin;

	void Start(){
		if(photonView.isMine){
		//change to a random body of those intended
		int r = Random.Range(0, bodies.Length);
		ChangeBody(r);
			//Change to random skintone from those intended.
			int s = Random.Range(0, skinTones.Length);
			ChangeSkin(s);
		}
	}

	void ChangeBody(int newBody){
		for(int n=0; n<bodies.Length; n++){
			if(n == newBody){
				bodies[n].SetActive(true);
				// The headed and headless variants of the same index are switched on together.
				bodies_headless[n].SetActive(true);
			}else{
				bodies[n].SetActive(false);
				bodies_headless[n].SetActive(false);
			}
		}
		currentBody = newBody;
	}

	void ChangeSkin(int s){
		Material newMat = skinTones[s];
		currentSkin = s;
		
		//change the skin on both
		bodies[currentBody].GetComponent<Body>().skinnedMeshRenderer.material = newMat; //Really the first and only material.
		bodies_headless[currentBody].GetComponent<Body>().skinnedMeshRenderer.material = newMat;
		initialized = true;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		if(stream.isWriting){
			//this is how all the variables and info gets sent and recieved over the network. The order and style matter in sending and receiving. Ints can be compressed due to their limited info. Compression saves on network traffic.
			stream.SendNext(currentBody);
			stream.SendNext(currentSkin);
		} else {
			//unlike for testing on the same device, this will go to each player individually over the network for each bit.
			int newBody = (int)stream.ReceiveNext();
			// The initialized flag forces the first received values to be applied even when they
			// equal the default 0.
			if(newBody != currentBody || !initialized){
				ChangeBody(newBody);
				currentBody = newBody;
			}
			
			// Reads must follow the send order: body first, then skin.
			int newSkin = (int)stream.ReceiveNext();
			if(newSkin != currentSkin || !initialized){
				ChangeSkin(newSkin);
				currentSkin = newSkin;
			}
		}
	}
}
