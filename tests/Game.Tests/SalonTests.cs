/*
 * Drives the hair salon through scripted taps and drags, then checks the stars granted, the hair
 * the player wears and the saved dress record. EnterSalon boots to the map, starts collecting star
 * signals and opens the salon. WashHair then runs the four wash steps that lead to the dye panel.
 * Pick taps grid items, and BackToMap returns and waits for the scene transition. The tests call
 * these helpers in that order, because each one expects the scene the one before it left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SalonTests
{
    /// <summary>
    /// The id of the hair the character wears, built as style then colour index: style hair_003
    /// with colour 2 reads "hair_003_2".
    /// </summary>
    static string WornHair
    {
        get { return GamePlayerDressController.Instance.mCharacterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetAssetId; }
    }

    /// <summary>
    /// The dress ids stored for the current role. These can differ from what is worn in the salon.
    /// </summary>
    static List<string> SavedDress { get { return GameData.Instance.GetCharacterDressRecord(GameData.Instance.curRole); } }

    // Boots, enters the salon from the map and counts the stars it grants.
    static List<int> EnterSalon()
    {
        GameRun.BootToMap();
        var stars = new List<int>();
        // Packs each signal into one int as count * 100 + value, so a whole run can be compared
        // with a single list.
        Action<int, int> onStar = (count, value) => stars.Add(count * 100 + value);
        TallenorSignals.GenerateStarSingal.AddListener(onStar); // cleared by the next boot
        GameRun.Do("wait 3", "button Map_HairSalon", "wait 4");
        Assert.Equal("HairSalon", SceneLoader.CurrentScene);
        return stars;
    }

    // Shampoo, shower, drier and bacteria: the salon then opens the hair panel (the dye step).
    static void WashHair()
    {
        GameRun.Do("drag Shampoo -600 0 1", "wait 5", "drag Shower -600 0 1", "wait 5", "tap DrierNext", "wait 5", "tap BacteriaNext", "wait 6");
    }

    static void Pick(string grid, Func<SalonItemData, bool> which)
    {
        // First throws when no view in the grid matches, so a missing item fails the test at this
        // point.
        HairSalonItemView item = GameObject.Find(grid).GetComponentsInChildren<HairSalonItemView>().First(v => which(v.itemData));
        EventSystem.current.Tap(item.gameObject, Vector2.zero);
        // Gives the tap one second to apply before the caller asserts.
        GameRun.Do("wait 1");
    }

    static void BackToMap()
    {
        GameRun.Do("button BackHome");
        // RunUntil gives up after 10 seconds; the assert after it reports a scene that never
        // arrived.
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
    }

    [Fact]
    public void TheSixStepsScoreOnceEachAndTheChosenHairIsKeptOnTheMap()
    {
        List<int> stars = EnterSalon();
        GameRun.Do("drag Shampoo -600 0 1");
        // Only the shampoo step has scored so far. Each step adds exactly one signal.
        Assert.Single(stars);
        // While the shampoo is on, the hair mesh is hidden and the shampoo button no longer takes
        // touches.
        Assert.False(GamePlayerDressController.Instance.mCharacterTrans.Find("hair").gameObject.activeSelf);
        Assert.False(GameObject.Find("Shampoo").GetComponent<UIButtonTouchDownUpScaleView>().allowTouch);
        GameRun.Do("wait 5", "drag Shower -600 0 1");
        Assert.Equal(2, stars.Count);
        Assert.True(GameRun.RunUntil(() => GameObject.Find("Water(Clone)") != null, 3f));
        GameRun.Do("wait 3", "tap DrierNext", "wait 5", "tap BacteriaNext", "wait 6");
        Assert.Equal(4, stars.Count);
        // The dye step opens on the colour tab.
        Assert.True(GameObject.Find("ColorTab").GetComponent<HairSalonNextPrevButtonView>().ImgSelect.activeSelf);

        Pick("mColorGrid", d => d.colorIndex == 2);
        Pick("mHairTypeGrid", d => d.modelName == "hair_003");
        // With the colour and the style both chosen there are six signals, all equal. If the value
        // stays under 100, each reads as count 5 and value 18.
        Assert.Equal(Enumerable.Repeat(518, 6), stars);
        Assert.Equal(1, GameRun.Record.GetInt("HairSalonAchievements"));
        Assert.Equal("hair_003_2", WornHair);
        BackToMap();
        Assert.Equal("hair_003_2", WornHair);
        Assert.Contains("hair_003_2", SavedDress);
    }

    [Fact]
    public void LeavingBelowTheFullScoreBringsBackTheOriginalStyleInTheChosenColour()
    {
        EnterSalon();
        // The salon starts from its own style in the player's colour; the record keeps the original.
        Image sample = UnityEngine.Object.FindObjectOfType<HairSalonSceneManager>().needChangeColorItem[0];
        // The salon's sample image is tinted with the material colour of colour index 3.
        Assert.Equal(GameData.Instance.GetSalonItemdataInHairColorByColorIndex(3).color, sample.material.GetColor("_Color"));
        Assert.Equal("hair_009_3", WornHair);
        Assert.Contains("hair_001_3", SavedDress);
        BackToMap();
        Assert.Equal("hair_001_3", WornHair);

        // This is a second visit from the map, without a fresh boot.
        GameRun.Enter(GameSceneID.HairSalon);
        WashHair();
        Pick("mColorGrid", d => d.colorIndex == 5);
        Assert.Equal("hair_009_5", WornHair);
        BackToMap();
        // Only the colour was picked, so leaving puts the saved style hair_001 back in colour 5.
        Assert.Equal("hair_001_5", WornHair);
        Assert.Contains("hair_001_5", SavedDress);
    }

    [Fact]
    public void AStyleChosenFirstAtTheDyeStepIsDroppedOnLeavingBelowTheFullScore()
    {
        EnterSalon();
        WashHair();
        Pick("mHairTypeGrid", d => d.modelName == "hair_003");
        Assert.Equal("hair_003_3", WornHair);
        BackToMap();
        Assert.Equal("hair_001_3", WornHair);
    }

    [Fact]
    public void ALockedStyleIsFirstUnlockedByARewardedVideoAndOnlyThenChosen()
    {
        EnterSalon();
        WashHair();
        Pick("mColorGrid", d => d.colorIndex == 1);
        Pick("mHairTypeGrid", d => d.modelName == "hair_004");
        // The first tap on the locked style leaves the worn hair unchanged.
        Assert.Equal("hair_009_1", WornHair);
        Pick("mHairTypeGrid", d => d.modelName == "hair_004");
        Assert.Equal("hair_004_1", WornHair);
    }
}
