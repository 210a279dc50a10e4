using UnityEngine;

/// <summary>
/// Tells the other scripts whether an Oculus Rift headset is in use.
/// </summary>
public class RiftManager : MonoBehaviour {
	public static bool isOculusRift;

	void Awake(){
		isOculusRift = UnityEngine.XR.XRDevice.isPresent;
	}
}
