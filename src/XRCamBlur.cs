using UnityEngine;

/// <summary>
/// Eases the player camera's blur toward its state: none when normal, full when blurry.
/// </summary>
public class XRCamBlur : MonoBehaviour {
	public ETypes.PlayerCamState playerCamState;
	public float blurAmount;
	public float easeSpeed = 2f;

	public void OnUpdate(){
		float target = playerCamState == ETypes.PlayerCamState.blurry ? 1f : 0f;
		blurAmount += (target - blurAmount) * System.Math.Min(1f, easeSpeed * Time.deltaTime);
	}
}
