using UnityEngine;

/// <summary>
/// Sounds from the earth when a new player arrives.
/// </summary>
public class EarthSounds : MonoBehaviour, IMessageable {

	public void OnMessage(MessageDispatcher.Telegram telegram){
		if(telegram.genMsg == ETypes.GeneralMessage.newPlayer){
			GetComponent<AudioSource>().Play();
		}
	}
}
