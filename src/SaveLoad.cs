using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Saves the random states the world was made from, and loads them at start so that the same
/// terrain, objects and player position are made again.
/// </summary>
public class SaveLoad : MonoBehaviour {

	public static bool hasSavedGame;
	public static bool finishedLoading;
	const string saveFile = "savedWorld.json";
	static JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
	bool saved;

	class SavedWorld {
		public Random.State terrain;
		public Random.State preObjectDistribution;
		public Random.State prePlayerPlacement;
	}

	void Start(){
		hasSavedGame = !GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().overrideSave && File.Exists(saveFile);
		if(hasSavedGame){
			SavedWorld world = JsonSerializer.Deserialize<SavedWorld>(File.ReadAllText(saveFile), fields);
			GenerateTerrain.preTerrain = world.terrain;
			GenerateTerrain.preObjectDistribution = world.preObjectDistribution;
			GenerateTerrain.prePlayerPlacement = world.prePlayerPlacement;
		}
		GenerateTerrain.isNewTerrain = !hasSavedGame;
		finishedLoading = true;
	}

	/// <summary>
	/// Saves once the terrain is made, the objects are placed (every tile has its list) and the
	/// player is spawned.
	/// </summary>
	public void OnUpdate(){
		if(saved || !GenerateTerrain.finishedGenerating || GameManager.localPlayer == null || GenerateTerrain.tileAttributes[0].myObjects == null){
			return;
		}
		SavedWorld world = new SavedWorld();
		world.terrain = GenerateTerrain.preTerrain;
		world.preObjectDistribution = GenerateTerrain.preObjectDistribution;
		world.prePlayerPlacement = GenerateTerrain.prePlayerPlacement;
		File.WriteAllText(saveFile, JsonSerializer.Serialize(world, fields));
		saved = true;
		Debug.Log("World saved");
	}
}
