/*
 * Holds an inspector-assigned Ara trail and a time value defaulting to 5.
 */
using UnityEngine;

public class DrawingVersions : MonoBehaviour {
	[SerializeField] private Ara.AraTrail araTrail;
	[SerializeField] private float AndroidTime = 5f;
}
