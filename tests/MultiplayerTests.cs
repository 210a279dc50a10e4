/*
 * Exercises what passes between clients: a copy showing its owner's body, skin and pose, the names
 * and announcements of joining players, the part a leaving player leaves behind, host hand-over
 * and a clap sound heard everywhere. Remote players come from PhotonNetwork.Join and
 * InstantiateRemote, and copies of this client's objects from CopyOnOtherClient, so one process
 * plays both sides. Engine.Run advances time so the scripts' sends and receives happen before the
 * asserts.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MultiplayerTests : Session
{
    /// <summary>Another player joins: what their client makes on joining arrives here.</summary>
    static GameObject JoinRemote(PhotonPlayer other)
    {
        // The remote player's messenger is made before its player, which appears at (20, 1, 20).
        PhotonNetwork.InstantiateRemote("GameMessenger", other, Vector3.zero, Quaternion.identity);
        return PhotonNetwork.InstantiateRemote("Player", other, new Vector3(20f, 1f, 20f), Quaternion.identity);
    }

    [Fact]
    public void WhatTheOwnerWritesShowsOnAnotherClientsCopy()
    {
        Start(1f);
        // The owner draws body 0 and skin 0, the values a copy starts with.
        BodySelection mine = Bodies(Local);
        // ChangeBody and ChangeSkin are non-public instance methods, so reflection calls them with
        // index 0.
        typeof(BodySelection).GetMethod("ChangeBody", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mine, new object[] { 0 });
        typeof(BodySelection).GetMethod("ChangeSkin", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mine, new object[] { 0 });
        GameObject copy = CopyOnOtherClient("Player", Local);
        PlayerAnimate animate = Local.GetComponent<PlayerScript>().playerAnimate;
        // Trigger, leg and torso are set on the owner; a tenth of a second lets the copy receive
        // them.
        Input.SetAxis("LeftTrigger", 1f);
        animate.LeftLegStretch = true;
        animate.torsoState = ETypes.TorsoState.lieBack;
        Engine.Run(0.1f);

        BodySelection seen = Bodies(copy);
        // The copy shows body 0 with its headless twin, hides body 1, wears skinTones[0] and
        // mirrors the closed left hand, the stretched left leg and lieBack, which sets recline to
        // 1.
        Assert.Equal((0, 0), (seen.currentBody, seen.currentSkin));
        Assert.True(seen.bodies[0].activeSelf && seen.bodies_headless[0].activeSelf && !seen.bodies[1].activeSelf);
        Assert.Same(mine.skinTones[0], ShownBody(copy).skinnedMeshRenderer.material);
        PlayerAnimate seenAnimate = ShownBody(copy).myAnim;
        Assert.True(seenAnimate.leftHandClose && !seenAnimate.rightHandClose && seenAnimate.LeftLegStretch);
        Assert.Equal(ETypes.TorsoState.lieBack, seenAnimate.torsoState);
        Assert.Equal(1f, seenAnimate.GetComponent<Animator>().GetFloat("recline"));
    }

    [Fact]
    public void ANewPlayerIsShownAndAnnouncedOnItsOwnClientAndEachCopyIsNamedByItsOwner()
    {
        // Four seconds in, the local player is Player1, NewPlayerCam sits at its NewPlayerCamPos
        // child and is on, and both sounds play.
        Start(4f);
        Assert.Equal("Player1", Local.name);
        Assert.Equal(Local.transform.Find("NewPlayerCamPos").position, GameObject.Find("NewPlayerCam").transform.position);
        Assert.True(On<Camera>("NewPlayerCam").enabled);
        Assert.True(On<AudioSource>("Earthsound").isPlaying && On<AudioSource>("hallucination").isPlaying);

        // Fresh speakers once the local player's camera is over; then two others join at once.
        Engine.Run(4f);
        // Each speaker gets a new AudioSource, so the last assert shows whether the two joins
        // start either sound again.
        foreach (string speaker in new[] { "Earthsound", "hallucination" })
        {
            Object.Destroy(On<AudioSource>(speaker));
            GameObject.Find(speaker).AddComponent<AudioSource>();
        }
        // Two players join in the same frame, with IDs 2 and 3, and their copies are named Player2
        // and Player3.
        GameObject second = JoinRemote(PhotonNetwork.Join(2)), third = JoinRemote(PhotonNetwork.Join(3));
        Engine.Run(3.2f);
        Assert.Equal(("Player2", "Player3"), (second.name, third.name));
        Assert.False(On<Camera>("NewPlayerCam").enabled);
        Assert.False(On<AudioSource>("Earthsound").isPlaying || On<AudioSource>("hallucination").isPlaying);
    }

    [Fact]
    public void ARemotePlayerLeavingLeavesAPartOfTheirBodyBelowWhereTheyJoined()
    {
        Start(1f);
        PhotonPlayer other = PhotonNetwork.Join(2);
        GameObject remote = JoinRemote(other);
        Vector3 joinedAt = remote.transform.position;
        // The body and skin their client sent.
        Bodies(remote).currentBody = 1;
        Bodies(remote).currentSkin = 1;
        Engine.Run(5.2f);
        // Leaving destroys the remote player and leaves Part1(Clone) 0.75 below where it joined,
        // in skinTones[1].
        PhotonNetwork.Leave(other);
        Assert.True(remote == null);
        PlayerParts part = Object.FindObjectOfType<PlayerParts>();
        Assert.Equal("Part1(Clone)", part.name);
        Assert.Equal(joinedAt - new Vector3(0f, 0.75f, 0f), part.transform.position);
        Assert.Same(Bodies(Local).skinTones[1], part.myMeshRenderer.material);

        // A second disconnect for the same ID leaves still only one part.
        On<PartRepository>("PartRepository").DisconnectAction(other.ID);
        Assert.Single(System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<PlayerParts>() != null));
    }

    [Fact]
    public void TheRoomCreatorIsHostPlayerElsewhereAndItsLeavingPassesTheHost()
    {
        Start(1f);
        // The copy of the room creator's player is named HostPlayer, and while it exists the local
        // messenger is not host.
        GameObject hostCopy = CopyOnOtherClient("Player", Local);
        Engine.Run(3.5f);
        Assert.Equal("HostPlayer", hostCopy.name);
        SendEnvironmentInfo messenger = On<SendEnvironmentInfo>("GameMessenger");
        Assert.False(messenger.isHost);
        // Destroying that copy makes the local messenger host at once, with no frame run.
        Object.Destroy(hostCopy);
        Assert.True(messenger.isHost);
    }

    [Fact]
    public void AClapSoundPlaysTheSameClipOnEveryClient()
    {
        Start(1f);
        GameObject copy = CopyOnOtherClient("Player", Local);
        AudioCall mine = Local.transform.Find("LeftHand").GetComponent<AudioCall>();
        AudioSource there = copy.transform.Find("LeftHand").GetComponent<AudioSource>();
        // The sound starts on the copy's LeftHand immediately, with a clip from mine.clips that is
        // the same object as the one playing locally.
        mine.PlayRandomSoundOverNetwork();
        Assert.True(there.isPlaying);
        Assert.Contains(there.clip, mine.clips);
        Assert.Same(mine.GetComponent<AudioSource>().clip, there.clip);
    }
}
