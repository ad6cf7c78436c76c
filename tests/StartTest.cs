using UnityEngine;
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
}
