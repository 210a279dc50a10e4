using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In exhibition mode, resets the world after a set time with no activity.
/// </summary>
public class IdleTimerExhibition : MonoBehaviour {

    /// <summary>
    /// Five minutes, in seconds.
    /// </summary>
    public float maxIdleTime = 5 * 60f;
    private float idleEndReset;
    private EventManager eventManager;
    public List<GameObject> buildingsToDestroyOnReset;
    public List<GameObject> interiorObjectsToDestroyOnReset;

    private void Awake()
    {
        eventManager = gameObject.GetComponent<EventManager>();
        // Only the building list is created here; the interior list must be set before a reset
        // reads it.
        buildingsToDestroyOnReset = new List<GameObject>();

    }
    void Start () {
        if (!GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>().exhibitionMode)
        {
            // Disabled outside exhibition mode, so OnUpdate is never registered.
            enabled = false;
            return;
        }

        ResetIdleTimer();
        eventManager.eventHandler += OnUpdate;
	}
	
    void OnUpdate()
    {
        if(Time.time > idleEndReset)
        {
            // The timer is pushed back at once, so one reset runs at a time.
            ResetIdleTimer();
            StartCoroutine(ResetExhibitionState());
        }
    }

	public void ResetIdleTimer()
    {
        idleEndReset = Time.time + maxIdleTime;
    }

  System.Collections.IEnumerator ResetExhibitionState()
    {
        Debug.Log("Exhibition state reset");
        // kick him out of any building he might be in
        if (PlayerScript.playerState == ETypes.PlayerState.interior)
        {
            MessageDispatcher.Telegram telegram = new MessageDispatcher.Telegram();
            telegram.playerAction = ETypes.PlayerAction.goBack;
            MessageDispatcher.DispatchMessage(GameObject.Find("EnvObjCamHolder"), telegram);
        }
        // Gives the exit from an interior a second to finish before its objects are destroyed.
        yield return new WaitForSeconds(1f);

        // destroy any items explored by the player
        GameObject[] buildingsToDestroy = buildingsToDestroyOnReset.ToArray();
        for (int i = 0; i < buildingsToDestroy.Length; i++)
        {
            if(buildingsToDestroy[i] != null)
            {
                Destroy(buildingsToDestroy[i]);
            }
        }
        buildingsToDestroyOnReset = new List<GameObject>();

        // destroy anything inside any buildings explored by the player
        GameObject[] interiorItemsToDestroy = interiorObjectsToDestroyOnReset.ToArray();
        for (int i = 0; i < interiorItemsToDestroy.Length; i++)
        {
            if (interiorItemsToDestroy[i] != null)
            {
                Destroy(interiorItemsToDestroy[i]);
            }
        }
        interiorObjectsToDestroyOnReset = new List<GameObject>();

        // sets the count of buildings in the world back to the beginning - so more commonly created ones can create
        RandomObjectDistribution rod = GameObject.Find("ProceduralGrid").GetComponent<RandomObjectDistribution>();
        // Building placement starts again from the first type.
        rod.currentBuildingType = 0;


        ResetIdleTimer();
        yield return null;
    }

    void OnDestroy()
    {
        try
        {
            // Registration happens only in exhibition mode, so removal may find nothing to remove.
            eventManager.eventHandler -= OnUpdate;
        }
        catch
        {
            Debug.Log(gameObject.name + "'s " + this + "'s OnUpdate was never added to the eventhandler");
        }
    }
}
