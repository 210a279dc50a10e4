/*
 * Checks the player's avatar as the game's scripts build it: which body and headless twin show and
 * in which skin tone, how the local bodies wire into PlayerScript, the head animation above the
 * player, hand closing and leg and torso states on the Animator, the inverse kinematics targets,
 * and clapping. Each test starts the scene through Session.Start, then drives it through Input,
 * object positions and public fields, and advances time with Engine.Frame or Engine.Run before
 * asserting. Another client's view of an object is made with CopyOnOtherClient, which instantiates
 * the prefab under the same view ID but not owned here.
 */
using System;
using UnityEngine;
using Xunit;

public class AvatarTests : Session
{
    [Fact]
    public void TheOwnerShowsOneBodyAndItsHeadlessTwinInOneSkin()
    {
        // Each test here gives the scene one second of play before reading Local, which is
        // GameManager's local player.
        Start(1f);
        BodySelection selection = Bodies(Local);
        // For each index, a body and its headless twin are active exactly when the index equals
        // currentBody, so one of each shows.
        for (int n = 0; n < selection.bodies.Length; n++)
        {
            Assert.Equal(n == selection.currentBody, selection.bodies[n].activeSelf);
            Assert.Equal(n == selection.currentBody, selection.bodies_headless[n].activeSelf);
        }
        // Both shown bodies must hold the very material object at skinTones[currentSkin];
        // Assert.Same compares references, not contents.
        Assert.Same(selection.skinTones[selection.currentSkin], ShownBody(Local).skinnedMeshRenderer.material);
        Assert.Same(selection.skinTones[selection.currentSkin], ShownBody(Local, true).skinnedMeshRenderer.material);
    }

    [Fact]
    public void TheLocalBodiesWireThePlayerAndSpawnTheHeadWhileAnotherClientsCopyGoesToThePlayerLayer()
    {
        Start(1f);
        PlayerScript player = Local.GetComponent<PlayerScript>();
        Body body = ShownBody(Local);
        // PlayerScript drives the shown body's animator and the headless twin's, and takes its
        // camera position from the twin.
        Assert.Same(body.myAnim, player.playerAnimate);
        Assert.Same(ShownBody(Local, true).myAnim, player.headlessAnimate);
        Assert.Same(ShownBody(Local, true).camPos, player.cameraPos);
        // The head object is the parent of abovePlayerHead; it is owned here and follows the shown
        // body's abovePlayerHeadPos through an enabled MirrorMovement.
        GameObject head = player.abovePlayerHead.transform.parent.gameObject;
        Assert.True(head.GetComponent<PhotonView>().isMine);
        Assert.True(head.GetComponent<MirrorMovement>().enabled);
        Assert.Same(body.abovePlayerHeadPos.transform, head.GetComponent<MirrorMovement>().otherObject);
        Assert.Equal(0, body.gameObject.layer);

        // The copy reuses the local player's view ID but is not owned here; the tenth of a second
        // after it lets its scripts start.
        GameObject copy = CopyOnOtherClient("Player", Local);
        Engine.Run(0.1f);
        Body seen = ShownBody(copy);
        // On another client the shown body and each child its Transform enumerates sit on layer
        // 18, while the headless twin stays on layer 0 and playerAnimate is left null.
        Assert.Equal(18, seen.gameObject.layer);
        foreach (Transform child in seen.transform) Assert.Equal(18, child.gameObject.layer);
        Assert.Equal(0, ShownBody(copy, true).gameObject.layer);
        Assert.Null(copy.GetComponent<PlayerScript>().playerAnimate);
    }

    [Fact]
    public void TheHeadShowsOneAnimationHiddenFromItsOwnerAndHeardByOthers()
    {
        Start(1f);
        AbovePlayerHead head = Local.GetComponent<PlayerScript>().abovePlayerHead;
        // CurrentAnim enables only the entry at that index of the five in myHeadAnim, and the
        // owner's own head renderer stays off.
        head.CurrentAnim = 1;
        Assert.Equal(new[] { false, true, false, false, false }, Array.ConvertAll(head.myHeadAnim, a => a.enabled));
        Assert.False(head.GetComponent<Renderer>().enabled);

        // The copy is made from the head's parent object and its AbovePlayerHead is found on a
        // child; one frame later it holds the owner's value.
        AbovePlayerHead heard = CopyOnOtherClient("AbovePlayerHead", head.transform.parent.gameObject).GetComponentInChildren<AbovePlayerHead>();
        Engine.Frame();
        Assert.Equal(1, heard.CurrentAnim);
        AudioSource voice = heard.GetComponent<AudioSource>();
        // Clearing the clip first means the assert below can only pass if the change to animation
        // 2 set a clip taken from myAudioHallucinations.
        voice.clip = null;
        head.CurrentAnim = 2;
        Engine.Frame();
        Assert.Equal(2, heard.CurrentAnim);
        Assert.Contains(voice.clip, heard.myAudioHallucinations);
        Assert.True(voice.isPlaying && heard.GetComponent<Renderer>().enabled);

        // 9 is past the end of the five entries, and every animation is then disabled.
        head.CurrentAnim = 9;
        Assert.All(head.myHeadAnim, a => Assert.False(a.enabled));

        // A one-unit move of the player carries the head's parent to the body's abovePlayerHeadPos
        // within one frame.
        Local.transform.position += new Vector3(1f, 0f, 0f);
        Engine.Frame();
        Assert.Equal(ShownBody(Local).abovePlayerHeadPos.transform.position, head.transform.parent.position);
    }

    [Fact]
    public void ClosedHandsDrawAndTheBodyTakesLegAndTorsoStates()
    {
        Start(1f);
        PlayerAnimate animate = Local.GetComponent<PlayerScript>().playerAnimate;
        Animator animator = animate.GetComponent<Animator>();
        // Another client's copy starting later leaves the environment on the local player's trails.
        CopyOnOtherClient("Player", Local);
        Engine.Run(0.1f);
        // The drawLeft trail's great-grandparent is the local player's transform, not the copy's.
        Assert.Same(Local.transform, On<EnvironmentChanges>("EnvironmentStates").drawLeft.transform.parent.parent.parent);

        // A full LeftTrigger held for 0.05 s gives lefty 1 and righty 0, makes only the left trail
        // emit and sets only DrawingObserver's left flag.
        Input.SetAxis("LeftTrigger", 1f);
        Engine.Run(0.05f);
        Assert.Equal((1f, 0f), (animator.GetFloat("lefty"), animator.GetFloat("righty")));
        Assert.True(animate.transform.Find("DrawLeft").GetComponent<Ara.AraTrail>().emit);
        Assert.False(animate.transform.Find("DrawRight").GetComponent<Ara.AraTrail>().emit);
        Assert.True(On<DrawingObserver>("DrawingObserver").IsDrawingLeft);
        Assert.False(On<DrawingObserver>("DrawingObserver").IsDrawingRight);

        // The leg stretch reaches the Animator at once, with no frame run.
        animate.RightLegStretch = true;
        Assert.Equal(1f, animator.GetFloat("rightLeg"));
        // Each torso state is read on the next frame: lieLeft sets lieLeft to 1, lieBack sets
        // recline to 1 and lieLeft back to 0, and sitUp sets both to 0.
        animate.torsoState = ETypes.TorsoState.lieLeft;
        Engine.Frame();
        Assert.Equal(1f, animator.GetFloat("lieLeft"));
        animate.torsoState = ETypes.TorsoState.lieBack;
        Engine.Frame();
        Assert.Equal((0f, 1f), (animator.GetFloat("lieLeft"), animator.GetFloat("recline")));
        animate.torsoState = ETypes.TorsoState.sitUp;
        Engine.Frame();
        Assert.Equal((0f, 0f), (animator.GetFloat("lieLeft"), animator.GetFloat("recline")));
    }

    [Fact]
    public void TheLocalPlayerLooksBetweenItsHandsOrUpAndAnotherClientsCopyAtItsViewSpot()
    {
        Start(1f);
        IKControl ik = ShownBody(Local).GetComponent<IKControl>();
        Animator animator = ik.GetComponent<Animator>();
        // With the hands where they start, the look target is halfway between the two hand
        // targets; hand targets at x = -1 and x = 1 would give x = 0.
        Assert.Equal(Vector3.Lerp(ik.leftHandMoveObj.position, ik.rightHandMoveObj.position, 0.5f), animator.lookAtPosition);
        // Each hand's IK goal takes its move object's position and its rot object's rotation, at
        // weight 1.
        Assert.Equal(ik.leftHandMoveObj.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
        Assert.Equal(ik.rightHandRotObj.rotation, animator.GetIKRotation(AvatarIKGoal.RightHand));
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));

        // playerState is static, so every player shares it; after a frame the local look target is
        // lookUpDetector.
        PlayerScript.playerState = ETypes.PlayerState.lookingUp;
        Engine.Frame();
        Assert.Equal(ik.lookUpDetector.position, animator.lookAtPosition);

        // A copy on another client looks at its own ViewSpot child instead.
        GameObject copy = CopyOnOtherClient("Player", Local);
        Engine.Run(0.1f);
        Assert.Equal(copy.transform.Find("ViewSpot").position, ShownBody(copy).GetComponent<Animator>().lookAtPosition);

        // With ikActive off, one frame brings the look weight and the hand IK weights to 0.
        ik.ikActive = false;
        Engine.Frame();
        Assert.Equal(0f, animator.lookAtWeight);
        Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        Assert.Equal(0f, animator.GetIKRotationWeight(AvatarIKGoal.RightHand));
    }

    [Fact]
    public void OnARiftTheHandsTakeTheTouchControllerPoses()
    {
        // The headset and the left Touch pose are set before Start, so they hold from the scene's
        // first frame.
        UnityEngine.XR.XRDevice.isPresent = true;
        Vector3 held = new Vector3(-0.3f, 0.2f, 0.5f);
        OVRInput.SetLocalControllerPose(OVRInput.Controller.LTouch, held, Quaternion.identity);
        Start(1f);
        IKControl ik = ShownBody(Local).GetComponent<IKControl>();
        Animator animator = ik.GetComponent<Animator>();
        // The left hand target is moved under CamMover and takes the controller pose as its local
        // position, while the IK goal follows leftHandMoveObjOculusRift.
        Assert.Same(GameObject.Find("CamMover").transform, ik.leftHandMoveObj.parent);
        Assert.Equal(held, ik.leftHandMoveObj.localPosition);
        Assert.Equal(ik.leftHandMoveObjOculusRift.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
        // With a headset the look target is the Cursor object, and the animator controller is the
        // one Resources holds as PlayerGearVR.
        Assert.Equal(GameObject.Find("Cursor").transform.position, animator.lookAtPosition);
        Assert.Same(Resources.Load("PlayerGearVR"), animator.runtimeAnimatorController);
    }

    [Fact]
    public void TheTriggersCloseTheHandsAndSelectShowsTheInstructionsUntilATrigger()
    {
        Start(1f);
        PlayerScript player = Local.GetComponent<PlayerScript>();
        // RightTrigger closes the right hand on both the body's and the headless twin's animator,
        // and leaves the left open.
        Input.SetAxis("RightTrigger", 1f);
        Engine.Frame();
        Assert.True(player.playerAnimate.rightHandClose && player.headlessAnimate.rightHandClose);
        Assert.False(player.playerAnimate.leftHandClose);

        Input.SetAxis("RightTrigger", 0f);
        // Back is pressed with the trigger released; GetButtonDown reports it only until
        // Input.EndFrame clears the pressed set.
        Input.PressButton("Back");
        Engine.Frame();
        Assert.Equal(ETypes.PlayerState.instructions, PlayerScript.playerState);
        Assert.Contains("SELECT/BACK", On<TextMesh>("Instructions_AllPlatforms").text);
        Assert.NotNull(GameObject.Find("InstCam"));

        // A trigger then leaves the instructions: the state is back to normal, InstCam is gone and
        // that press does not close the left hand.
        Input.SetAxis("LeftTrigger", 1f);
        Engine.Frame();
        Assert.Equal(ETypes.PlayerState.normal, PlayerScript.playerState);
        Assert.Null(GameObject.Find("InstCam"));
        Assert.False(player.playerAnimate.leftHandClose);
    }

    [Fact]
    public void ARightHandMeetingTheLeftClapsForEveryoneRaisesDustAndOnlyAFocusedWindowCallsAnAnimal()
    {
        Start(1f);
        // Fill marks are cleared so the camel the clap adds is not skipped for a filled vertex.
        FreeVertices();
        Transform left = Local.transform.Find("LeftHand"), right = Local.transform.Find("RightHandCollider");
        HandScript hand = left.GetComponent<HandScript>();
        // Moving the right hand collider onto the left makes them overlap; Physics.Triggers sends
        // OnTriggerEnter only for a pair not already in its touching set, so the hands are parted
        // for a frame and rejoined before the second clap.
        Vector3 apart = right.position;
        right.position = left.position;
        Engine.Frame();
        Assert.True(left.GetComponent<AudioSource>().isPlaying);
        // Each clap adds 20 dust particles, so two claps make 40.
        Assert.Equal(20, hand.handDust.particleCount);
        Assert.Contains(hand.handDust.GetComponent<Renderer>().material, hand.dustMat);
        Assert.Single(Placed("Camel"));

        // Setting isFocused to false broadcasts OnApplicationFocus; the second clap still raises
        // dust but adds no second camel.
        Application.isFocused = false;
        right.position = apart;
        Engine.Frame();
        right.position = left.position;
        Engine.Frame();
        Assert.Equal(40, hand.handDust.particleCount);
        Assert.Single(Placed("Camel"));
    }
}
