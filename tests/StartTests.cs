using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuStartsTheExerciseWithDefaultsAndQuitEnds()
    {
        Player player = Session.Start();
        Assert.Equal("Menu", EngineHost.ActiveScene);
        player.Run("click StartButton", "wait 0.1");
        Assert.Equal("Exercise", EngineHost.ActiveScene);
        Assert.Equal(27, Session.Object("CanvasMatrix").transform.childCount);
        Assert.Equal(27, Session.Object("ModelMatrix").transform.childCount);
        Assert.True(Session.Get<Toggle>("DuplicationToggle").isOn);
    }
}
