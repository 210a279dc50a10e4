using UnityEngine;

/// <summary>
/// A body part left behind by a player who left.
/// </summary>
public class PlayerParts : MonoBehaviour {
	public MeshRenderer myMeshRenderer;
}
