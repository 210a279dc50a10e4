using UnityEngine;

/// <summary>
/// Plays one of its clips on every client.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioCall : Photon.MonoBehaviour {
	public AudioClip[] clips;

	public void PlayRandomSoundOverNetwork(){
		// The clip is picked once here, so every client plays the same one.
		photonView.RPC("PlaySound", PhotonTargets.All, Random.Range(0, clips.Length));
	}

	[PunRPC]
	void PlaySound(int clip){
		AudioSource myAudio = GetComponent<AudioSource>();
		myAudio.clip = clips[clip];
		myAudio.Play();
	}
}
