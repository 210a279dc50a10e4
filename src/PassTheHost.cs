using UnityEngine;

/// <summary>
/// Lives on a player object. When the one named HostPlayer is destroyed, the host role goes to this
/// client's SendEnvironmentInfo.
/// </summary>
public class PassTheHost : MonoBehaviour {

	void OnDestroy(){
		//passes the host job onto the next newest player.
		if(gameObject.name == "HostPlayer" && GameObject.Find("GameMessenger") != null){
			GameObject.Find("GameMessenger").GetComponent<SendEnvironmentInfo>().isHost = true;
		}
	}
}
