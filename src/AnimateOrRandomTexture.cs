using UnityEngine;

/// <summary>
/// One animation of the head above a player; AbovePlayerHead turns it on and off.
/// </summary>
public class AnimateOrRandomTexture : MonoBehaviour {
}
