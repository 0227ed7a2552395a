using System;
using System.IO;
using System.Reflection;
using TabTale;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game the way the host does, on a data folder of the test's own.</summary>
public static class GameRun
{
    public static GameRecordStateModel Record { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameRecordStateModel>(); } }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Boots on a new (or the given) data folder; nothing is bought unless the test says so.</summary>
    public static string Boot(string dataDir = null, params GameProductId[] bought)
    {
        BillingService.ClearForTest();
        dataDir = dataDir ?? NewDataDir();
        GameHost.Boot(dataDir);
        foreach (GameProductId id in bought)
            BillingService.MarkPurchasedForTest(GameData.Instance.GetProductBundleIdentifier(id));
        return dataDir;
    }

    /// <summary>Boots and goes from the cover page to the map.</summary>
    public static string BootToMap(string dataDir = null, params GameProductId[] bought)
    {
        dataDir = Boot(dataDir, bought);
        StartFromCoverPage();
        return dataDir;
    }

    /// <summary>Answers the age gate if it waits, as a player does, then starts and waits for the Map.</summary>
    public static void StartFromCoverPage()
    {
        if (GameMainController.Instance.ProcessingAgeGate) Do("type 30", "tap AgeGateOk");
        Do("button CoverPage_Start");
        RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) GameHost.Execute(c);
    }

    /// <summary>Runs frames until the condition holds or the time is up; whether it held.</summary>
    public static bool RunUntil(Func<bool> cond, float maxSeconds)
    {
        for (float t = 0f; !cond(); t += EngineLoop.FixedStep)
        {
            if (t >= maxSeconds) return false;
            EngineLoop.Step();
        }
        return true;
    }

    /// <summary>Reseeds the engine stand-in's random numbers, so that a chance in the game comes out the same each run.</summary>
    public static void Seed(int seed)
    {
        typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(seed));
    }

    public static void Enter(GameSceneID id)
    {
        GameMainController.Instance.EnterScene(id);
        RunUntil(() => SceneLoader.CurrentScene == id.GetSceneName() && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal(id.GetSceneName(), SceneLoader.CurrentScene);
    }
}
