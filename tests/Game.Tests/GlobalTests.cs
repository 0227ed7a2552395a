/*
 * Checks game-wide services through the same boot-and-command driver as the scene tests. Each test
 * boots, issues text commands or dispatches injected signals, then reads scene objects, controller
 * queries, saved records or the text the game prints. Output swaps Console.Out for a StringWriter
 * around a batch of commands, so analytics events, URL openings and network messages can be
 * asserted as substrings. Several tests set the record's guide index to 3 before entering a scene,
 * and products count as bought only through Boot's list.
 */
using System;
using System.IO;
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using Xunit;

/// <summary>Global services: scene locks, entitlements, rewarded video, stores, rate-us, album,
/// screenshots, social, analytics, permissions, privacy page, scene buttons, dialogs, touch mask; and the
/// engine's part: missing prefabs, the pointer over a modal, scroll views, same-named targets, quitting.</summary>
public class GlobalTests
{
    /// <summary>
    /// Resolves any bound type from the first context's injection binder at call time rather than
    /// once.
    /// </summary>
    static T Get<T>() { return MVCSContext.firstContext.injectionBinder.GetInstance<T>(); }
    static GameRecordStateModel Record { get { return Get<GameRecordStateModel>(); } }
    static GameMainController Main { get { return GameMainController.Instance; } }
    /// <summary>
    /// Instantiated prefabs carry the (Clone) suffix, so this finds a popup made from the named
    /// prefab, and only while it is active.
    /// </summary>
    static bool Open(string popup) { return GameObject.Find(popup + "(Clone)") != null; }

    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    static string Output(params string[] commands)
    {
        // The previous writer is kept and put back in finally, so a failing command does not leave
        // later output going into this buffer.
        TextWriter old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { GameRun.Do(commands); } finally { Console.SetOut(old); }
        // Only text written during the commands is returned; anything before or after goes to the
        // restored writer.
        return sw.ToString();
    }

    /// <summary>To the map, with its intro slide over (its buttons answer from then on).</summary>
    static string ToMap(params GameProductId[] bought)
    {
        string data = GameRun.BootToMap(null, bought);
        // Three seconds let the map's intro slide finish, after which its buttons respond.
        GameRun.Do("wait 3");
        return data;
    }

    [Fact]
    public void EnteringALockedSceneShowsItsLockAndTheMiniStoreEvenWithAnEditedInventoryFile()
    {
        string data = GameRun.NewDataDir();
        // Writes an inventory file into the fresh folder before boot; the scenes must still show
        // as locked, so this file alone does not grant ownership.
        File.WriteAllText(Path.Combine(data, "InventoryState.json"),
            "{\"items\":{\"com.example.dressup.spa\":1,\"com.example.dressup.fullversion\":1}}");
        GameRun.BootToMap(data);
        GameRun.Do("wait 3", "button Map_Spa", "wait 4");
        Assert.Equal("Spa", SceneLoader.CurrentScene);
        // Spa is entered while locked: both the lock mask and the mini store must be up, and other
        // scenes stay locked too.
        Assert.True(Open("SceneLockMaskPerfab"));
        Assert.True(Open("MiniStorePrefab"));
        Assert.True(Main.GetSceneIsLocked(GameSceneID.Clinic));
        Assert.True(Main.GetSceneIsLocked(GameSceneID.CoverShoot));
        // The store closes; the lock mask stays until the player leaves the scene.
        GameRun.Do("tap StoreClose");
        Assert.False(Open("MiniStorePrefab"));
        Assert.True(Open("SceneLockMaskPerfab"));
        // The lock mask takes the pointer: a drag on it does not turn the client behind.
        Transform client = GameObject.Find("Stooge_0").transform;
        Quaternion before = client.rotation;
        // A drag over the mask must leave the client's rotation exactly as it was.
        GameRun.Do("drag screen 100 0");
        Assert.Equal(before, client.rotation);
        // Only leaving the scene removes the mask.
        GameRun.Do("button BackHome", "wait 4");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.False(Open("SceneLockMaskPerfab"));
    }

    [Fact]
    public void APrefabPathThatNamesNothingLoadsNothingWhileTheArtStaysBlank()
    {
        GameRun.BootToMap();
        GameRun.Enter(GameSceneID.Show);
        GameRun.Do("wait 1", "tap bg_02", "tap DesignStageNext", "wait 1", "tap Skill_0", "tap Skill_1", "tap Skill_2", "tap Skill_3");
        // Left idle, the first show's effect list slides away and asks for the category "none".
        string log = Output("tap DesignDanceOK", "wait 4");
        Assert.DoesNotContain("Exception", log);
        Assert.Null(GameObject.Find("none(Clone)"));
        Assert.Null(GameObject.Find("Show_Items_Particles(Clone)"));
        // The stage slot's first child keeps the background's name, so nothing replaced the blank
        // model.
        Assert.Equal("bg_02", GameObject.Find("BgSlot").transform.GetChild(0).name); // the stage's blank model
    }

    [Fact]
    public void AListParkedBelowItsViewSpringsBackSoItsItemsAreDraggedFromWhereTheyShow()
    {
        GameRun.Boot();
        GameRun.Enter(GameSceneID.MakeUp);
        // A second category's list starts one and a half heights down; the scroll view brings it back.
        GameRun.Do("tap Makeup_Lipstick", "wait 1", "tap lipstick_001_1", "wait 1");
        // After the waits the list sits back at y 0 within one decimal, so items are where they
        // show on screen.
        Assert.Equal(0f, GameObject.Find("Gride_CategoryItems").transform.localPosition.y, 1);
        var stars = new System.Collections.Generic.List<int>();
        System.Action<int, int> onStars = (count, value) => stars.Add(value);
        TallenorSignals.GenerateStarSingal.AddListener(onStars);
        // The drag is an offset from the item's position; exactly one star signal must come,
        // proving it landed on the lips.
        GameRun.Do("drag lipstick_001_1 -445 -483"); // from the list across the lips
        // Removed right after the drag so star signals from later tests do not reach this list.
        TallenorSignals.GenerateStarSingal.RemoveListener(onStars);
        Assert.Single(stars);
    }

    [Fact]
    public void QuittingDestroysTheScenesViewsSoAFaceDesignIsKept()
    {
        string data = GameRun.BootToMap();
        GameRun.Enter(GameSceneID.Shaping);
        GameRun.Do("tap Tab_Nose", "tap Nose_2", "quit");
        // After quit no shaping manager remains, and a boot on the same folder must read back the
        // nose choice.
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameShapingSceneManager>());
        GameRun.Boot(data);
        Assert.Equal(new[] { "Nose,2" }, Record.GetCharacterFaceRecordList);
    }

    /// <summary>
    /// All ids in the enum, so the ownership checks cover any product added to it.
    /// </summary>
    static readonly GameProductId[] Products = (GameProductId[])Enum.GetValues(typeof(GameProductId));

    [Fact]
    public void NothingIsOwnedOnANewInstallAndTheFullVersionOwnsEverything()
    {
        GameRun.Boot();
        // The id is the assertion's message, naming the product that failed.
        foreach (GameProductId id in Products) Assert.False(Main.IsPurchased(id), id.ToString());
        Assert.True(Main.GetSceneIsLocked(GameSceneID.Clinic));

        // Boot clears the billing test purchases first, so this boot owns only the full version.
        GameRun.Boot(null, GameProductId.FullVersion);
        foreach (GameProductId id in Products) Assert.True(Main.IsPurchased(id), id.ToString());
        Assert.False(Main.GetSceneIsLocked(GameSceneID.Spa));
    }

    [Fact]
    public void UltimateDanceIsBothDancePacksAndAllOtherProductsMakeTheFullVersion()
    {
        GameRun.Boot(null, GameProductId.UltimateDance);
        Assert.True(Main.IsPurchased(GameProductId.DanceMoves));
        Assert.True(Main.IsPurchased(GameProductId.DanceTime));
        Assert.False(Main.IsPurchased(GameProductId.Spa));

        // One dance pack alone does not make the ultimate bundle; both together do, without giving
        // the full version.
        GameRun.Boot(null, GameProductId.DanceMoves);
        Assert.False(Main.IsPurchased(GameProductId.UltimateDance));
        GameRun.Boot(null, GameProductId.DanceMoves, GameProductId.DanceTime);
        Assert.True(Main.IsPurchased(GameProductId.UltimateDance));
        Assert.False(Main.IsPurchased(GameProductId.FullVersion));

        // These seven products bought separately must add up to the full version.
        GameRun.Boot(null, GameProductId.Spa, GameProductId.Photo, GameProductId.AllItems, GameProductId.NoAds,
            GameProductId.Clinic, GameProductId.DanceMoves, GameProductId.DanceTime);
        Assert.True(Main.IsPurchased(GameProductId.FullVersion));
    }

    [Fact]
    public void SceneButtonsLeadOnAndTheBackKeyLeavesTheMapUnlessADialogRuns()
    {
        ToMap();
        GameRun.Enter(GameSceneID.Spa);
        // Next from the spa leads to the map and records a done click; Back records the other
        // kind.
        GameRun.Do("button NextScene", "wait 3");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.Equal(EnteySceneClickType.From_Done_Click, GameData.Instance.ClickEnteySceneType);
        GameRun.Enter(GameSceneID.Spa);
        GameRun.Do("button BackHome", "wait 3");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.Equal(EnteySceneClickType.From_Other, GameData.Instance.ClickEnteySceneType);

        // A new install's map tutorial is a dialog: the back key waits for it.
        GameRun.Do("key Escape", "wait 3");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        // With guide index 3 and the same route back, Escape now leaves the map for the cover
        // page.
        Record.curGuideIndex = 3;
        GameRun.Enter(GameSceneID.Spa);
        GameRun.Do("button BackHome", "wait 6", "key Escape", "wait 3");
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
    }

    [Fact]
    public void ADialogClosesOnItsButtonAFingerUpTheBackKeyOrItsTimeout()
    {
        GameRun.BootToMap();
        Record.curGuideIndex = 3;
        GameRun.Enter(GameSceneID.Dress);
        TallenorDialogManager dialogs = TallenorDialogManager.Instance;
        GameObject panel = dialogs.judgeDialogRight;
        bool? clicked = null;
        // clicked stays null until the dialog reports; true means its OK button, false any other
        // way of closing.
        dialogs.buttonClickedSignal.AddListener(ok => clicked = ok);
        // Each show resets clicked, starts the auto-close dialog with an 8 s timeout and waits a
        // second for it to move in.
        Action show = () => { clicked = null; dialogs.StartCoroutine(dialogs.ShowAutoCloseDialogAfterMove(panel, 8f, "Hi")); GameRun.Do("wait 1"); };

        show();
        dialogs.EnableOkButton(panel, true);
        // The OK button is enabled first, then tapped by its full hierarchy path.
        GameRun.Do("tap GameRoot/judgeDialogRight/TxtParent/Image_Button", "wait 1");
        Assert.True(clicked);
        show();
        // A tap elsewhere, a finger up, closes it with false.
        GameRun.Do("tap Dressup", "wait 1");
        Assert.False(clicked);
        show();
        GameRun.Do("key Escape", "wait 1");
        Assert.False(clicked);
        // Escape closes the dialog rather than leaving the scene.
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
        show();
        // About 7 s after show nothing has closed yet; two more seconds pass the 8 s timeout,
        // which closes it with false.
        GameRun.Do("wait 6");
        Assert.Null(clicked);
        GameRun.Do("wait 2");
        Assert.False(clicked);
        Assert.Equal("Hi", panel.GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheTouchMaskBlocksUntilTheNextSceneIsLoaded()
    {
        ToMap();
        // Touch is turned off by hand; entering a scene must turn it back on once loaded.
        Main.SetTouchEnable(false);
        Assert.False(Main.GetTouchEnable());
        GameRun.Enter(GameSceneID.Dress);
        Assert.True(Main.GetTouchEnable());
    }

    [Fact]
    public void ThePrivacyPageOpensFromTheMap()
    {
        ToMap();
        string log = Output("button PrivacyPolicy");
        // The page opening is checked through the printed OpenURL line, and the click through the
        // analytics line.
        Assert.Contains("OpenURL https://www.kidsgames.example/privacy_policy_none_multiview.html", log);
        Assert.Contains("Map {Clicks=For_Parents}", log);
    }

    [Fact]
    public void BuyingALockedSceneWhileInsideSwitchesItsTimedEventToUnlocked()
    {
        ToMap();
        string log = Output("button Map_Spa", "wait 4");
        Assert.Contains("Analytics: Spa_entry_locked", log);
        Assert.Contains("Analytics: Spa_duration_locked (timed)", log);
        // Marking Spa bought while inside must end the locked timed event and start the unlocked
        // one before quit.
        BillingService.MarkPurchasedForTest(GameData.Instance.GetProductBundleIdentifier(GameProductId.Spa));
        log = Output("wait 1", "quit");
        Assert.Contains("Analytics: end Spa_duration_locked", log);
        Assert.Contains("Analytics: Spa_duration_unlocked (timed)", log);
        // Quit logs App_Closed with where it came from.
        Assert.Contains("Analytics: App_Closed {From_Map_Click=Spa", log);
    }

    [Fact]
    public void AScreenshotGoesIntoThePhoneFeed()
    {
        string data = GameRun.Boot();
        // Saves a screenshot as a feed item whose path, relative to the data folder, starts with
        // shot_.
        Main.SaveImageAndRecord();
        StagramItemData item = Get<StagramStateModel>().GetItems()[0];
        Assert.StartsWith("shot_", item.imageUrl);
        Texture2D shot = EtceteraAndroid.textureFromFileAtPath(Path.Combine(data, item.imageUrl));
        // The saved image has a 4:3 aspect to two decimals.
        Assert.Equal(4f / 3f, shot.width / (float)shot.height, 2);
    }

    [Fact]
    public void TheLeaderboardNeedsTheNetworkAndAchievementsAreReportedAtTheirThresholds()
    {
        ToMap();
        string log = Output("button ProfileGameCenter", "button ProfileAchievement");
        Assert.Contains("Analytics: Game_Center", log);
        Assert.Contains("Analytics: Profile_GP_ShowAchievements", log);
        // Splitting on the message gives one piece more than its matches, so two messages make
        // three pieces, one per button.
        Assert.Equal(2, log.Split("No internet connection.").Length - 1);

        var social = (SocialService)Get<ISocialService>();
        // One call reports nothing; a second reaches the first tier at 100.
        Main.SetGymAchievements(1);
        Assert.Empty(social.Progress);
        Main.SetGymAchievements(1);
        Assert.Equal(100d, social.Progress["FitnessFreakI"]);
        Main.SetHairSalonAchievements(8);
        Assert.True(social.Progress.ContainsKey("HairMasterII"));
        // Rank value 45 must report the league achievement.
        Record.rankValue = 45;
        Main.SetLeagueAchievements();
        Assert.True(social.Progress.ContainsKey("ShootingStar"));
        // Exactly three reported: one each from gym, hair salon and league.
        Assert.Equal(3, social.Progress.Count);
    }

    /// <summary>
    /// An item is on offer while its mGetFreeObj child is active.
    /// </summary>
    static bool Offered(string item) { return GameObject.Find(item).transform.Find("mGetFreeObj").gameObject.activeSelf; }

    [Fact]
    public void ARewardedVideoUnlocksAnItemUntilTheAppWasAwayOverFiveMinutes()
    {
        ToMap();
        GameRun.Do("button Map_Dressup", "wait 6");
        Assert.True(Offered("leotards_003"));
        GameRun.Do("tap leotards_003", "wait 1");
        // After the video the item is stored as unlocked and its offer hides, while other video
        // items keep theirs.
        Assert.True(GameData.Instance.GetExistRvButtonData("leotards_003"));
        Assert.False(Offered("leotards_003"));
        Assert.True(Offered("leotards_006"));

        // With the close time 5.5 minutes back, regaining focus leaves the unlock in place; at 6
        // minutes it is dropped and the offer shows again.
        Record.CloseAppTime = DateTime.Now.AddMinutes(-5.5);
        GameRun.Do("focus on");
        Assert.False(Offered("leotards_003"));
        Record.CloseAppTime = DateTime.Now.AddMinutes(-6);
        GameRun.Do("focus on");
        Assert.False(GameData.Instance.GetExistRvButtonData("leotards_003"));
        Assert.True(Offered("leotards_003"));
    }

    [Fact]
    public void StoresOpenFromTheMapALockedItemOrAnyCallerOutsideALockedScene()
    {
        ToMap();
        GameRun.Do("button Map_Store");
        Assert.True(Open("NormalStorePrefab"));
        // With the signal's flag true no mini store opens on the map; with false it opens on top
        // of the normal store.
        Get<GameShowMiniStoreSignal>().Dispatch(true);
        Assert.False(Open("MiniStorePrefab"));
        Get<GameShowMiniStoreSignal>().Dispatch(false);
        Assert.True(Open("MiniStorePrefab"));
        // The back key closes the top store, not the map.
        GameRun.Do("key Escape");
        Assert.False(Open("MiniStorePrefab"));
        Assert.True(Open("NormalStorePrefab"));
        GameRun.Do("key Escape");
        Assert.False(Open("NormalStorePrefab"));
        Assert.Equal("Map", SceneLoader.CurrentScene);

        GameRun.Enter(GameSceneID.Dress);
        // Entering dress-up opens no store; a tap on a locked item does.
        Assert.False(Open("MiniStorePrefab"));
        GameRun.Do("wait 3", "tap leotards_004");
        Assert.True(Open("MiniStorePrefab"));
    }

    [Fact]
    public void TheFirstReturnToTheMapAfterTheGuideAsksForARatingOnce()
    {
        GameRun.BootToMap();
        Record.curGuideIndex = 3;
        bool closed = false;
        // closed turns true when the rate-us popup reports its close.
        Get<RateUsCloseSignal>().AddListener(() => closed = true);
        GameRun.Enter(GameSceneID.Dress);
        // The first return to the map after the guide shows the rating popup once its wait is
        // over.
        GameRun.Enter(GameSceneID.Map);
        GameRun.Do("wait 3");
        Assert.True(Open("RateUsPrefab"));
        GameRun.Do("button RateUs_Later");
        Assert.False(Open("RateUsPrefab"));
        Assert.True(closed);

        // A second return must not show it again.
        GameRun.Enter(GameSceneID.Dress);
        GameRun.Enter(GameSceneID.Map);
        GameRun.Do("wait 3");
        Assert.False(Open("RateUsPrefab"));
    }

    [Fact]
    public void APermissionIsAskedOnceThenExplainedWithAnAlertThatCanBeCancelled()
    {
        GameRun.Boot();
        bool? granted = null;
        Action request = () => GamePluginManager.Instance.StartCoroutine(GamePluginManager.Instance.RequestPremission(
            GamePluginManager.PERMISSION_READ_EXTERNAL_STORAGE, "Why", ok => granted = ok));
        // Seeding makes the random answer to the first request the same each run; with seed 2 it
        // is a refusal.
        GameRun.Seed(2);
        request();
        GameRun.Do("wait 2");
        Assert.False(granted);
        // After the refusal the request flag is 2, and the next request shows the explaining alert
        // instead of asking.
        Assert.Equal(2, Record.PermissionRequestFlag);

        granted = null;
        request();
        GameRun.Do("wait 1");
        var alert = GameObject.Find("ShowAlertViewUIPrefab(Clone)").GetComponent<GameUIAlertViewContentAdjuster>();
        Assert.Equal("Why", alert.message.text);
        Assert.Equal("Settings", alert.buttonOne.text);
        Assert.Equal("Cancel", alert.buttonTwo.text);
        // The second button, Cancel, closes the alert and answers false.
        GameRun.Do("button ShowAlertViewTwo", "wait 1");
        Assert.False(Open("ShowAlertViewUIPrefab"));
        Assert.False(granted);
    }

    [Fact]
    public void AnAlbumPickSavesThePickedImageOnceTheStoragePermissionIsGranted()
    {
        string data = GameRun.Boot();
        // Writes a 6 by 4 PNG at the path the test treats as the picked image, creating its folder
        // first.
        string picked = Application.dataPath + "/TallenorCommon/CommonTools/Textures/texture_loading_indicator.png";
        Directory.CreateDirectory(Path.GetDirectoryName(picked));
        File.WriteAllBytes(picked, new Texture2D(6, 4).EncodeToPNG());
        TallenorAssetData result = null;
        Get<ResultPickImageByAlbumSignal>().AddListener(d => result = d);
        // Off Android the system grants at random; each try is a first request.
        for (int i = 0; i < 10 && (result == null || result.targetIconPaths[0] == ""); i++)
        {
            // The flag is reset before each dispatch so every try is a first request; up to ten
            // tries run until a result with an icon path arrives.
            Record.PermissionRequestFlag = 0;
            Get<RequestPickImageByAlbumSignal>().Dispatch();
            GameRun.Do("wait 3");
        }
        Assert.Equal(AssetCategoryType.Photo_AlbumImage, result.targetCategoryType);
        // The pick is saved in the data folder as albumtexture_0.png, keeps its 6-pixel width and
        // shows on the Cube's material.
        Assert.Equal(data + "/albumtexture_0.png", result.targetIconPaths[0]);
        Assert.Equal(6, EtceteraAndroid.textureFromFileAtPath(result.targetIconPaths[0]).width);
        Assert.Equal(6, GameObject.Find("Cube").GetComponent<Renderer>().material.mainTexture.width);
    }
}
