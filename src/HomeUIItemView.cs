/*
 * Item button for the design-face screen. Selection is a single-choice group per DesignFaceStep
 * run through curDesignFaceItemSelectSignal, which carries the step, a name and a morph index.
 * When recordSelect is set, the chosen names are mirrored in gameData.designFaceDataList, so
 * selection survives re-registration. An item is locked unless it is flagged neverLocked, all
 * items were purchased, or a rewarded ad was recorded for its name. Clicking a locked item offers
 * a rewarded ad or opens the mini store, and a successful reward records the name and tells every
 * item through refreshButtonRvSignal to recompute its lock.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using TabTale;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// designFace按钮控制脚本
/// </summary>
public class HomeUIItemView : GameView, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    private const string rvFlurryAvailKey = "Impression";

    [SerializeField]
    private DesignFaceStep targetStep;

    [SerializeField]
    private string selfName = string.Empty;

    [SerializeField]
    private int targetMorphIndex;

    /// <summary>
    /// The self item select object.
    /// </summary>
    public GameObject selectEffectObj;

    /// <summary>
    /// is this view is already be selected.
    /// </summary>
    private bool isSelect = false;

    /// <summary>
    /// Can this view be unselected.
    /// </summary>
    [SerializeField]
    private bool enableUnSelect = false;

    /// <summary>
    /// When true, InitLoackStatus skips the purchase and reward checks and leaves the item
    /// unlocked.
    /// </summary>
    public bool neverLocked = true;
    /// <summary>
    /// designFace是否需要记录选中状态
    /// </summary>
    [SerializeField]
    private bool recordSelect = true;
    /// <summary>
    /// is the data is locked
    /// </summary>
    [SerializeField]
    private bool isLocked;
    /// <summary>
    /// is rv status is ready
    /// </summary>
    private bool mIsRvReady = false;
    /// <summary>
    /// 锁的特效
    /// </summary>
    public GameObject lockEffectObj;

    /// <summary>
    /// 领取rv资源的框
    /// </summary>
    public GameObject getFreeObj;

    public GameObject getFreeEffect;
    /// <summary>
    /// strange framework dependence injection
    /// </summary>
    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public InventoryStateModel inventoryStateModel { get; set; } 

    [Inject]
    public GameShowMiniStoreSignal showMiniStoreSignal { get; set; } 

    [Inject]
    public IRewardedAds rewardedAds{ get; set; } 

    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; } 

    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; } 

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [SerializeField]
    private bool workUnderSelect = false;

    /// <summary>
    /// Using scale changed when the item button was presssed.
    /// </summary>
    [SerializeField]
    private bool useScale = false;

    /// <summary>
    /// Clicks on this item while it is selected are forwarded to originPoint when it is set.
    /// </summary>
    public HomeUIItemView originPoint;

    /// <summary>
    /// Applied on press when useScale is set and replaced by recordScale on release.
    /// </summary>
    public Vector3 toScale = Vector3.one * 1.1f;

    /// <summary>
    /// Fixed at one, not read from the transform, so release always returns the item to unit scale.
    /// </summary>
    private Vector3 recordScale = Vector3.one;

    /// <summary>
    /// Label passed with the ad status and ad click analytics calls.
    /// </summary>
    public string rvFlurryValue = "Theatre";

    /// <summary>
    /// Raises the register event.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();

        gameData.curDesignFaceItemSelectSignal.AddListener(OnButtonSelectedEvent);

        // Lets a reward earned on any item make every registered item recompute its lock visuals.
        TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);

        // Both lock visuals start hidden; InitLoackStatus then shows at most one of them.
        if (lockEffectObj != null)
            lockEffectObj.SetActive(false);
        if (getFreeObj != null)
            getFreeObj.SetActive(false);
        InitLoackStatus();
        Init();
    }

    /// <summary>
    /// Raises the un register event.
    /// </summary>
    protected override void OnUnRegister()
    {
        selectEffectObj = null;
        lockEffectObj = null;
        getFreeObj = null;
        getFreeEffect = null;
        TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        gameData.curDesignFaceItemSelectSignal.RemoveListener(OnButtonSelectedEvent);
        // Also drops a reward listener that may still be pending from a click whose ad result has
        // not arrived.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);

        base.OnUnRegister();
    }

    private void Init()
    {
        // Without recordSelect, isSelect keeps its current value, which is false for a freshly
        // created item.
        if(recordSelect)
            isSelect = gameData.designFaceDataList.Contains(selfName);
        if (selectEffectObj != null)
        {
            selectEffectObj.SetActive(isSelect);
        }
    }

    /// <summary>
    /// Raises the pointer click event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isSelect)
        {
            if (originPoint!=null)
            {
                originPoint.OnPointerClick(eventData);
            }
            return;
        }
        // GameOver is dispatched on every click on an unselected item, before the lock check.
        gameData.GameOver.Dispatch();
        if (this.isLocked)
        {
            if(mIsRvReady)
            {
                // The popup reports debug mode and success. In debug mode the reward is applied at
                // once. Otherwise this item subscribes to the ad result and requests an ad keyed
                // by selfName, and RewardResultEvent later handles and unsubscribes.
                StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode,success) =>{
                    if(isDebugMode)
                    {
                        pluginManager.ButtonRvClickFlurry(rvFlurryValue);
                        RewardResultEvent(success, new GameElementData(GameElementType.State, selfName, 0));
                    }
                    else
                    {
                        pluginManager.ButtonRvClickFlurry(rvFlurryValue);
                         rewardAdResultSignal.AddListener(RewardResultEvent);
                        requestRvSignal.Dispatch(new GameElementData(GameElementType.State, selfName, 0));
                    }
                }));
            }
            else
            {
                // With no ad ready, a locked item opens the mini store instead.
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);                    
            }
            return;
        }

        if (isSelect == true && workUnderSelect == false)
        {
            if (enableUnSelect == true)
            {
                // The name with "unSelect" appended does not equal selfName, so this item
                // deselects and clears its record.
                this.gameData.curDesignFaceItemSelectSignal.Dispatch(this.targetStep, this.selfName + "unSelect", targetMorphIndex);
            }
        }
        else
        {
            // Every item of the same step receives this. Only the item whose name matches becomes
            // selected, and the others deselect.
            gameData.curDesignFaceItemSelectSignal.Dispatch(this.targetStep, this.selfName, targetMorphIndex);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Pressing a selected item gives no sound, scale change or press signal.
        if (isSelect)
            return;
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

        if (useScale == true)
        {
            transform.localScale = toScale;
        }

        gameData.curDanceButtonUIPressSignal.Dispatch(selfName);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (useScale == true)
        {
            transform.localScale = recordScale;
        }
    }

    /// <summary>
    /// process select self
    /// </summary>
    /// <param name="pStep"></param>
    /// <param name="pTargetName"></param>
    private void OnButtonSelectedEvent(DesignFaceStep pStep, string pTargetName, int pIndex)
    {
        if (pStep != this.targetStep || string.IsNullOrEmpty(pTargetName) == true)
        {
            return;
        }
        // For example, with items "A" and "B" of one step, dispatching "B" leaves A unselected and
        // B selected.
        isSelect = pTargetName == selfName;
        if (this.selectEffectObj != null)
        {
            this.selectEffectObj.SetActive(isSelect);
        }
        if (!recordSelect)
            return;
        // The Contains checks keep each name in the list at most once and remove it only if
        // present.
        if (!isSelect && gameData.designFaceDataList.Contains(selfName))
        {
            gameData.designFaceDataList.Remove(selfName);
        }
        else if (isSelect && !gameData.designFaceDataList.Contains(selfName))
        {
            gameData.designFaceDataList.Add(selfName);
        }
    }

    private void InitLoackStatus()
    {
        //did user purchase all items or did he watch rv ad
        if (neverLocked)
        {
            isLocked = false;
            return;
        }

        // Example: without the AllItems purchase, an item becomes unlocked as soon as gameData
        // reports a rewarded record for its selfName.
        isLocked = !(GameMainController.Instance.IsPurchased(GameProductId.AllItems) || gameData.GetExistRvButtonData(selfName));
        //retreive RV status
        if (isLocked)
        {
            // Ad readiness is sampled only here, at registration or on refresh; the padlock shows
            // when no ad is ready and the free-claim frame when one is.
            mIsRvReady = pluginManager.RvIsReady;

            pluginManager.ButtonRvStatusFlurry(mIsRvReady, rvFlurryValue);

            if (lockEffectObj != null)
                lockEffectObj.SetActive(!mIsRvReady);

            if (getFreeObj != null)
                getFreeObj.SetActive(mIsRvReady);
        }
        else
        {
            if (lockEffectObj != null)
                lockEffectObj.SetActive(false);
            if (getFreeObj != null)
                getFreeObj.SetActive(false);
        }
    }

    private void RewardResultEvent (bool pResult, GameElementData pData)
    {
        // A result for another item is ignored and the listener stays in place, waiting for this
        // item's own result.
        if (pData.key != selfName)
            return;
        if(pResult)
        {
            if (getFreeEffect != null)
            {
                // The effect is parented under this item and centred, with a fixed scale of 160 by
                // 130.
                GameObject temp = Instantiate(getFreeEffect) as GameObject;
                temp.transform.SetParent(this.transform);
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localEulerAngles = Vector3.zero;
                temp.transform.localScale = new Vector3(160, 130, 1);
            }

            // The recorded name is what makes the next InitLoackStatus treat this item as
            // unlocked.
            gameData.AddRvGetButtonDatas (this.selfName);
        }

        // Every item refreshes after each result for this item, whether it succeeded or failed,
        // and the one-shot listener is removed.
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener (RewardResultEvent);
    }
}
