/*
 * Acts as one item button in a scrolling makeup list: it receives its asset data over a signal,
 * loads the icon, works out whether the item is locked, and routes pointer input. Init runs
 * InitIcon, InitUiData and InitLoackStatus in that order. A press forwards to a shared
 * GameMakeupDragToolView found by name in OnRegister. A mostly horizontal drag lets that tool drag
 * an unlocked item, while a mostly vertical drag scrolls the parent ScrollRect by hand. Tapping or
 * side-dragging a locked item opens either a rewarded-ad confirmation or the mini store, and a
 * granted reward is stored in GameData before refreshButtonRvSignal makes buttons re-check their
 * locks.
 */
using UnityEngine;
using TabTale;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMakeupPaintingItemView : GameView,IBeginDragHandler,IDragHandler,IEndDragHandler,IPointerDownHandler,IPointerUpHandler
{
    private Animator animator;
    public Image mTargetImage;
    /// <summary>
    /// True only when ads are allowed and the plugin reports a rewarded ad ready; it picks between
    /// the ad popup and the store popup.
    /// </summary>
    private bool mIsRvReady = false;
    /// <summary>
    /// Starts true, so before InitLoackStatus runs the item behaves as unlocked.
    /// </summary>
    private bool mIsUnlocked = true;
    private bool mIsSelect = false;
    public GameObject mLockekObj;
    public GameObject mGetFreeObj;
    public GameObject mSelectObj;
    public GameProductId targetProductId = GameProductId.AllItems;
    public GameObject getFreeEffect;
    
    private bool useRvLock = false;
    private bool useRankLock = false;
    private int rankLockLevel = 0;
    private bool rankLock = false;

    private Vector3 scale;
    // This button's own copy of a colour-changeable icon material.
    private Material iconMaterial;
    private EventSystem eventsys;
    /// <summary>
    /// Angle threshold in degrees: drags steeper than this from the horizontal count as vertical
    /// scrolling.
    /// </summary>
    [SerializeField] float dragAngel = 60;
    /// <summary>
    /// Reset to true on each press and cleared by the first OnDrag, so OnPointerUp can tell a plain
    /// tap from a drag.
    /// </summary>
    private bool NoDrag = true;
    enum DragDirection
    {
        None,
        Horizontal,
        Vertical,
    }
    [Inject]
    public TallenorAssetData makeupAssetData { get; set; }
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    /// <summary>
    /// Looks up the character's Animator on first read and caches it, so the lookup is done only
    /// once.
    /// </summary>
    private Animator MC
    {
        get
        {
            if (animator == null)
            {
                animator = dressController.mCharacterController.GetComponent<Animator>();
            }

            return animator;
        }
        set { animator = value; }
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        // Init removes itself from this signal after its first call, so the button keeps the first
        // asset data it receives.
        TallenorSignals.InitUICategoryItemButtonSignal.AddListener(Init);
        gameMakeupDragToolView = GameObject.Find("DragToolButton").GetComponent<GameMakeupDragToolView>();
        // Any button dispatching this signal after a reward makes this one re-run its lock check.
        TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        mSelectObj.SetActive(false);
    }
    void Start()
    {
        eventsys = EventSystem.current;
        scale = mTargetImage.transform.localScale;
    }
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
        TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        // Removed here too in case an ad request was still pending when the view went away.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
        if (iconMaterial != null)
            Destroy(iconMaterial);
    }
    void Init(TallenorAssetData _TargetTallenorAsseTData)
    {
        makeupAssetData = _TargetTallenorAsseTData;
        useRvLock = makeupAssetData.AssetsHolder.useRvLock;
        useRankLock = makeupAssetData.AssetsHolder.useRankLock;
        rankLockLevel = makeupAssetData.AssetsHolder.rankLevel;
        // These checks override the holder's lock settings by position: index 0 and every index
        // with remainder 1 are free, remainder 2 is locked with an ad unlock, and other multiples
        // of 3 are locked with no ad option. For example, index 5 gives 5 % 3 == 2, so it is
        // locked and offers an ad; index 6 is locked without one.
        if (makeupAssetData.targetIndex == 0)
        {
            makeupAssetData.lockDefault = false;
            useRvLock = false;
        }
        if (makeupAssetData.targetIndex%3 == 1)
        {
            makeupAssetData.lockDefault = false;
            useRvLock = false;
        }
        if (makeupAssetData.targetIndex % 3 == 2)
        {
            makeupAssetData.lockDefault = true;
            useRvLock = true;
        }
        if (makeupAssetData.targetIndex!=0 && makeupAssetData.targetIndex % 3 == 0)
        {
            makeupAssetData.lockDefault = true;
            useRvLock = false;
        }
        
        InitIcon();
        InitUiData();
        InitLoackStatus();
        TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
    }

    private void InitIcon()
    {
        // Returns early when no image path exists, leaving the image as it is.
        if (makeupAssetData == null || makeupAssetData.AssetsHolder.imageHolderList.Count < 1)
        {
            return;
        }
        string path = makeupAssetData.AssetsHolder.imageHolderList[0].imagePath;
        Debug.LogWarning("------------" + path + "---------" + makeupAssetData.AssetsHolder.iconChangeColor.ToString());

        if (makeupAssetData.AssetsHolder.iconChangeColor)
        {
            Material material = Resources.Load(path, typeof(Material)) as Material;
            // Instantiating gives each button its own material copy, so icons that change colour
            // don't share one material; OnUnRegister destroys it.
            material = iconMaterial = Instantiate(material);
            mTargetImage.material = material;
            // The image rect is sized to the material's main texture, because no sprite is present
            // to supply a native size.
            Vector2 iconSizeTmp = new Vector2(material.GetTexture("_MainTex").width, material.GetTexture("_MainTex").height);
            this.mTargetImage.GetComponent<RectTransform>().SetSize(iconSizeTmp);
        }
        else
        {
            Sprite icon = new Sprite();
            Texture2D texture2d = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            // The pivot is at Vector2.zero, the bottom-left corner, and SetNativeSize below sizes
            // the image to the texture.
            icon = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
            mTargetImage.sprite = icon;
            mTargetImage.color = Color.white;
            mTargetImage.SetNativeSize();
        }
    }
    void InitButtonSelectStatus()
    {
        if (dressController.mCurCharacterController == null)
        {
            return;
        }
        // Compares what the current character wears in this category with this button's asset and
        // shows the selection marker on a match.
        TallenorAssetData tallenorAssetData = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);
        if (tallenorAssetData == null)
        {
            return;
        }
        mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);;
    }

    private GameMakeupDragToolView gameMakeupDragToolView;

    void InitLoackStatus()
    {
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        // An item that is not locked by default is unlocked; otherwise it is unlocked only if
        // targetProductId has been bought, which is AllItems unless set in the inspector.
        mIsUnlocked = makeupAssetData.lockDefault == false ? true : (GameMainController.Instance.IsPurchased(targetProductId));
        if (!mIsUnlocked)
        {
            if (useRvLock)
            {
                // An earlier rewarded ad for this asset, stored by RewardResultEvent, keeps it
                // unlocked.
                mIsUnlocked = gameData.GetExistRvButtonData(makeupAssetData.targetAssetId);
                if (!mIsUnlocked)
                {
                    mIsRvReady = recordStateModel.CanShowAds;
                    if (mIsRvReady)
                    {
                        mIsRvReady = pluginManager.RvIsReady;
                    }
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex, mIsRvReady);
                    // Exactly one overlay shows: the free-with-ad badge when an ad can play, and
                    // the lock icon otherwise.
                    mLockekObj.SetActive(!mIsRvReady);
                    mGetFreeObj.SetActive(mIsRvReady);
                }
            }
            else if(useRankLock)
            {
                // The item stays locked only while the current rank is above rankLockLevel, and no
                // overlay is changed on this path.
                rankLock = mainController.curRankLevel> rankLockLevel;
                Sprite icon = Resources.Load<Sprite>("league" + rankLockLevel.ToString());
                mIsUnlocked = rankLock == false ? true : false;
            }
            else
            {
                mLockekObj.SetActive(true);
            }
        }
    }

    private void InitUiData() {
        scrollRect = GetComponentInParent<ScrollRect>();
        if (scrollRect == null)
        {
            // Fallback when no ScrollRect is an ancestor: the great-grandparent is assumed to hold
            // it.
            scrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();
        }

        // The canvas height and the grid height are the two lengths SetScrollData uses to turn
        // finger movement into a normalized scroll position.
        uiCanvasScalerHeight = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetHeight();

        if (GetComponentInParent<GridLayoutGroup>()==null)
        {
            uiGridHeight = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        }
        else
        {
            uiGridHeight = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        } 
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Tells the drag tool which asset the coming press is for before the press is forwarded to
        // it.
        TallenorSignals.InitMakeupDragToolViewSignal.Dispatch(makeupAssetData);
        this.mTargetImage.transform.localScale = scale * 1.05f;
        gameMakeupDragToolView.OnPointerDown(eventData);
        // Moves the main camera to a fixed local position over 0.3 s on every press.
        LeanTween.moveLocal(Camera.main.gameObject,new Vector3(-0.057f, 1.08f, 0.5f), 0.3f).setEase(LeanTweenType.easeOutQuad);
        gameData.isTouched.Dispatch(true);
        NoDrag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        gameMakeupDragToolView.OnPointerUp(eventData);
        // A tap with no drag on a locked item leads to unlocking, while a tap on an unlocked item
        // only undoes the press scale-up.
        if(NoDrag == true)
        {
            if (!mIsUnlocked)
            {
                // Turning the EventSystem off and on resets its input module, so the current
                // gesture stops reaching this button; OnEndDrag is then called by hand to restore
                // the icon, scale and scroll state.
                eventsys.enabled = false;
                eventsys.enabled = true;
                OnEndDrag(eventData);

                if (useRvLock && mIsRvReady)
                {
                    StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) =>
                    {
                        // In debug mode the result is handled at once; otherwise RewardResultEvent
                        // subscribes and waits for the real ad result.
                        if (isDebugMode)
                        {
                            pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                            RewardResultEvent(success, new TabTale.GameElementData(TabTale.GameElementType.State, makeupAssetData.targetAssetId, 0));
                        }
                        else
                        {
                            pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                            rewardAdResultSignal.AddListener(RewardResultEvent);
                            requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId,count:0));
                        }
                     }));
                    // Returns so that the store popup below opens only when no ad can be offered.
                    return;
                }
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
            }
            else
            {
                this.mTargetImage.transform.localScale = this.scale;
            }
        }
        else
        {
            this.mTargetImage.transform.localScale = this.scale;
        }
    }

    [SerializeField]
    private DragDirection dragDir;
    private ScrollRect scrollRect;
    private float startTime;

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragDir = DragDirection.None;

        // Start position and time are used both to find the drag direction and to work out the
        // fling speed in OnEndDrag.
        startDragPos = eventData.position;
        startTime = Time.time;
        // Locked items never start a tool drag, so OnEndDrag skips the tool for them as well.
        if (mIsUnlocked)
        {
            gameMakeupDragToolView.OnBeginDrag(eventData);
        }
    }
    private float uiCanvasScalerHeight = 768;
    private float uiGridHeight = 768;
    private Vector2 startDragPos = Vector2.zero;
    
    public void OnDrag(PointerEventData eventData)
    {
        NoDrag = false;
        switch (dragDir)
        {
            case DragDirection.None:
                var dir = eventData.position - startDragPos;
                // The direction is fixed only after the pointer has moved more than 2 pixels
                // (squared length 4). A move of (10, 20) gives atan2(20, 10) ≈ 63.4°, which is
                // above 60, so the drag is Vertical; (20, 10) gives ≈ 26.6°, so it is Horizontal.
                if(Vector2.SqrMagnitude(dir) > 4)
                {
                    var angle = Mathf.Atan2(Mathf.Abs(dir.y), Mathf.Abs(dir.x)) * Mathf.Rad2Deg;
                    dragDir = angle > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
                }
                break;
            case DragDirection.Horizontal:
                
                // A side drag on a locked item takes the same unlock path as a tap in OnPointerUp.
                if (!mIsUnlocked)
                {
                    eventsys.enabled = false;
                    eventsys.enabled = true;
                    OnEndDrag(eventData);

                    if (useRvLock && mIsRvReady)
                    {
                        StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) =>
                        {
                            if (isDebugMode)
                            {
                                pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                RewardResultEvent(success, new TabTale.GameElementData(TabTale.GameElementType.State, makeupAssetData.targetAssetId, 0));
                            }
                            else
                            {
                                pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                rewardAdResultSignal.AddListener(RewardResultEvent);
                                requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, count: 0));
                            }
                        }));
                        return;
                    }
                    GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
                }
                else
                {
                    // The list icon is hidden while the drag tool carries the item. If a cloned
                    // drag-tool button sits under the icon, only its image is hidden; OnEndDrag
                    // shows it again.
                    if(mTargetImage.transform.FindChild("ItemDragToolButton(Clone)") != null)
                    {
                        mTargetImage.transform.FindChild("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = false;
                    }
                    else
                    {
                        mTargetImage.enabled = false;
                    }
                    gameMakeupDragToolView.OnDrag(eventData);
                }
                break;
            case DragDirection.Vertical:
                SetScrollData(eventData);
                break;
            default:
                break;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        gameData.isTouched.Dispatch(false);
        // Only the gesture direction chosen in OnDrag decides whether the tool drag ends or the
        // list gets a fling.
        if (dragDir== DragDirection.Horizontal)
        {
            if (mIsUnlocked)
            {
                gameMakeupDragToolView.OnEndDrag(eventData);
            }
        }else if (dragDir == DragDirection.Vertical)
        {
            // Fling speed is the total displacement divided by the time since OnBeginDrag, in
            // screen pixels per second: 300 px over 0.25 s gives 1200.
            scrollRect.velocity = ((eventData.position - startDragPos) / (Time.time - startTime)) * 1f;
        }
        if (mTargetImage.transform.FindChild("ItemDragToolButton(Clone)") != null)
        {
            mTargetImage.transform.FindChild("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = true;
        }
        else
        {
            mTargetImage.enabled = true;
        }
        this.mTargetImage.transform.localScale = this.scale;
        // Cleared so that the next gesture decides its direction afresh.
        dragDir =  DragDirection.None;
        scrollRect.movementType = ScrollRect.MovementType.Elastic;
    }

    private void SetScrollData(PointerEventData eventData)
    {
        // Converts the frame's screen-pixel delta to canvas units. It then divides by the
        // scrollable length, grid height minus canvas height, and halves the result. For example,
        // with a 1536 px screen, a 768 canvas, a 1768 grid and a 20 px delta: 10 canvas units /
        // 1000 = 0.01, so the position moves by 0.005.
        float nowDeltaDistanceData = eventData.delta.y / Screen.height * uiCanvasScalerHeight;
        float vlauedata = nowDeltaDistanceData / (uiGridHeight - uiCanvasScalerHeight);
        scrollRect.verticalNormalizedPosition += vlauedata * 0.5f;
    }

    private void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
    {
        // Selection events for other categories are ignored, so only buttons in the same category
        // update their marker.
        if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)
        {
            return;
        }

        mIsSelect = (pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId);
        mSelectObj.SetActive(mIsSelect);
        if (mIsSelect) {
            return;
        }
    }

    void RewardResultEvent(bool pResult, GameElementData pData) {
        // Results for other assets return before the unsubscribe below, so this listener stays
        // until its own asset's result arrives.
        if (pData.key != makeupAssetData.targetAssetId){ 
            return; 
        }

        if (pResult){

            if(getFreeEffect!=null)
            {
                GameObject effect = Instantiate(getFreeEffect);
                effect.transform.SetParent(transform);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localEulerAngles = Vector3.zero;
                // The effect is parented to this button and given a fixed local scale.
                effect.transform.localScale = new Vector3(160f, 130f, 1f);
            }
            // Recording the asset here is what later makes GetExistRvButtonData report it unlocked
            // in InitLoackStatus.
            gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
        }

        // Sent whether or not the ad succeeded, so listening buttons re-check their locks and
        // overlays.
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

}
