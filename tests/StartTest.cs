/*
 * Checks start-up: the splash scene hands over to scene 1 with data and a leaf present; a first
 * launch shows the in-game panel, while a restart after saving a round count and bird opens the
 * main menu showing that bird.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTest : GameTest
{
    [Fact]
    public void SplashHandsOverToTheGameScene()
    {
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(DataScript.instance);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Leaf"));
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void FirstLaunchPlaysTheTutorialALaterOneOpensTheMenuWithTheSelectedBird()
    {
        var cam = Camera.main.GetComponent<MainCamera>();
        Assert.True(DataScript.firstTimePlaying);
        Assert.True(cam.scriptPanelInGame.UIStatus);
        Assert.False(cam.scriptPanelMainMenu.UIStatus);

        // Saved immediately before Restart so the next start can read these values back.
        DataScript.roundCount = 2;
        DataScript.selectedBirdID = 101;
        DataScript.instance.SaveImmediate();
        Restart();
        cam = Camera.main.GetComponent<MainCamera>();
        Assert.True(cam.scriptPanelMainMenu.UIStatus);
        Assert.Null(GameObject.Find("Leaf"));
        // The menu bird's colour must match entry 1, which the next assertion expects to be bird
        // 101.
        Assert.Equal(DataScript.instance.birds[1].bodyColor, GameObject.Find("Main Menu Bird Body").GetComponent<Image>().color);
        Assert.Equal(101, DataScript.instance.birds[1].id);
    }
}
