using UnityEngine;

/// <summary>
/// A hallucination heard when a new player arrives.
/// </summary>
public class Hallucinations : MonoBehaviour, IMessageable {

	public void OnMessage(MessageDispatcher.Telegram telegram){
		if(telegram.genMsg == ETypes.GeneralMessage.newPlayer){
			GetComponent<AudioSource>().Play();
		}
	}
}
