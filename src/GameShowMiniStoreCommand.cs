/*
 * Opens the mini store popup without a mask when the current scene is locked, or when the signal's
 * bool payload, injected as isScene, is false.
 */
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;

public class GameShowMiniStoreCommand : Command
{
    private string mTargetPrefabName = "UIPrefabs/MiniStorePrefab";

    [Inject]
    public IModalityManager modalityManager { get; set; }

    [Inject]
    public GameMainController mainCtrl { get; set; }

    [Inject]
    public bool isScene { get; set; }

    public override void Execute()
    {
        if (mainCtrl.getCurSceneLock || !isScene)
            modalityManager.Add(new AppModalHandle(mTargetPrefabName, IModalMaskType.NonMasked), true, false);
    }
}

public class GameShowMiniStoreSignal : strange.extensions.signal.impl.Signal<bool>
{
}
