/*
 * Plays the show scene from stage choice to final score, and checks what is saved, posted and
 * replayed. EnterShow boots to the map with an optional set of bought products and opens the show.
 * DesignStageAndRoutine picks stage bg_02 and fills the four move slots, leaving the routine ready
 * to confirm. After that, effects are tapped during the dance. The run ends in a record in
 * ShowRecordList, a video item in the Stagram feed and an entry in the My Dances popup on the map.
 * The popup lists saved shows newest first.
 */
using System.IO;
using System.Linq;
using LitJson;
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowTests
{
    /// <summary>
    /// Prefix of the effect buttons' path; the caller appends an effect name.
    /// </summary>
    const string Effects = "Show/UI/PlayDance/Show_Items_Particles(Clone)/Grid/";
    static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }
    static GameData Data { get { return GameData.Instance; } }

    static void EnterShow(params GameProductId[] bought)
    {
        // With no products given, the boot receives an empty array and the game starts with
        // nothing bought.
        GameRun.BootToMap(null, bought);
        GameRun.Enter(GameSceneID.Show);
        GameRun.Do("wait 1");
    }

    // The stage's next button, then four moves placed by taps; the routine's OK is armed.
    static void DesignStageAndRoutine()
    {
        // Moves tapped in order fill the slots in order, giving designDanceDataArray { 0, 1, 2, 3
        // }.
        GameRun.Do("tap bg_02", "tap DesignStageNext", "wait 1", "tap Skill_0", "tap Skill_1", "tap Skill_2", "tap Skill_3", "wait 1");
    }

    [Fact]
    public void AShowFromStageToFinalScoreIsRecordedAndCountedOnTheMap()
    {
        EnterShow();
        // Before any choice the stage is bg_01 and the stage's next button is hidden.
        Assert.Equal("bg_01", GameObject.Find("BgSlot").transform.GetChild(0).name);
        Assert.Null(GameObject.Find("DesignStageNext"));
        DesignStageAndRoutine();
        Assert.Equal("bg_02", GameObject.Find("BgSlot").transform.GetChild(0).name);
        Assert.Equal(Vector3.one, GameObject.Find("BgSlot").transform.GetChild(0).localScale); // bg_01's scale
        Assert.Equal(new[] { 0, 1, 2, 3 }, Data.designDanceDataArray);
        Assert.True(GameObject.Find("DesignDanceOK").GetComponent<Image>().raycastTarget);
        // The star is tapped twice. The second tap comes while the first is still playing.
        GameRun.Do("tap DesignDanceOK", "wait 1", "tap " + Effects + "Particle_Star_1", "tap " + Effects + "Sound_Clap_1", "tap " + Effects + "Particle_Star_1");
        // Waits up to 20 seconds for the dance to end.
        GameRun.RunUntil(() => Record.ShowCompleteTimes == 1, 20f);
        Assert.Equal(1, Record.ShowVideoTotalNum);
        Assert.True(Data.showSceneComplete);
        // Single throws unless exactly one show was saved.
        RecordVideoData saved = JsonMapper.ToObject<RecordVideoData>(Record.ShowRecordList.Single());
        Assert.Equal(new[] { 0, 1, 2, 3 }, saved.animOrderIndex);
        Assert.Equal(new[] { "bg_02" }, saved.sceneModels);
        // Each saved effect is a comma-separated entry whose second field is the effect's name.
        Assert.Equal(new[] { "Particle_Star_1", "Sound_Clap_1" }, saved.danceEffectData.Select(e => e.Split(',')[1]));
        Assert.Equal(40, saved.likesNum); // the star counts once; a second pick while it plays is ignored
        var feed = MVCSContext.firstContext.injectionBinder.GetInstance<StagramStateModel>();
        Assert.True(feed.GetItems().Last().IsVideoStagram);
        Assert.Equal(saved.preViewTexturePath, feed.GetItems().Last().imageUrl); // the stage's picture
        // The preview path is relative to persistentDataPath.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, saved.preViewTexturePath)));
        Assert.NotNull(GameObject.Find("ShowVideoRecordPopup(Clone)"));
        GameRun.Do("wait 4", "button BackHome");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal(2, Record.maxStar);
    }

    [Fact]
    public void LockedMovesNeedAVideoOrTheStoreUnlessDanceMovesIsOwned()
    {
        EnterShow();
        // The first move goes into slot 0. Move 4 is locked, so its first tap leaves slot 1 empty
        // (-1).
        GameRun.Do("tap bg_03", "tap DesignStageNext", "wait 1", "tap Skill_0", "wait 1", "tap Skill_4", "wait 1");
        Assert.True(Data.GetExistRvButtonData("DanceMove_4")); // a rewarded video unlocks move 4 for good
        Assert.Equal(-1, Data.designDanceDataArray[1]);
        GameRun.Do("tap Skill_4", "wait 1");
        Assert.Equal(4, Data.designDanceDataArray[1]);
        // Move 5 cannot be opened by a video here: it opens the mini store on the DanceMoves
        // product and fills no slot.
        GameRun.Do("tap Skill_5");
        Assert.NotNull(GameObject.Find("MiniStorePrefab(Clone)"));
        Assert.Equal(GameProductId.DanceMoves, Data.LimitShowSceneProductId);
        Assert.Equal(-1, Data.designDanceDataArray[2]);

        // A fresh boot that owns DanceMoves, so move 5 is placed straight away.
        EnterShow(GameProductId.DanceMoves);
        GameRun.Do("tap bg_03", "tap DesignStageNext", "wait 1", "tap Skill_0", "wait 1", "tap Skill_5", "wait 1");
        Assert.Equal(5, Data.designDanceDataArray[1]);
        // Only two of the four slots are filled, so OK stays disarmed.
        Assert.False(GameObject.Find("DesignDanceOK").GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void ADraggedMoveFillsTheSlotItIsDroppedOn()
    {
        EnterShow();
        GameRun.Do("tap bg_02", "tap DesignStageNext", "wait 1", "tap Skill_0", "wait 1"); // the hint takes the first tap
        Transform slot = GameObject.Find("Slot_3").transform, move = GameObject.Find("Skill_1").transform;
        // Screen-space offset from the move to Slot_3, used as the drag distance.
        Vector3 d = Camera.main.WorldToScreenPoint(slot.position) - Camera.main.WorldToScreenPoint(move.position);
        GameRun.Do(string.Format("drag Skill_1 {0} {1}", d.x, d.y));
        // The dropped move lands in index 2, the one under Slot_3. It does not go to the next free
        // slot, index 1.
        Assert.Equal(1, Data.designDanceDataArray[2]);
        Assert.Equal(-1, Data.designDanceDataArray[1]);
    }

    [Fact]
    public void APriceUpdateOnAFullRoutineArmsTheOkButtonAgainFromNothing()
    {
        EnterShow();
        DesignStageAndRoutine();
        GameRun.Do("wait 2"); // the OK button pulses
        Transform ok = GameObject.Find("DesignDanceOK").transform;
        TallenorSignals.updatePriceSignal.Dispatch(); // as after a purchase or a restore
        // Starts above any scale the button reaches, so the first frame sets the minimum.
        float least = 9f;
        // Keeps the smallest x scale over 15 single frames after the signal.
        for (int i = 0; i < 15; i++) { EngineLoop.Step(); least = System.Math.Min(least, ok.localScale.x); }
        Assert.True(least < 0.5f, least.ToString()); // it grows in again with no older pulse holding it up
        GameRun.Do("wait 2");
        // Once it has settled, the button rests between 1 and 1.1 and is armed.
        Assert.InRange(ok.localScale.x, 1f, 1.1f);
        Assert.True(ok.GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void TheReplayPlaysTheRecordedEffectsAgainWithoutRecordingThem()
    {
        EnterShow();
        DesignStageAndRoutine();
        GameRun.Do("tap DesignDanceOK", "wait 1", "tap " + Effects + "Particle_Star_1");
        GameRun.RunUntil(() => Record.ShowCompleteTimes == 1, 20f);
        GameRun.Do("wait 4");
        var star = GameObject.Find("Show/Stage/Particle_Star_1").GetComponent<ParticleSystem>();
        // By now the show has ended and the stage star is idle.
        Assert.False(star.isPlaying);
        GameRun.Do("tap Replay"); // not owned: one rewarded video per replay
        GameRun.RunUntil(() => star.isPlaying, 10f);
        Assert.True(Data.isPlayingRecord);
        // The record holds the one effect tapped during the show.
        Assert.Single(Data.curRecordVideoData.danceEffectData);
        GameRun.RunUntil(() => !Data.isPlayingRecord, 20f);
        // The replay neither counts as another completion nor changes the effects score.
        Assert.Equal(1, Record.ShowCompleteTimes);
        Assert.Equal(40, Data.EffectsScore);
    }
    static string[] MyDances()
    {
        // Skip(1) drops the grid's own transform, which GetComponentsInChildren returns first. The
        // "(Clone)" suffix is removed so that names compare to prefab names.
        return GameObject.Find("ShowRecordVideoUIPopup(Clone)/Scroll/Grid").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name.Replace("(Clone)", "")).ToArray();
    }

    [Fact]
    public void MyDancesOnTheMapListsTheSavedShowsNewestFirstAndATapPlaysOneOverTheMap()
    {
        GameRun.BootToMap();
        GameRun.Do("tap MyDances", "wait 1");
        // With no saved shows, the popup shows two empty placeholders.
        Assert.Equal(new[] { "ShowRecordVideoEmtyPrefab", "ShowRecordVideoEmtyPrefab" }, MyDances());
        GameRun.Do("tap Close", "wait 1");
        GameRun.Enter(GameSceneID.Show);
        GameRun.Do("wait 1");
        DesignStageAndRoutine();
        GameRun.Do("tap DesignDanceOK", "wait 1", "tap " + Effects + "Particle_Star_1");
        GameRun.RunUntil(() => Record.ShowCompleteTimes == 1, 20f);
        GameRun.Do("wait 4", "button BackHome");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        GameRun.Do("tap MyDances", "wait 1");
        // Status 2 while My Dances is open; it goes back to 0 once the popup is closed.
        Assert.Equal(2, Data.curMapPopupStatus);
        // A saved show adds one item ahead of the two placeholders.
        Assert.Equal(new[] { "ShowRecordVideoItemPrefab", "ShowRecordVideoEmtyPrefab", "ShowRecordVideoEmtyPrefab" }, MyDances());
        GameRun.Do("tap ShowRecordVideoItemPrefab(Clone)", "wait 1");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        var star = GameObject.Find("Show/Stage/Particle_Star_1").GetComponent<ParticleSystem>();
        Assert.True(GameRun.RunUntil(() => star.isPlaying, 10f)); // the recorded effect
        // When the playback object is gone, the popup is shown again.
        GameRun.RunUntil(() => GameObject.Find("Show") == null, 20f);
        Assert.NotNull(GameObject.Find("ShowRecordVideoUIPopup(Clone)"));
        GameRun.Do("tap Close", "wait 1");
        Assert.Null(GameObject.Find("ShowRecordVideoUIPopup(Clone)"));
        Assert.Equal(0, Data.curMapPopupStatus);

        // A second record comes first; the first item plays it, the second the older one.
        string first = Record.ShowRecordList[0];
        // The bg_03 copy is placed last in the list, so it is the newest and should be listed
        // first.
        Record.ShowRecordList = new System.Collections.Generic.List<string> { first, first.Replace("bg_02", "bg_03") };
        GameRun.Do("tap MyDances", "wait 1", "tap ShowRecordVideoItemPrefab(Clone)#1", "wait 1");
        Assert.Equal(new[] { "bg_03" }, Data.curRecordVideoData.sceneModels);
        // Escape, then the second item, which plays the older bg_02 record.
        GameRun.Do("key Escape", "wait 1", "tap ShowRecordVideoItemPrefab(Clone)#2", "wait 1");
        Assert.Equal(new[] { "bg_02" }, Data.curRecordVideoData.sceneModels);
    }
}
