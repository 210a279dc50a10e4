/*
 * When this hand's trigger meets a collider named RightHandCollider, it plays a random clap sound
 * over the network, emits dust with a random material and, while focused, sends a clap telegram.
 */
using UnityEngine;

public class HandScript : MonoBehaviour {
	public AudioCall handClap;
	public ParticleSystem handDust;
	public Material[] dustMat;
	private bool localPlayer;

	void OnApplicationFocus(bool focus){
		// localPlayer starts false and follows application focus, so only the window that has
		// focus dispatches the clap telegram to EnvironmentAI.
		localPlayer = focus;
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.name == "RightHandCollider"){
			handClap.PlayRandomSoundOverNetwork();  // playAll and playRandom both used elsewhere.
			if(localPlayer){
				MessageDispatcher.Telegram tel = new MessageDispatcher.Telegram();
				tel.playerAction = ETypes.PlayerAction.clap;
				MessageDispatcher.DispatchMessage(GameObject.Find("ProceduralGrid").GetComponent<EnvironmentAI>(), tel);
			}
			Clap ();
		}
	}

	public void Clap(){
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
		int r = Random.Range(0, dustMat.Length);
		handDust.GetComponent<Renderer>().material = dustMat[r];

		// Each clap emits 20 particles using the default EmitParams, so the particle system's own
		// settings decide their look.
		handDust.Emit(emitParams, 20);     // number of particles;
	}
}
