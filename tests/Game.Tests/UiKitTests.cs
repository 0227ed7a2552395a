/*
 * Covers three shared UI behaviours, each through its own scene: a clinic tool button's press and
 * release during a drag, the map arrow finishing its last rotation before hiding, and the back key
 * closing the phone popup while the map stays loaded. Each test boots fresh and sets up only the
 * state it checks.
 */
using UnityEngine;
using Xunit;

/// <summary>The back key going to the newest listener; a drag button's press; the arrow's last pass.</summary>
public class UiKitTests
{
    [Fact]
    public void ADraggedToolReleasesItsPressWhenTheDragStarts()
    {
        GameRun.BootToMap(null, GameProductId.Clinic);
        GameRun.Do("wait 3", "button Map_Clinic", "wait 4");
        var tool = GameObject.Find("Perspective").GetComponent<ClinicToolButtonView>();
        var presses = new System.Collections.Generic.List<bool>();
        // On release the handler also asserts that the button's scale is back to one.
        tool.onPress = (button, press) => { presses.Add(press); if (!press) Assert.Equal(Vector3.one, button.transform.localScale); };
        GameRun.Do("drag Perspective -300 0", "wait 3");
        // Exactly one press and then one release; the drag adds no extra calls.
        Assert.Equal(new[] { true, false }, presses);
    }

    [Fact]
    public void TheMapArrowPlaysItsLastPassToTheEndBeforeItHides()
    {
        GameRun.BootToMap();
        var arrow = GameObject.Find("Map").transform.Find("Arrow").GetComponent<ArrowRotate>();
        // One pass toward 90 degrees on z. The object is turned off and on so it starts again with
        // these values.
        arrow.moveNum = 1;
        arrow.toAngel = new Vector3(0f, 0f, 90f);
        arrow.gameObject.SetActive(false);
        arrow.gameObject.SetActive(true);
        GameRun.Do("wait 0.5");
        Assert.True(arrow.gameObject.activeSelf);
        GameRun.Do("wait 1");
        Assert.False(arrow.gameObject.activeSelf);
        // Compared to one decimal place.
        Assert.Equal(90f, arrow.transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void TheBackKeyClosesTheOpenPopupAndLeavesTheScene()
    {
        GameRun.BootToMap();
        GameRun.Do("button Phone", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<MobilestagramManager>());
        // Escape closes the phone popup; the assertions after the wait check that the map stays
        // loaded.
        GameRun.Do("key Escape", "wait 2");
        Assert.Null(Object.FindObjectOfType<MobilestagramManager>());
        Assert.Equal("Map", SceneLoader.CurrentScene);
    }
}
