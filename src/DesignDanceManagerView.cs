/*
 * Runs the panels of the dance design screen: it slides the dance list, skill list and button bar
 * in or out for each DanceStep, keeps the OK button disabled until every available dance slot is
 * filled, and flies a copy of a dropped skill icon to its slot. Step changes, slot fills and price
 * updates reach it through signal listeners added in OnRegister and removed in OnUnRegister. Touch
 * is turned off for each 0.2 second slide and turned back on by one restartable coroutine. While
 * the teach step is still 0, entering the design step starts a drag tip that runs until a skill
 * item moves the teach step on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DesignDanceManagerView : GameView
{
    public GameObject danceListParent;
    public GameObject skillListParent;
    public GameObject buttonsParent;
    public GameObject designDanceOkButton;
    List<DanceSkillData> listDanceSkillDatas;

    public GameObject secondStep;
    public GameObject secondHandParent;
    public GameObject tipShield;
    public GameObject effectParent;
    public GameObject particleEffect;

    [SerializeField] GameObject BackButton;
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    
    /// <summary>
    /// The dance list and button bar move to +showPosY / +hidePosY, and the skill list moves to the
    /// negative of the same value, so it mirrors them below the centre.
    /// </summary>
    public float showPosY = 325;
    public float hidePosY = 450;

    /// <summary>
    /// Keeps the duration event paired: it is started once when the design step is entered and
    /// ended once when it is left, however many step events arrive in between.
    /// </summary>
    private bool isProcessingFlurry = false;
    /// <summary>
    /// True only while the current step is DanceStep.DesignDance.
    /// </summary>
    bool isSelfStep { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();

        secondStep.SetActive(false);

        TallenorSignals.processDanceStepSignal.AddListener(ProcessDanceStepEvent);
        gameData.checkDesignDanceOverSignal.AddListener(CheckDesignDanceOverEvent);
        gameData.initDanceListItemDataSignal.AddListener(ProcessInitDanceListItemData);
        TallenorSignals.updatePriceSignal.AddListener(CheckDesignDanceOverEvent);

        listDanceSkillDatas = new List<DanceSkillData>();
        gameData.curDanceListIndex = 0;

        // All panels start at their hidden positions, so the first step event slides them in from
        // there.
        danceListParent.transform.localPosition = new Vector3(danceListParent.transform.localPosition.x, hidePosY,0);
        skillListParent.transform.localPosition = new Vector3(skillListParent.transform.localPosition.x, -hidePosY,0);

        // The scroll view is stretched to the canvas width, so it spans the whole screen whatever
        // the scaler resolves.
        CanvasScaler pCanvas = skillListParent.GetComponentInParent<CanvasScaler>();
        float pUIWidth = pCanvas.GetComponent<RectTransform>().GetWidth();
        ScrollRect pScroll = skillListParent.GetComponentInChildren<ScrollRect>();
        pScroll.GetComponent<RectTransform>().SetWidth(pUIWidth);

        GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        // The content width is every cell plus the gaps between cells plus 40, e.g. 5 cells of 200
        // with 20 spacing give 200*5 + 20*4 + 40 = 1120.
        pUIWidth = pGrid.cellSize.x * pGrid.transform.childCount + pGrid.spacing.x * (pGrid.transform.childCount - 1) + 40;
        pGrid.GetComponent<RectTransform>().SetWidth(pUIWidth);
        // The content is shifted right by its own width, and the normalized position of 0 then
        // shows the start of the list.
        pGrid.GetComponent<RectTransform>().localPosition = Vector3.right * pUIWidth;
        pScroll.horizontalNormalizedPosition = 0;

        // The OK button and its first child accept no clicks until CheckDesignDanceOverEvent finds
        // every available slot designed.
        designDanceOkButton.GetComponent<Image>().raycastTarget = false;
        designDanceOkButton.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;

        // The back button is shown only after the guide is over.
        if (GameMainController.Instance.isGuideOver)
        {
            BackButton.SetActive(true);
        }
        else
        {
            BackButton.SetActive(false);
        }

        // The start-up call with None sends all three panels to their hidden positions and clears
        // the teach flag.
        ProcessDanceStepEvent(DanceStep.None);
    }

    protected override void OnUnRegister()
    {
        // Removes the same four listeners added in OnRegister, so a destroyed view gets no more
        // step, fill or price callbacks.
        gameData.initDanceListItemDataSignal.RemoveListener(ProcessInitDanceListItemData);
        TallenorSignals.processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
        TallenorSignals.updatePriceSignal.RemoveListener(CheckDesignDanceOverEvent);
        gameData.checkDesignDanceOverSignal.RemoveListener(CheckDesignDanceOverEvent);

        base.OnUnRegister();
    }

    /// <summary>
    /// Picks each panel's target height from the step. For DesignDance the skill list goes to -325,
    /// buttons to 325 and the dance list to 325. For PlayDance the skill list goes to -450, buttons
    /// to 450 and the dance list stays shown at 325. For any other step all three go to ±450.
    /// </summary>
    void ProcessDanceStepEvent(DanceStep pStep)
    {
        isSelfStep = pStep == DanceStep.DesignDance;

        // Touch is disabled at once, and ControlTouch re-enables it after the same 0.2 seconds the
        // tweens take.
        GameMainController.Instance.SetTouchEnable(false);
        float pPos = isSelfStep ? showPosY : hidePosY;
        LeanTween.moveLocalY(skillListParent, -pPos, 0.2f);
        LeanTween.moveLocalY(buttonsParent, pPos, 0.2f);

        ControlTouch(0.2f);
        pPos = pStep == DanceStep.DesignDance || pStep == DanceStep.PlayDance ? showPosY : hidePosY;
        LeanTween.moveLocalY(danceListParent, pPos, 0.2f);

        if (isSelfStep)
        {
            if (!isProcessingFlurry)
            {
                pluginManager.ShowSceneStartDurationFlurry("Aerobic Dance Moves Design", false);
                isProcessingFlurry = true;
            }

            // Dispatching -1 lets each skill item compare it with its own index, so an item whose
            // index differs drops its highlight.
            gameData.curDanceSkillSelectSignal.Dispatch(-1);

            ScrollRect pScroll = skillListParent.GetComponentInChildren<ScrollRect>();
            pScroll.horizontalNormalizedPosition = 0;
            // The drag tip runs only while the recorded teach step is still 0.
            if (recordStateModel.ShowTeachStep == 0)
            {
                StartCoroutine(StartShowDragTip());
            }
        }
        else
        {
            if (isProcessingFlurry)
            {
                pluginManager.ShowSceneEndDurationFlurry("Aerobic Dance Moves Design", false);
                isProcessingFlurry = false;
            }
            gameData.IsTeachStep = false;
            if (pStep == DanceStep.PlayDance)
            {
                // -100 is stored and dispatched as the current skill index when play starts, so
                // any skill item whose index differs clears its selection.
                gameData.curDanceSkillIndex = -100;
                gameData.curDanceSkillSelectSignal.Dispatch(gameData.curDanceSkillIndex);
            }
        }
    }

    /// <summary>
    /// Keeps touch off for the given number of seconds, then turns it back on.
    /// </summary>
    protected IEnumerator Settouch(float time)
    {
        GameMainController.Instance.SetTouchEnable(false);
        yield return new WaitForSeconds(time);
        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Holds the single pending re-enable timer. Stopping the old one before starting a new one
    /// keeps an earlier timer from turning touch back on while a later slide is still running.
    /// </summary>
    Coroutine touchCoroutine;
    void ControlTouch(float time)
    {
        if (touchCoroutine != null)
        {
            StopCoroutine(touchCoroutine);
            touchCoroutine = null;
        }
        touchCoroutine = StartCoroutine(Settouch(time));
    }

    /// <summary>
    /// Counts the filled slots, treating any negative entry as empty, and compares that count with
    /// the number of available dance items. For example, {2, -1, 5} with 3 available gives 2, so
    /// the button stays disabled. It also runs on price updates, because a purchase can change the
    /// available count.
    /// </summary>
    void CheckDesignDanceOverEvent()
    {
        int designedCount = 0;
        for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
        {
            if (gameData.designDanceDataArray[i] < 0)
            {
                continue;
            }
            designedCount++;
        }

        if (designedCount != gameData.listAvailableDanceItem.Count)
        {
            // When not complete, this stops any grow or pulse tween, restores the button to normal
            // scale, blocks clicks and shows the inner child again.
            LeanTween.cancel(designDanceOkButton);
            designDanceOkButton.transform.localScale = Vector3.one;
            designDanceOkButton.GetComponent<Image>().raycastTarget = false;
            designDanceOkButton.transform.GetChild(0).GetChild(0).localScale = Vector3.one;
            return;
        }
        designDanceOkButton.GetComponent<Image>().raycastTarget = true;
        // While the button is enabled, its inner grandchild is hidden by scaling it to zero.
        designDanceOkButton.transform.GetChild(0).GetChild(0).localScale = Vector3.zero;
        // The button starts at zero scale so the elastic tween grows it in from nothing. This runs
        // again every time the check passes, so the tweens of the last pass are stopped first.
        LeanTween.cancel(designDanceOkButton);
        designDanceOkButton.transform.localScale = Vector3.zero;

        // A new particle effect is spawned at the button each time the check passes, on the
        // button's layer.
        GameObject pParticleEffect = Instantiate(particleEffect) as GameObject;
        pParticleEffect.layer = designDanceOkButton.layer;
        pParticleEffect.transform.localScale = Vector3.one;
        pParticleEffect.transform.position = designDanceOkButton.transform.position;

        // The button grows elastically to full size over 1 second, then PingpongAnim takes over.
        LeanTween.scale(designDanceOkButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).
        setOnComplete(PingpongAnim);
        if(!GameMainController.Instance.isGuideOver)
        {
            pluginManager.LogEvent("FirstTimeFlow_DU_Aerobic_Party_Design_V_Enabled");
        }
    }

    void PingpongAnim()
    {
        // Loops the button between its current scale and 1.1 every second until LeanTween.cancel
        // stops it.
        LeanTween.scale(designDanceOkButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }

    /// <summary>
    /// Ignores the request unless both the source and the target transform are set. The source is
    /// then cloned under effectParent and swapped into the data, so only the clone is moved and
    /// destroyed and the original icon stays where it was.
    /// </summary>
    void ProcessInitDanceListItemData(DesignDanceEffectData pData)
    {
        if (pData.fromTrans == null || pData.toTrans == null)
        {
            return;
        }

        GameObject pEffect = Instantiate(pData.fromTrans.gameObject);
        pEffect.transform.SetParent(effectParent.transform);
        pEffect.transform.localScale = Vector3.one;
        pEffect.transform.position = pData.fromTrans.position;
        pData.fromTrans = pEffect.transform;
        StartCoroutine(ProcessEffectFinished(pData));
    }

    /// <summary>
    /// Moves the clone to the slot over 0.3 seconds, then dispatches the slot's init data, destroys
    /// the clone and, one end-of-frame later, asks for the completion check, so the check runs only
    /// after the init signal has been sent.
    /// </summary>
    IEnumerator ProcessEffectFinished(DesignDanceEffectData pTargetData)
    {
        LeanTween.move(pTargetData.fromTrans.gameObject, pTargetData.toTrans.position, 0.3f);
        yield return new WaitForSeconds(0.3f);

        gameData.initDanceListItemSignal.Dispatch(pTargetData.targetIndex, pTargetData.targetImage,
            pTargetData.targetAnimIndex, pTargetData.isAdvanced);

        Destroy(pTargetData.fromTrans.gameObject);
        pTargetData = null;

        yield return new WaitForEndOfFrame();
        gameData.checkDesignDanceOverSignal.Dispatch();
        yield break;
    }
    /// <summary>
    /// Turns on the teach flag and the shield. After 0.3 seconds it blocks clicks on the grid's
    /// background image and places the hand over the first grid cell.
    /// </summary>
    IEnumerator StartShowDragTip()
    {
        gameData.IsTeachStep = true;
        tipShield.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        pGrid.GetComponent<Image>().raycastTarget = false;

        secondStep.SetActive(true);
        secondHandParent.transform.position = pGrid.transform.GetChild(0).position;
        secondHandParent.SetActive(true);

        float pHandTimeDuration = 0;
        // Waits frame by frame until a skill item sets ShowTeachStep to non-zero, which happens on
        // the first tap that selects a move.
        while (recordStateModel.ShowTeachStep == 0)
        {
            yield return new WaitForEndOfFrame();
            if (pHandTimeDuration < Time.time)
            {
                pHandTimeDuration = Time.time + 1f;
            }

        }

        secondHandParent.SetActive(false);
        secondStep.SetActive(false);
        // The shield is moved to the top of its siblings for one frame before it is hidden. Then
        // the teach flag is cleared and clicks on the grid image are allowed again.
        tipShield.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        tipShield.SetActive(false);
        gameData.IsTeachStep = false;
        pGrid.GetComponent<Image>().raycastTarget = true;
        yield break;
    }

    /// <summary>
    /// Holds a screen position, a UI texture and an animation index, each set once by the
    /// constructor.
    /// </summary>
    class DanceSkillData
    {
        public Vector2 targetScreenPos;
        public Texture2D targetUITexture;
        public int targetAnimIndex;

        public DanceSkillData(Vector2 pPos, Texture2D pTexture, int pIndex)
        {
            targetScreenPos = pPos;
            targetUITexture = pTexture;
            targetAnimIndex = pIndex;
        }
    }
}
