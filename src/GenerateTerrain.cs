using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a square grid of vertices with random heights and groups it into square tiles, each
/// typed central, exterior or far by its distance from the centre. A new terrain keeps the random
/// state it started from; an old one starts from the saved state, so it comes out the same.
/// </summary>
public class GenerateTerrain : MonoBehaviour {

	public enum TileType { central, exterior, far }

	public struct VertexInfo {
		public int myTile;
		public bool filledByObject;
	}

	public struct TileAttributes {
		public List<GameObject> myObjects;
		public TileType myTileType;
	}

	public static Vector3[] vertices;
	public static VertexInfo[] vertexInfo;
	public static TileAttributes[] tileAttributes;
	public static int terrainWidth = 30;
	public static float centerX, centerZ;
	public static bool isNewTerrain = true;
	public static bool initializedTiles, finishedGenerating;
	public static Random.State preTerrain, preObjectDistribution, prePlayerPlacement;

	public int tileWidth = 5;
	public float maxHeight = 1f;
	public float centralDistance = 6f;
	public float exteriorDistance = 12f;

	void Awake(){
		initializedTiles = false;
		finishedGenerating = false;
		StartCoroutine(Generate());
	}

	IEnumerator Generate(){
		// A saved world has to be loaded first to know which random state to start from.
		while(!SaveLoad.finishedLoading){
			yield return null;
		}
		if(isNewTerrain){
			preTerrain = Random.state;
		}else{
			Random.state = preTerrain;
		}

		int tilesPerRow = (terrainWidth + tileWidth - 1) / tileWidth;
		vertices = new Vector3[terrainWidth * terrainWidth];
		vertexInfo = new VertexInfo[vertices.Length];
		tileAttributes = new TileAttributes[tilesPerRow * tilesPerRow];
		// Vertices are laid out row by row.
		for(int z = 0; z < terrainWidth; z++){
			for(int x = 0; x < terrainWidth; x++){
				int v = z * terrainWidth + x;
				vertices[v] = new Vector3(x, Random.Range(0f, maxHeight), z);
				vertexInfo[v].myTile = (z / tileWidth) * tilesPerRow + x / tileWidth;
			}
		}
		centerX = (terrainWidth - 1) / 2f;
		centerZ = (terrainWidth - 1) / 2f;
		for(int t = 0; t < tileAttributes.Length; t++){
			Vector3 tileCenter = new Vector3((t % tilesPerRow + 0.5f) * tileWidth - 0.5f, 0f, (t / tilesPerRow + 0.5f) * tileWidth - 0.5f);
			float distance = Vector3.Distance(tileCenter, new Vector3(centerX, 0f, centerZ));
			if(distance < centralDistance){
				tileAttributes[t].myTileType = TileType.central;
			}else if(distance < exteriorDistance){
				tileAttributes[t].myTileType = TileType.exterior;
			}else{
				tileAttributes[t].myTileType = TileType.far;
			}
		}
		initializedTiles = true;
		finishedGenerating = true;
		Debug.Log("Terrain generated: " + vertices.Length + " vertices in " + tileAttributes.Length + " tiles");
	}
}
