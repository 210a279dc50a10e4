using UnityEngine;

/// <summary>
/// The game messenger; isHost marks the client that holds the host role.
/// </summary>
public class SendEnvironmentInfo : MonoBehaviour {
	public bool isHost;
}
