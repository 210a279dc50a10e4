/// <summary>
/// Broadcasts a per-frame tick: Update calls every handler subscribed to eventHandler, starting
/// with SaveLoad and PlayerCam's XRCamBlur.
/// </summary>
public class EventManager : UnityEngine.MonoBehaviour {

  public delegate void EventHandler();
  public event EventHandler eventHandler;

  void Start()
  {
    eventHandler += gameObject.GetComponent<SaveLoad>().OnUpdate;
    eventHandler += UnityEngine.GameObject.Find("PlayerCam").GetComponent<XRCamBlur>().OnUpdate;
  }

  void Update () {
    if (eventHandler != null)
      eventHandler();
  }
}
