using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the game would: the engine's and the game's statics as at
/// process start, in an empty working folder. Start() loads the example's scene.
/// </summary>
public abstract class Session : IDisposable
{
    string folder = Directory.CreateTempSubdirectory("proto").FullName;

    protected Session()
    {
        Directory.SetCurrentDirectory(folder);
        Restart();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
    }

    // Every static of the engine and the game as it stood at process start.
    static List<(FieldInfo, object)> atStart = new List<(FieldInfo, object)>();

    static Session()
    {
        foreach (Assembly assembly in new[] { typeof(Engine).Assembly, typeof(GameManager).Assembly })
            foreach (Type t in assembly.GetTypes())
            {
                if (t.Name.StartsWith("<") || t.IsGenericTypeDefinition) continue;
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) atStart.Add((f, f.GetValue(null)));
            }
    }

    /// <summary>A new run in the same folder: the statics as at start, collections empty, a new random seed.</summary>
    protected static void Restart()
    {
        foreach ((FieldInfo f, object value) in atStart)
            f.SetValue(null, value is IEnumerable && !(value is string) && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
        UnityEngine.Random.InitState(System.Random.Shared.Next());
    }

    /// <summary>Loads "proto" and plays it for some seconds.</summary>
    protected static void Start(float seconds = 2f)
    {
        Proto.Load();
        Engine.Run(seconds);
    }

    protected static GameObject Local { get { return GameManager.localPlayer; } }
    protected static T On<T>(string objectName) { return GameObject.Find(objectName).GetComponent<T>(); }
    protected static BodySelection Bodies(GameObject player) { return player.transform.Find("Bodies").GetComponent<BodySelection>(); }

    protected static Body ShownBody(GameObject player, bool headless = false)
    {
        BodySelection selection = Bodies(player);
        return (headless ? selection.bodies_headless : selection.bodies)[selection.currentBody].GetComponent<Body>();
    }

    /// <summary>How another client sees one of this client's objects: the prefab with the same view IDs, not mine.</summary>
    protected static GameObject CopyOnOtherClient(string prefab, GameObject mine)
    {
        return PhotonNetwork.InstantiateRemote(prefab, PhotonNetwork.player, Vector3.zero, Quaternion.identity, mine.GetComponent<PhotonView>().viewID);
    }

    /// <summary>The environmental objects standing in the world.</summary>
    protected static List<GameObject> Placed(string prefab = null)
    {
        List<GameObject> placed = new List<GameObject>();
        foreach (Transform t in GameObject.Find("ProceduralGrid").transform.Find("EnvironmentObjects"))
            if (prefab == null || t.name == prefab + "(Clone)") placed.Add(t.gameObject);
        return placed;
    }

    // Clears the fill marks, so the next placement cannot be skipped for a filled vertex.
    protected static void FreeVertices()
    {
        for (int v = 0; v < GenerateTerrain.vertexInfo.Length; v++) GenerateTerrain.vertexInfo[v].filledByObject = false;
    }

    protected static int Count(string objectName)
    {
        return Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == objectName).Length;
    }
}
