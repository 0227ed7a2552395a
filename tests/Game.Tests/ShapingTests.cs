/*
 * Checks face design and naming in the shaping scene, and checks that they survive finishing the
 * flow and restarting from the same saved data. BootToMap returns that data string, and Boot(data)
 * later restarts the game from it. Record resolves the game record model through the first
 * context's injection binder. Assertions read both GameData and the record, so in-memory and
 * stored values are checked together.
 */
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using Xunit;

public class ShapingTests
{
    /// <summary>
    /// Resolved again on each access rather than cached across boots.
    /// </summary>
    static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }

    static string EnterShaping()
    {
        string data = GameRun.BootToMap();
        GameRun.Enter(GameSceneID.Shaping);
        // Returned so a test can restart the game from the same state.
        return data;
    }

    [Fact]
    public void TheDesignedFaceAndTheTypedNameAreKeptAfterFinishingAndARestart()
    {
        string data = EnterShaping();
        GameObject next = Object.FindObjectOfType<GameShapingSceneManager>().nextButton;
        GameRun.Do("tap Tab_Nose", "tap Nose_2");
        // The face choice is held in two forms: "Nose,2" in the design list and "Nose_2" in
        // designFaceDataList.
        Assert.Contains("Nose,2", GameData.Instance.GetDesingFaceDataList());
        Assert.Contains("Nose_2", GameData.Instance.designFaceDataList);
        // A scale above 0.5 on the next button means it has appeared after the first choice.
        Assert.True(next.transform.localScale.x > 0.5f);

        GameRun.Do("button HomeEditNameButton", "type Mira", "tap HomeEditNameOk");
        // OK closes the name editor.
        Assert.Null(Object.FindObjectOfType<TextEditView>());
        Assert.Equal("Mira", GameData.Instance.curCharacterName);
        Assert.Equal("Mira", Object.FindObjectOfType<GameShapingSceneManager>().characterNameText.text);
        GameRun.Do("button NextButton");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map", 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
        // Finishing the flow sets these two record keys.
        Assert.True(Record.HasKey("FirstFlowEnteredHome") && Record.HasKey("FansBar"));
        GameRun.Do("quit");

        // Boots again from the data captured before the first run.
        GameRun.Boot(data);
        Assert.Equal("Mira", GameData.Instance.curCharacterName);
        Assert.Contains("Nose,2", GameData.Instance.GetDesingFaceDataList());
        GameRun.Enter(GameSceneID.Shaping);
        GameRun.Do("tap Tab_Nose");
        // After the restart the stored nose shows as selected.
        Assert.True(GameObject.Find("Nose_2").transform.Find("selectEffectObj").gameObject.activeSelf);
    }

    [Fact]
    public void GlassesWithoutAHairDecorationLeaveTheHairShownAfterFaceDesign()
    {
        GameRun.BootToMap();
        GameCharacterController character = GamePlayerDressController.Instance.mCharacterController;
        character.RequestNewClothByClothAssetData(new TallenorAssetData { targetAssetId = "glasses_001", targetCategoryType = AssetCategoryType.Dressup_Glasses });
        GameRun.Enter(GameSceneID.Shaping);
        GameRun.Do("button BackHome");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
        // The controller is fetched again after the transition instead of reusing the earlier
        // reference.
        character = GamePlayerDressController.Instance.mCharacterController;
        Assert.True(character.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetSMRs[0].enabled);
        Assert.True(character.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses).targetSMRs[0].enabled);
    }

    [Fact]
    public void ALockedFaceItemWantsAVideoAndAClosedRenameKeepsTheName()
    {
        EnterShaping();
        GameRun.Do("tap Tab_Mouth", "tap Mouth_5");
        Assert.DoesNotContain("Mouth,5", GameData.Instance.GetDesingFaceDataList());
        // The first tap on a locked item adds nothing to the design list.
        GameRun.Do("tap Mouth_5"); // opened by the watched video
        Assert.Contains("Mouth,5", GameData.Instance.GetDesingFaceDataList());

        GameRun.Do("button HomeEditNameButton", "type Zed", "tap HomeEditNameClose");
        // Closing the editor, unlike OK, keeps the default name in both GameData and the record.
        Assert.Equal("Tallenor", GameData.Instance.curCharacterName);
        Assert.Equal("Tallenor", Record.GetString(GameData.Instance.characterNameKey));
    }
}
