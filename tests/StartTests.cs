/*
 * Starts the game for three seconds and checks the whole start-up: one GameManager,
 * MessageDispatcher and GameMessenger, a finished terrain holding environment objects, the local
 * player within five units of the terrain centre in x and z and controllable, the intro gone, the
 * player camera on and the cursor hidden.
 */
using UnityEngine;
using Xunit;

public class StartTests : Session
{
    [Fact]
    public void TheStartBuildsTheWorldAndPlacesAControllablePlayerWithTheIntroOver()
    {
        Start(3f);

        Assert.Equal(1, Count("GameManager"));
        Assert.Equal(1, Count("MessageDispatcher"));
        Assert.NotNull(GameObject.Find("ProceduralGrid"));
        Assert.Equal(1, Count("GameMessenger"));
        Assert.True(GenerateTerrain.finishedGenerating);
        Assert.NotNull(GameObject.Find("ProceduralGrid").GetComponentInChildren<EnvironmentAsset>());
        Vector3 at = Local.transform.position;
        Assert.InRange(at.x, GenerateTerrain.centerX - 5f, GenerateTerrain.centerX + 5f);
        Assert.InRange(at.z, GenerateTerrain.centerZ - 5f, GenerateTerrain.centerZ + 5f);
        Assert.True(Local.GetComponent<PlayerScript>().isControllable);
        Assert.Null(GameObject.Find("Intro"));
        Assert.True(On<Camera>("PlayerCam").enabled);
        Assert.False(Cursor.visible);
    }
}
