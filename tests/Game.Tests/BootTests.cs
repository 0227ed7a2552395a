/*
 * Drives the game through GameRun's text commands and checks the boot and scene flow through the
 * current scene name, objects found by name and the saved record. The first test boots, keeps the
 * string that Boot returns, gets past the age gate to the Map, writes a name and quits. It then
 * boots again from that string to check that the install flag, the name and the session count came
 * back. The second test asks for two scenes back to back from the Map and checks which request
 * won.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootOpensTheCoverPageWithItsAgeGateAndRestoresTheSavedPlayerAfterARestart()
    {
        // The string kept here is passed back to Boot after the quit, so the second half starts
        // from whatever the first half left in it.
        string data = GameRun.Boot();
        // The age gate stays open on an empty or non-number age, holds back Start and records a whole one.
        GameRun.Do("tap AgeGateOk", "type 8x", "tap AgeGateOk", "button CoverPage_Start", "wait 3");
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
        Assert.NotNull(GameObject.Find("GameAgeGatePopup(Clone)"));
        Assert.False(GameRun.Record.HasKey(GameMainController.Instance.AgeGatePopupKey));
        GameRun.Do("type 30", "tap AgeGateOk");
        Assert.Null(GameObject.Find("GameAgeGatePopup(Clone)"));
        Assert.False(GameMainController.Instance.ProcessingAgeGate);
        Assert.Equal(30, GameRun.Record.GetInt(GameMainController.Instance.AgeGateAgeKey));
        GameRun.Do("button CoverPage_Start", "wait 3");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.True(GameData.Instance.AppIsNewInstalled);
        // Read before the quit so the restart can be checked to add exactly one session.
        int sessions = GameRun.Record.totalSessionNum;
        // Written straight into the record, not through the game, so the second boot has to read
        // the name back into curCharacterName.
        GameRun.Record.SetData(GameData.Instance.characterNameKey, "Zoe");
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
        // The Dressup scene and a lastSceneId of Map show that the Dress request was kept and the
        // Restaurant request, made while it was still under way, was dropped.
        GameRun.RunUntil(() => GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
        Assert.Equal(GameSceneID.Map, GameData.Instance.lastSceneId);
    }
}
