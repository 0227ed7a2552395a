/*
 * Drives the make-up scene through the game host's scripted commands and checks what it does to
 * the face, the item grid, the saved record and the signals. Each test boots the game and enters
 * the scene again, then taps categories and items and drags tools with Stroke. Stroke turns a
 * target screen point for the finger into the host's relative drag. FacePaint reads back the
 * result: it casts a ray from a screen point into the head's mesh collider and samples the alpha
 * of the make-up texture at the hit's texture coordinate. Signal listeners are added before an
 * action and removed before the test asserts on what they collected.
 */
using System.Collections.Generic;
using System.Globalization;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

public class MakeupTests
{
    /// <summary>
    /// Looked up from the first context's injection binder on every access rather than held in a
    /// field, since each test boots the game again.
    /// </summary>
    static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }
    static GameCharacterController Character { get { return GameObject.Find("CharacterRoot/MainCharacter").GetComponent<GameCharacterController>(); } }
    /// <summary>
    /// The grid holding the selected category's items; one test lists its children in order.
    /// </summary>
    static Transform Items { get { return GameObject.Find("Gride_CategoryItems").transform; } }
    /// <summary>
    /// Full path to the image of the clear-tool item that the grid adds after a category's items;
    /// Stroke drags it by this path.
    /// </summary>
    const string ClearTool = "Camera_UI/Canvas/Items/Gride_CategoryItems/Makeup_Clear_Item_Prefab(Clone)/changeImage";
    // The lipstick's tip (two 80-unit steps along the tool held at 305°) and the clear tool's (beside the finger).
    static readonly Vector2 LipstickTip = new Vector2(-92f, 131f), ClearTip = new Vector2(-52f, 24f);

    /// <summary>
    /// Boot has to run before Enter; every test starts here, either directly or through
    /// ChooseLipstick.
    /// </summary>
    static void EnterMakeUp()
    {
        GameRun.Boot();
        GameRun.Enter(GameSceneID.MakeUp);
    }

    /// <summary>
    /// Projects the named object's world position through the main camera and drops the depth,
    /// giving the kind of screen point that Stroke and FacePaint take.
    /// </summary>
    static Vector2 OnScreen(string name)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
        return new Vector2(p.x, p.y);
    }

    // The host's drag: press on the tool where the host presses, carry it until the finger is at `at`, release.
    static void Stroke(string tool, Vector2 at)
    {
        // The host's drag command takes an offset from the tool's press point, so the offset is
        // the target minus that point. For example, a press point at (500, 300) and a target of
        // (410, 420) give "drag tool -90 120".
        Vector2 d = at - GameHost.ScreenPos(GameObject.Find(tool));
        // Invariant culture writes the offsets with a dot as the decimal separator, whatever the
        // machine's locale is.
        GameRun.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", tool, d.x, d.y));
    }

    // Paint alpha of the face's make-up canvas where the screen point hits the face.
    static float FacePaint(Vector2 screen)
    {
        GameObject head = GameObject.Find("CharacterRoot/MainCharacter/head");
        RaycastHit hit;
        // The test fails here if the ray misses the head, so a later reading of 0 means unpainted
        // face and never a miss.
        Assert.True(head.GetComponent<MeshCollider>().Raycast(Camera.main.ScreenPointToRay(screen), out hit, Mathf.Infinity));
        // The paint lives in the material's _DetailTex1 slot; it is cast to Texture2D because
        // GetPixelBilinear needs one.
        var canvas = (Texture2D)head.GetComponent<SkinnedMeshRenderer>().material.GetTexture("_DetailTex1");
        // Bilinear sampling blends the texels around the hit's UV, so a point at the edge of the
        // paint can read anywhere between 0 and 1; the tests compare either with exact 0 or with
        // 0.5.
        return canvas.GetPixelBilinear(hit.textureCoord.x, hit.textureCoord.y).a;
    }

    static void ChooseLipstick()
    {
        EnterMakeUp();
        // Touching the lipstick zooms in and turns the face to the camera.
        GameRun.Do("tap Makeup_Lipstick", "tap lipstick_001_1", "wait 1");
    }

    [Fact]
    public void ChoosingACategoryListsItsItemsWithTheToolsAndTheClearTool()
    {
        EnterMakeUp();
        // Eight big categories. Eye shadow is selected on entry, and its first item already
        // carries a drag tool button.
        Assert.Equal(8, GameObject.Find("Gride_BigCategory").transform.childCount);
        Assert.Equal("Makeup_EyeShadow", GameData.Instance.curCategoryName);
        Assert.NotNull(Items.Find("eyeshadow_001_1/changeImage/ItemDragToolButton(Clone)"));

        GameRun.Do("tap Makeup_Lipstick", "wait 1");
        Assert.Equal("Makeup_Lipstick", GameData.Instance.curCategoryName);
        var names = new List<string>();
        foreach (Transform item in Items) names.Add(item.name);
        // The clear-tool item comes last, after the four lipsticks.
        Assert.Equal(new[] { "lipstick_001_1", "lipstick_002_1", "lipstick_003_1", "lipstick_004_1", "Makeup_Clear_Item_Prefab(Clone)" }, names);
    }

    [Fact]
    public void DraggingTheLipstickAcrossTheLipsPaintsThemAndGivesStarsOncePerItem()
    {
        ChooseLipstick();
        var stars = new List<int>();
        // Only the second argument, the star value, is kept.
        System.Action<int, int> onStars = (count, value) => stars.Add(value);
        TallenorSignals.GenerateStarSingal.AddListener(onStars);
        Vector2 lips = OnScreen("Chun");
        // The lips start unpainted, so the later reading above 0.5 comes from this stroke.
        Assert.Equal(0f, FacePaint(lips));

        // Subtracting the tip offset puts the lipstick's tip on the lips, not the finger.
        Stroke("DragToolButton", lips - LipstickTip);
        Assert.True(FacePaint(lips) > 0.5f);
        // The stroke leaves the left eye unpainted.
        Assert.Equal(0f, FacePaint(OnScreen("EyeLeft")));
        Assert.Contains("lipstick_001_1", GameData.Instance.listMakupUsedItems);
        Assert.Contains("lipstick_001_1", Record.makeupAchievementsList);

        // A second stroke with the same item must not add a second star entry.
        Stroke("DragToolButton", lips - LipstickTip);
        TallenorSignals.GenerateStarSingal.RemoveListener(onStars);
        // Exactly one star value: 35 when the record counts this as the first make-up visit, 25
        // otherwise.
        Assert.Equal(new List<int> { Record.makeupSceneTimes == 1 ? 35 : 25 }, stars);
    }

    [Fact]
    public void TheClearToolWipesTheLipsAndReportsWhetherThereWasPaint()
    {
        ChooseLipstick();
        Vector2 lips = OnScreen("Chun");
        Stroke("DragToolButton", lips - LipstickTip);
        var wiped = new List<bool>();
        System.Action<bool> onWiped = had => wiped.Add(had);
        GameData.Instance.makeupClearItemFinihedSignal.AddListener(onWiped);

        // The first wipe clears the lips and reports true. The second passes over bare lips and
        // reports false.
        Stroke(ClearTool, lips - ClearTip);
        Assert.Equal(0f, FacePaint(lips));
        Stroke(ClearTool, lips - ClearTip);
        GameData.Instance.makeupClearItemFinihedSignal.RemoveListener(onWiped);
        Assert.Equal(new List<bool> { true, false }, wiped);
    }

    [Fact]
    public void TheClearToolWipesFacePaintWhereItsHintPointsLikeTheCheek()
    {
        EnterMakeUp();
        GameRun.Do("tap Makeup_Painting", "tap painting_002_1", "wait 1");
        // The painting category's paint is tracked by this kit on the make-up controller, and the
        // test reads HavePaint from it rather than from the face texture.
        TallenorMakeupPaintKit kit = MVCSContext.firstContext.injectionBinder.GetInstance<GameMakeupController>().mMakeupPaintingKit;
        Vector2 lips = OnScreen("Chun");
        // 0.875 scales the lipstick's 160-unit offset (two 80-unit steps) down to 140 units.
        Stroke("DragToolButton", lips - LipstickTip * 0.875f); // the painting tool's tip is 140 units out
        Assert.True(kit.HavePaint);
        var wiped = new List<bool>();
        System.Action<bool> onWiped = had => wiped.Add(had);
        GameData.Instance.makeupClearItemFinihedSignal.AddListener(onWiped);

        // Aimed at the lips as in the lipstick test; it has to clear the kit's paint and report
        // true once.
        Stroke(ClearTool, lips - ClearTip);
        GameData.Instance.makeupClearItemFinihedSignal.RemoveListener(onWiped);
        Assert.Equal(new List<bool> { true }, wiped);
        Assert.False(kit.HavePaint);
    }

    [Fact]
    public void TheToolRecordsStartAfreshOnEachVisit()
    {
        ChooseLipstick();
        Stroke("DragToolButton", OnScreen("Chun") - LipstickTip);
        GameRun.Do("button BackHome");
        // Waits up to ten seconds for the map to load and its transition to finish before entering
        // the scene again.
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        GameRun.Enter(GameSceneID.MakeUp);
        GameRun.Do("tap Makeup_Lipstick", "tap lipstick_002_1", "wait 1");
        Stroke("DragToolButton", OnScreen("Chun") - LipstickTip);
        // Only the second visit's lipstick is listed, so the record of the first visit has been
        // cleared on entry.
        Assert.Equal(new[] { AssetCategoryType.Makeup_Lipstick }, GameData.Instance.MakeupToolsRecordList);
        Assert.Equal(new[] { "lipstick_002_1" }, GameData.Instance.MakeupToolsRecordNameList);
    }

    [Fact]
    public void TheCategoryListScrollsAgainWhenALongListFollowsAShortOne()
    {
        EnterMakeUp();
        Transform grid = GameObject.Find("Gride_BigCategory").transform;
        UnityEngine.UI.ScrollRect scroll = grid.GetComponentInParent<UnityEngine.UI.ScrollRect>();
        // Dispatching the manager's category signal rebuilds the category grid for the given
        // scene; the test drives it directly to switch between a short list and a long one.
        CreateUICategorySignal build = Object.FindObjectOfType<TabTale.GameMakeupSceneManager>().createUICategorySignal;
        build.Dispatch(GameSceneID.Dress); // six buttons fit in 700 units
        // A list that fits leaves the scroll view without content, so it cannot scroll; the longer
        // list has to set the content back to the grid.
        Assert.Null(scroll.content);
        build.Dispatch(GameSceneID.MakeUp); // eight do not
        Assert.Same(grid, scroll.content);
    }

    [Fact]
    public void TappingAnEyeColourPutsItOnAndTakesItOffButALockedOneOpensTheStore()
    {
        EnterMakeUp();
        GameRun.Do("tap Makeup_Eyecolor", "tap eyecolor_002_1");
        Assert.Equal("eyecolor_002_1", Character.GetDressupStatusRef(AssetCategoryType.Makeup_Eyecolor).targetAssetId);
        GameRun.Do("tap eyecolor_002_1");
        // A second tap on the worn colour takes it off, leaving no dress-up status for the
        // category.
        Assert.Null(Character.GetDressupStatusRef(AssetCategoryType.Makeup_Eyecolor));

        GameRun.Do("tap eyecolor_004_1");
        Assert.NotNull(GameObject.Find("MiniStorePrefab(Clone)"));
        // The locked colour opens the mini store and is not put on.
        Assert.Null(Character.GetDressupStatusRef(AssetCategoryType.Makeup_Eyecolor));
    }

    [Fact]
    public void AHintHandShowsForAnUnusedCategoryAndTheNextButtonComesWithTheGift()
    {
        ChooseLipstick();
        EngineLoop.Run(2f);
        // Two idle seconds on a category not yet used bring up the hint hand.
        Assert.NotNull(GameObject.Find("AniGesture(Clone)"));

        // The drag tool's own hand plays its passes and ends.
        Stroke("DragToolButton", OnScreen("Chun") - LipstickTip);
        // Switching away and back, then waiting, leaves no hand now that lipstick has been used.
        GameRun.Do("tap Makeup_Cheek", "tap Makeup_Lipstick", "wait 3");
        Assert.Null(GameObject.Find("AniGesture(Clone)"));

        int visits = Record.makeupSceneTimes;
        // Fires the gift signal directly; 1.5 s later the visit count has gone up by one and the
        // next button has grown to full size.
        TallenorSignals.GameGenerGiftSignal.Dispatch();
        EngineLoop.Run(1.5f);
        Assert.Equal(visits + 1, Record.makeupSceneTimes);
        Assert.True(GameObject.Find("MakeUp/nextButton").transform.localScale.x >= 1f);
    }
}
