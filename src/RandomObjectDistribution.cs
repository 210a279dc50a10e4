using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scatters environmental objects, one massive object and buildings of the current type over the
/// generated tiles, then removes objects that break placement rules.
/// </summary>
public class RandomObjectDistribution : VariableExtension {

    public GameObject[] EnvironmentalObjects;
    public GameObject[] MassiveObjects;
    public GameObject[] AnimalToAdd;
    public GameObject[] BuildingToAdd;
    public Count[] quantity;
    [SerializeField]
    Transform EO;
    public int currentBuildingType;
    private GameObject lastObjectCreated;

    public bool atLeastOneBasicBuildingSeesPlayer;

    void Start()
    {
        StartCoroutine(PlaceObjects());
    }

    System.Collections.IEnumerator PlaceObjects()
    {
        // Placement reads tile and vertex data, so it waits until the terrain has built its tiles.
        while (!GenerateTerrain.initializedTiles) {
            yield return new WaitForSeconds(.05f);
        }

        

        // Set random state for procedural objects if generating a new terrain, 
        //  set random state of terrain if generating an old terrain
        if (GenerateTerrain.isNewTerrain) {
           // Saving the random state before any draws lets a rebuilt old terrain replay the same
           // sequence of placements.
           GenerateTerrain.preObjectDistribution = Random.state;
        } else {
            Random.state = GenerateTerrain.preObjectDistribution;
        }

        // Initialize myObjects for all tiles
        for (int t = 0; t < GenerateTerrain.tileAttributes.Length; t++) {
            // Each tile's object list starts empty here, so placement always begins from a clean
            // list per tile.
            GenerateTerrain.tileAttributes[t].myObjects = new List<GameObject>();
        }


        // Assign a random number of counts for each object from the list quantity
        quantity = new Count[EnvironmentalObjects.Length];
        for (int q = 0; q < quantity.Length; q++)
        {
            quantity[q] = EnvironmentalObjects[q].GetComponent<EnvironmentAsset>().myData.quantity;
        }

        int[] verticesToChooseFrom;

        // place environmental objects in the world
        for (int t = 0; t < EnvironmentalObjects.Length; t++)
        {
            // Random.Range with float bounds returns a float; the loop below runs ceil(value)
            // times, e.g. 2.3 places three attempts.
            float randomQuantity = Random.Range(quantity[t].minimum, quantity[t].maximum);                     // get random number of that environmental object
            verticesToChooseFrom = AllPossibleVerticesForObject(EnvironmentalObjects[t]);     // determine number of tiles that object can be added to with these specifications
            for (int obN = 0; obN < randomQuantity; obN++)
            {
                // A pick on an already filled vertex is skipped, so fewer objects than the drawn
                // count may appear.
                PlaceObjectByVertex(EnvironmentalObjects[t], verticesToChooseFrom);         // place the first object of that type; check if anything else is in that tile first
            }
        }

        // Generate 1 random massive object
        int numRandomMassiveObject = Random.Range(0, MassiveObjects.Length);
        // The massive object draws its candidate vertices the same way; its tile is later cleared
        // of everything else.
        verticesToChooseFrom = AllPossibleVerticesForObject(MassiveObjects[numRandomMassiveObject]);
        PlaceObjectByVertex(MassiveObjects[numRandomMassiveObject], verticesToChooseFrom);


        // Generate buildings according to current building level
        quantity = new Count[BuildingToAdd.Length];
        // Only the slot for the current building type is filled; the other entries of the array
        // stay null.
        quantity[currentBuildingType] = BuildingToAdd[currentBuildingType].GetComponent<EnvironmentAsset>().myData.quantity;
        float NumberOfObjectToCreate = Random.Range(quantity[currentBuildingType].minimum, quantity[currentBuildingType].maximum);
        verticesToChooseFrom = AllPossibleVerticesForObject(BuildingToAdd[currentBuildingType]);
        for (int i = 0; i < NumberOfObjectToCreate; i++)
        {
            PlaceObjectByVertex(BuildingToAdd[currentBuildingType], verticesToChooseFrom);
        }


        // Rule checks run only after every object exists, so a massive object can remove objects
        // placed after it.
        StartCoroutine(EvaluateObjectPlacement());

    }
    

    /// <summary>
    /// Returns every vertex of a random set of allowed tiles. A tile may be drawn twice, which
    /// repeats its vertices and makes it likelier to be picked.
    /// </summary>
    public int[] AllPossibleVerticesForObject(GameObject myOb)
    {
        EnvironmentAsset myData = myOb.GetComponent<EnvironmentAsset>();

        if(myData.myData.totalTiles.minimum == 0 && myData.myData.totalTiles.maximum == 0) {
            Debug.Log("Total number of " + myOb.name + " is 0");
        }
        // Truncation to int means a range of 0 to 1 always yields zero tiles and an empty result.
        int objMaxAmountTiles = (int) Random.Range(myData.myData.totalTiles.minimum, myData.myData.totalTiles.maximum);         // number of tiles object can be placed on
        int[] verticesAssignedForThisObject = new int[objMaxAmountTiles];        // array for all tiles that can have this object

        List<int> tilesPossibleFromEnvType = new List<int>();
        for (int t = 0; t < GenerateTerrain.tileAttributes.Length; t++)
        {
            // The three checks are independent, but a tile has one type, so it is added at most
            // once per call.
            if (myData.myData.inTileType.central && GenerateTerrain.tileAttributes[t].myTileType == GenerateTerrain.TileType.central) { tilesPossibleFromEnvType.Add(t); }
            if (myData.myData.inTileType.exterior && GenerateTerrain.tileAttributes[t].myTileType == GenerateTerrain.TileType.exterior) { tilesPossibleFromEnvType.Add(t); }
            if (myData.myData.inTileType.far && GenerateTerrain.tileAttributes[t].myTileType == GenerateTerrain.TileType.far) { tilesPossibleFromEnvType.Add(t); }
        }
        int[] tilesPossibleFromEnvTypeArray = tilesPossibleFromEnvType.ToArray();


        List<int> possibleVertices = new List<int>();
        // If no tile matches the allowed types there is no tile to draw, and the result is empty.
        for (int objT = 0; objT < objMaxAmountTiles && tilesPossibleFromEnvTypeArray.Length > 0; objT++)
        {
            int randomTileIndex = Random.Range(0, tilesPossibleFromEnvTypeArray.Length);
            verticesAssignedForThisObject[objT] = tilesPossibleFromEnvTypeArray[randomTileIndex];         // grab a tile allowed by the type of tile it is allowed to inhabit


            // gather the vertices of all the tiles that are possible for this object
            for (int v = 0; v < GenerateTerrain.vertexInfo.Length; v++)
            {
                if (GenerateTerrain.vertexInfo[v].myTile == verticesAssignedForThisObject[objT])
                {
                    possibleVertices.Add(v);
                }
            }
        }
        return possibleVertices.ToArray();
    }




    /// <summary>
    /// Places one copy of the object on a random vertex from the list and records it in that
    /// vertex's tile. An empty list places nothing.
    /// </summary>
    public void PlaceObjectByVertex(GameObject myOb, int[] verticesToChooseFrom)
    {
        if (verticesToChooseFrom.Length == 0) { return; }

        // pick a random vertex to place this object from the array of vertices inhabited by the allowed tile types
        int randomVertex = (int) (Random.value * verticesToChooseFrom.Length);
        int randomVertexNum = verticesToChooseFrom[randomVertex];

        EnvironmentAsset myEnvAss = myOb.GetComponent<EnvironmentAsset>();

        if (GenerateTerrain.vertexInfo[randomVertexNum].filledByObject)
        {
            // Objects flagged placeOnTop may share a vertex already filled; all others give up
            // this attempt.
            if (!myEnvAss.myData.placeOnTop)
            {
                return; 
            }
        }
        GenerateTerrain.vertexInfo[randomVertexNum].filledByObject = true;

        Vector3 newPos = GenerateTerrain.vertices[randomVertexNum];
        GameObject instOb = Instantiate(myOb, newPos, Quaternion.identity);
        instOb.transform.parent = EO;

        // Kept so a newly added building can spare itself when clearing its tile.
        lastObjectCreated = instOb;

        int obTile = GenerateTerrain.vertexInfo[randomVertexNum].myTile;                            // tile num for vertex number
        GenerateTerrain.tileAttributes[obTile].myObjects.Add(instOb);                              // add instantiated object to Tile Attributes
        instOb.GetComponent<EnvironmentAsset>().myTileNum = obTile;
    }





    /// <summary>
    /// Walks every tile and applies the placement rules to each object in it.
    /// </summary>
    System.Collections.IEnumerator EvaluateObjectPlacement()
    {
        for (int tN = 0; tN < GenerateTerrain.tileAttributes.Length; tN++)
        {
            // get array of all objects of that tile
            GameObject[] objInThatTile = GenerateTerrain.tileAttributes[tN].myObjects.ToArray();

            for (int objN = 0; objN < objInThatTile.Length; objN++)
            {
                // Earlier rule checks may already have destroyed objects in this tile.
                if(objInThatTile[objN] != null)
                {
                    CheckObjectRules(objInThatTile[objN], objN, objInThatTile);         // Check if object can remain where it was placed                    
                }
            }
        }
        yield return null;
    }

    void CheckObjectRules(GameObject go, int arrayPos, GameObject[] fullList)
    {
        // if massive object, delete anything other than this object
        if (go.tag == "massive")
        {
            // Everything else in the tile is destroyed, including another massive object if one
            // shares it.
            for (int i = 0; i < fullList.Length; i++)
            {
                if (i != arrayPos)
                {
                    Debug.Log("Destroying a " + (fullList[i]) + "to make way for a " + go.name);
                    Destroy (fullList[i]);
                }
            }
        }
        // if unstable, destroy if it has any empty flat neighbors
        else if (go.tag == "unstable")
        {
            Vector3 objPos = go.transform.position;
            // Finds the vertex by exact position match; IndexOf returns -1 if no vertex equals the
            // position.
            int vn = System.Array.IndexOf(GenerateTerrain.vertices, objPos);
            Vector3[] neighbors = new Vector3[4];
            if ((vn - 1) >= 0) { neighbors[0] = GenerateTerrain.vertices[vn - 1]; }
            if ((vn + 1) < GenerateTerrain.vertices.Length) { neighbors[1] = GenerateTerrain.vertices[vn + 1]; }
            // Vertices are laid out row by row, so one row up or down is a step of terrainWidth.
            int vAbove = vn - GenerateTerrain.terrainWidth;
            if ((0 < vAbove) && (vAbove < GenerateTerrain.vertices.Length)) { neighbors[2] = GenerateTerrain.vertices[vAbove]; }
            int vBelow = vn + GenerateTerrain.terrainWidth;
            if ((0 < vBelow) && (vBelow < GenerateTerrain.vertices.Length)) { neighbors[3] = GenerateTerrain.vertices[vBelow]; }
            float maxDiff = go.GetComponent<EnvironmentAsset>().myData.max_slope;

            // Neighbor slots left unset stay at Vector3.zero and take part in the comparison.
            for (int i = 0; i < neighbors.Length; i++)
            {
                if ((objPos.y - neighbors[i].y) < maxDiff)
                {
                    Debug.Log("Destroying " + go.name + "because it is too far off edge of hill" );
                    Destroy(go);
                    return;
                }
            }
        }
        // A full collection runs once per checked object.
        System.GC.Collect();
    }





    // Add a new object of a type to the environment
    public void PlaceNewObject(ETypes.EnvObjType envObjType, ETypes.AddEnvObjBy addEnvObjBy, int specificObj = 0)
    {
        int randomObj;
        GameObject goToAdd = null;

        // Choose an environmental object based on type
        switch (envObjType)
        {
            case ETypes.EnvObjType.animal:
                randomObj = Random.Range(0, AnimalToAdd.Length);
                goToAdd = AnimalToAdd[randomObj];
                break;
            case ETypes.EnvObjType.building:
                int objByLevel = 0;

                switch (addEnvObjBy)
                {
                    case ETypes.AddEnvObjBy.specific:
                        objByLevel = specificObj;
                        break;
                    case ETypes.AddEnvObjBy.increment:
                        // The building level advances even when it runs past the last type.
                        currentBuildingType++;
                        if (currentBuildingType < BuildingToAdd.Length)
                        {
                            objByLevel = currentBuildingType;
                        }
                        else
                        {
                            Debug.Log("Out of building types");
                            return;
                        }
                        break;
                    default:
                        break;
                }
                // Random and any unlisted mode fall through with level 0, the first building type.
                goToAdd = BuildingToAdd[objByLevel];
                break;
            case ETypes.EnvObjType.undesignated:
                return;
        }

        int[] verticesToChooseFrom = AllPossibleVerticesForObject(goToAdd);
        // Nothing is placed when the picked vertex is already filled or there is no vertex to pick.
        lastObjectCreated = null;
        PlaceObjectByVertex(goToAdd, verticesToChooseFrom);
        if (lastObjectCreated == null) { return; }

        print("Just placed a new " + goToAdd.name);

        // The new instance, which PlaceObjectByVertex stamped with its tile number.
        EnvironmentAsset myEnvAss = lastObjectCreated.GetComponent<EnvironmentAsset>();

        if (envObjType == ETypes.EnvObjType.building)
        {
            Debug.Log("New building tile: " + myEnvAss.myTileNum + ", tile of building player is currently in: " + EnvObjCamActions.currentBuildingTile);
            if (myEnvAss.myTileNum == EnvObjCamActions.currentBuildingTile)
            {
                Debug.Log(goToAdd.name + ", unfortunately, ended up in the same tile as player is currently and had to be destroyed.");
                Destroy(lastObjectCreated);
                Debug.Log("Trying again...");
                // Retries with the same type; each retry draws a new vertex and fills it, and the
                // recursion stops when a different tile or an already filled vertex is picked.
                PlaceNewObject(envObjType, ETypes.AddEnvObjBy.specific, System.Array.IndexOf(BuildingToAdd, goToAdd));
                return;
            }


            // Destroy everything else in same tile as last building
            GameObject[] objInThatTile = GenerateTerrain.tileAttributes[myEnvAss.myTileNum].myObjects.ToArray();
            for (int i = 0; i < objInThatTile.Length; i++)
            {
                // The new building and already destroyed entries are kept out of the clearing.
                if (objInThatTile[i] == lastObjectCreated || objInThatTile[i] == null) { continue; }
                // An object the player is exploring is left in place.
                if (objInThatTile[i].GetComponent<EnvironmentAsset>().currentlyBeingExplored) { continue; }
                else
                {
                    print("Destroying " + objInThatTile[i].name + " to make way for " + goToAdd.name);
                    Destroy(objInThatTile[i]);
                }
            }
        }
    }

}//END SCRIPT
