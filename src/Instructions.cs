/*
 * Shows and hides an instruction panel whose text depends on the platform. Each public Show method
 * puts platform-specific lines around basicInstructions. It then calls ShowInstructionsAll, which
 * saves the current player state, switches it to instructions and turns on InstCam.
 * HideInstructions restores the saved state and turns the camera off. Awake finds its scene
 * objects by name, so they must exist before it runs.
 */
using UnityEngine;

public class Instructions : VariableExtension {

  GameObject instructions_AllPlatforms;
  GameObject instructions_background;
  [SerializeField] Material instructions_background_Quest;
  GameObject instCam;
  TextMesh instText;
  string basicInstructions = "- DESERT MOTHERS BY SAM RIVERA -\n\nHint: Most buttons do something.\n" +
    "Some do something different in combination with other buttons.\n" +
    "Some objects in the game world can be acted upon/entered.\n" +
    "There might be another player in the game.\n";
  bool disconnected;

  void Awake(){
    instructions_AllPlatforms = GameObject.Find("Instructions_AllPlatforms");
    instructions_background = GameObject.Find("Instructions_Background");
    instCam = GameObject.Find("InstCam");
    instText = instructions_AllPlatforms.GetComponent<TextMesh>();
  }

  void Start()
  {
    // Hiding here also copies previousPlayerState into playerState, so the player starts in
    // whatever state that static field already holds.
    HideInstructions();
  }

    public void ShowInstructionsGearVR()
    {
        MeshRenderer backgroundRenderer = instructions_background.GetComponent<MeshRenderer>();
        // Renderer.materials returns a copy of the array, so the copy is edited and then assigned
        // back for the swap to take effect.
        Material[] backgroundMaterials = backgroundRenderer.materials;
        backgroundMaterials[0] = instructions_background_Quest;
        backgroundRenderer.materials = backgroundMaterials;
        print("Android background");
        ShowInstructionsQuest();
    }

    public void ShowInstructionsPC()
    {
        instText.text = "Turn on your speakers or wear headphones.\n" +
      "Use a gamepad only, a keyboard is not recommended.\n\n" +
      basicInstructions +
      "\nHit the SELECT/BACK button to return to these instructions.\n\n" +
      "Squeeze trigger to return to game.";
        ShowInstructionsAll();
    }

    public void ShowInstructionsRift()
    {
        instText.text = "Sit in a comfortable position.\n" +
      "Face forward.\n\n" +
      basicInstructions +
      "\nHit the left Touch controller's menu\nbutton to return to these instructions.\n\n" +
      "Squeeze the grip to calibrate your view.";
        ShowInstructionsAll();
    }

    public void ShowInstructionsQuest()
    {
        instText.text = "Sit in a comfortable position.\n" +
      "Face forward.\n\n" +
      basicInstructions +
      "\nHold the flat Oculus thumb button on the right\n" +
      " Touch controller to calibrate your view.\n\n" +
      "Squeeze the grip to return to the game.";
        ShowInstructionsAll();
    }

  void ShowInstructionsAll()
  {
        PlayerScript.previousPlayerState = PlayerScript.playerState;
    PlayerScript.playerState = ETypes.PlayerState.instructions;
    instCam.SetActive(true);
  }

  public void HideInstructions()
  {
    PlayerScript.playerState = PlayerScript.previousPlayerState;
    instCam.SetActive(false);
  }

}
