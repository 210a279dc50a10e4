using UnityEngine;

/// <summary>
/// The world's answer to the player: a clap adds an animal.
/// </summary>
public class EnvironmentAI : MonoBehaviour, IMessageable {

	public void OnMessage(MessageDispatcher.Telegram telegram){
		if(telegram.playerAction == ETypes.PlayerAction.clap){
			GetComponent<RandomObjectDistribution>().PlaceNewObject(ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random);
		}
	}
}
