using UnityEngine;

/// <summary>
/// Hands telegrams to their receivers. One instance is kept, which Loader checks for.
/// </summary>
public class MessageDispatcher : MonoBehaviour {

	public static MessageDispatcher instance;

	public class Telegram {
		public ETypes.PlayerAction playerAction;
		public ETypes.GeneralMessage genMsg;
		public ETypes.EmotionState emotionState;
	}

	void Awake(){
		instance = this;
	}

	public static void DispatchMessage(IMessageable receiver, Telegram telegram){
		receiver.OnMessage(telegram);
	}

	/// <summary>
	/// Each IMessageable on the object gets the telegram.
	/// </summary>
	public static void DispatchMessage(GameObject receiver, Telegram telegram){
		foreach(IMessageable messageable in receiver.GetComponents<IMessageable>()){
			messageable.OnMessage(telegram);
		}
	}
}
