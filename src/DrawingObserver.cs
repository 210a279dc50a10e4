using UnityEngine;

/// <summary>
/// Whether the local player is drawing with either hand.
/// </summary>
public class DrawingObserver : MonoBehaviour {
	public bool IsDrawingLeft { get; set; }
	public bool IsDrawingRight { get; set; }
}
