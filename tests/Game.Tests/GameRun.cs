using System;
using System.IO;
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
        Do("button CoverPage_Start");
        EngineLoop.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
        return dataDir;
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) GameHost.Execute(c);
    }

    public static void Enter(GameSceneID id)
    {
        GameMainController.Instance.EnterScene(id);
        EngineLoop.RunUntil(() => SceneLoader.CurrentScene == id.GetSceneName() && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal(id.GetSceneName(), SceneLoader.CurrentScene);
    }
}
