/*
 * Checks the procedural world: the terrain grid and its tile types, the rules placed objects keep,
 * which object each kind of placement adds, how a new building treats its tile, the clap that adds
 * an animal, the saved world, and where the player may start. Helpers read GenerateTerrain's
 * static arrays, where vertex z * terrainWidth + x holds its tile index and fill mark, and measure
 * a placement by the difference in Session.Placed before and after. FreeVertices runs before
 * placements so a vertex filled earlier cannot make them skip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Tile = GenerateTerrain.TileType;

public class WorldTests : Session
{
    static Tile TileTypeAt(int x, int z)
    {
        // Row-major index: with a width of 10, x = 2 and z = 1 give vertex 12, whose tile's type
        // is read from tileAttributes.
        return GenerateTerrain.tileAttributes[GenerateTerrain.vertexInfo[z * GenerateTerrain.terrainWidth + x].myTile].myTileType;
    }

    /// <summary>
    /// An object's vertex is the first vertex equal to its position, or -1 if it sits on none.
    /// </summary>
    static int VertexOf(GameObject g) { return Array.IndexOf(GenerateTerrain.vertices, g.transform.position); }

    static MessageDispatcher.Telegram Telegram(ETypes.PlayerAction action)
    {
        // Only playerAction is set; the other fields keep their defaults.
        MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
        telegram.playerAction = action;
        return telegram;
    }

    [Fact]
    public void TheTerrainIsAGridOfSquareTilesTypedByDistanceFromTheCentre()
    {
        Start(0.2f);
        int w = GenerateTerrain.terrainWidth, tile = On<GenerateTerrain>("ProceduralGrid").tileWidth;
        Assert.True(GenerateTerrain.initializedTiles && GenerateTerrain.finishedGenerating);
        // The grid is square, w by w vertices.
        Assert.Equal(w * w, GenerateTerrain.vertices.Length);
        // The centre lies at (w - 1) / 2, so a width of 31 gives 15.
        Assert.Equal((w - 1) / 2f, GenerateTerrain.centerX);
        // Vertex w + 2 is column 2 of row 1 and lies at x = 2, z = 1, so vertices are one unit
        // apart.
        Assert.Equal((2f, 1f), (GenerateTerrain.vertices[w + 2].x, GenerateTerrain.vertices[w + 2].z));
        // Tiles are squares of tileWidth vertices: vertex 0 and vertex (tile - 1, tile - 1) share
        // a tile, and column tile starts the next one.
        Assert.Equal(GenerateTerrain.vertexInfo[0].myTile, GenerateTerrain.vertexInfo[(tile - 1) * w + tile - 1].myTile);
        Assert.NotEqual(GenerateTerrain.vertexInfo[0].myTile, GenerateTerrain.vertexInfo[tile].myTile);
        // The middle vertex is central, two tiles from it is exterior, and the corner is far.
        Assert.Equal(Tile.central, TileTypeAt(w / 2, w / 2));
        Assert.Equal(Tile.exterior, TileTypeAt(w / 2, w / 2 - 2 * tile));
        Assert.Equal(Tile.far, TileTypeAt(0, 0));
    }

    [Fact]
    public void PlacedObjectsKeepTheirRules()
    {
        Start(1f);
        Dictionary<int, int> solidOnVertex = new Dictionary<int, int>();
        for (int t = 0; t < GenerateTerrain.tileAttributes.Length; t++)
        {
            // Null entries in a tile's list are skipped.
            List<GameObject> inTile = GenerateTerrain.tileAttributes[t].myObjects.FindAll(g => g != null);
            foreach (GameObject g in inTile)
            {
                EnvironmentAsset.Data data = g.GetComponent<EnvironmentAsset>().myData;
                Tile type = GenerateTerrain.tileAttributes[t].myTileType;
                // Each object stands in a tile whose type its data allows, on a vertex of that
                // same tile that is marked filled.
                Assert.True(type == Tile.central ? data.inTileType.central : type == Tile.exterior ? data.inTileType.exterior : data.inTileType.far);
                int v = VertexOf(g);
                Assert.Equal(t, GenerateTerrain.vertexInfo[v].myTile);
                Assert.True(GenerateTerrain.vertexInfo[v].filledByObject);
                // Objects not placed on top are counted per vertex; at most one of them may share
                // a vertex.
                if (!data.placeOnTop) solidOnVertex[v] = solidOnVertex.GetValueOrDefault(v) + 1;
                // A massive object is the only object in its tile.
                if (g.tag == "massive") Assert.Single(inTile);
            }
        }
        Assert.All(solidOnVertex.Values, n => Assert.Equal(1, n));
        Assert.NotEmpty(Placed("Rock"));
        // An unstable object stays only where every neighbour falls away by more than max_slope.
        int w = GenerateTerrain.terrainWidth;
        foreach (GameObject g in Placed("Boulder"))
        {
            int v = VertexOf(g);
            // The four neighbours by index, one along the row either way and w across rows;
            // indices outside the array are skipped.
            foreach (int n in new[] { v - 1, v + 1, v - w, v + w })
                if (n > 0 && n < GenerateTerrain.vertices.Length) Assert.True(g.transform.position.y - GenerateTerrain.vertices[n].y >= g.GetComponent<EnvironmentAsset>().myData.max_slope);
        }
    }

    /// <summary>What the placement added to the world, if anything.</summary>
    static string Added(RandomObjectDistribution distribution, ETypes.EnvObjType type, ETypes.AddEnvObjBy by, int specific = 0)
    {
        FreeVertices();
        List<GameObject> before = Placed();
        distribution.PlaceNewObject(type, by, specific);
        List<GameObject> added = Placed().FindAll(g => !before.Contains(g));
        // A placement adds at most one object; its name is returned, or null when none was added.
        Assert.True(added.Count <= 1);
        return added.Count == 1 ? added[0].name : null;
    }

    [Fact]
    public void NewObjectsComeByTypeAndMode()
    {
        Start(1f);
        RandomObjectDistribution distribution = On<RandomObjectDistribution>("ProceduralGrid");
        // A random animal is a camel, specific 2 is a temple and a random building is a hut.
        Assert.Equal("Camel(Clone)", Added(distribution, ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random));
        Assert.Equal("Temple(Clone)", Added(distribution, ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 2));
        Assert.Equal("Hut(Clone)", Added(distribution, ETypes.EnvObjType.building, ETypes.AddEnvObjBy.random));
        // Increment moves on from the current building type: House, then Temple, then nothing once
        // currentBuildingType reaches 3.
        Assert.Equal("House(Clone)", Added(distribution, ETypes.EnvObjType.building, ETypes.AddEnvObjBy.increment));
        Assert.Equal("Temple(Clone)", Added(distribution, ETypes.EnvObjType.building, ETypes.AddEnvObjBy.increment));
        Assert.Null(Added(distribution, ETypes.EnvObjType.building, ETypes.AddEnvObjBy.increment));
        Assert.Equal(3, distribution.currentBuildingType);
        // An undesignated type adds nothing.
        Assert.Null(Added(distribution, ETypes.EnvObjType.undesignated, ETypes.AddEnvObjBy.random));

        // No tile of an allowed type, or a tile count that truncates to none: nothing to place.
        EnvironmentAsset.Data camel = distribution.AnimalToAdd[0].GetComponent<EnvironmentAsset>().myData;
        // With only far tiles allowed, the camel finds nowhere to go.
        camel.inTileType.central = camel.inTileType.exterior = false;
        Assert.Null(Added(distribution, ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random));
        camel.inTileType.central = camel.inTileType.exterior = true;
        // A tile count between 0 and 0.5 truncates to none, so again nothing is placed.
        camel.totalTiles.minimum = 0f;
        camel.totalTiles.maximum = 0.5f;
        Assert.Null(Added(distribution, ETypes.EnvObjType.animal, ETypes.AddEnvObjBy.random));
    }

    // Where the next building of a type will land; the world is left as it was, but for the
    // objects that building cleared from its tile.
    static int NextBuildingTile(RandomObjectDistribution distribution, int type)
    {
        FreeVertices();
        // Saving and restoring Random.state makes the next placement of the same type pick the
        // same tile again.
        UnityEngine.Random.State state = UnityEngine.Random.state;
        distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, type);
        List<GameObject> built = Placed(distribution.BuildingToAdd[type].name);
        // The last of that building's clones is the one just placed; its myTileNum is the tile
        // returned.
        int tile = built[built.Count - 1].GetComponent<EnvironmentAsset>().myTileNum;
        UnityEngine.Object.Destroy(built[built.Count - 1]);
        FreeVertices();
        UnityEngine.Random.state = state;
        return tile;
    }

    [Fact]
    public void ANewBuildingClearsItsTileButWhatIsExploredAndAvoidsThePlayersBuilding()
    {
        Start(1f);
        RandomObjectDistribution distribution = On<RandomObjectDistribution>("ProceduralGrid");
        int tile = NextBuildingTile(distribution, 0);
        // An explored object and a plain one are put into the tile the next hut will take.
        GameObject explored = UnityEngine.Object.Instantiate(distribution.EnvironmentalObjects[0]);
        explored.GetComponent<EnvironmentAsset>().currentlyBeingExplored = true;
        GameObject plain = UnityEngine.Object.Instantiate(distribution.EnvironmentalObjects[0]);
        GenerateTerrain.tileAttributes[tile].myObjects.AddRange(new[] { explored, plain });
        // The hut lands there, clears the plain object and keeps the explored one.
        distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 0);
        Assert.True(explored != null);
        Assert.True(plain == null);
        Assert.Contains(GenerateTerrain.tileAttributes[tile].myObjects, g => g != null && g.name == "Hut(Clone)");

        // A building that finds its vertex filled is not made, and clears nothing.
        List<GameObject> before = Placed();
        plain = UnityEngine.Object.Instantiate(distribution.EnvironmentalObjects[0]);
        GenerateTerrain.tileAttributes[tile].myObjects.Add(plain);
        // With every vertex marked filled, the placement makes nothing and the plain object stays.
        for (int v = 0; v < GenerateTerrain.vertexInfo.Length; v++) GenerateTerrain.vertexInfo[v].filledByObject = true;
        distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 0);
        Assert.True(plain != null);
        Assert.Equal(before, Placed());

        // The requested type, placed again away from the player's building.
        tile = NextBuildingTile(distribution, 2);
        // Marking that tile as the player's building sends the temple to another tile, and the
        // prefab reference stays set.
        EnvObjCamActions.currentBuildingTile = tile;
        before = Placed();
        distribution.PlaceNewObject(ETypes.EnvObjType.building, ETypes.AddEnvObjBy.specific, 2);
        Assert.True(distribution.BuildingToAdd[2] != null);
        GameObject added = Assert.Single(Placed().FindAll(g => !before.Contains(g)));
        Assert.Equal("Temple(Clone)", added.name);
        Assert.NotEqual(tile, GenerateTerrain.vertexInfo[VertexOf(added)].myTile);
        Assert.DoesNotContain(GenerateTerrain.tileAttributes[tile].myObjects, g => g != null && g.name == "Temple(Clone)");
    }

    [Fact]
    public void AClapAddsAnAnimal()
    {
        Start(1f);
        FreeVertices();
        EnvironmentAI ai = On<EnvironmentAI>("ProceduralGrid");
        // goBack adds nothing; clap adds one camel, both through telegrams dispatched straight to
        // EnvironmentAI.
        MessageDispatcher.DispatchMessage(ai, Telegram(ETypes.PlayerAction.goBack));
        Assert.Empty(Placed("Camel"));
        MessageDispatcher.DispatchMessage(ai, Telegram(ETypes.PlayerAction.clap));
        Assert.Single(Placed("Camel"));
    }

    [Fact]
    public void ASavedWorldIsMadeAgainTheSameUntilSaveIsOverridden()
    {
        Start();
        Assert.True(File.Exists("savedWorld.json"));
        // The terrain, the objects as names with positions and the player's position are kept to
        // compare after a restart.
        Vector3[] terrain = GenerateTerrain.vertices;
        string objects = string.Join(" ", Placed().ConvertAll(g => g.name + g.transform.position));
        Vector3 at = Local.transform.position;

        // Restart keeps the working folder, so the second start finds savedWorld.json and builds
        // the same world with the player in the same place.
        Restart();
        Start();
        Assert.True(SaveLoad.hasSavedGame);
        Assert.False(GenerateTerrain.isNewTerrain);
        // Assert.Equal compares the two arrays element by element.
        Assert.Equal(terrain, GenerateTerrain.vertices);
        Assert.Equal(objects, string.Join(" ", Placed().ConvertAll(g => g.name + g.transform.position)));
        Assert.Equal(at, Local.transform.position);

        Restart();
        Proto.Load();
        // overrideSave is set before the first frame, so the save is ignored and new terrain is
        // made.
        On<BuildSettings>("BUILD_SETTINGS").overrideSave = true;
        Engine.Run(1f);
        Assert.False(SaveLoad.hasSavedGame);
        Assert.True(GenerateTerrain.isNewTerrain);
        Assert.NotEqual(terrain, GenerateTerrain.vertices);
    }

    [Fact]
    public void APlayerKeepsItsDistanceAndTooManyFailedPlacementsRebuildTheWorldAsHost()
    {
        Proto.Load();
        PhotonPlayer other = PhotonNetwork.Join(2);
        // Another player stands at (14.5, 1, 14.5) before the first frame runs.
        GameObject otherPlayer = PhotonNetwork.InstantiateRemote("Player", other, new Vector3(14.5f, 1f, 14.5f), Quaternion.identity);
        On<PlayerCreator>("PlayerCreator").personalSpaceBubble = 4f;
        Engine.Run(1f);
        // The player's feet are its position lowered by height; they stay at least the 4-unit
        // bubble from the other player.
        Vector3 picked = Local.transform.position - new Vector3(0f, Local.GetComponent<PlayerScript>().height, 0f);
        Assert.True(Vector3.Distance(picked, otherPlayer.transform.position) >= 4f);

        Restart();
        Proto.Load();
        otherPlayer = PhotonNetwork.InstantiateRemote("Player", PhotonNetwork.Join(2), new Vector3(14.5f, 1f, 14.5f), Quaternion.identity);
        PlayerCreator creator = On<PlayerCreator>("PlayerCreator");
        // No spot can be 1000 units clear, so five failed attempts trigger the rebuild as host.
        creator.personalSpaceBubble = 1000f;
        creator.maxAttempts = 5;
        GameObject firstGrid = null;
        // Frames run until the grid first exists, at most 120, so firstGrid holds the world from
        // before the rebuild.
        for (int frame = 0; frame < 120 && firstGrid == null; frame++) { Engine.Frame(); firstGrid = GameObject.Find("ProceduralGrid"); }
        Engine.Run(2f);
        BuildSettings settings = On<BuildSettings>("BUILD_SETTINGS");
        // After the rebuild both override flags are set, the first grid and the other player are
        // destroyed, a new grid is generated, the room is created and the player can be moved.
        Assert.True(settings.overrideSave && settings.hostOverride);
        Assert.True(firstGrid == null && otherPlayer == null);
        Assert.NotNull(GameObject.Find("ProceduralGrid"));
        Assert.True(GenerateTerrain.finishedGenerating && MultiplayerScript.createdRoom);
        Assert.True(Local.GetComponent<PlayerScript>().isControllable);

        // Something massive in the player's view from every spot: placement gives up the same way.
        Restart();
        Proto.Load();
        // A massive object with a collider of radius 3 stands at the spot the other player took
        // above.
        GameObject obstacle = new GameObject("Obstacle");
        obstacle.tag = "massive";
        obstacle.transform.position = new Vector3(14.5f, 1.5f, 14.5f);
        obstacle.AddComponent<Collider>().radius = 3f;
        On<PlayerCreator>("PlayerCreator").maxAttempts = 5;
        Engine.Run(1f);
        // The obstacle is gone afterwards and hostOverride is set, as after the rebuild above.
        Assert.True(obstacle == null && On<BuildSettings>("BUILD_SETTINGS").hostOverride);
    }

    [Fact]
    public void JoiningWithDebugTextFileMarksANewSessionInBothDebugFiles()
    {
        Proto.Load();
        // The flag is set before the first frame, and both debug files then begin with a newline
        // and NEW SESSION.
        On<BuildSettings>("BUILD_SETTINGS").debugTextFile = true;
        Engine.Frame();
        Assert.StartsWith("\nNEW SESSION", File.ReadAllText("debug_moods.txt"));
        Assert.StartsWith("\nNEW SESSION", File.ReadAllText("debug_buildings.txt"));
    }
}
