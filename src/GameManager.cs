/*
 * Keeps one GameManager alive and sets up the shared world when the local client joins a Photon
 * room. Awake keeps the first instance in the static instance field and destroys later copies.
 * OnJoinedRoom can stamp the debug log files with a session header, then creates ProceduralGrid
 * locally and a networked GameMessenger. RebuildWorldAsHost leaves the room, destroys the grid,
 * clears the static progress flags and reloads the proto scene.
 */
using System.Collections;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Photon.PunBehaviour {

    public static GameManager instance;
    public static GameObject localPlayer;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);   
        }
    }

    void OnJoinedRoom()
    {
        if (GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().debugTextFile && Application.platform != RuntimePlatform.Android)
        {
            string timeStamp = "\nNEW SESSION " + System.DateTime.Now + "\n";
            System.IO.File.AppendAllText("debug_moods.txt", timeStamp);
            System.IO.File.AppendAllText("debug_buildings.txt", timeStamp);
        }
        

        // Checking for an existing grid stops a repeated join from building a second terrain, and
        // GameMessenger is created only together with a new grid.
        if (GameObject.Find("ProceduralGrid") == null)
        {
            GameObject go = Instantiate(Resources.Load("ProceduralGrid") as GameObject, Vector3.zero, Quaternion.identity);
            go.name = "ProceduralGrid";
            GameObject gm = PhotonNetwork.Instantiate("GameMessenger", Vector3.zero, Quaternion.identity, 0);
            gm.name = "GameMessenger";
        }
        else
        {
            Debug.Log("Just tried to create a second terrain, oops!");
        }
    }

    public static IEnumerator RebuildWorldAsHost()
    {
      PhotonNetwork.LeaveRoom();
      Destroy(GameObject.Find("ProceduralGrid"));
      System.GC.Collect();
      GenerateTerrain.finishedGenerating = false;
      MultiplayerScript.createdRoom = false;
      SaveLoad.hasSavedGame = false;
      SaveLoad.finishedLoading = false;
      GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().hostOverride = true;
      GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().overrideSave = true;
      SceneManager.LoadScene("proto");
      
        yield return null;
    }



}
