using UnityEngine;
using Xunit;

/// <summary>The back key going to the newest listener.</summary>
public class UiKitTests
{
    [Fact]
    public void TheBackKeyClosesTheOpenPopupAndLeavesTheScene()
    {
        GameRun.BootToMap();
        GameRun.Do("button Phone", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<MobilestagramManager>());
        GameRun.Do("key Escape", "wait 2");
        Assert.Null(Object.FindObjectOfType<MobilestagramManager>());
        Assert.Equal("Map", SceneLoader.CurrentScene);
    }
}
