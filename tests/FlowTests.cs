/*
 * Covers the game's flow outside the avatar: BuildSettings lasting through a world rebuild,
 * Android start-up, per-frame callbacks, each platform's instructions, the intro, the exhibition
 * idle reset and the suggestions file. Each test runs in its own empty temporary folder that
 * Session makes current, so files such as savedWorld.json and the suggestions file start absent.
 * Tests either call Start, or call Proto.Load and change settings before the first Engine.Run so
 * that the scene's scripts see those settings from their first frame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FlowTests : Session
{
    /// <summary>
    /// Relative path, so the file is looked for in the test's own working folder.
    /// </summary>
    const string suggestions = "before you play again - some suggestions.txt";

    [Fact]
    public void OneBuildSettingsOutlivesSceneLoadsAndHidesTheCursor()
    {
        Start(0.1f);
        BuildSettings first = On<BuildSettings>("BUILD_SETTINGS");
        Assert.False(Cursor.visible);
        // The Loader runs the host rebuild as a coroutine; a tenth of a second lets it finish.
        On<Loader>("Loader").StartCoroutine(GameManager.RebuildWorldAsHost());
        Engine.Run(0.1f);
        // The first BuildSettings must still exist with overrideSave set, and only one
        // BUILD_SETTINGS object may be left, so the rebuild neither drops nor duplicates it.
        Assert.True(first != null && first.overrideSave);
        Assert.Equal(1, Count("BUILD_SETTINGS"));
    }

    [Fact]
    public void OnAndroidTheViewIsRecentredWithoutUIOrSuggestionsAndARiftWithBreathMakesItsMicrophone()
    {
        // Platform and headset are set before loading; the breath flag is set after loading but
        // before any frame runs.
        Application.platform = RuntimePlatform.Android;
        UnityEngine.XR.XRDevice.isPresent = true;
        Proto.Load();
        On<BuildSettings>("BUILD_SETTINGS").useOculusBreath = true;
        Engine.Run(0.1f);
        // Recenter ran exactly once, as counted by InputTracking.recentered.
        Assert.Equal(1, UnityEngine.XR.InputTracking.recentered);
        Assert.Null(GameObject.Find("UI"));
        Assert.NotNull(GameObject.Find("OculusMicInput(Clone)"));
        Assert.False(File.Exists(suggestions));
    }

    [Fact]
    public void EachFrameRunsTheRegisteredCallbacksAndForgetsADestroyedBody()
    {
        Start(1f);
        // One second of play is enough for the world to be saved to savedWorld.json.
        Assert.True(File.Exists("savedWorld.json"));
        XRCamBlur blur = On<XRCamBlur>("PlayerCam");
        // Half a second of the blurry state leaves blurAmount anywhere from 0.1 to 1.
        blur.playerCamState = ETypes.PlayerCamState.blurry;
        Engine.Run(0.5f);
        Assert.InRange(blur.blurAmount, 0.1f, 1f);
        // Without exhibitionMode set, the idle timer on GameManager is off.
        Assert.False(On<IdleTimerExhibition>("GameManager").enabled);

        PlayerAnimate animate = Local.GetComponent<PlayerScript>().playerAnimate;
        // The trail is taken before its body is destroyed; closing the hand afterwards and running
        // a frame must leave it not emitting.
        Ara.AraTrail trail = animate.transform.Find("DrawLeft").GetComponent<Ara.AraTrail>();
        Object.Destroy(animate.gameObject);
        animate.leftHandClose = true;
        Engine.Frame();
        Assert.False(trail.emit);
    }

    [Fact]
    public void EachPlatformsInstructionsShowOnTheirCameraAndHidingRestoresTheState()
    {
        Proto.Load();
        // With previousPlayerState set, one frame after loading leaves no InstCam and playerState
        // equal to that previous state.
        PlayerScript.previousPlayerState = ETypes.PlayerState.lookingUp;
        Engine.Frame();
        Assert.Null(GameObject.Find("InstCam"));
        Assert.Equal(ETypes.PlayerState.lookingUp, PlayerScript.playerState);

        Instructions instructions = On<Instructions>("Instructions");
        TextMesh text = On<TextMesh>("Instructions_AllPlatforms");
        // Showing the instructions records lookingUp as the previous state, and hiding them
        // restores it and removes InstCam.
        instructions.ShowInstructionsRift();
        Assert.Contains("left Touch controller's menu", text.text);
        Assert.Equal(ETypes.PlayerState.instructions, PlayerScript.playerState);
        Assert.Equal(ETypes.PlayerState.lookingUp, PlayerScript.previousPlayerState);
        Assert.NotNull(GameObject.Find("InstCam"));
        instructions.HideInstructions();
        Assert.Equal(ETypes.PlayerState.lookingUp, PlayerScript.playerState);
        Assert.Null(GameObject.Find("InstCam"));

        // The GearVR variant uses its own text and puts QuestBackground first among the
        // background's materials.
        instructions.ShowInstructionsGearVR();
        Assert.Contains("flat Oculus thumb button", text.text);
        Assert.Equal("QuestBackground", On<MeshRenderer>("Instructions_Background").materials[0].name);
        Assert.NotNull(GameObject.Find("InstCam"));
    }

    [Fact]
    public void TheIntroPlaysUntilThePlayerHasLoaded()
    {
        Proto.Load();
        // Two frames in, the intro camera is on, the player camera is off and the intro's volume
        // is partway through its fade.
        Engine.Frame();
        Engine.Frame();
        IntroScript intro = On<IntroScript>("Intro");
        Assert.True(intro.GetComponent<Camera>().enabled);
        Assert.False(On<Camera>("PlayerCam").enabled);
        Assert.InRange(intro.GetComponent<AudioSource>().volume, 0.01f, 0.99f);
        // A newPlayer telegram sent straight to the intro does not end it on the next frame.
        MessageDispatcher.Telegram other = new MessageDispatcher.Telegram();
        other.genMsg = ETypes.GeneralMessage.newPlayer;
        MessageDispatcher.DispatchMessage(intro, other);
        Engine.Frame();
        Assert.True(intro.gameObject.activeSelf);

        // After 1.5 s more the intro is inactive, PlayerCam is on and the volume has reached 0 or
        // below.
        Engine.Run(1.5f);
        Assert.False(intro.gameObject.activeSelf);
        Assert.True(On<Camera>("PlayerCam").enabled);
        Assert.True(intro.GetComponent<AudioSource>().volume <= 0f);
    }

    [Fact]
    public void InExhibitionModeIdlenessResetsTheWorldAndAnyPressPutsItOff()
    {
        Proto.Load();
        On<BuildSettings>("BUILD_SETTINGS").exhibitionMode = true;
        IdleTimerExhibition timer = On<IdleTimerExhibition>("GameManager");
        // The idle limit is cut to 2 s so both phases below fit in a few seconds.
        timer.maxIdleTime = 2f;
        Engine.Run(1f);
        RandomObjectDistribution distribution = On<RandomObjectDistribution>("ProceduralGrid");
        // State a reset should undo: building type 2, a building and an interior object queued for
        // destruction, the interior state and building tile 3.
        distribution.currentBuildingType = 2;
        GameObject building = Placed()[0], inside = new GameObject("Cup");
        timer.buildingsToDestroyOnReset.Add(building);
        timer.interiorObjectsToDestroyOnReset.Add(inside);
        PlayerScript.playerState = ETypes.PlayerState.interior;
        EnvObjCamActions.currentBuildingTile = 3;

        // Holding LeftTrigger for 2.5 s, longer than maxIdleTime, keeps the reset from happening.
        Input.SetAxis("LeftTrigger", 1f);
        Engine.Run(2.5f);
        Assert.Equal(2, distribution.currentBuildingType);
        Assert.True(building != null);

        // Once the trigger is released, 3.5 s of idleness passes the 2 s limit: the state is
        // normal, the tile is -1, the queued objects are destroyed and their lists emptied, and
        // the building type is 0.
        Input.SetAxis("LeftTrigger", 0f);
        Engine.Run(3.5f);
        Assert.Equal(ETypes.PlayerState.normal, PlayerScript.playerState);
        Assert.Equal(-1, EnvObjCamActions.currentBuildingTile);
        Assert.True(building == null && inside == null);
        Assert.Empty(timer.buildingsToDestroyOnReset);
        Assert.Empty(timer.interiorObjectsToDestroyOnReset);
        Assert.Equal(0, distribution.currentBuildingType);
    }

    [Fact]
    public void TheSuggestionsFileIsWrittenOnceAndKept()
    {
        // The first run writes the default text; Restart keeps the working folder, so the player's
        // edit survives the next start.
        Start(0.1f);
        Assert.Equal("Add instructions here.", File.ReadAllText(suggestions));
        File.WriteAllText(suggestions, "mine");
        Restart();
        Start(0.1f);
        Assert.Equal("mine", File.ReadAllText(suggestions));
    }
}
