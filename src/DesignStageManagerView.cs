/*
 * Drives the design-stage panel: it slides the panel on or off screen as the dance step changes,
 * loads an item list prefab when a design-stage category is chosen, and reveals an animated next
 * button when the stage is reported finished. All three reactions come through signals subscribed
 * in OnRegister and removed in OnUnRegister. Entering the design step dispatches a category
 * selection that this same view receives, so entering the step also reloads the item list. The
 * loaded list is kept in targetItemsParent so the next load can slide it back and destroy it.
 * isProcessingFlurry pairs each start-duration report with one end report.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TabTale;

public class DesignStageManagerView : GameView
{
    #region Public properity
    public GameObject targetUIParent;
    /// <summary>
    /// Local positions the panel is moved to when the design step is active or not; the hidden one
    /// sits 400 units to the right.
    /// </summary>
    public Vector3 showPos = Vector3.zero;
    public Vector3 hidePos = Vector3.right*400;
    #endregion

    #region Private properity

    /// <summary>
    /// True while the current dance step is the design stage.
    /// </summary>
    private bool isSelfStep = false;
    private GameObject targetItemsParent;
    public GameObject targetHomeButton;
    public GameObject targetNextButton;
    public GameObject particleEffect;
    /// <summary>
    /// Set after a start-duration report and cleared after the matching end report, so repeated
    /// changes within or outside the step send each report only once.
    /// </summary>
    private bool isProcessingFlurry = false;
    #endregion

    #region Inject

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    #endregion

    #region Unity lifecycle

    protected override void OnRegister()
    {
        base.OnRegister();

        if (targetUIParent == null)
        {
            // Without an assigned panel root, the view moves its own game object.
            targetUIParent = this.gameObject;
        }

        TallenorSignals.processDanceStepSignal.AddListener(ProcessDanceStepEvent);
        gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
        gameData.checkDesignStageOverSignal.AddListener(ProcessDesignStageOverEvent);

        // init
        targetUIParent.transform.localPosition = hidePos;
        // Applies the hidden layout at start; no report is open yet, so no end report is sent.
        ProcessDanceStepEvent(DanceStep.None);

        // The next button stays hidden until the design stage is reported over.
        targetNextButton.SetActive(false);
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
        gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
        gameData.checkDesignStageOverSignal.RemoveListener(ProcessDesignStageOverEvent);

        base.OnUnRegister();
    }

    #endregion

    #region Private method

    /// <summary>
    /// Every step change lands here; only DesignStage shows the panel, and every other step hides
    /// it.
    /// </summary>
    private void ProcessDanceStepEvent(DanceStep pStep)
    {
        isSelfStep = pStep == DanceStep.DesignStage;

        Vector3 targetPos = isSelfStep ? showPos : hidePos;
        targetUIParent.transform.localPosition = targetPos;

        if (isSelfStep)
        {
            targetHomeButton.transform.localPosition = new Vector3(60, targetHomeButton.transform.localPosition.y, targetHomeButton.transform.localPosition.z);
            // The category dispatch that follows also reaches ProcessCategorySelectEvent in this
            // view, which loads the item list from that Resources path.
            gameData.needShowCameraAnim = false;
            // Reset All item
            gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.DesignStage, "UIPrefabs/Show_Items_Bgs");

            if (!isProcessingFlurry)
            {
                pluginManager.ShowSceneStartDurationFlurry("Aerobic Venue Design", false);
                isProcessingFlurry = true;
            }
        }
        else
        {
            // Outside the design step the home button is placed at x -60, on the opposite side
            // from the 60 used inside it.
            float adsbutonX = pStep == DanceStep.DesignStage ? 60 : -60;
            targetHomeButton.transform.localPosition = new Vector3(adsbutonX, targetHomeButton.transform.localPosition.y, targetHomeButton.transform.localPosition.z);

            if (isProcessingFlurry)
            {
                pluginManager.ShowSceneEndDurationFlurry("Aerobic Venue Design", false);
                isProcessingFlurry = false;
            }
        }
    }

    private void ProcessDesignStageOverEvent()
    {
        // The button starts at zero scale so the tween below pops it in.
        targetNextButton.SetActive(true);
        targetNextButton.transform.localScale = Vector3.zero;

        // The particle copy takes the button's layer so the same camera renders it, and it is
        // placed at the button's world position.
        var particle = Instantiate(particleEffect);
        particle.layer = targetNextButton.layer;
        particle.transform.localScale = Vector3.one;
        particle.transform.position = targetNextButton.transform.position;

        // Clears earlier tweens on the button so a repeated finish signal restarts the pop-in
        // instead of stacking loops.
        LeanTween.cancel(targetNextButton);
        // Elastic growth to 0.9 over one second, after which PingpongAnim takes over.
        LeanTween.scale(targetNextButton, Vector3.one * 0.9f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
    }

    private void PingpongAnim()
    {
        // From 0.9 the scale runs to 1 and back, one second each way, looping without end.
        LeanTween.scale(targetNextButton, Vector3.one * 1f, 1f).setLoopPingPong();
    }

    private void ProcessCategorySelectEvent(DanceStep pStep, string pName)
    {
        // Categories for other steps and empty paths are ignored.
        if (pStep != DanceStep.DesignStage || string.IsNullOrEmpty(pName))
        {
            return;
        }

        StartCoroutine(CreateItemsPrefab(pName));
    }

    /// <summary>
    /// 动态载入界面
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateItemsPrefab(string pName)
    {
        // Touch input stays off for the whole swap and is turned back on at every exit path.
        GameMainController.Instance.SetTouchEnable(false);
        if (targetItemsParent != null)
        {
            // A list slid out to the left (x below 0) is first moved back to x 80 over 0.2 seconds
            // before it is destroyed.
            if (targetItemsParent.transform.localPosition.x < 0)
            {
                LeanTween.moveLocalX(targetItemsParent, 80, 0.2f);
                yield return new WaitForSeconds(0.2f);
            }
            Destroy(targetItemsParent);
        }

        // pName is a Resources path; if the prefab is missing, the old list is already gone and no
        // new one replaces it.
        GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
        if (pResPrefab == null)
        {
            GameMainController.Instance.SetTouchEnable(true);
            yield break;
        }
        targetItemsParent = Instantiate(pResPrefab) as GameObject;

        if (targetItemsParent == null)
        {
            Debug.LogError("Prefab is not exit ! path : " + pName);
            GameMainController.Instance.SetTouchEnable(true);
            yield break;
        }

        targetItemsParent.transform.SetParent(this.transform);
        // Parenting puts the new list last among the siblings, where UI draws it on top; moving it
        // back three places keeps the last three siblings drawn over it. For example, index 5
        // becomes 2, while a list at index 0 to 2 stays where it is.
        if (targetItemsParent.transform.GetSiblingIndex() >= 3)
        {
            targetItemsParent.transform.SetSiblingIndex(targetItemsParent.transform.GetSiblingIndex() - 3);
        }

        // Starts at x 80 and slides left to x -200 in 0.2 seconds; the wait below keeps touch off
        // until the slide ends.
        targetItemsParent.transform.localPosition = Vector3.right * 80;
        targetItemsParent.transform.localScale = Vector3.one;

        LeanTween.moveLocalX(targetItemsParent, -200, 0.2f);

        yield return new WaitForSeconds(0.2f);
        
        GameMainController.Instance.SetTouchEnable(true);
    }
    #endregion
}
