/*
 * Runs a scene change as a retained command. It records the outgoing and incoming scene in the
 * shared game data. A coroutine on the main controller then shows a transition overlay, lets the
 * old scene finish, passes through an empty scene, may show an interstitial ad, and loads the
 * target scene. Each stage waits by polling, once per frame, flags that signal and scene-loaded
 * callbacks set. The command stays alive until OnSceneLoadFinished removes its listener,
 * dispatches the finished signal, reopens the transition gate and releases it.
 */
using System.Collections;
using TabTale;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.command.impl;
public class GameLoadLevelSignal : strange.extensions.signal.impl.Signal<GameSceneID>
{
}

public class GameLoadLevelCommand : Command
{
    private string targetSceneName;
    private bool mIsInterstitlaAdClosed;
    private string targetSceneTransitionResName = "Commons/UI Scene Transition";

    [Inject]
    public GameData mData { get; set; }

    [Inject]
    public GameMainController mainCtrl { get; set; }

    private bool delayLoadLevel;
    private bool isNewSceneLoaded;
    private bool delayPlayEnd;

    [Inject]
    public GameSceneID targetSceneId { get; set; }

    [Inject]
    public RequestInterstitialSignal requestInterstitialSignal { get; set; }
    
    [Inject]
    public LocationClosedSignal interstitialAdResultSignal { get; set; }

    [Inject]
    public InventoryStateModel inventoryStateModel { get; set; }

    [Inject]
    public ILocationManager locationManager { get; set; }
    
    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    public override void Execute()
    {
        Debug.LogWarning("Scene ID = " + targetSceneId);
		
        // A request that arrives while a transition is running is dropped, because
        // SceneTranstionFinished is set back to true only at the end of the coroutine.
        if (!mainCtrl.SceneTranstionFinished)
            return;

        // Retain keeps the command alive after Execute returns so the coroutine and callbacks can
        // run; the matching Release is in OnSceneLoadFinished.
        Retain();
        // Listeners to this signal can hold the coroutine after the target scene has loaded by
        // sending true, and let it continue by sending false.
        mData.loadLevelDelaySignal.AddListener(OnFinishedLoadSignalEvent);

        mData.lastSceneId = mData.CurSceneID;
        mData.CurSceneID = targetSceneId;
        // The list only gains scenes that have been left, and each scene appears once.
        if (!mData.RateusSceneList.Contains(mData.lastSceneId))
        {
            mData.RateusSceneList.Add(mData.lastSceneId);
        }
        targetSceneName = targetSceneId.GetSceneName();
        mainCtrl.StartCoroutine(LoadNewSceneProcess());
		
		recordStateModel.EnterSceneCountWithRankPopClose++;
    }

    private IEnumerator LoadNewSceneProcess()
    {
        // Do Transition
        mainCtrl.SceneTranstionFinished = false;
        isNewSceneLoaded = false;

		var pTransition = Object.Instantiate(Resources.Load(targetSceneTransitionResName, typeof(GameObject))) as GameObject;
        // The overlay must survive both scene switches, so it is marked here and destroyed by hand
        // near the end of the coroutine.
        Object.DontDestroyOnLoad(pTransition);

        yield return new WaitForSeconds(0.5f); // wait for transition
        
        mData.endSceneSignal.Dispatch(targetSceneId);
        
        yield return new WaitForEndOfFrame();
        // After endSceneSignal, other code can set delayEndScene to keep the old scene running
        // until it has finished its own work.
        while (mData.delayEndScene)
        {
            yield return new WaitForEndOfFrame();
        }

        // Load to empty scene
        GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
        // Going through "Empty" clears the old scene before the target loads and gives a neutral
        // point for showing the ad.
        GameApplication.Instance.SceneManager.SwitchScene("Empty");
        while (!isNewSceneLoaded)
        {
            yield return new WaitForEndOfFrame();
        }
        GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;

        soundManager.StopSoundLayer(SoundLayer.Main);

        yield return new WaitForEndOfFrame();

        if (CanShowInsterstitial)
        {
            mIsInterstitlaAdClosed = false;

            // The music layer's mute state is saved first, so after the ad all layers are unmuted
            // only if music was not muted before.
            bool pAudioMuteStatus = soundManager.IsLayerMuted(SoundLayer.Music);
            soundManager.MuteAllLayers();

            interstitialAdResultSignal.AddListener(OnInterstitialAdResutl);
            locationManager.Show(ApplicationLocation.SceneTransitions);

            // There is no timeout: the loop ends only when a closed result for the Interstitial or
            // SceneTransitions location arrives.
            while (!mIsInterstitlaAdClosed)
            {
                yield return new WaitForEndOfFrame();
            }

            interstitialAdResultSignal.RemoveListener(OnInterstitialAdResutl);

            if (!pAudioMuteStatus)
            {
                soundManager.UnMuteAllLayers(true);
            }
            else
            {
                soundManager.MuteAllLayers();
            }

            soundManager.StopSoundLayer(SoundLayer.Main);
        }

        yield return new WaitForSeconds(0.2f);
        // The flag is still true from the load of "Empty"; without clearing it here the next wait
        // would end at once.
        isNewSceneLoaded = false;
        // Load to current scene
        GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
        GameApplication.Instance.SceneManager.SwitchScene(targetSceneName);
        while (!isNewSceneLoaded) { yield return new WaitForEndOfFrame(); }
        GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;
        
        while (delayLoadLevel)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);
        // destroy the previous scene loader
        Object.Destroy(pTransition);

        yield return new WaitForEndOfFrame();
        // Unused assets are unloaded and garbage is collected only after the overlay is destroyed,
        // so memory held by the old scene is freed.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return new WaitForEndOfFrame();
        OnSceneLoadFinished();
    }

    /// <summary>
    /// Returns true only when the controller allows it, the record model allows ads, neither NoAds
    /// nor FullVersion is bought, the location is ready, and the target is one of the listed
    /// scenes.
    /// </summary>
    private bool CanShowInsterstitial
    {
        get
        {
            if (!mainCtrl.shouldShowInsterstitial)
                return false;

            if (!recordStateModel.CanShowAds ||
                mainCtrl.IsPurchased(GameProductId.NoAds) ||
                mainCtrl.IsPurchased(GameProductId.FullVersion))
            {
                return false;
            }

            if (!locationManager.IsReady(ApplicationLocation.SceneTransitions))
                return false;

            switch (targetSceneId)
            {
                case GameSceneID.Show:
                case GameSceneID.Restaurant:
                case GameSceneID.Clinic:
                case GameSceneID.Shaping:
                case GameSceneID.Gym:
                case GameSceneID.Dress:
                case GameSceneID.Photo:
                case GameSceneID.Spa:
                case GameSceneID.MakeUp:
                case GameSceneID.HairSalon:
                    return true;

                case GameSceneID.CoverPage:
                case GameSceneID.Map:
                    return true; // Enable ads to show on cover page

                default:
                    return false;
            }
        }
    }

    private void OnInterstitialAdResutl(LocationResult pLocationResult)
    {
        if (pLocationResult.location == ApplicationLocation.Interstitial || pLocationResult.location == ApplicationLocation.SceneTransitions)
        {
            mIsInterstitlaAdClosed = true;
        }
    }

    private void OnSceneLoadFinished()
    {
        if(EventSystem.current != null)
            EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);

        mData.loadLevelDelaySignal.RemoveListener(OnFinishedLoadSignalEvent);
        mData.loadLevelFinishedSignal.Dispatch();

        mainCtrl.SceneTranstionFinished = true;
        TallenorSignals.sceneLockMaskSignal.Dispatch(true);

        Release();
    }

    private void OnFinishedLoadSignalEvent(bool pResult)
    {
        // The flag drives the wait loop after the target scene loads: true holds the coroutine
        // there, false lets it continue.
        delayLoadLevel = pResult;
    }

    private void OnNewSceneLoaded(string pSceneName)
    {
        Debug.LogWarning("New Scene Loaded! " + pSceneName);
        // The scene name is not checked, so this ends whichever of the two scene-load waits is
        // running.
        isNewSceneLoaded = true;
    }
}
