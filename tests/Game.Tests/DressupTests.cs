/*
 * Drives the dress-up scene through GameRun's boot and text commands. After each command it reads
 * the scene objects and the character controller's dressup status to see which items are worn,
 * locked or offered. Each test boots on a fresh data folder through EnterDressup. That helper
 * returns the folder's path, so a test can boot on it again and check what was saved. The static
 * properties do their lookup on every access rather than once, so they never hold an object from
 * an earlier boot.
 */
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using Xunit;

public class DressupTests
{
    /// <summary>
    /// Resolved from the first context's injection binder at each read, not cached.
    /// </summary>
    static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }
    static GameCharacterController Character { get { return GamePlayerDressController.Instance.mCharacterController; } }
    static GameDressupSceneManager Manager { get { return Object.FindObjectOfType<GameDressupSceneManager>(); } }

    /// <summary>
    /// Returns the id of the asset worn in the category, or null when the controller reports no
    /// status for it; the tests read null as the category being bare.
    /// </summary>
    static string Worn(AssetCategoryType category)
    {
        TallenorAssetData d = Character.GetDressupStatusRef(category);
        return d == null ? null : d.targetAssetId;
    }

    /// <summary>
    /// Boots on a new data folder with the given products marked bought, goes from the cover page
    /// to the map and enters dress-up; the returned folder lets a test boot on the same save again.
    /// </summary>
    static string EnterDressup(params GameProductId[] bought)
    {
        string data = GameRun.BootToMap(null, bought);
        GameRun.Enter(GameSceneID.Dress);
        return data;
    }

    /// <summary>
    /// True while an instantiated mini store exists; GameObject.Find only returns active objects,
    /// so a hidden store counts as closed.
    /// </summary>
    static bool StoreOpen { get { return GameObject.Find("MiniStorePrefab(Clone)") != null; } }

    [Fact]
    public void AFreeItemIsPutOnWithStarsTakenOffAndWornAgainAfterARestart()
    {
        string data = EnterDressup();
        int stars = 0, score = 0;
        // Keeps the last star count and value signalled; stars is reset to zero before the re-wear
        // so any later signal would show.
        TallenorSignals.GenerateStarSingal.AddListener((c, v) => { stars = c; score = v; });
        // The first category is selected on entry; a tap on another lists its items.
        Assert.NotNull(GameObject.Find("leotards_001"));
        GameRun.Do("tap Dressup_Top");
        Assert.Null(GameObject.Find("leotards_001"));
        Assert.Equal(4, GameObject.Find("Gride_CategoryItems").transform.childCount);

        GameRun.Do("tap top_002");
        Assert.Equal("top_002", Worn(AssetCategoryType.Dressup_Top));
        Assert.True(Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"));
        Assert.Equal(3, stars);
        Assert.Equal(35, score);
        // A second tap on the worn item takes it off, so the category reads null.
        GameRun.Do("tap top_002");
        Assert.Null(Worn(AssetCategoryType.Dressup_Top));
        stars = 0;
        GameRun.Do("tap top_002");
        Assert.Equal("top_002", Worn(AssetCategoryType.Dressup_Top));
        Assert.Equal(0, stars); // stars only on an item's first put-on
        GameRun.Do("quit");

        // Boots again on the same data folder, so the worn top can only come from what was saved
        // before quit.
        GameRun.Boot(data);
        GameRun.Enter(GameSceneID.Dress);
        Assert.Equal("top_002", Worn(AssetCategoryType.Dressup_Top));
    }

    [Fact]
    public void TheListIndexLocksItemsBehindVideoPurchaseAndRank()
    {
        EnterDressup();
        GameRun.Do("tap leotards_004"); // index 3: AllItems
        Assert.True(StoreOpen);
        // The locked tap opens the store instead of changing clothes, so the leotard worn on entry
        // stays on.
        Assert.Equal("leotards_001", Worn(AssetCategoryType.Dressup_Leotards));
        GameRun.Do("tap StoreClose", "tap leotards_007"); // index 6: also rank league 4, a new player is in league 5
        Assert.False(StoreOpen);
        // The rank lock shows as an active rankLockUI child on the item, not as the store.
        Assert.True(GameObject.Find("leotards_007").transform.Find("rankLockUI").gameObject.activeSelf);
        // The first tap plays the video; the second, with it watched, puts the item on.
        GameRun.Do("tap leotards_003", "tap leotards_003"); // index 2: a watched video opens it
        Assert.Equal("leotards_003", Worn(AssetCategoryType.Dressup_Leotards));
        GameRun.Do("tap leotards_005"); // index 4: free
        Assert.Equal("leotards_005", Worn(AssetCategoryType.Dressup_Leotards));
    }

    [Fact]
    public void TheAllItemsPurchaseOpensPurchaseAndRankLockedItems()
    {
        // With the all-items product bought, both the purchase-locked and the rank-locked item go
        // on with one tap and no store opens.
        EnterDressup(GameProductId.AllItems);
        GameRun.Do("tap leotards_004");
        Assert.Equal("leotards_004", Worn(AssetCategoryType.Dressup_Leotards));
        GameRun.Do("tap leotards_007");
        Assert.Equal("leotards_007", Worn(AssetCategoryType.Dressup_Leotards));
        Assert.False(StoreOpen);
    }

    [Fact]
    public void ADragRotatesTheModelAndTheZoomedCameraGoesBackAfterTenIdleSeconds()
    {
        EnterDressup();
        // One second of frames lets the turn toward the camera finish before the yaw is read.
        EngineLoop.Run(1f); // the model turns to the camera first
        Transform cam = Camera.main.transform;
        Assert.True(cam.localPosition.z < 27f); // the first category zooms in
        float yaw = Character.transform.localEulerAngles.y;
        GameRun.Do("drag screen 200 0");
        // DeltaAngle gives the shortest signed difference, so a turn across 0/360 still counts at
        // its real size; a 200-pixel drag must turn the model over 45 degrees.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw, Character.transform.localEulerAngles.y)) > 45f);
        Assert.Null(GameObject.Find("Hint(Clone)"));
        GameRun.Do("pinch -300");
        float z = cam.localPosition.z;
        Assert.True(z < 27.9f && z > 13.65f);
        // Idle, the model waves after 3 to 5 s.
        float t0 = Time.time;
        // Waits up to 5.5 s for the wave; t0 was taken before it so the following run can top idle
        // time up to nine seconds.
        Assert.True(GameRun.RunUntil(() => Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wave"), 5.5f));
        // Runs what is left of nine idle seconds, e.g. a wave at 4 s leaves 5 s more; the camera
        // must still hold the pinched z to two decimals.
        EngineLoop.Run(9f - (Time.time - t0));
        Assert.Equal(z, cam.localPosition.z, 2);
        // Two more seconds pass the ten-second idle mark, after which the camera must be back at
        // 28.01.
        EngineLoop.Run(2f);
        Assert.Equal(28.01f, cam.localPosition.z, 2);
    }

    [Fact]
    public void WithTheStarsFullTheGiftShowsNextAndTheBubbleLeadsToTheShow()
    {
        GameRun.BootToMap();
        // Guide index and full stars are set before entry so the scene reads them as it loads.
        Record.curGuideIndex = 3;
        Record.currentStar = Record.maxStar;
        GameRun.Enter(GameSceneID.Dress);
        GameObject next = Manager.nextButton;
        // The next button starts at zero scale, so it is not visible.
        Assert.Equal(0f, next.transform.localScale.x);
        GameRun.Do("tap leotards_002", "tap Dressup_Top", "tap top_002", "tap Dressup_Shoes", "tap shoes_002", "wait 2");
        Assert.True(next.transform.localScale.x >= 0.9f);
        // Dispatching the popup-closed signal with this panel name acts as if that popup had
        // closed, which must bring up the bubble within half a second.
        GameData.Instance.mPopupClosedSingnal.Dispatch("Panel_mobile");
        EngineLoop.Run(0.5f);
        Assert.True(Manager.bubble.activeSelf);
        Assert.Equal(GameSceneID.Show, Manager.nextSceneId);
        GameRun.Do("button BubbleButton");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Show", 10f);
        Assert.Equal("Show", SceneLoader.CurrentScene);
    }
}
