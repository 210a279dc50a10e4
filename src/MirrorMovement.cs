using UnityEngine;

/// <summary>
/// While enabled, keeps this object on otherObject's position and rotation.
/// </summary>
public class MirrorMovement : MonoBehaviour {
	public Transform otherObject;

	void Update(){
		transform.position = otherObject.position;
		transform.rotation = otherObject.rotation;
	}
}
