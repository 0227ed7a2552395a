/*
 * Starting GameContext in GameContextView.Awake runs mapBindings. It registers shared models,
 * interface services, every concrete signal type and signal-to-command pairs with the injector,
 * then the components already on the context view's object. GameContextView forwards finger
 * gestures into static signals and keeps itself alive across scene loads. In Start it subscribes
 * to UI button ids and level loads before entering the cover page. After that page loads, the age
 * gate popup opens, and the start button leads to the map only while no age gate is in progress.
 */
using System;
using UnityEngine;
using TabTale;
using TabTale.Publishing;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;

/// <summary>
/// The game's context: binds every model, service, signal and command that the views inject.
/// The root views live on the context view's object and are bound to those instances.
/// </summary>
public class GameContext : MVCSContext
{
    public GameContext(MonoBehaviour view) : base(view) { }

    /// <summary>
    /// Binding order matters here: every binding must exist before the context is used. Later lines
    /// overwrite nothing, because each type is bound once.
    /// </summary>
    protected override void mapBindings()
    {
        // Reuses the GameData the session already built, or builds one, whose constructor also
        // makes it GameData.Instance. Either way, injected code and code reading the static
        // Instance see the same object.
        injectionBinder.Bind<GameData>().ToValue(GameData.Instance ?? new GameData());
        // ToSingleton makes the injector build one instance on first request and hand that same
        // object to every later injection.
        injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
        injectionBinder.Bind<InventoryStateModel>().ToSingleton();
        injectionBinder.Bind<StagramStateModel>().ToSingleton();
        injectionBinder.Bind<GameMakeupController>().ToSingleton();
        injectionBinder.Bind<TallenorAssetsManager>().ToSingleton();
        injectionBinder.Bind<IAPConfigModel>().ToSingleton();
        injectionBinder.Bind<LeaderboardConfigModel>().ToSingleton();
        injectionBinder.Bind<AchievementsConfigModel>().ToSingleton();
        injectionBinder.Bind<NetworkCheck>().ToSingleton();
        // Without ToSingleton, these data types are built afresh for each injection, so two
        // holders never share one.
        injectionBinder.Bind<TallenorUICategoryData>().To<TallenorUICategoryData>();
        injectionBinder.Bind<TallenorAssetData>().To<TallenorAssetData>();
        injectionBinder.Bind<TallenorMakeupPaintKit>().To<TallenorMakeupPaintKit>();

        // Callers inject the interface and receive the one implementation instance bound behind
        // it.
        injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton();
        injectionBinder.Bind<IRewardedAds>().To<RewardedAdsService>().ToSingleton();
        // The same object is bound under both its interface and its concrete type, so code asking
        // for either gets one shared back-button service.
        var backButtonService = new BackButtonService();
        injectionBinder.Bind<IBackButtonService>().ToValue(backButtonService);
        injectionBinder.Bind<BackButtonService>().ToValue(backButtonService);
        injectionBinder.Bind<ISocialService>().To<SocialService>().ToSingleton();
        injectionBinder.Bind<IBillingService>().To<BillingService>().ToSingleton();
        injectionBinder.Bind<IAnalyticsService>().To<AnalyticsService>().ToSingleton();
        injectionBinder.Bind<ILocationManager>().To<LocationManager>().ToSingleton();
        injectionBinder.Bind<IRateUsService>().To<RateUsService>().ToSingleton();

        // Every signal class of the game and of the framework is one shared instance.
        foreach (var assembly in new[] { typeof(GameContext).Assembly, typeof(GameView).Assembly })
            foreach (Type type in assembly.GetTypes())
                if (typeof(BaseSignal).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericType && type.Namespace != "strange.extensions.signal.impl")
                    injectionBinder.Bind(type).ToSingleton();

        // Dispatching one of these signals runs the bound command, which the command binder builds
        // for that dispatch.
        commandBinder.Bind<GameLoadLevelSignal>().To<GameLoadLevelCommand>();
        commandBinder.Bind<GameShowMiniStoreSignal>().To<GameShowMiniStoreCommand>();
        commandBinder.Bind<CreateUICategorySignal>().To<CreateUICategoryCommand>();
        commandBinder.Bind<GameMakeupSetupSignal>().To<GameMakeupSetupCommand>();
        commandBinder.Bind<GameSpaSetupSignal>().To<GameSpaSetupCommand>();
        commandBinder.Bind<SpaCleanMainPaintSignal>().To<SpaCleanMainPaintCommand>();
        commandBinder.Bind<RequestPickImageByAlbumSignal>().To<RequestPickImageByAlbumCommand>();
        commandBinder.Bind<GameShowRateUsSignal>().To<GameShowRateUsCommand>();
        commandBinder.Bind<SaveImageSignal>().To<SaveImageCommand>();

        // The root views are not created here. They must already be components on the context
        // view's GameObject, and GetComponent supplies whatever is found there.
        GameObject root = contextView.gameObject;
        injectionBinder.Bind<GameMainController>().ToValue(root.GetComponent<GameMainController>());
        injectionBinder.Bind<GamePluginManager>().ToValue(root.GetComponent<GamePluginManager>());
        injectionBinder.Bind<TallenorDialogManager>().ToValue(root.GetComponent<TallenorDialogManager>());
        injectionBinder.Bind<GamePlayerDressController>().ToValue(root.GetComponent<GamePlayerDressController>());
        injectionBinder.Bind<SoundManager>().ToValue(root.GetComponent<SoundManager>());
    }
}

/// <summary>
/// The boot scene's root: starts the context, keeps the root views across scene loads and opens
/// the cover page with its age gate; the start button leads to the map.
/// </summary>
public class GameContextView : ContextView
{
    void Awake()
    {
        // Keeps this object, and with it the root view components bound in mapBindings, alive when
        // scenes change.
        DontDestroyOnLoad(gameObject);
        context = new GameContext(this).Start();
        // The recognised gestures reach the game through its signals.
        var gestures = gameObject.AddComponent<FingerGestures>();
        // Each gesture event hands its arguments straight to the matching signal's Dispatch, so
        // listeners receive the raw gesture data.
        gestures.OnDrag += TallenorSignals.DragGestureSignal.Dispatch;
        gestures.OnPinch += TallenorSignals.PinchGestureSignal.Dispatch;
        gestures.OnSwipe += TallenorSignals.SwipeGestureSignal.Dispatch;
        gestures.OnFingerDown += TallenorSignals.DownEventSignal.Dispatch;
        gestures.OnFingerUp += TallenorSignals.UpEventSignal.Dispatch;
        // Lets any code switch gesture recognition off or on by dispatching a bool, without
        // holding the component.
        TallenorSignals.EnableFingerGestureSignal.AddListener(on => gestures.enabled = on);
    }

    void Start()
    {
        // Both listeners are added before entering the cover page, so that page's load-finished
        // dispatch reaches OnLevelLoaded.
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(OnUIButtonById);
        GameData.Instance.loadLevelFinishedSignal.AddListener(OnLevelLoaded);
        // Runs in Start, after every Awake, so the context started in Awake has already set
        // GameData.Instance.
        GameMainController.Instance.EnterScene(GameSceneID.CoverPage);
    }

    // The cover page asks for the player's age (the age gate shows until its popup records it).
    void OnLevelLoaded()
    {
        // Level loads of every other scene pass through without effect.
        if (GameData.Instance.CurSceneID == GameSceneID.CoverPage)
            GameMainController.Instance.ShowAgeGatePopup();
    }

    void OnUIButtonById(TallenorUIButtonId id)
    {
        // The press is ignored unless the start button comes from the cover page and no age gate
        // is being processed, so the age prompt cannot be skipped.
        if (id == TallenorUIButtonId.CoverPage_Start && GameData.Instance.CurSceneID == GameSceneID.CoverPage
            && !GameMainController.Instance.ProcessingAgeGate)
            GameMainController.Instance.EnterScene(GameSceneID.Map);
    }
}
