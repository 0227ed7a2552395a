using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootOpensTheCoverPageWithItsAgeGateAndRestoresTheSavedPlayerAfterARestart()
    {
        string data = GameRun.Boot();
        Assert.NotNull(GameObject.Find("GameAgeGatePopup(Clone)"));
        GameRun.Do("button CoverPage_Start", "wait 3");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.True(GameData.Instance.AppIsNewInstalled);
        int sessions = GameRun.Record.totalSessionNum;
        GameRun.Record.SetData(GameData.Instance.characterNameKey, "Zoe");
        GameRun.Record.SetData(GameMainController.Instance.AgeGatePopupKey, true);
        GameRun.Do("quit");

        GameRun.Boot(data);
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
        Assert.Null(GameObject.Find("GameAgeGatePopup(Clone)"));
        Assert.False(GameData.Instance.AppIsNewInstalled);
        Assert.Equal("Zoe", GameData.Instance.curCharacterName);
        Assert.Equal(sessions + 1, GameRun.Record.totalSessionNum);
    }

    [Fact]
    public void ASceneRequestDuringATransitionIsDropped()
    {
        GameRun.BootToMap();
        GameMainController.Instance.EnterScene(GameSceneID.Dress);
        GameMainController.Instance.EnterScene(GameSceneID.Restaurant);
        GameRun.RunUntil(() => GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
        Assert.Equal(GameSceneID.Map, GameData.Instance.lastSceneId);
    }
}
