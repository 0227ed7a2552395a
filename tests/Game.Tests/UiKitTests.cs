using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game's buttons and popups, and the back key going to the newest listener.</summary>
public class UiKitTests
{
    [Fact]
    public void AButtonSendsItsIdOrItsName()
    {
        GameRun.BootToMap();
        var ids = new List<TallenorUIButtonId>();
        var names = new List<string>();
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(ids.Add);
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(names.Add);
        GameRun.Do("button PrivacyPolicy", "button HomeEditNameClose");
        Assert.Equal(new[] { TallenorUIButtonId.PrivacyPolicy }, ids);
        Assert.Equal(new[] { "HomeEditNameClose" }, names);
    }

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
