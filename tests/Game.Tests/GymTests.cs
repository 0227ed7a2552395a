/*
 * Plays the gym workout by booting, picking Easy and tapping the button panel's children through
 * the event system. It then checks stages, gold, score, fails and looping sounds. PlayButtons and
 * HitAtOnce step the engine loop themselves. FailThenEndStage combines them with the miss signal
 * to end a stage around its fail. Gold arrives as one list entry per signal. Tests that change the
 * static EngineLoop.FixedStep restore it in finally, since later tests share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GymTests
{
    static GameData Data { get { return GameData.Instance; } }
    /// <summary>
    /// Counts the feed's items from the injected model, read anew at each use.
    /// </summary>
    static int Posts { get { return MVCSContext.firstContext.injectionBinder.GetInstance<StagramStateModel>().ItemsCount(); } }
    static string Label(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static void StartWorkout()
    {
        GameRun.BootToMap();
        GameRun.Enter(GameSceneID.Gym);
        // The grade picker must be up on entry; picking Easy and closing the description sets the
        // grade and removes the panel.
        Assert.NotNull(GameObject.Find("GYMSelectGradePrefab(Clone)"));
        GameRun.Do("tap GYMGradeEasy", "tap GymDescCloseButton");
        Assert.Equal(GYMGrade.Easy, Data.GymCrtGrade);
        Assert.Null(GameObject.Find("GYMDescPanel(Clone)"));
    }

    // Plays the buttons as they come: every third on the beat (perfect), the others at once.
    static void PlayButtons(Func<bool> done, float maxSeconds)
    {
        Transform panel = GameObject.Find("CombooButPanel").transform;
        // Maps each button seen to the game time it should be hit; once hit it gets float.MaxValue
        // so it is never hit again.
        var seen = new Dictionary<GameObject, float>();
        // Stops when done holds or maxSeconds of game time pass, stepping one fixed frame per
        // pass.
        for (float end = Time.time + maxSeconds; !done() && Time.time < end; EngineLoop.Step())
            for (int i = 0; i < panel.childCount; i++)
            {
                GameObject b = panel.GetChild(i).gameObject;
                // The time is set on first sight: when seen.Count is 0, 3, 6 and so on the button
                // waits 1.5 s, otherwise 0.1 s, so the first waits 1.5 s and the next two 0.1 s.
                if (!seen.ContainsKey(b)) seen[b] = Time.time + (seen.Count % 3 == 0 ? 1.5f : 0.1f);
                if (Time.time < seen[b]) continue;
                // Each DanceSceneButton within the child is tapped at screen position zero.
                foreach (DanceSceneButton part in b.GetComponentsInChildren<DanceSceneButton>()) EventSystem.current.Tap(part.gameObject, Vector2.zero);
                seen[b] = float.MaxValue;
            }
    }

    // Hits the buttons on the panel at once, one after another, until done.
    static void HitAtOnce(Func<bool> done, float maxSeconds)
    {
        Transform panel = GameObject.Find("CombooButPanel").transform;
        for (float end = Time.time + maxSeconds; !done() && Time.time < end; EngineLoop.Step())
            for (int i = 0; i < panel.childCount && !done(); i++)
                foreach (DanceSceneButton part in panel.GetChild(i).GetComponentsInChildren<DanceSceneButton>()) EventSystem.current.Tap(part.gameObject, Vector2.zero);
    }

    // Plays up to the given number of hits, lets three buttons go by so the stage fails, then hits
    // one more, which ends the stage: during its fail sequence, or once it has started again.
    static void FailThenEndStage(List<int> gold, int hits, bool afterRestart)
    {
        // Plays until exactly hits gold signals have come.
        PlayButtons(() => gold.Count == hits, 30f);
        int misses = 0;
        Action onMiss = () => misses++;
        TallenorSignals.GymMissSignal.AddListener(onMiss);
        // Nothing is hit until three misses arrive, which fails the stage.
        Assert.True(GameRun.RunUntil(() => misses == 3, 10f));
        TallenorSignals.GymMissSignal.RemoveListener(onMiss);
        // With afterRestart it waits up to 3 s until buttons can be made again; otherwise it steps
        // one frame and hits during the fail.
        if (afterRestart) Assert.True(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 3f));
        else EngineLoop.Step();
        // Exactly one more gold must arrive within 2 s.
        HitAtOnce(() => gold.Count == hits + 1, 2f);
        Assert.Equal(hits + 1, gold.Count);
    }

    /// <summary>
    /// The sound manager's looping sounds keyed by sound list, used to check that no gym loop is
    /// left on.
    /// </summary>
    static Dictionary<List<string>, TabTale.SoundLayer> Looping { get { return MVCSContext.firstContext.injectionBinder.GetInstance<TabTale.SoundManager>().Looping; } }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AStageEndedDuringOrJustAfterItsFailLeavesNoButtonsOrLoopSoundBehind(bool hoopAfterRestart)
    {
        float step = EngineLoop.FixedStep;
        // A 0.1 s step makes each frame cover more game time; the old step is restored in finally.
        EngineLoop.FixedStep = 0.1f;
        var gold = new List<int>();
        Action<int, Vector3> onGold = (dt, pos) => gold.Add(dt);
        try
        {
            StartWorkout();
            TallenorSignals.GymGenerateStarSignal.AddListener(onGold);
            // 16 hits plus the ending hit at 3 gold each make 51, past the bike's 50.
            FailThenEndStage(gold, 16, hoopAfterRestart); // 3 gold a hit: the bike comes at 50
            // No buttons until the bike has been mounted, and no hoop sound with the bike.
            Assert.False(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 4f));
            Assert.True(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 3f));
            Assert.True(GameObject.Find("bike").activeSelf);
            Assert.False(Looping.ContainsKey(CustomSoundMapping.Map.GymHula));
            // The restart case ends here; the other goes on through the later stages.
            if (hoopAfterRestart) return;

            // 25 hits at 3 gold make 75, reaching the weights.
            FailThenEndStage(gold, 24, false); // the weights come at 75
            Assert.False(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 4f));
            Assert.True(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 3f));
            Assert.True(GameObject.Find("dumbbell").activeSelf);

            // 34 hits make 102 gold, past the workout's end at 100.
            FailThenEndStage(gold, 33, true); // the workout ends at 100
            Assert.True(GameRun.RunUntil(() => GameObject.Find("GYMResultPanel(Clone)") != null, 30f));
            Assert.False(Data.isCanCreateGymBtn);
            // After the result panel no buttons are made and the weights' loop is gone.
            Assert.False(Looping.ContainsKey(CustomSoundMapping.Map.GymWeight));
        }
        finally
        {
            // Removed so gold from later tests does not reach this list.
            TallenorSignals.GymGenerateStarSignal.RemoveListener(onGold);
            EngineLoop.FixedStep = step;
        }
    }

    [Fact]
    public void AWorkoutRunsRopeHulaBikeWeightsByGoldThenShowsItsResult()
    {
        float step = EngineLoop.FixedStep;
        EngineLoop.FixedStep = 0.1f; // a whole workout lasts a minute of game time
        try
        {
            StartWorkout();
            int posts = Posts;
            var gold = new List<int>();
            Action<int, Vector3> onGold = (dt, pos) => gold.Add(dt);
            TallenorSignals.GymGenerateStarSignal.AddListener(onGold);
            // Eight hits at 3 gold make 24, one short of the hoop's 25, so the rope is still up.
            PlayButtons(() => gold.Count == 8, 30f);
            Assert.True(GameObject.Find("rope").activeSelf);
            Assert.Equal(24, gold.Sum()); // 3 gold a hit on Easy; the hoop comes at 25
            // Each hit scores 10 and each perfect 10 more, so 8 hits leave 80 once the perfect
            // bonus is taken off.
            Assert.Equal(80, Data.ScoreNum - 10 * Data.PerfectNum);
            // The ninth hit makes 27 gold, past 25; after 0.6 s the rope is gone and the hoop
            // shows.
            PlayButtons(() => gold.Count == 9, 10f);
            EngineLoop.Run(0.6f);
            Assert.Null(GameObject.Find("rope"));
            Assert.True(GameObject.Find("hula_hoop").activeSelf);
            Assert.Equal(Data.ScoreNum.ToString(), Label("Score_num"));

            // 34 hits make 102 gold, which ends the workout.
            PlayButtons(() => gold.Count == 34, 90f);
            Assert.True(GameRun.RunUntil(() => GameObject.Find("GYMResultPanel(Clone)") != null, 30f));
            EngineLoop.Run(0.2f);
            TallenorSignals.GymGenerateStarSignal.RemoveListener(onGold);
            Assert.Null(GameObject.Find("hula_hoop") ?? GameObject.Find("bike") ?? GameObject.Find("dumbbell"));
            Assert.True(Data.PerfectNum > 0);
            // 34 hits at 10 give 340, plus 10 per perfect.
            Assert.Equal(10 * 34 + 10 * Data.PerfectNum, Data.ScoreNum);
            Assert.Equal(Data.MaxCombooNum.ToString(), Label("txtTime"));
            Assert.Equal(Data.ScoreNum.ToString(), Label("txtScore"));
            Assert.Equal(Data.PerfectNum.ToString(), Label("txtCal"));
            Assert.True(Posts >= posts + 1); // the workout's photo (the scene's star reward may add its own)
            // One finished workout counts once in the saved gym achievements.
            Assert.Equal(1, GameRun.Record.GetInt("GymAchievements"));

            GameRun.Do("tap GYMResultHomeBtn", "wait 3");
            Assert.Equal("Map", SceneLoader.CurrentScene);
        }
        finally { EngineLoop.FixedStep = step; }
    }

    [Fact]
    public void ThreeMissesFailTheStageWhichStartsAgain()
    {
        StartWorkout();
        int misses = 0;
        Action onMiss = () => misses++;
        TallenorSignals.GymMissSignal.AddListener(onMiss);
        // Plays until the first combo hit, then stops tapping so buttons go by.
        PlayButtons(() => Data.CombooNum == 1, 8f);
        GameRun.RunUntil(() => misses == 3, 8f);
        // The three misses reset the combo to 0.
        Assert.Equal(0, Data.CombooNum);
        // Waits up to 2 s for button-making to stop, then up to 4 s for it to resume, with the
        // rope still the stage.
        GameRun.RunUntil(() => !Data.isCanCreateGymBtn, 2f);
        Assert.False(Data.isCanCreateGymBtn); // the rope stops for the fail
        Assert.True(GameRun.RunUntil(() => Data.isCanCreateGymBtn, 4f));
        TallenorSignals.GymMissSignal.RemoveListener(onMiss);
        Assert.True(GameObject.Find("rope").activeSelf);
    }
}
