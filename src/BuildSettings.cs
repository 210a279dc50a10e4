/*
 * Holds build-wide flags on one persistent object and applies the startup ones. The first instance
 * to start sets the static buildSettingsCreated flag and is kept across scene loads, while later
 * copies destroy their own object. Other scripts find it by the name BUILD_SETTINGS and read flags
 * such as debugTextFile, exhibitionMode, hostOverride and overrideSave.
 */
using UnityEngine;

public class BuildSettings : MonoBehaviour {

    [SerializeField] bool hideCursor = true;
  public bool offline;
  public bool overrideSave;
  public bool hostOverride;

  public static bool buildSettingsCreated;
  public GameObject CamDesktop;
  public GameObject CamAndroid;
  public bool forceVR;
  [SerializeField] GameObject UI;
  public bool debugTextFile;
  public bool debugRiftHandPos, restartOnDisconnect;
  public bool screenRecording;
  [Tooltip("Make sure you change this in Player settings as well")]
  public float myVersionNumber;

  public bool useOculusBreath;

  public bool exhibitionMode;
  public bool censored;


  void Start(){
    if(buildSettingsCreated) {
      Destroy(gameObject);
    } else {
      buildSettingsCreated = true;
    }
    DontDestroyOnLoad(gameObject);
    if(hideCursor) { Cursor.visible = false; }

        if (useOculusBreath && RiftManager.isOculusRift)
        {
            Instantiate(Resources.Load("OculusMicInput"), gameObject.transform.position, gameObject.transform.rotation);            
        }
        //oculus doesn't need UI text the first time you enter puae state
        if (Application.platform == RuntimePlatform.Android)
        {
            // Recenter makes the headset's current pose the tracking origin.
            UnityEngine.XR.InputTracking.Recenter();
            GameObject.Destroy(UI);
        }
    }
}
