using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a newly arrived player through its camera for a few seconds.
/// </summary>
public class NewPlayerCam : MonoBehaviour {
	public float showTime = 4f;

	public void Begin(){
		StartCoroutine(Show());
	}

	IEnumerator Show(){
		Camera cam = GetComponent<Camera>();
		cam.enabled = true;
		yield return new WaitForSeconds(showTime);
		cam.enabled = false;
	}
}
