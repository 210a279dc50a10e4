/*
 * Plays an intro on this object's own camera until the player is loaded. BeginIntro turns this
 * camera on, turns playerCam off and raises the volume by one per second up to 1. A playerLoaded
 * telegram starts EndIntro, which stops the fade-in, fades the audio to zero, turns playerCam back
 * on and deactivates this object.
 */
using UnityEngine;

public class IntroScript : MonoBehaviour, IMessageable {
    AudioSource myAudio;
    bool ending;
    [SerializeField] Camera playerCam;


    void Awake()
    {
        myAudio = GetComponent<AudioSource>();
    }

  void Start(){
    StartCoroutine(BeginIntro());
  }

  System.Collections.IEnumerator BeginIntro(){
        GetComponent<Camera>().enabled = true;
        playerCam.enabled = false;
    while (myAudio.volume < 1f) {
      myAudio.volume += Time.deltaTime;
      if (ending) { break; }
      else { yield return null; }
    }
  }

  System.Collections.IEnumerator EndIntro() {
        ending = true;
    while (myAudio.volume > 0f) {
      myAudio.volume -= Time.deltaTime;
      yield return null;
    }
        playerCam.enabled = true;
    gameObject.SetActive(false);
    yield return null;
  }

  public void OnMessage(MessageDispatcher.Telegram telegram) {
    if (telegram.genMsg == ETypes.GeneralMessage.playerLoaded) {
      StartCoroutine(EndIntro());
    }
  }


}
