using UnityEngine;

/// <summary>
/// Holds the drawing trails that the environment reacts to.
/// </summary>
public class EnvironmentChanges : MonoBehaviour {
	public Ara.AraTrail drawLeft;
	public Ara.AraTrail drawRight;
}
