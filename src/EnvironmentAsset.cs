using UnityEngine;

/// <summary>
/// Placement data of an environmental object: how many, on how many tiles of which types, and
/// the tile it landed in.
/// </summary>
public class EnvironmentAsset : MonoBehaviour {

	[System.Serializable]
	public class TileTypes {
		public bool central;
		public bool exterior;
		public bool far;
	}

	[System.Serializable]
	public class Data {
		public VariableExtension.Count quantity;
		public VariableExtension.Count totalTiles;
		public TileTypes inTileType;
		public bool placeOnTop;
		public float max_slope;
	}

	public Data myData;
	public int myTileNum;
	public bool currentlyBeingExplored;
}
