/*
 * Acts as the scene-wide singleton hub. Once the mediation framework registers it, it restores the
 * saved character, face and name records into the shared game data. It listens for scene-lock
 * signals to raise a lock mask and mini store, and offers helpers for touch, popups, achievements,
 * leaderboards and purchases. A ranking of show entries is kept as JSON strings in the persisted
 * record: seeded on Start, re-ranked and partly regenerated when the app regains focus, and read
 * back by index or name. Purchase checks try the inventory model, then the billing service,
 * writing found purchases into inventory. On Android a restore coroutine waits for network and
 * billing before reconciling bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using strange.extensions.mediation.impl;
using LitJson;
using System.Linq;
using System;

/// <summary>
/// 总控制器
/// </summary>
public class GameMainController : GameView {
	#region Fields/Properties
	/// <summary>
	/// The one registered controller; Instance returns null until OnRegister has stored it, so
	/// callers must not read it earlier.
	/// </summary>
	private static GameMainController instance = null;

    /// <summary>
    /// Mask component that SetTouchEnable drives and GetTouchEnable reads; touch counts as enabled
    /// exactly when no mask is present.
    /// </summary>
    [SerializeField]
    ScreenMaskControl m_ScreenMask;
	/// <summary>
	/// May be left unassigned in the scene; the static UICamera property looks it up by tag on
	/// first use and caches it here.
	/// </summary>
	public Camera m_UICamera;
	#region Class instance
	/// <summary>
	/// These properties are filled by the injection framework; OnRegister and Start read several of
	/// them at once, so they must be bound before this view registers.
	/// </summary>
	[Inject]
	public GameRecordStateModel gameRecord{ set; get; }
	[Inject]
	public GameData gameData{ set; get; }
	[Inject]
	public NetworkCheck networkCheck { set; get; }
	[Inject]
	public IModalityManager modalityManager { get; set; }
	[Inject]
	public InventoryStateModel inventoryStateModel { get; set; }

	[Inject]
	public GameLoadLevelSignal loadLevelSignal { get; set; }
	[Inject]
	public ISocialService socialService { get; set; }
	[Inject]
	public IAPConfigModel m_IAPConfigModel { get; set; }
	[Inject]
	public IBillingService m_BillingService { get; set; }
	[Inject]
	public RequestShowLeaderboardSignal showLeaderboardSignal{ set; get; }
	[Inject]
	public LeaderboardConfigModel leaderboardConfigModel{ set; get; }
	[Inject]
	public AchievementsConfigModel achieveConfigModel{ set; get; }
	
	[Inject]
	public StagramStateModel m_StagramStateModel{ set; get; }

	[Inject]
	public RequestShowAchievementsSignal showAchievementsSignal{ set; get; }

	[Inject]
	public BillerInitDoneSignal billerInitDoneSignal { set; get; }
	[Inject]
	public PsdkSessionStartSignal sessionStartSignal { set; get; }
	[Inject]
	public GameShowMiniStoreSignal showMiniStoreSignal { set; get; }
	#endregion

	#region AppActivityIndicator
	/// <summary>
	/// Guards the native activity indicator so repeated Start calls are ignored until
	/// StopActivityIndicator clears it.
	/// </summary>
	bool mIndicatorIsShowing = false;
	string indicatorText = string.Empty;
	#endregion


	/// <summary>
	/// Set while a lock-mask request is being handled and cleared one frame later in ShowMiniStore,
	/// so several lock-mask events in the same frame raise only one popup.
	/// </summary>
	bool openMiniStore = false;
	/// <summary>
	/// 实例化单例
	/// </summary>
	public static GameMainController Instance {
		get {
			return instance;
		}
	}
    #endregion
    #region Monobehaviour Lifecycle
    /// <summary>
    /// Called when [register].
    /// </summary>
	protected override void OnRegister() {
        base.OnRegister();
        // A second controller destroys its own component and returns before adding listeners, so
        // the scene-lock handlers are registered only once.
        if (instance != null) {
            GameObject.Destroy(this);
            return;
        }

        instance = this;
        TallenorSignals.sceneLockMaskSignal.AddListener(onShowLockMaskEvent);
        TallenorSignals.sceneLockAutoToMiniStore.AddListener(onAutoToMiniStore);
        gameData.mSaveAndClosePhotoSignal.AddListener(() => EnterScene(GameSceneID.Map)); // back to the map, whose feed shows the photo

		// Start copies this flag again, so both paths see the same value.
		gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;
        // A negative stored index means no saved choice: the current role is saved. Otherwise the
        // saved index replaces the role, e.g. a stored 2 sets curRole to the enum value 2.
        if (gameRecord.GetCharacterRecordIndex < 0) {
            gameRecord.GetCharacterRecordIndex = (int)gameData.curRole;
        } else {
            gameData.curRole = (GameCharacterTypes)gameRecord.GetCharacterRecordIndex;
        }
        // Each saved string is one character record in JSON. Only types already keyed in the
        // character dictionary are restored; records of any other type are dropped.
        List<string> tmpList = gameRecord.GetCharacterRecordDataList;
        for (int i = 0; i < tmpList.Count; i++) {
            TallenorCharacterRecordData tempChar = JsonMapper.ToObject<TallenorCharacterRecordData>(tmpList[i]);
            if (gameData.GetCharacterDic.Keys.Contains(tempChar.selfCharacterType)) {
                gameData.AddCharacterRecord(tempChar.selfCharacterType, tempChar);
            }
        }
        // Face data is applied only when saved entries exist; InitDesignFaceDataByRecord runs
        // after all values are added so it sees the full set.
        if (gameRecord.GetCharacterFaceRecordList.Count > 0) {

            Dictionary<DesignFaceStep, int> dic = GetRecordDesignFaceData(gameRecord.GetCharacterFaceRecordList);
            foreach (DesignFaceStep key in dic.Keys) {
                gameData.AddDesignFaceData(key, dic[key]);
            }
            gameData.InitDesignFaceDataByRecord();
        }

        // Rewrites the saved list from the dictionary, so records dropped above disappear and
        // every known character, restored or default, is saved again.
        List<string> tmpListChar = new List<string>();
        foreach (KeyValuePair<GameCharacterTypes, TallenorCharacterRecordData> item in gameData.GetCharacterDic) {
            tmpListChar.Add(item.Value.ToJsonString());
        }
        gameRecord.GetCharacterRecordDataList = tmpListChar;


        // The name is restored only when its key exists; otherwise curCharacterName keeps its
        // current value.
        if (gameRecord.HasKey(gameData.characterNameKey)) {
            gameData.curCharacterName = gameRecord.GetString(gameData.characterNameKey);
        }

		SceneTranstionFinished = true;

        // Off Android this coroutine ends at once; on Android it waits for network and billing
        // before restoring purchases.
        StartCoroutine(StartRestoreProcess());


	}


	/// <summary>
	/// Removes only the two scene-lock listeners added in OnRegister before the base teardown.
	/// </summary>
	protected override void OnUnRegister() {
        TallenorSignals.sceneLockMaskSignal.RemoveListener(onShowLockMaskEvent);
        TallenorSignals.sceneLockAutoToMiniStore.RemoveListener(onAutoToMiniStore);
        base.OnUnRegister();
	}

    protected override void Start() {
        base.Start();

        gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;
        Debug.LogWarning("Is App New Installed ? " + gameData.AppIsNewInstalled + " Current Version : " + gameRecord.AppVersion);
        // A fresh install starts with interstitials off; LimitInsterstitialShow turns them on
        // after 180 seconds. An existing install allows them at once.
        shouldShowInsterstitial = !gameData.AppIsNewInstalled;
        if (gameData.AppIsNewInstalled) {
            StartCoroutine(LimitInsterstitialShow());
        }
        // Set it ready to collect Input Events
        SceneTranstionFinished = true;
        // Seeds the ranking list, but only when the saved list is empty, so later launches keep
        // the stored entries.
        InitRankPlayerVideoDatas();
    }

    /// <summary>
    /// Requires Instance to be set; on the first read with no camera assigned it finds the object
    /// tagged UICamera and caches its Camera.
    /// </summary>
    public static Camera UICamera {
        get {
            if (Instance.m_UICamera == null) {
                Instance.m_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            }
            return Instance.m_UICamera;
        }
    }

    void OnApplicationQuit() {
    }

    /// <summary>
    /// On regaining focus, stale reward data is cleared first and then the ranking is refreshed;
    /// both use the time since CloseAppTime.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        if (focus) {
            ClearExistRvDatas();
            RefreshRankRecordVideos();
        }

    }
    #endregion

    void ClearExistRvDatas() {
        // Minutes are truncated, so 5 minutes 59 seconds gives 5 and clears nothing, while 6
        // minutes clears the reward data and tells buttons to refresh.
        TimeSpan ts = DateTime.Now - gameRecord.CloseAppTime;
        int minuteDifferent = (int)ts.TotalMinutes;
        if (minuteDifferent > 5) {
            gameData.ClearExistRvButtonData();

            TallenorSignals.refreshButtonRvSignal.Dispatch();
        }

    }


    /// <summary>
    /// Turns saved "Step,value" strings into a step-to-value map, e.g. "Eye,3" gives Eye mapped to
    /// 3. This is the same format CreateRandomVideoData writes into morphData.
    /// </summary>
    Dictionary<DesignFaceStep, int> GetRecordDesignFaceData(List<string> pFaceDataList) {
        Dictionary<DesignFaceStep, int> _facemorphDataDict = new Dictionary<DesignFaceStep, int>();
        for (int i = 0; i < pFaceDataList.Count; i++) {
            // Empty entries and entries with an empty step name are skipped.
            if (string.IsNullOrEmpty(pFaceDataList[i])) {
                continue;
            }
            string[] _strs = pFaceDataList[i].Split(new char[] { ',' });
            if (string.IsNullOrEmpty(_strs[0])) {
                continue;
            }

            // An unknown step name makes Enum.Parse throw, and a missing or non-numeric value
            // after the comma makes the value read below throw.
            DesignFaceStep _tmpStep = (DesignFaceStep)Enum.Parse(typeof(DesignFaceStep), _strs[0]);
            // A later entry for the same step replaces the earlier one, so the last saved value
            // wins.
            if (_facemorphDataDict.ContainsKey(_tmpStep)) {
                _facemorphDataDict.Remove(_tmpStep);
            }
            int _value = int.Parse(_strs[1]);
            _facemorphDataDict.Add(_tmpStep, _value);

        }
        return _facemorphDataDict;
    }


    /// <summary>
    /// The first call wins; the text is kept and the small Android style is set before the
    /// indicator starts.
    /// </summary>
    public void StartActivityIndicator(string pIndicatorText) {
        if (mIndicatorIsShowing)
            return;

        mIndicatorIsShowing = true;
        indicatorText = pIndicatorText;
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
    }

    /// <summary>
    /// Does nothing unless an indicator was started through StartActivityIndicator.
    /// </summary>
    public void StopActivityIndicator() {
        if (!mIndicatorIsShowing)
            return;

        mIndicatorIsShowing = false;
        indicatorText = string.Empty;
        Handheld.StopActivityIndicator();
    }

    /// <summary>
    /// On Android and iOS this tests the first active touch, so it should only be read while a
    /// touch exists; other platforms test the mouse pointer.
    /// </summary>
    public bool IsUITouched {
        get {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId); 
            } 
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();


        }
    }


    #region public method
    #region gameRecord
    /// <summary>
    /// The guide counts as finished once the saved guide index reaches 3.
    /// </summary>
    public bool isGuideOver {
        get {
            return gameRecord.curGuideIndex >= 3;
        }
    }
    public bool SceneTranstionFinished { get; set; }

    /// <summary>
    /// Missing rank (negative) counts as 99, and other values are clamped to 1..99 before dividing
    /// by 20. E.g. 45 gives level 3, 99 gives 5, and -1 also gives 5.
    /// </summary>
    public int curRankLevel {
        get {
            int _pValue = gameRecord.rankValue < 0 ? 99 : Mathf.Clamp(gameRecord.rankValue, 1, 99);
            int _pLevel = _pValue / 20 + 1;
            return _pLevel;
        }
    }

    #region scene lock mask
    /// <summary>
    /// Enables touch before starting the coroutine so the lock popup can be used, and ignores
    /// requests while one is already in progress.
    /// </summary>
    void onShowLockMaskEvent(bool pAutoOpenStore) {
        if (openMiniStore) {
            return;
        }

        openMiniStore = true;
        GameMainController.Instance.SetTouchEnable(true);
        StartCoroutine(ShowMiniStore(pAutoOpenStore));
    }

    /// <summary>
    /// Only a locked current scene gets the non-masked lock popup. With the auto flag it also
    /// dispatches the auto-to-store signal, which onAutoToMiniStore turns into a mini-store
    /// request.
    /// </summary>
    IEnumerator ShowMiniStore(bool pAutoToStore) {
        
        if (getCurSceneLock) {
            modalityManager.Add(new AppModalHandle("SceneLockMaskPerfab", IModalMaskType.NonMasked));
            if (pAutoToStore) {
                TallenorSignals.sceneLockAutoToMiniStore.Dispatch(1);
            }
        }
        // Waits for the end of the frame before clearing the guard, so requests in the same frame
        // stay blocked.
        yield return new WaitForEndOfFrame();
        openMiniStore = false;
    }

    // The lock mask of a locked scene leads on to its mini store.
    void onAutoToMiniStore(int pStore) {
        showMiniStoreSignal.Dispatch(true);
    }

    /// <summary>
    /// Pushes a named popup through the modality manager, masked unless the caller asks otherwise.
    /// </summary>
    public void ShowPopup(string name, IModalMaskType type = IModalMaskType.Masked) {
        modalityManager.Add(new AppModalHandle(name, type));
    }

    /// <summary>
    /// A product is locked exactly when IsPurchased is false, and owning the full version unlocks
    /// every product.
    /// </summary>
    public bool GetProdectIsLocked(GameProductId pId) {
        bool _pIsPlayerHas = IsPurchased(pId);
        return !_pIsPlayerHas;

    }
    /// <summary>
    /// 获取场景是否已解锁
    /// </summary>
    /// <param name="pId"></param>
    /// <returns></returns>
    public bool GetSceneIsLocked(GameSceneID pId) {
        // Only Clinic, CoverShoot and Spa are tied to products; every other scene is always
        // unlocked.
        bool _pIsLocked = false;
        switch (pId) {
            case GameSceneID.Clinic:
                _pIsLocked = GetProdectIsLocked(GameProductId.Clinic);
                break;
            case GameSceneID.CoverShoot:
                _pIsLocked = GetProdectIsLocked(GameProductId.Photo);
                break;
            case GameSceneID.Spa:
                _pIsLocked = GetProdectIsLocked(GameProductId.Spa);
                break;
            default:
                _pIsLocked = false;
                break;
        }
        return _pIsLocked;
    }

    /// <summary>
    /// 当前场景是否已解锁
    /// </summary>
    public bool getCurSceneLock {
        // Reads the scene id from game data each time, so it follows scene changes without
        // caching.
        get {
            return GetSceneIsLocked(gameData.CurSceneID);
        }
    }
    /// <summary>
    /// 控制touch就可用
    /// </summary>
    /// <param name="enable"></param>
	public void SetTouchEnable(bool enable) {
        // Passes straight to the screen mask; GetTouchEnable reports the result by checking
        // whether a mask is present.
        m_ScreenMask.SetTouchEnable(enable);
	}

	public bool GetTouchEnable() {
        return !m_ScreenMask.IsMaskPresent;
	}
    #endregion

    #region Insterstitial
    public bool shouldShowInsterstitial { get; set; }

    /// <summary>
    /// Polls once per frame until 180 seconds of game time have passed. E.g. started at t=12, it
    /// enables interstitials once Time.time reaches 192.
    /// </summary>
    IEnumerator LimitInsterstitialShow() {
        float pLimitTime = Time.time + 180.0f;
        while (pLimitTime > Time.time) {
            yield return new WaitForEndOfFrame();
        }
        shouldShowInsterstitial = true;
    }
    #endregion

    #region Age Gate Popup Info
    /// <summary>
    /// True from showing the age-gate popup until its close event fires, so repeated calls cannot
    /// stack popups.
    /// </summary>
    bool processingAgeGate = false;

    public string AgeGatePopupKey {
        get {
            return "AgeGatePopupShowed";
        }
    }

    public string AgeGateAgeKey {
        get {
            return "GameAgeKey";
        }
    }

    public bool ProcessingAgeGate {
        get {
            return processingAgeGate;
        }
    }

    /// <summary>
    /// Shows the popup only when the record has no AgeGatePopupKey entry and none is open. The
    /// handle is kept so the close handler can unsubscribe itself.
    /// </summary>
    public void ShowAgeGatePopup() {
        if (gameRecord.HasKey(AgeGatePopupKey)) {
            return;
        }

        if (processingAgeGate) {
            return;
        }
        processingAgeGate = true;
        ageGateModalHandle = modalityManager.Add(new AppModalHandle("GameAgeGatePopup", IModalMaskType.NonMasked));
        ageGateModalHandle.CloseCompleteEvent += onAgeGatePopupClose;
    }

    IModalHandle ageGateModalHandle;
    /// <summary>
    /// Unsubscribes and clears the flag, so a later call can show the popup again as long as the
    /// record key is still absent.
    /// </summary>
    private void onAgeGatePopupClose(IModalHandle pModalHandle) {
        if(ageGateModalHandle != null) {
            ageGateModalHandle.CloseCompleteEvent -= onAgeGatePopupClose;
        }
        processingAgeGate = false;
    }
    #endregion

    #region 排位系统/GameCenter

    bool hasAuthenticated = false;
    bool billingServiceIsReady = false;
    /// <summary>
    /// The handler is subscribed before the coroutine starts, so the result of the Init call below
    /// reaches onAuthenticateEvent.
    /// </summary>
    public void ProcessAuthenticateGameCenter() {
        Debug.LogError("Initialize social service");
        socialService.onAuthenticateEvent += onAuthenticateEvent;
        StartCoroutine(AuthenticateGameCenter());
    }

    /// <summary>
    /// Polls every half second until a connection exists, then initialises the social service only
    /// if it is not yet authenticated.
    /// </summary>
    IEnumerator AuthenticateGameCenter() {
        bool pHasNet = networkCheck.HasInternetConnection();
        while (!pHasNet) {
            yield return new WaitForSeconds(0.5f);
            pHasNet = networkCheck.HasInternetConnection();
        }

        if (!socialService.IsAuthenticated) {
            socialService.Init();
        }


    }

    /// <summary>
    /// On success the saved fans value is posted as the fame leaderboard score and the
    /// authentication state is cached.
    /// </summary>
    void onAuthenticateEvent(bool success) {
        Debug.LogWarning("onAuthenticateEvent " + success);
        if (success) {
            SetLeaderboardScore("leaderboard_fame_factor", gameRecord.fansValue);
            hasAuthenticated = socialService.IsAuthenticated;
        }
    }

    /// <summary>
    /// Three outcomes: no connection shows the offline popup; connected but unauthenticated starts
    /// authentication and shows the no-service popup; otherwise the leaderboard signal is sent.
    /// </summary>
    public void ShowLeaderboard() {


        if (networkCheck.HasInternetConnection()) {
            Debug.Log("PassedConnectionCheck");
            if (socialService.IsAuthenticated) {
                Debug.Log("LeaderBoardButton.IsAuthenticated");
				showLeaderboardSignal.Dispatch();
            } else {
                socialService.Authenticate();
                networkCheck.ShowNoSocialServicePopup();

            }
        } else {
            networkCheck.ShowNoConnectionPopup();
        }
    }

    /// <summary>
    /// Same connection and authentication flow as ShowLeaderboard, but dispatches the achievements
    /// signal.
    /// </summary>
    public void ShowAchievements() {


        if (networkCheck.HasInternetConnection()) {
            Debug.LogError("PassedConnectionCheck");
            if (socialService.IsAuthenticated) {
                Debug.LogError("LeaderBoardButton.IsAuthenticated");
                showAchievementsSignal.Dispatch();
            } else {
                socialService.Authenticate();
                networkCheck.ShowNoSocialServicePopup();

            }
        } else {
            networkCheck.ShowNoConnectionPopup();
        }


    }
    /// <summary>
    /// Config names are turned into platform ids through the config model before reporting.
    /// </summary>
    public void SetAchievementProgress(string pAchieveName, int pProgress) {
        string _pAchieveId = achieveConfigModel.GetAchievementId(pAchieveName);
        socialService.ReportProgress(_pAchieveId, pProgress);
    }



    /// <summary>
    /// The leaderboard name is resolved to its id by the config model and the score is sent under
    /// that id.
    /// </summary>
    public void SetLeaderboardScore(string pLeaderboardName, int pScore) {
        string _pLeaderBoardId = leaderboardConfigModel.GetLeaderboardId(pLeaderboardName);
        socialService.SetPlayerScore(_pLeaderBoardId, pScore);
    }

    /// <summary>
    /// Counts distinct dress ids; a repeated id returns before anything is saved or reported.
    /// </summary>
    public void SetDressupAchievements(string pDressId) {
        if (gameRecord.dressupAchievementsList.Contains(pDressId)) {
            return;
        }
        gameRecord.dressupAchievementsList.Add(pDressId);
        // Assigns the grown list back through the property setter; adding in place goes only
        // through the getter.
        gameRecord.dressupAchievementsList = gameRecord.dressupAchievementsList;
        string _achieveStr = string.Empty;
        // Tiers fire only when the count equals 10, 50 or 150. Since the count grows by one per
        // new id, each tier is reported once, at 100 percent, with an analytics event.
        switch (gameRecord.dressupAchievementsList.Count) {
            case 10:
                _achieveStr = "FashionistaI";
                break;
            case 50:
                _achieveStr = "FashionistaII";
                break;
            case 150:
                _achieveStr = "FashionistaIII";
                break;

        }
        if (!string.IsNullOrEmpty(_achieveStr)) {
			GamePluginManager.Instance.LogEvent("Achievement_" + _achieveStr + "_Reached");
			socialService.ReportProgress(achieveConfigModel.GetAchievementId(_achieveStr), 100d);
            Debug.LogError("Achievement " + _achieveStr);
        }

    }

    /// <summary>
    /// Same pattern as SetDressupAchievements, with makeup tiers at 10, 30 and 80 distinct ids.
    /// </summary>
    public void SetMakeupAchievements(string pMakeupId) {
        if (gameRecord.makeupAchievementsList.Contains(pMakeupId)) {
            return;
        }
        gameRecord.makeupAchievementsList.Add(pMakeupId);
        gameRecord.makeupAchievementsList = gameRecord.makeupAchievementsList;
        string _achieveStr = string.Empty;
        switch (gameRecord.makeupAchievementsList.Count) {
            case 10:
                _achieveStr = "MakeoverMagicianI";
                break;
            case 30:
                _achieveStr = "MakeoverMagicianII";
                break;
            case 80:
                _achieveStr = "MakeoverMagicianIII";
                break;

        }
        if (!string.IsNullOrEmpty(_achieveStr)) {
			GamePluginManager.Instance.LogEvent("Achievement_" + _achieveStr + "_Reached");
			socialService.ReportProgress(achieveConfigModel.GetAchievementId(_achieveStr), 100d);
            Debug.LogError("Achievement " + _achieveStr);
        }
    }

    /// <summary>
    /// Same pattern for dance move indices, with tiers at 3, 8 and 16 distinct indices.
    /// </summary>
    public void SetDanceMovesAchievements(int pIndex) {
        if (gameRecord.danceMovesAchievementsList.Contains(pIndex)) {
            return;
        }
        gameRecord.danceMovesAchievementsList.Add(pIndex);
        gameRecord.danceMovesAchievementsList = gameRecord.danceMovesAchievementsList;
        string _achieveStr = string.Empty;
        switch (gameRecord.danceMovesAchievementsList.Count) {
            case 3:
                _achieveStr = "ChoreographyStarI";
                break;
            case 8:
                _achieveStr = "ChoreographyStarII";
                break;
            case 16:
                _achieveStr = "ChoreographyStarIII";
                break;

        }
        if (!string.IsNullOrEmpty(_achieveStr)) {
			GamePluginManager.Instance.LogEvent("Achievement_" + _achieveStr + "_Reached");
			socialService.ReportProgress(achieveConfigModel.GetAchievementId(_achieveStr), 100d);
            Debug.LogError("Achievement " + _achieveStr);
        }
    }

    /// <summary>
    /// Keeps a running total under its own key, created as 0 on first use and never allowed below
    /// 0.
    /// </summary>
    public void SetGymAchievements(int pNum) {
        string _pKey = "GymAchievements";
        if (!gameRecord.HasKey(_pKey)) {
            gameRecord.SetData(_pKey, 0);
        }
        int _pLastNum = Mathf.Clamp(gameRecord.GetInt(_pKey) + pNum, 0, System.Int32.MaxValue);
        gameRecord.SetData(_pKey, _pLastNum);
        string _achieveStr = string.Empty;
        // Only an exact total triggers a tier. E.g. 3 plus 2 reaches 5 and reports the second
        // tier, but 4 plus 2 gives 6 and skips it.
        switch (_pLastNum) {
            case 2:
                _achieveStr = "FitnessFreakI";
                break;
            case 5:
                _achieveStr = "FitnessFreakII";
                break;
            case 20:
                _achieveStr = "FitnessFreakIII";
                break;

        }
        if (!string.IsNullOrEmpty(_achieveStr)) {
			GamePluginManager.Instance.LogEvent("Achievement_" + _achieveStr + "_Reached");
			socialService.ReportProgress(achieveConfigModel.GetAchievementId(_achieveStr), 100d);
            Debug.LogError("Achievement " + _achieveStr);
        }


    }

    /// <summary>
    /// Same running-total pattern as SetGymAchievements, with tiers at totals of 2, 8 and 16.
    /// </summary>
    public void SetHairSalonAchievements(int pNum) {
        string _pKey = "HairSalonAchievements";
        if (!gameRecord.HasKey(_pKey)) {
            gameRecord.SetData(_pKey, 0);
        }
        int _pLastNum = Mathf.Clamp(gameRecord.GetInt(_pKey) + pNum, 0, System.Int32.MaxValue);
        gameRecord.SetData(_pKey, _pLastNum);
        string _achieveStr = string.Empty;
        switch (_pLastNum) {
            case 2:
                _achieveStr = "HairMasterI";
                break;
            case 8:
                _achieveStr = "HairMasterII";
                break;
            case 16:
                _achieveStr = "HairMasterIII";
                break;

        }
        if (!string.IsNullOrEmpty(_achieveStr)) {
			GamePluginManager.Instance.LogEvent("Achievement_" + _achieveStr + "_Reached");
			socialService.ReportProgress(achieveConfigModel.GetAchievementId(_achieveStr), 100d);
            Debug.LogError("Achievement " + _achieveStr);
        }


    }

    /// <summary>
    /// A negative rank means not yet ranked, and nothing is reported.
    /// </summary>
    public void SetLeagueAchievements() {
        if (gameRecord.rankValue < 0) {
            return;
        }
        // Unlike curRankLevel this is not clamped. E.g. rankValue 65 gives level 4, 45 gives 3 and
        // 10 gives 1. A marker key per level makes each report happen once, and other levels
        // report nothing.
        int _pLevel = gameRecord.rankValue / 20 + 1;
        switch (_pLevel) {
            case 4:
                if (!gameRecord.HasKey("LeagueAchievements_4")) {
                    gameRecord.SetData("LeagueAchievements_4", 0);
                    socialService.ReportProgress(achieveConfigModel.GetAchievementId("RisingStar"), 100d);
					GamePluginManager.Instance.LogEvent("Achievement_RisingStar_Reached");
                    Debug.LogError("Achievement RisingStar");
                }
                break;
            case 3:
                if (!gameRecord.HasKey("LeagueAchievements_3")) {
                    gameRecord.SetData("LeagueAchievements_3", 0);
                    socialService.ReportProgress(achieveConfigModel.GetAchievementId("ShootingStar"), 100d);
					GamePluginManager.Instance.LogEvent("Achievement_ShootingStar_Reached");
                    Debug.LogError("Achievement ShootingStar");
                }
                break;
            case 1:
                if (!gameRecord.HasKey("LeagueAchievements_1")) {
                    gameRecord.SetData("LeagueAchievements_1", 0);
                    socialService.ReportProgress(achieveConfigModel.GetAchievementId("SuperStar"), 100d);
					GamePluginManager.Instance.LogEvent("Achievement_SuperStar_Reached");
                    Debug.LogError("Achievement SuperStar");
                }
                break;
        }
    }


    #endregion
    #endregion

    #region gameData
    /// <summary>
    /// Scene changes go through the load-level signal; the save-and-close photo listener set in
    /// OnRegister uses this to return to the map.
    /// </summary>
    public void EnterScene(GameSceneID id) {
        loadLevelSignal.Dispatch(id);
    }

    public bool IsUGUITouched {
        get {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            }
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
    }

    #region count rank videos

    /// <summary>
    /// Builds one entry per rank player name. Entries with index below 50 may use locked items.
    /// Show counts and fans come from tables, and indices past a table's end extend its last value.
    /// </summary>
    void InitRankPlayerVideoDatas() {
        if (gameRecord.RankVideoList.Count < 1) {
            int imageIndex = 1;
            for (int i = 0; i < gameData.GetRankPlayerNames.Length; i++) {
                RecordVideoData data = CreateRandomVideoData(i < 50);
                data.showName = gameData.GetRankPlayerNames[i];

                // Past the table end the last value grows by 5 per step. E.g. a 3-long table at
                // i=5 gives the third value plus 15. Fans use the same rule with 2000 per step.
                int tmpIndex = gameData.GetRankShowsNum.Length > i ? i : gameData.GetRankShowsNum.Length - 1;
                int tmpValue = gameData.GetRankShowsNum[tmpIndex] + (i - tmpIndex) * 5;

                data.showTimesIndex = tmpValue;

                tmpIndex = gameData.GetRankFansLevelsNum.Length > i ? i : gameData.GetRankFansLevelsNum.Length - 1;
                tmpValue = gameData.GetRankFansLevelsNum[tmpIndex] + (i - tmpIndex) * 2000;

                data.fansNum = tmpValue;

                // Avatars cycle through head_1 to head_50 and then wrap back to 1.
                data.avatarImage = "50head/head_" + imageIndex.ToString();
                imageIndex++;
                if (imageIndex == 51) {
                    imageIndex = 1;
                }

                string tempJson = JsonMapper.ToJson(data);
                gameRecord.RankVideoList.Add(tempJson);


            }
            // Assigns the list back through its setter after all entries are added.
            gameRecord.RankVideoList = gameRecord.RankVideoList;
        }

    }

    public int GetRankPlayerCount {
        get {
            return gameRecord.RankVideoList.Count;
        }
    }

    /// <summary>
    /// An index at or past the end yields an empty string, which becomes a new default entry rather
    /// than a parse.
    /// </summary>
    public RecordVideoData GetRecordVideoDataByIndex(int pIndex) {
        string str = GetRecordVideoStringByIndex(pIndex);
        RecordVideoData _pData = string.IsNullOrEmpty(str) ? new RecordVideoData() : JsonMapper.ToObject<RecordVideoData>(str);
        return _pData;

    }


    public string GetRecordVideoStringByIndex(int pIndex) {
        string str = gameRecord.RankVideoList.Count > pIndex ? gameRecord.RankVideoList[pIndex] : string.Empty;
        return str;
    }
    /// <summary>
    /// 通过名字获得排名条目
    /// </summary>
    /// <param name="pName"></param>
    /// <returns></returns>
    public string GetRecordVideoDataByShowName(string pName) {
        // Deserialises entries in order and returns the raw JSON of the first whose showName
        // matches, or an empty string when none does.
        string _pRankStr = string.Empty;
        for (int i = 0; i < gameRecord.RankVideoList.Count; i++) {
            string str = gameRecord.RankVideoList[i];
            RecordVideoData _pData = JsonMapper.ToObject<RecordVideoData>(str);
            if (_pData.showName == pName) {
                _pRankStr = str;
                break;
            }
        }
        return _pRankStr;
    }


    #region 刷新排位
    /// <summary>
    /// Sorts all entries by fans, highest first, and saves them back in that order, so later
    /// index-based reads see the sorted list.
    /// </summary>
    public void RefreshRankDataByLeagueThree() {
        List<RecordVideoData> tmpDataList = new List<RecordVideoData>();
        for (int i = 0; i < GetRankPlayerCount; i++) {
            RecordVideoData data = GetRecordVideoDataByIndex(i);
            tmpDataList.Add(data);
        }
        tmpDataList = tmpDataList.OrderByDescending(item => item.fansNum).ToList();

        // Places the 70th entry just 20 fans below the 69th, e.g. 5000 above gives 4980; the list
        // needs at least 70 entries.
        tmpDataList[69].fansNum = tmpDataList[68].fansNum - 20;

        List<string> tempStrList = new List<string>();
        for (int i = 0; i < tmpDataList.Count; i++) {
            tempStrList.Add(JsonMapper.ToJson(tmpDataList[i]));
        }
        gameRecord.RankVideoList = tempStrList;
    }

    /// <summary>
    /// Sorts by fans and then overwrites two distinct random entries from indices 70 to 99 (the
    /// upper bound is exclusive), so the list needs at least 100 entries.
    /// </summary>
    public void RefreshRankDataByLeagueFour() {
        List<RecordVideoData> tmpDataList = new List<RecordVideoData>();
        for (int i = 0; i < GetRankPlayerCount; i++) {
            RecordVideoData data = GetRecordVideoDataByIndex(i);
            tmpDataList.Add(data);
        }
        tmpDataList = tmpDataList.OrderByDescending(item => item.fansNum).ToList();
        int _pLastIndex = -1;
        for (int i = 0; i < 2; i++) {   //因为再Four层级条目少，所以只要取两个点就行

            int startIndex = UnityEngine.Random.Range(70, 100);
            while (startIndex == _pLastIndex) {
                startIndex = UnityEngine.Random.Range(70, 100);
            }
            _pLastIndex = startIndex;
            // Both picks land just above the player, e.g. fansValue 1000 gives 1012 for the first
            // pick and 1039 for the second.
            tmpDataList[_pLastIndex].fansNum = gameRecord.fansValue + 12 + 27 * i;

        }
        List<string> tempStrList = new List<string>();
        for (int i = 0; i < tmpDataList.Count; i++) {
            tempStrList.Add(JsonMapper.ToJson(tmpDataList[i]));
        }
        gameRecord.RankVideoList = tempStrList;

    }


    public void RefreshRankRecordVideos() {

        // Skipped for unranked players and until at least 5 shows are completed.
        if (gameRecord.rankValue < 0) {
            return;
        }
        if (gameRecord.ShowCompleteTimes < 5) {
            return;
        }

        TimeSpan ts = DateTime.Now - gameRecord.CloseAppTime;
        float hourDifferent = (float)ts.TotalHours;
        // Each hour away allows 0.7 changes, capped at 15. E.g. 10 hours gives 7 and 30 hours
        // gives 15.
        int changeNum = Mathf.RoundToInt(Mathf.Clamp(hourDifferent * 0.7f, 0, 15));

        List<int> tmpIndexList = new List<int>();
        List<RecordVideoData> tmpVideoDataList = new List<RecordVideoData>();
        for (int i = 0; i < GetRankPlayerCount; i++) {
            RecordVideoData data = GetRecordVideoDataByIndex(i);
            tmpVideoDataList.Add(data);
        }

        // A temporary entry carrying the player's fans is sorted in so its index marks the
        // player's place; it is removed before saving.
        RecordVideoData _pPlayerData = new RecordVideoData();
        _pPlayerData.fansNum = gameRecord.fansValue;
        tmpVideoDataList.Add(_pPlayerData);
        tmpVideoDataList = tmpVideoDataList.OrderByDescending(item => item.fansNum).ToList();
        int _pPlayerIndex = tmpVideoDataList.IndexOf(_pPlayerData);

        // Picks changeNum distinct random indices by re-rolling repeats; this needs changeNum to
        // be no more than the list size.
        for (int i = 0; i < changeNum; i++) {
            int randomInt = UnityEngine.Random.Range(0, tmpVideoDataList.Count);
            
            while (tmpIndexList.Contains(randomInt)) {
                randomInt = UnityEngine.Random.Range(0, tmpVideoDataList.Count);
            }
            tmpIndexList.Add(randomInt);
        }
        for (int i = 0; i < tmpIndexList.Count; i++) {
            int videoIndex = tmpIndexList[i];
            if (videoIndex == _pPlayerIndex) {
                continue;
            }
            // The player's own slot is skipped. Other picks change only if they are ahead of the
            // player in fans, or if the player was away 24 hours or more.
            if (hourDifferent >= 24 || tmpVideoDataList[videoIndex].fansNum > gameRecord.fansValue) {
                // Gains shrink by league: index 45 is level 3, capping at 600, so 100 to 599 fans
                // are added, with the upper bound exclusive.
                int playerLeagueLevel = videoIndex / 20 + 1;
                int randomChangeLimit = 900 - (playerLeagueLevel - 1) * 150;

                int randomInt = UnityEngine.Random.Range(100, randomChangeLimit);
                tmpVideoDataList[videoIndex].fansNum += randomInt;
                string tmpName = tmpVideoDataList[videoIndex].showName;
                int tmpShowTimeIndex = tmpVideoDataList[videoIndex].showTimesIndex;
                int tmpFansNum = tmpVideoDataList[videoIndex].fansNum;
                string tmpImgstr = tmpVideoDataList[videoIndex].avatarImage;
                // The entry gets a newly randomised look but keeps its name, show count, raised
                // fans and avatar, and is flagged new.
                tmpVideoDataList[videoIndex] = CreateRandomVideoData(videoIndex < 50);
                tmpVideoDataList[videoIndex].showName = tmpName;
                tmpVideoDataList[videoIndex].showTimesIndex = tmpShowTimeIndex;
                tmpVideoDataList[videoIndex].fansNum = tmpFansNum;
                tmpVideoDataList[videoIndex].isNew = true;
                tmpVideoDataList[videoIndex].avatarImage = tmpImgstr;
            }
        }

        // Drops the player marker, so only ranking entries are saved, sorted by fans.
        tmpVideoDataList.RemoveAt(_pPlayerIndex);

        List<string> tempStrList = new List<string>();
        for (int i = 0; i < tmpVideoDataList.Count; i++) {
            tempStrList.Add(JsonMapper.ToJson(tmpVideoDataList[i]));
        }
        gameRecord.RankVideoList = tempStrList;
    }

    /// <summary>
    /// Builds a random show entry: dress, crew outfit, makeup, stage pieces, dance order, timed
    /// effects, cheers and face values. includeLock lets dress and stage pieces use options 3 to 5.
    /// </summary>
    public RecordVideoData CreateRandomVideoData(bool includeLock = false) {
        RecordVideoData _pPlayerData = new RecordVideoData();

        List<string> clothIndexList = GamePlayerDressController.Instance.RandomCharacterDress(includeLock);
        for (int i = 0; i < clothIndexList.Count; i++) {
            _pPlayerData.allCloths.Add(clothIndexList[i]);
        }

        // Rolls dance_dress_1 to dance_dress_5 until it differs from the player's chosen crew
        // outfit.
        do {
            _pPlayerData.CrewClothIndex = string.Format("dance_dress_{0}", UnityEngine.Random.Range(1, 6));
        } while (_pPlayerData.CrewClothIndex.Equals(gameData.CurSelectCrewCloth));


        List<string> makeUpIndexList = GamePlayerDressController.Instance.RandomCharacterMakep(false);
        for (int i = 0; i < makeUpIndexList.Count; i++) {
            if (string.IsNullOrEmpty(makeUpIndexList[i])) {
                continue;
            }
            _pPlayerData.allMakeupTools.Add(makeUpIndexList[i]);
        }


        _pPlayerData.animController = "ShowAnimController";

        // Each of the five stage parts gets suffix 1 or 2, or 1 to 5 with includeLock, and a fixed
        // base piece is added after them.
        string[] sceneTerranNames = { "opera_stage_floor_0", "opera_stage_background_0", "decoration_scene_0", "Light_scene_0", "opera_stage_music_0" };
        for (int i = 0; i < sceneTerranNames.Length; i++) {
            List<int> numList = new List<int> { 1, 2 };
            if (includeLock) {
                numList.AddRange(new List<int> { 3, 4, 5 });
            }
            _pPlayerData.sceneModels.Add(sceneTerranNames[i] + numList[UnityEngine.Random.Range(0, numList.Count)].ToString());
        }

        _pPlayerData.sceneModels.Add("theater_base");


        // Four moves are chosen; each comes from 0..7 with 30 percent chance (value above 0.7) and
        // otherwise from 8..15.
        int[] intArray1 = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
        int[] intArray2 = new int[] { 8, 9, 10, 11, 12, 13, 14, 15 };
        for (int i = 0; i < 4; i++) {
            int index1 = intArray1[UnityEngine.Random.Range(0, intArray1.Length)];
            int index2 = intArray2[UnityEngine.Random.Range(0, intArray2.Length)];
            int animOrderIndex = UnityEngine.Random.value > 0.7f ? index1 : index2;
            _pPlayerData.animOrderIndex.Add(animOrderIndex);
        }


        string[] danceEffectTerrans = { "Particle_stage_star_01", "particle_light_spot", "Particle_flower_down_01", "Particle_light_ray_01", "particle_leaf_down_01" };
        // Each candidate is added as "frame,name" with 20 percent chance, and the frame then jumps
        // 2 to 14 plus the loop step. The inner loop never rechecks the bound, so a frame can pass
        // it and only a few effects result.
        for (int i = 10; i < 60; i++) {
            for (int j = 0; j < danceEffectTerrans.Length; j++) {
                if (UnityEngine.Random.value < 0.2f) {
                    _pPlayerData.danceEffectData.Add(i.ToString() + "," + danceEffectTerrans[j]);
                }
                i += UnityEngine.Random.Range(2, 15);
            }
        }

        string[] lightEffectTerrans = { "Light_Effect_1", "Light_Effect_2", "Light_Effect_3" };
        for (int i = 2; i < 60; i++) {
            for (int j = 0; j < lightEffectTerrans.Length; j++) {
                if (UnityEngine.Random.value < 0.2f) {
                    _pPlayerData.danceEffectData.Add(i.ToString() + "," + lightEffectTerrans[j]);
                }
                i += UnityEngine.Random.Range(2, 15);
            }
        }

        string[] characterEffectTerrans = { "Character_Effect_1", "Character_Effect_2", "Character_Effect_3" };
        for (int i = 10; i < 50; i++) {
            for (int j = 0; j < characterEffectTerrans.Length; j++) {
                if (UnityEngine.Random.value < 0.2f) {
                    _pPlayerData.danceEffectData.Add(i.ToString() + "," + characterEffectTerrans[j]);
                }
                i += UnityEngine.Random.Range(2, 15);
            }
        }

        string[] viewerEffectTerrans = { "Viewer_Effect_1", "Viewer_Effect_2" };
        for (int i = 10; i < 80; i++) {
            for (int j = 0; j < viewerEffectTerrans.Length; j++) {
                if (UnityEngine.Random.value < 0.2f) {
                    _pPlayerData.danceEffectData.Add(i.ToString() + "," + viewerEffectTerrans[j]);
                }
                i += UnityEngine.Random.Range(2, 15);
            }
        }

        // Each pass either skips 11 to 21 frames (30 percent) or records a cheer and skips 71 to
        // 90, so at most two cheers fit below frame 80.
        for (int i = 0; i < 80; i++) {
            if (UnityEngine.Random.value > 0.7) {
                i += UnityEngine.Random.Range(10, 21);
            }
            else {
                _pPlayerData.cheerAudioList.Add(i);
                i += UnityEngine.Random.Range(70, 90);
            }
        }

        // Writes one "Step,value" entry per face step with a value of 0 to 5, the format
        // GetRecordDesignFaceData reads.
        DesignFaceStep[] _pStepList = { DesignFaceStep.Eye, DesignFaceStep.Face, DesignFaceStep.Mouth, DesignFaceStep.Nose, DesignFaceStep.Skin };
        for (int i = 0; i < _pStepList.Length; i++) {
            _pPlayerData.morphData.Add(_pStepList[i].ToString() + "," + UnityEngine.Random.Range(0, 6).ToString());
        }
        _pPlayerData.rolesPosIndex = new List<int> { 0, 1, 2 };
        _pPlayerData.crewSkinIndex = new List<int> { 0, 0 };


        return _pPlayerData;
    }


    #endregion
    #endregion

	/// <summary>
	/// Owning the full version answers true at once; otherwise inventory is reconciled first so
	/// bundle rules apply before the single product is checked.
	/// </summary>
	public bool IsPurchased(GameProductId ID)
	{
		if (IsPurchasedProduct (GameProductId.FullVersion)) {
			return true;
		} else {
			CheckFullversion ();
			return IsPurchasedProduct (ID);
		}
	}
	/// <summary>
	/// Inventory is checked by bundle id. Failing that, billing is asked with the IAP id mapped
	/// from the bundle, and a billing hit is written into inventory so later checks stop there.
	/// </summary>
	private bool IsPurchasedProduct(GameProductId ID)
	{
		string _bundleID = gameData.GetProductBundleIdentifier (ID);
		string _iapID = m_IAPConfigModel.GetIAPId (_bundleID);
		if (inventoryStateModel.HasItem (_bundleID)) {
			return true;
		} else if (m_BillingService.IsPurchased (_iapID)) {
			if (!inventoryStateModel.HasItem (_bundleID)) {
				inventoryStateModel.SetQuantity (_bundleID, 1);
			}
			return true;
		}

		return false;

	}

	/// <summary>
	/// When the full version is owned, every product is set in inventory: all of them if billing
	/// reports the full version by bundle id, otherwise those billing reports purchased.
	/// </summary>
	public void CheckFullversion()
	{		
		if (IsPurchasedProduct (GameProductId.FullVersion)) {
			string _bundleID;
			bool _HasPurchasedFullver = false;			

			if (m_BillingService.IsPurchased (gameData.GetProductBundleIdentifier (GameProductId.FullVersion))) {
				_HasPurchasedFullver = true;
			}

			foreach (string _iapId in gameData.GetGameProductIdsDic.Values) {
				_bundleID = _iapId;
				
				if (_HasPurchasedFullver || m_BillingService.IsPurchased (_bundleID)) {
					inventoryStateModel.SetQuantity (_iapId, 1);
				}
			}
			
		} else {
			// Owning the ultimate dance bundle grants both dance products and the bundle itself in
			// inventory.
			if (IsPurchasedProduct (GameProductId.UltimateDance)) {
				string _danceBundleID = this.gameData.GetProductBundleIdentifier (GameProductId.DanceMoves);
				string _iapID = this.m_IAPConfigModel.GetIAPId (_danceBundleID);
				if (!inventoryStateModel.HasItem(_danceBundleID)) {
					inventoryStateModel.SetQuantity (_danceBundleID, 1);
				}
				_danceBundleID = this.gameData.GetProductBundleIdentifier (GameProductId.DanceTime);
				_iapID = this.m_IAPConfigModel.GetIAPId (_danceBundleID);
				if (!inventoryStateModel.HasItem(_danceBundleID)) {
					inventoryStateModel.SetQuantity (_danceBundleID, 1);
				}

				_danceBundleID = this.gameData.GetProductBundleIdentifier (GameProductId.UltimateDance);
				_iapID = this.m_IAPConfigModel.GetIAPId (_danceBundleID);				
				if (!this.inventoryStateModel.HasItem (_danceBundleID)) {
					this.inventoryStateModel.SetQuantity (_danceBundleID, 1);
				}
			}



			// Without the bundle in inventory, buying both dance products through billing grants
			// the bundle.
			string _pUltId = gameData.GetProductBundleIdentifier (GameProductId.UltimateDance);
			if (!this.inventoryStateModel.HasItem (_pUltId)) {
				string[] _pDanceIds = { 
					gameData.GetProductBundleIdentifier (GameProductId.DanceMoves), 
					gameData.GetProductBundleIdentifier (GameProductId.DanceTime) 
				};
				bool _pIsHasDanceRoutin = true;
				for (int i = 0; i < _pDanceIds.Length; i++) {
					if (!m_BillingService.IsPurchased (m_IAPConfigModel.GetIAPId (_pDanceIds [i]))) {
						_pIsHasDanceRoutin = false;
						break;
					}
				}
				if (_pIsHasDanceRoutin) {
					inventoryStateModel.SetQuantity (_pUltId, 1);
				}
			}
			
			// Every product except the full version that billing or inventory has is set; if all
			// of them are owned, the full version is granted too.
			string _bundleID = gameData.GetProductBundleIdentifier (GameProductId.FullVersion);
			bool _pShouldSecondFullVersion = true;
			foreach (var item in gameData.GetGameProductIdsDic.Values) {
				
				if (item.Equals (_bundleID)) {
					continue;
				}

				bool _pShouldSetItem = m_BillingService.IsPurchased (item) || inventoryStateModel.HasItem(item);
				if (!_pShouldSetItem) {
					_pShouldSecondFullVersion = false;
					continue;
				}
				inventoryStateModel.SetQuantity (item, 1);
				
			}
			if (_pShouldSecondFullVersion) {
				inventoryStateModel.SetQuantity (_bundleID, 1);				
			}		

			

		}
	}


	/// <summary>
	/// Takes a 4:3 shot from the main camera, saves it as a time-stamped PNG under persistent data,
	/// and adds only the file name to the photo feed.
	/// </summary>
	public void SaveImageAndRecord() {
		float _pAspectRatio = 4f / 3f;
		Camera _pCameraShooting = Camera.main;
        Texture2D tmpTex = CommonKit.GetScreenShot(_pAspectRatio, _pCameraShooting);
		byte[] bytes = tmpTex.EncodeToPNG();

		string imageName = string.Format("shot_{0}.png", CommonKit.RecordCurTime());
		string filePath = Application.persistentDataPath + "/" + imageName;
		System.IO.File.WriteAllBytes(filePath, bytes);

		m_StagramStateModel.AddItem(imageName, false);

	}

	/// <summary>
	/// Adds a video entry to the feed, keeping the given photo path and video info and stamping the
	/// current time.
	/// </summary>
	public void SaveVideoStagramMessage(string photoPath, string videoInfo)
	{
		StagramItemData _pData = new StagramItemData(photoPath, 0,CommonKit.RecordCurTime() , false);		
        _pData.IsVideoStagram = true;
		_pData.viedoData = videoInfo;
		m_StagramStateModel.AddItem(_pData);
    }

    /// <summary>
    /// Same save path as SaveImageAndRecord, but encodes a texture the caller supplies instead of
    /// taking a screenshot.
    /// </summary>
    public void SaveImageByTexture(Texture2D texture) {
        byte[] bytes = texture.EncodeToPNG();
        string imageName = string.Format("shot_{0}.png", CommonKit.RecordCurTime());
        string filePath = Application.persistentDataPath + "/" + imageName;
        System.IO.File.WriteAllBytes(filePath, bytes);
        m_StagramStateModel.AddItem(imageName, false);
    }

    /// <summary>
    /// A negative rank is treated as 99. The player's new place is the first sorted index whose
    /// fans do not exceed the player's.
    /// </summary>
    public bool IsRankUp() {
        int _pValue = gameRecord.rankValue >= 0 ? gameRecord.rankValue : 99;
        List<RankList> allListData = new List<RankList>();
        for (int i = GetRankPlayerCount - 1; i >= 0; i--) {
            RecordVideoData data = GetRecordVideoDataByIndex(i);
            allListData.Add(new RankList(data.showName, data.showTimesIndex, data.fansNum, false, i));
        }
        allListData = allListData.OrderByDescending(item => item.playerFans).ToList();

        int _pCurValue = _pValue;
        int _pLastValue = _pValue;
        // E.g. stored rank 30 with 25 entries ahead gives place 25, a rank-up. If every entry is
        // ahead, the place stays at the stored value and the result is false.
        for (int i = 0; i < allListData.Count; i++) {
            if (allListData[i].playerFans > gameRecord.fansValue) {
                continue;
            }
            else {

                _pLastValue = i;
                _pCurValue = i;
                break;
            }
        }
        bool isRankUp = _pValue > _pCurValue;
        return isRankUp;

    }


    #endregion
    #endregion

    #region Enumerator
    /// <summary>
    /// 恢复从IAP,需要等IAP完成初始化,并且网络连接之后恢复
    /// </summary>
    /// <returns></returns>
    IEnumerator StartRestoreProcess() {
        // Runs only on Android and subscribes to billing init before polling every 0.1 seconds,
        // first for network and then for billing initialisation.
        if (Application.platform != RuntimePlatform.Android) {
            yield break;
        }
        billerInitDoneSignal.AddListener(OnBillerInitDoneEvent);

        while (!networkCheck.HasInternetConnection()) {
            yield return new WaitForSeconds(0.1f);
        }
        while (!m_BillingService.IsInitialised) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForEndOfFrame();
        Debug.LogWarning("XXXXXXX StartRestoreProcess");
        OnRestoreEvent(true);
        yield break;
    }

    /// <summary>
    /// When billing does not report the ultimate bundle, it is granted once both dance products are
    /// purchased; when it does, both dance products are granted.
    /// </summary>
    void OnRestoreEvent(bool success) {
        if (success) {  //目前全绿，返回值恒为true
            string _pUltId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            if (!m_BillingService.IsPurchased(_pUltId)) {
                string[] _pDanceIds = { gameData.GetProductBundleIdentifier(GameProductId.DanceMoves),
                    gameData.GetProductBundleIdentifier(GameProductId.DanceTime) };
                bool _pIsHasDanceRoutin = true;
                for (int i = 0; i < _pDanceIds.Length; i++) {
                    if (!m_BillingService.IsPurchased(m_IAPConfigModel.GetIAPId(_pDanceIds[i]))) {
                        _pIsHasDanceRoutin = false;
                        break;
                    }
                }
                if (_pIsHasDanceRoutin) {
                    inventoryStateModel.SetQuantity(_pUltId, 1);
                }
            } else {                            //有钻  那进退都会有舞步和排练，更新另外两个（即使因为重新购买而更新过也不影响）
                string[] _pDanceIds = { gameData.GetProductBundleIdentifier(GameProductId.DanceMoves),
                    gameData.GetProductBundleIdentifier(GameProductId.DanceTime) };
                for (int i = 0; i < _pDanceIds.Length; i++) {
                    inventoryStateModel.SetQuantity(_pDanceIds[i], 1);
                }
            }


            bool _pHasFull = false;


            string _bundleID = gameData.GetProductBundleIdentifier(GameProductId.FullVersion);

            if (m_BillingService.IsPurchased(_bundleID)) {
                _pHasFull = true;
            }

            // Every product billing reports purchased is set, or every product at all when billing
            // reports the full version.
            IDictionary<GameProductId, string> _pProDic = gameData.GetGameProductIdsDic;
            foreach (string _pIapItem in _pProDic.Values) {
                bool _plastResult = _pHasFull || m_BillingService.IsPurchased(_pIapItem);
                if (_plastResult) {
                    inventoryStateModel.SetQuantity(_pIapItem, 1);
                }
            }
            //如果已经有全绿就直接pass，否则照着改
            if (!_pHasFull) {
                bool _pShouldSecondFullVersion = true;
                foreach (var item in _pProDic.Values) {

                    if (item.Equals(_bundleID)) {
                        continue;
                    }

                    bool _pShouldSetItem = m_BillingService.IsPurchased(item) || inventoryStateModel.HasItem(item);
                    if (!_pShouldSetItem) {
                        _pShouldSecondFullVersion = false;
                        continue;
                    }

                }
                if (_pShouldSecondFullVersion) {
                    inventoryStateModel.SetQuantity(_bundleID, 1);
                }
            }


            Debug.LogWarning("restore --------------" + m_BillingService.IsPurchased(_bundleID));
            // Prices and reward buttons are told to refresh after the inventory changes.
            TallenorSignals.updatePriceSignal.Dispatch();
            TallenorSignals.refreshButtonRvSignal.Dispatch();
        }
    }

    /// <summary>
    /// On an error it stays subscribed; on success it only removes itself, since the restore
    /// coroutine polls billing state directly.
    /// </summary>
    void OnBillerInitDoneEvent(BillerErrors pErrors) {
        if (pErrors != BillerErrors.NoError) {
            return;
        }
        Debug.LogWarning("XXXX OnBillerInitDoneEvent " + pErrors);
        billerInitDoneSignal.RemoveListener(OnBillerInitDoneEvent);
    }
    #endregion
}
