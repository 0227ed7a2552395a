using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

// Scene rewards: stars -> the phone's gift panel (fans, level, the scene's star) -> the gift popup -> next button and bubble.
public class RewardsTests
{
    static GameObject Find(string name) { return GameObject.Find(name); }
    static T Get<T>() { return MVCSContext.firstContext.injectionBinder.GetInstance<T>(); }

    // Enters Dressup with the guide over, so the reward runs without the tutorial dialogs.
    static void EnterDressAfterGuide(int fans, int level, int lastPoint, int curPoint)
    {
        GameRun.BootToMap();
        var record = GameRun.Record;
        record.curGuideIndex = 3;
        record.fansValue = fans;
        record.levelValue = level;
        record.lastLevelPoint = lastPoint;
        record.currentLevelPoint = curPoint;
        GameRun.Enter(GameSceneID.Dress);
    }

    [Fact]
    public void StarsAddingUpTo100GenerateTheGiftThenFansLevelTheMapStarAndTheNextButton()
    {
        EnterDressAfterGuide(375, 1, 0, 380);
        bool generated = false;
        TallenorSignals.GameGenerGiftSignal.AddOnce(() => generated = true);

        TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        EngineLoop.Run(0.5f);
        Assert.False(generated);
        Assert.Null(Find("Panel_mobile(Clone)"));

        TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        Assert.True(generated);
        EngineLoop.Run(1f);
        Assert.True(Find("Dressup/nextButton").transform.localScale.x > 0.5f);
        Assert.NotNull(Find("Panel_mobile(Clone)"));

        // The phone posts the scene's photo and its gift panel brings 5 stars' fans (1-2 each).
        Assert.True(GameRun.RunUntil(() => Find("Gift(Clone)") != null, 15f));
        Assert.Null(Find("Panel_mobile(Clone)"));
        Assert.InRange(GameRun.Record.fansValue, 380, 385);
        Assert.Equal(2, GameRun.Record.levelValue);
        Assert.Equal(2400, GameRun.Record.currentLevelPoint);
        Assert.Equal(1, GameRun.Record.currentStar);
        Assert.Contains(GameSceneID.Dress, GameData.Instance.GetStarSceneIDs);
        Assert.Equal(1, Get<StagramStateModel>().ItemsCount());

        // More stars in the same visit give no second gift.
        TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        EngineLoop.Run(0.1f);
        Assert.Null(Find("Panel_mobile(Clone)"));

        // The gift popup opens itself, its stars fly, it closes and the bubble shows.
        Assert.True(GameRun.RunUntil(() => Find("Gift(Clone)") == null, 10f));
        EngineLoop.Run(0.2f);
        Assert.True(Find("Dressup/bubble").activeSelf);
        // All stars earned (1 of 1): next leads to the show.
        Assert.Equal(GameSceneID.Show, Object.FindObjectOfType<TabTale.GameDressupSceneManager>().nextSceneId);

        GameRun.Do("button BackHome");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        EngineLoop.Run(3f);
        Assert.Empty(GameData.Instance.GetStarSceneIDs);
    }

    [Fact]
    public void FansPastTheLastThresholdReachTheTopLevel()
    {
        EnterDressAfterGuide(48349, 15, 38100, 48350);
        bool levelUp = false;
        Get<LevelUpSignal>().AddOnce(() => levelUp = true);

        for (int i = 0; i < 3; i++) TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        Assert.True(GameRun.RunUntil(() => Find("Gift(Clone)") != null, 15f));

        Assert.Equal(16, GameRun.Record.levelValue);
        Assert.Equal(49350, GameRun.Record.currentLevelPoint);
        Assert.Equal(48350, GameRun.Record.lastLevelPoint);
        Assert.True(levelUp);
    }

    [Fact]
    public void FansPastTwoThresholdsTakeTheThresholdJustBelowTheNewLevelAsTheLowerBound()
    {
        // 5000 fans, past two thresholds, at level 1 (goal 380): the reward's 5-10 fans stay below
        // 5150, so level 3.
        EnterDressAfterGuide(5000, 1, 0, 380);

        for (int i = 0; i < 3; i++) TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        Assert.True(GameRun.RunUntil(() => Find("Gift(Clone)") != null, 15f));

        Assert.Equal(3, GameRun.Record.levelValue);
        Assert.Equal(5150, GameRun.Record.currentLevelPoint);
        Assert.Equal(2400, GameRun.Record.lastLevelPoint);

        // From level 14 (goal 38100) past the list's last threshold: level 16 above 48350.
        EnterDressAfterGuide(48400, 14, 31950, 38100);
        for (int i = 0; i < 3; i++) TallenorSignals.GenerateStarSingal.Dispatch(3, 35);
        Assert.True(GameRun.RunUntil(() => Find("Gift(Clone)") != null, 15f));
        Assert.Equal(16, GameRun.Record.levelValue);
        Assert.Equal(48350, GameRun.Record.lastLevelPoint);
    }
}
