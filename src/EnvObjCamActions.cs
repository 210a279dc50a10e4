using UnityEngine;

/// <summary>
/// Takes the player in and out of building interiors. currentBuildingTile is -1 while the player
/// is in no building.
/// </summary>
public class EnvObjCamActions : MonoBehaviour, IMessageable {

	public static int currentBuildingTile = -1;

	public void OnMessage(MessageDispatcher.Telegram telegram){
		if(telegram.playerAction == ETypes.PlayerAction.goBack){
			PlayerScript.playerState = ETypes.PlayerState.normal;
			currentBuildingTile = -1;
		}
	}
}
