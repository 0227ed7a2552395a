/*
 * Handles one dance-move button in a horizontally scrolling skill list. A plain tap selects the
 * move: it broadcasts the index, asks gameData to place it and plays its animation. On a locked
 * move a tap instead offers a rewarded ad or opens the mini store. A drag picks a direction from
 * its first movement: a horizontal drag scrolls the parent ScrollRect by hand, and a vertical drag
 * carries targetMoveObj under the pointer and, on release, hands the drop to gameData and requests
 * the completion check. The lock state is worked out again on register and on price and ad-refresh
 * signals, and the shared selection signal drives a slowly draining highlight on every item.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

public class DesignDanceSkillItemView : GameView, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public int targetAnimIndex;
    /// <summary>
    /// The move object's original scale, captured on register and restored after a vertical drag
    /// that scaled it up.
    /// </summary>
    Vector3 recordScale;
    public GameObject targetMoveObj;
    public GameObject targetDragParent;
    /// <summary>
    /// The move object's original parent, to which it is returned at local zero after every drag.
    /// </summary>
    GameObject targetRecordParent;
    public GameObject selectEffectObj;
    [SerializeField]
    bool isSelected = false;

    [SerializeField]
    bool isLocked = false;
    public GameObject mLockekObj;
    public bool neverLocked;
    [SerializeField]
    bool isAdvanced = false;
    ScrollRect scrollRect;
    [SerializeField]
    DragDirection dragDir;
    Camera uiCamera;
    public GameObject imageShield;
    public bool isFirstSkill = false;

    public bool useRankLock = false; 
    bool rankLock = false;
    public int rankLockLevel = 0;
    public GameObject rankLockUI;

    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public SoundManager soundManager { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public InventoryStateModel inventoryStateModel { get; set; }
    [Inject]
    public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    public bool useRvLock = false;
    bool mIsRvReady = false;
    public GameObject getFreeObj;
    public GameObject getFreeEffect;
    /// <summary>
    /// Becomes the prefix plus targetAnimIndex in OnRegister. It is the key for the ad request, the
    /// result filter, the stored unlock record and analytics.
    /// </summary>
    string rvFlurryValue = "DanceMove_"; //+animIndex

    public bool useScale = true;
    public Vector3 targetScale = Vector3.one * 1.1f;
    public Vector3 offSetPos = Vector3.zero;
    
    [SerializeField]
    float dragAngel = 45;

    /// <summary>
    /// Placeholders only; InitUiData replaces both with measured widths at the start of each drag.
    /// </summary>
    float uiCanvasScalerWith = 1366;
    float uiGridWith = 1366;

    protected override void OnRegister()
    {
        base.OnRegister();
        rvFlurryValue += targetAnimIndex.ToString();
        recordScale = targetMoveObj.transform.localScale;
        // If no ScrollRect is found above the item, the search moves to the children of its
        // grandparent.
        scrollRect = GetComponentInParent<ScrollRect>();
        if (scrollRect == null)
        {
            scrollRect = transform.parent.parent.GetComponentInChildren<ScrollRect>();
        }
        uiCamera = GetComponentInParent<Camera>();
        targetRecordParent = targetMoveObj.transform.parent.gameObject;
        mLockekObj.SetActive(false);
        selectEffectObj.SetActive(true);
        gameData.curDanceSkillSelectSignal.AddListener(ProcessSkillButtonClickEvent);
        TallenorSignals.updatePriceSignal.AddListener(InitLoackStatus);
        TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
        InitLoackStatus();
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        gameData.curDanceSkillSelectSignal.RemoveListener(ProcessSkillButtonClickEvent);
        TallenorSignals.updatePriceSignal.RemoveListener(InitLoackStatus);
        base.OnUnRegister();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The screen-to-canvas width ratio is computed once, on the first press by any item, e.g.
        // 1920 / 1366 ≈ 1.41.
        if (gameData.ScreenUIFactor == 0)
        {
            CanvasScaler pCanvas = GetComponentInParent<CanvasScaler>();
            gameData.ScreenUIFactor = Screen.width / pCanvas.GetComponent<RectTransform>().GetWidth();
        }

        // The teach state is captured at press time, so the up and drag handlers of the same
        // gesture all see the same value.
        teachStep = gameData.IsTeachStep ? 0 : 1;

        // During the teach step, only the item marked isFirstSkill reacts to input.
        if(teachStep == 0 && !isFirstSkill)
        {
            return;
        }
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

        if (imageShield != null)
        {
            imageShield.SetActive(true);
        }

        if (isLocked)
        {
            return;
        }
    }
    /// <summary>
    /// Set to 0 while the teach step is active and to 1 otherwise.
    /// </summary>
    int teachStep;//第二引导步骤
    public void OnPointerUp(PointerEventData eventData)
    {
        if (imageShield != null)
        {
            imageShield.SetActive(false);
        }

        // A press that became a drag does not also count as a tap. The flag is cleared here so the
        // next tap works.
        if(draged)
        {
            draged = false;
            return;
        }

        if (teachStep == 0 && !isFirstSkill)
        {
            return;
        }

        if (isLocked)
        {
            // If an ad is ready, a confirm popup is shown. In debug mode the result is applied at
            // once. Otherwise RewardResultEvent is subscribed before the ad is requested, and it
            // removes itself when the result for this key arrives.
            if(useRvLock && mIsRvReady)
            {
                StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((bool isDebugMode, bool result)=> {
                    if (isDebugMode)
                    {
                        pluginManager.ButtonRvClickFlurry(rvFlurryValue);
                        RewardResultEvent(result, new GameElementData(GameElementType.State, rvFlurryValue));
                    }
                    else
                    {
                        pluginManager.ButtonRvClickFlurry(rvFlurryValue);
                        rewardAdResultSignal.AddListener(RewardResultEvent);
                        requestRvSignal.Dispatch(new GameElementData(GameElementType.State, rvFlurryValue));
                        if(!mainController.isGuideOver)
                        {
                            pluginManager.LogEvent("FirstTimeFlow_DU_Aerobic_Party_Design_RV_Move_Clicked");
                        }
                    } }));
                return;
            }

            // A rank-locked move ignores taps completely.
            if(useRankLock && rankLock)
            {
                return;
            }
            if (!mainController.isGuideOver)
            {
                pluginManager.LogEvent("FirstTimeFlow_DU_Aerobic_Party_Design_IAP_Locked_Move_Clicked");
            }
            // Opens the mini store limited to the DanceMoves product.
            gameData.LimitShowSceneProductId = GameProductId.DanceMoves;
            gameData.isLimitShowScene = true;
            GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
            return;
        }

        // The selection is broadcast first, so every item updates its highlight. Then the index is
        // stored, the move is placed using the pressed object's transform, and the animation is
        // played for the stored index.
        gameData.curDanceSkillSelectSignal.Dispatch(targetAnimIndex);
        gameData.curDanceSkillIndex = targetAnimIndex;
        gameData.CheckDanceListItemInitDisByPress(targetMoveObj.transform, GetComponent<Image>().sprite.texture,
            targetAnimIndex, isAdvanced);

        gameData.curDanceShowAnimSignal.Dispatch(gameData.curDanceSkillIndex);

        // Moving the teach step off 0 is what ends the manager's drag-tip loop.
        if(recordStateModel.ShowTeachStep == 0)
        {
            recordStateModel.ShowTeachStep = 1;
        }

    }

    Vector2 startDragPos = Vector2.zero;
    float startTime = 0;
    bool draged = false;
    enum DragDirection
    {
        None, Horizontal, Vertical
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        draged = true;

        // The start position and time feed the fling velocity worked out in OnEndDrag.
        startDragPos = eventData.position;
        startTime = Time.time;

        dragDir = DragDirection.None;
        // The canvas and grid widths are measured again on every drag, so SetScrollData uses
        // current sizes.
        InitUiData();

        if (teachStep == 0)
        {
            if(isFirstSkill)
            {
                draged = true;
            }

            return;
        }
   
    }

    public void OnDrag(PointerEventData eventData)
    {
        // During the teach step, drags do nothing. Because draged stays set, the following
        // pointer-up is also ignored.
        if (teachStep == 0)
        {
            return;
        }

        switch (dragDir)
        {
            case DragDirection.None:
                {
                    Vector2 pDeltaPos = eventData.position - startDragPos;
                    // The direction is fixed once the pointer has moved more than 2 pixels
                    // (squared distance above 4). For example, a move of (3, 4) gives atan2(4, 3)
                    // ≈ 53°, which is above 45, so the drag is vertical.
                    if (Vector2.SqrMagnitude(pDeltaPos) > 4)
                    {
                        float pAngel = Mathf.Atan2(Mathf.Abs(pDeltaPos.y), Mathf.Abs(pDeltaPos.x)) * Mathf.Rad2Deg;
                        dragDir = pAngel > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
                        // Movement is left unrestricted while the drag is handled by hand, and set
                        // back to Elastic in OnEndDrag.
                        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

                        if (teachStep == 0)
                        {
                            dragDir = DragDirection.Vertical;
                        }
                        // A locked move can only scroll the list and never be dragged out.
                        if (isLocked)
                        {
                            dragDir = DragDirection.Horizontal;
                        }

                        if (dragDir == DragDirection.Vertical)
                        {
                            if (useScale)
                            {
                                targetMoveObj.transform.localScale = targetScale;
                            }

                            // The move object is reparented to the drag layer so that scrolling
                            // the grid no longer moves it.
                            targetMoveObj.transform.SetParent(targetDragParent.transform);
                        }
                    }
                }
                break;
            case DragDirection.Horizontal:
                {
                    SetScrollData(eventData);
                }
                break;
            case DragDirection.Vertical:
                {
                    MoveTargetObj(eventData.position);
                }
                break;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (teachStep == 0)
        {
            return;
        }

        if (dragDir == DragDirection.Vertical)
        {
            if (useScale)
            {
                targetMoveObj.transform.localScale = recordScale;
            }
            // The drop is handed to gameData using the object's current transform and the UI
            // camera, and the completion check is then requested.
            gameData.CheckDanceListItemInitDis(uiCamera, targetMoveObj.transform, GetComponent<Image>().sprite.texture,
           targetAnimIndex, isAdvanced);

            gameData.checkDesignDanceOverSignal.Dispatch();
        }
        else if (dragDir == DragDirection.Horizontal)
        {
            // The fling velocity is total displacement over elapsed time, e.g. (-300, 10) over 0.5
            // seconds gives (-600, 20) per second.
            scrollRect.velocity = (eventData.position - startDragPos) / (Time.time - startTime) * 1f;
        }
        dragDir = DragDirection.None;
        scrollRect.movementType = ScrollRect.MovementType.Elastic;
        // Every drag, whatever its direction, ends with the move object back under its original
        // parent at local zero.
        MoveTargetObj(eventData.position, true);
    }

    /// <summary>
    /// Puts the object at the world point under the pointer, then applies offSetPos in the object's
    /// own space through TransformPoint.
    /// </summary>
    void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
    {
        if (pReset)
        {
            targetMoveObj.transform.SetParent(targetRecordParent.transform);
            targetMoveObj.transform.localPosition = Vector3.zero;
            return;
        }
        Vector3 pTargetPos = uiCamera.ScreenToWorldPoint(pScreenPos);
        targetMoveObj.transform.position = pTargetPos;
        targetMoveObj.transform.position = targetMoveObj.transform.TransformPoint(offSetPos);
    }

    /// <summary>
    /// Converts the pointer delta into normalized scroll as a share of the off-screen content
    /// width. For example, 20 px on a 1920 screen with a 1366 canvas and 2000 grid gives 20/1920 *
    /// 1366 / 634 ≈ 0.022.
    /// </summary>
    void SetScrollData(PointerEventData eventData)
    {
        float pMoveDis = eventData.delta.x / (float)(Screen.width) * uiCanvasScalerWith / (uiGridWith - uiCanvasScalerWith);
        scrollRect.horizontalNormalizedPosition -= pMoveDis;
    }

    void InitUiData()
    {
        uiCanvasScalerWith = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetWidth();
        // The grid is searched for the same way as the ScrollRect: in the parents first, then in
        // the children of the grandparent.
        if (GetComponentInParent<GridLayoutGroup>() == null)
        {
            uiGridWith = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
        }
        else
        {
            uiGridWith = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
        }
    }

    /// <summary>
    /// First hides the lock icon, the free-offer icon and the rank UI, then decides the lock. A
    /// move is never locked if neverLocked is set. Otherwise it is unlocked if either dance product
    /// is bought. If it is still locked, the ad lock is checked before the rank lock, and the plain
    /// lock icon is the fallback.
    /// </summary>
    void InitLoackStatus()
    {
        if(mLockekObj!=null)
        {
            mLockekObj.SetActive(false);
        }

        if(getFreeObj!=null)
        {
            getFreeObj.SetActive(false);
        }
        
        if(rankLockUI!=null)
        {
            rankLockUI.SetActive(false);
        }

        if(neverLocked)
        {
            isLocked = false;
            return;
        }

        isLocked = neverLocked ? false : !(GameMainController.Instance.IsPurchased(GameProductId.UltimateDance) || GameMainController.Instance.IsPurchased(GameProductId.DanceMoves));

        if (isLocked)
        {
            if(useRvLock)
            {
                // A move unlocked through an ad stays unlocked through its stored record.
                // Otherwise, ad readiness decides whether the lock icon or the free-offer icon is
                // shown.
                isLocked = !gameData.GetExistRvButtonData(rvFlurryValue);
                if(isLocked)
                {
                    mIsRvReady = pluginManager.RvIsReady;
                    pluginManager.ButtonRvStatusFlurry(mIsRvReady, rvFlurryValue);
                    if (mLockekObj != null)
                    {
                        mLockekObj.SetActive(!mIsRvReady);
                    }
                    if (getFreeObj != null)
                    {
                        getFreeObj.SetActive(mIsRvReady);
                    }
                }
                
                return;
            }

            if(useRankLock)
            {
                rankLock = true;
                if (rankLockUI != null)
                {
                    rankLockUI.SetActive(true);
                }
                return;
            }

            if (mLockekObj != null)
            {
                mLockekObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every item waiting on an ad hears each result, so this ignores results whose key differs. On
    /// success it spawns the reward effect and stores the key. It always refreshes all items and
    /// then unsubscribes.
    /// </summary>
    void RewardResultEvent(bool pResult,GameElementData pData)
    {
        if(pData.key!=rvFlurryValue)
        {
            return;
        }

        if (pResult)
        {
            if (getFreeEffect != null)
            {
                GameObject pGetFreeEffect = Instantiate(getFreeEffect) as GameObject;
                pGetFreeEffect.transform.SetParent(transform);
                pGetFreeEffect.transform.localPosition = Vector3.zero;
                pGetFreeEffect.transform.localEulerAngles = Vector3.zero;
                pGetFreeEffect.transform.localScale = new Vector3(160, 130, 1);
            }

            gameData.AddRvGetButtonDatas(rvFlurryValue);
        }
        
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    /// <summary>
    /// Starts the drain only if it is not already running. Writing isSelected into
    /// processSelectEffect stops the loop when the item is deselected, and the fill is then reset
    /// to 0.
    /// </summary>
    void ProcessSkillButtonClickEvent(int pTargetIndex)
    {
        isSelected = targetAnimIndex == pTargetIndex;
        
        if(isSelected && !processSelectEffect)
        {
            StartCoroutine(ShowSelectEffect());
        }

        processSelectEffect = isSelected;
        selectEffectObj.GetComponent<Image>().fillAmount = processSelectEffect ? selectEffectObj.GetComponent<Image>().fillAmount : 0;
    }

    bool processSelectEffect = false;
    IEnumerator ShowSelectEffect()
    {
        processSelectEffect = true;
        selectEffectObj.GetComponent<Image>().fillAmount = 1f;

        while (processSelectEffect)
        {
            float pFillAmount = selectEffectObj.GetComponent<Image>().fillAmount;
            // The highlight drains at 0.125 per second, so it goes from full to empty in 8 seconds
            // and is clamped at 0.
            pFillAmount -= Time.deltaTime * 0.125f;
            pFillAmount = Mathf.Clamp(pFillAmount, 0, 1);
            selectEffectObj.GetComponent<Image>().fillAmount = pFillAmount;
            yield return new WaitForEndOfFrame();
        }
        processSelectEffect = false;
    }
}
