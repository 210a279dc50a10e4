/*
 * Makes sure a GameManager and a MessageDispatcher exist by instantiating the assigned prefabs
 * when either static instance is still null, and renames each clone to drop Unity's "(Clone)"
 * suffix.
 */
using Photon;
using UnityEngine;

public class Loader : Photon.PunBehaviour {

    public GameObject gameManager;
    public GameObject messageDispatcher;

    void Awake ()
    {
        if (GameManager.instance == null)
        {
          GameObject go = Instantiate (gameManager);
          go.name = "GameManager";
        }
        if (MessageDispatcher.instance == null) 
        {
          GameObject go = Instantiate (messageDispatcher);
          go.name = "MessageDispatcher";
        }
    }
}
