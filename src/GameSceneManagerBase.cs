/*
 * Base behaviour for a game scene. Registration starts the scene's music and subscribes to
 * scene-end, UI button and star signals, and unregistration removes the same listeners. After
 * Start caches the scene ID, a coroutine waits for the scene transition to finish and then reports
 * entry and duration analytics. While the scene is locked, a second coroutine waits for it to
 * unlock. Star values accumulate toward a one-time gift popup sequence, and button IDs load the
 * back, next or bubble scene.
 */
using UnityEngine;
using TabTale;
using System.Collections;

public class GameSceneManagerBase : GameView, IBackButtonListener
{
    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameMainController mainController { get; set; }

    [Inject]
    public IModalityManager modalityManager { get; set; }

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameLoadLevelSignal loadLevelSignal { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public IBackButtonService backButtonService { get; set; }

    [Inject]
    public TallenorDialogManager tallenorDialogManager { get; set; }

    [Inject]
    public TallenorAssetsManager tallenorAssetsManager { get; set; }

    /// <summary>
    /// Copied from gameData in Start and used by every lock check and analytics call after that;
    /// until Start runs it holds the enum's default value.
    /// </summary>
    private GameSceneID curSceneId;

    /// <summary>
    /// Set only when the scene starts locked, so PlayEnd can stop the unlock watcher before it ends
    /// duration tracking.
    /// </summary>
    private Coroutine waitSceneUnlockCoro = null;

    /// <summary>
    /// Load targets for the BackHome, NextScene and BubbleButton clicks; all three default to Map.
    /// </summary>
    public GameSceneID backSceneId = GameSceneID.Map;
    public GameSceneID nextSceneId = GameSceneID.Map;
    public GameSceneID bubbleSceneId = GameSceneID.Map;

    /// <summary>
    /// Running total of star values for this scene instance, compared against 100 in GenerateStar.
    /// </summary>
    private int starScore;

    //==================================================
    protected override void OnRegister()
    {
        base.OnRegister();
        // The music layer is cleared first so the looping track chosen below replaces the previous
        // one. The map gets its own track and every other scene gets the room track.
        soundManager.StopSoundLayer(SoundLayer.Music);
        if (gameData.CurSceneID == GameSceneID.Map)
            soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);
        else
            soundManager.PlaySound(CustomSoundMapping.Map.RoomMusic, SoundLayer.Music, true);
        gameData.endSceneSignal.AddListener(PlayEnd);

        TallenorSignals.tallenorUIButtonNameSignal.AddListener(OnButtonClickByName);
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(OnButtonClickById);
        TallenorSignals.GenerateStarSingal.AddListener(GenerateStar);
        TallenorSignals.GymGenerateStarSignal.AddListener(GymGenerateStar);

        SubscribeToBackButtonEvent();
    }

    protected override void OnUnRegister()
    {
        UnSubscribeFromBackButtonEvent();
        gameData.endSceneSignal.RemoveListener(PlayEnd);

        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(OnButtonClickByName);
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(OnButtonClickById);
        TallenorSignals.GenerateStarSingal.RemoveListener(GenerateStar);
        TallenorSignals.GymGenerateStarSignal.RemoveListener(GymGenerateStar);

        base.OnUnRegister();
    }

    protected override void Start()
    {
        base.Start();

        curSceneId = gameData.CurSceneID;
        Debug.LogWarning("GameSceneManagerBase " + gameData.CurSceneID);
        StartCoroutine(StartSceneDurationFlurry());
    }

    protected virtual void PlayEnd(GameSceneID pSceneId)
    {
        // The lock state is read again at end time, so a scene that unlocked during play ends its
        // record as unlocked.
        if (isSceneLocked)
        {
            if (waitSceneUnlockCoro != null)
                StopCoroutine(waitSceneUnlockCoro);
            pluginManager.EndCurSceneDurationFlurry(curSceneId, true);
        }
        else
        {
            pluginManager.EndCurSceneDurationFlurry(curSceneId, false);
        }

        modalityManager.CloseAllModals();
        // Because the listener removes itself here, a second endSceneSignal dispatch does not end
        // tracking twice.
        gameData.endSceneSignal.RemoveListener(PlayEnd);
    }

    bool isSceneLocked
    {
        get
        {
            // The Show scene has its own rule: it is locked while the recorded current star is
            // below the maximum and UltimateDance is not purchased. With currentStar 2 and maxStar
            // 3, it stays locked until one more star arrives or the purchase is made.
            if (curSceneId == GameSceneID.Show)
            {
                return ((recordStateModel.currentStar < recordStateModel.maxStar)
                        && !mainController.IsPurchased(GameProductId.UltimateDance));
            }
            else
            {
                return mainController.GetSceneIsLocked(curSceneId);
            }
        }
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    public bool HandleBackButtonPress()
    {
        return ProcessBackkeyEvent();
    }

    protected virtual bool ProcessBackkeyEvent()
    {
        // A dialog timer that is still ahead of the current time absorbs the back press and is
        // reset to 0. Otherwise the method returns false.
        if (tallenorDialogManager.timeCount > Time.time)
        {
            tallenorDialogManager.timeCount = 0;
            return true;
        }

        return false;
    }

    void OnApplicationPause(bool pause)
    {
        ProcessAppPauseEvent(pause);
    }

    protected virtual void ProcessAppPauseEvent(bool pause)
    {
    }

    void OnApplicationFocus(bool focus)
    {
        ProcessAppFocusEvent(focus);
    }

    protected virtual void ProcessAppFocusEvent(bool focus)
    {
        // Losing focus and quitting both log an app-close event with the scene's current lock
        // state.
        if (focus == false)
            pluginManager.StartAppCloseFlurry(isSceneLocked, curSceneId);
    }

    void OnApplicationQuit()
    {
        ProcessAppQuitEvent();
    }

    protected virtual void ProcessAppQuitEvent()
    {
        pluginManager.StartAppCloseFlurry(isSceneLocked, curSceneId);
    }

    IEnumerator StartSceneDurationFlurry()
    {
        // Waits at the end of each frame until the main controller reports the transition
        // finished. The lock state is then read separately for each entry call.
        while (!mainController.SceneTranstionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        pluginManager.SceneEntryRecord(curSceneId, isSceneLocked);
        pluginManager.StartSceneEntryFlurry(isSceneLocked, curSceneId);
        if (isSceneLocked)
        {
            pluginManager.StartCurSceneDurationFlurry(curSceneId, true);

            waitSceneUnlockCoro = StartCoroutine(waitSceneUnlock());
        }
        else
        {
            pluginManager.StartCurSceneDurationFlurry(curSceneId, false);
        }
    }

    IEnumerator waitSceneUnlock()
    {
        // Re-checks the lock every frame. ChangeCurSceneDurationFlurry runs once, on the first
        // frame the scene reads as unlocked, and not at all if PlayEnd stops this coroutine first.
        while (isSceneLocked)
        {
            yield return new WaitForEndOfFrame();
        }
        pluginManager.ChangeCurSceneDurationFlurry();
    }

    void GymGenerateStar(int value, Vector3 pos)
    {
        // Gym stars are forwarded as a count of 1 carrying the given value.
        GenerateStar(1, value);
    }

    /// <summary>
    /// The scene's star values add up; at 100 the scene is done and its gift is generated
    /// (GameGenerGiftSignal shows the next button). The phone posts the scene's photo and the stars
    /// bring fans, then the gift popup opens; its close (mPopupClosedSingnal) shows the bubble.
    /// </summary>
    void GenerateStar(int count, int value)
    {
        starScore += value;
        // Proceeds only on the call that carries the total across 100. With 90 already scored, a
        // value of 20 gives 110, and 110-20=90 is below 100, so it proceeds. A following value of
        // 5 gives 115, and 115-5=110 is not below 100, so it returns.
        if (starScore < 100 || starScore - value >= 100)
            return;
        TallenorSignals.GameGenerGiftSignal.Dispatch();
        // The 4:3 main-camera screenshot is taken before any popup is added, so the image shows
        // the scene without them.
        gameData.GiftShowTexture = CommonKit.GetScreenShot(4f / 3f, Camera.main);
        gameData.ShowGetStarMobile = true;
        AppModalHandle gift = new AppModalHandle("Gift");
        gift.CloseCompleteEvent += h => gameData.mPopupClosedSingnal.Dispatch("Gift");
        AppModalHandle phone = new AppModalHandle("Panel_mobile", IModalMaskType.NonMasked);
        phone.CloseCompleteEvent += h => modalityManager.Add(gift);
        modalityManager.Add(phone);
    }

    protected virtual void OnButtonClickByName(string pName)
    {
    }

    protected virtual void OnButtonClickById(TallenorUIButtonId pId)
    {
        // Each click records how the next scene is entered before dispatching the load; IDs
        // without a case are ignored.
        switch (pId)
        {
            case TallenorUIButtonId.BackHome:
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                loadLevelSignal.Dispatch(backSceneId);
                break;

            case TallenorUIButtonId.NextScene:
                // Only CoverShoot and Photo log a completion event on Next. The label comes from
                // the plugin manager, using gameData's current ID.
                if (curSceneId == GameSceneID.CoverShoot || curSceneId == GameSceneID.Photo)
                {
                    string tLogEvent = "Scene_Complete_" + pluginManager.GetFlurryStringBySceneId(gameData.CurSceneID);
                    pluginManager.LogEvent(tLogEvent);
                }

                gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                loadLevelSignal.Dispatch(nextSceneId);
                break;

            case TallenorUIButtonId.BubbleButton:
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Thought_Bubble_Click;
                loadLevelSignal.Dispatch(bubbleSceneId);
                break;
        }
    }
}
