using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

public class BootTests
{
    static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }

    [Fact]
    public void BootOpensTheCoverPageAndRestoresTheSavedPlayerAfterARestart()
    {
        string data = GameRun.BootToMap();
        Assert.True(GameData.Instance.AppIsNewInstalled);
        int sessions = Record.totalSessionNum;
        Record.SetData(GameData.Instance.characterNameKey, "Zoe");
        GameRun.Do("quit");

        GameRun.Boot(data);
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
        Assert.False(GameData.Instance.AppIsNewInstalled);
        Assert.Equal("Zoe", GameData.Instance.curCharacterName);
        Assert.Equal(sessions + 1, Record.totalSessionNum);
    }

    [Fact]
    public void ASceneRequestDuringATransitionIsDropped()
    {
        GameRun.BootToMap();
        GameMainController.Instance.EnterScene(GameSceneID.Dress);
        GameMainController.Instance.EnterScene(GameSceneID.Restaurant);
        EngineLoop.RunUntil(() => GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
        Assert.Equal(GameSceneID.Map, GameData.Instance.lastSceneId);
    }
}
