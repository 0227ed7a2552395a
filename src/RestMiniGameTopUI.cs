/*
 * Drives the overlay's hint hands, OK button, prev/next step buttons and sliding drag menus, each
 * through a handler registered on a TallenorSignals signal in OnRegister and removed in
 * OnUnRegister. Hints are LeanTween loops on CommonHand and JuiceCircle, and the drag menus slide
 * in and out 200 units on local x. ChangeStep is the one public entry: it locks out repeat clicks
 * for 0.8 seconds through activeBtn and then dispatches RestaurantGameChangeStepSignal. The
 * prev/next buttons are shown again only through PrevNextHandler.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Top overlay for the restaurant cooking steps; it only reacts to TallenorSignals, showing hint hands,
/// the OK button, the prev/next buttons and the sliding drag menus.
/// </summary>
public class RestMiniGameTopUI : TabTale.GameView{
    public GameObject ArrowTip;

    public GameObject BtnOK;

    public GameObject DownHandTip;

    public GameObject ClickHandTip;

    public GameObject[] DragMenus;

    public GameObject CommonHand;

    public GameObject JuiceCircle;

    public GameObject btnPrev;

    public GameObject btnNext;

    /// <summary>
    /// Holds the prev/next button hidden by the last ChangeStep; while it is non-null, ChangeStep
    /// ignores further clicks.
    /// </summary>
    private GameObject activeBtn;

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    /// <summary>
    /// Every listener added here has a matching RemoveListener in OnUnRegister, so signals sent
    /// after this view is gone do not reach its handlers.
    /// </summary>
    protected override void OnRegister(){
        base.OnRegister();
        TallenorSignals.RestaurantGameHideArrowTipSignal.AddListener(HideArrowTipHander);
        TallenorSignals.RestaurantGameShowOKSignal.AddListener(ShowOKHander);
        TallenorSignals.RestaurantGameHideOKSignal.AddListener(HideOKHander);
        TallenorSignals.RestaurantGameShowHideDownHandTipSignal.AddListener(ShowHideDownHandTipHander);
        TallenorSignals.RestaurantGameShowDragItemSignal.AddListener(ShowDragItemHander);
        TallenorSignals.RestaurantGameHideDragItemSignal.AddListener(HideDragItemHander);
        TallenorSignals.RestaurantCommonTip.AddListener(CommonTipHandler);
        TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.AddListener(PrevNextHandler);
    }

    /// <summary>
    /// Infinite LeanTween loops are cancelled first so they do not keep driving objects after the
    /// view unregisters.
    /// </summary>
    protected override void OnUnRegister(){
        base.OnUnRegister();
        if (DragMenus != null && DragMenus.Length > 0) {
            foreach (GameObject v in DragMenus) {
                LeanTween.cancel(v);
            }
        }
        if (CommonHand != null) {
            LeanTween.cancel(CommonHand);
            CommonHand = null;
        }
        if (JuiceCircle != null) {
            LeanTween.cancel(JuiceCircle);
        }
        if (ClickHandTip != null) {
            ClickHandTip = null;
        }
        TallenorSignals.RestaurantGameHideOKSignal.RemoveListener(HideOKHander);
        TallenorSignals.RestaurantGameHideArrowTipSignal.RemoveListener(HideArrowTipHander);
        TallenorSignals.RestaurantGameShowOKSignal.RemoveListener(ShowOKHander);
        TallenorSignals.RestaurantGameShowHideDownHandTipSignal.RemoveListener(ShowHideDownHandTipHander);
        TallenorSignals.RestaurantGameShowDragItemSignal.RemoveListener(ShowDragItemHander);
        TallenorSignals.RestaurantGameHideDragItemSignal.RemoveListener(HideDragItemHander);
        TallenorSignals.RestaurantCommonTip.RemoveListener(CommonTipHandler);
        TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.RemoveListener(PrevNextHandler);
    }

    /// <summary>
    /// The OK button starts hidden and appears only when RestaurantGameShowOKSignal arrives.
    /// </summary>
    private void Start(){
        if (BtnOK != null) {
            BtnOK.SetActive(value: false);
        }
    }

    /// <summary>
    /// CommonHand is shown or hidden for every tip type, and its running tween is always cancelled,
    /// so a hide request only needs isShow false. On show, each type sets a start point a and an
    /// end point b in local units and loops the stroke forever with setRepeat(-1). For example,
    /// SaladCutHorizontal moves from x -120 to x 120 each second.
    /// </summary>
    private void CommonTipHandler(RestaurantTipType type, bool isShow){
        Vector3 a = Vector3.zero;
        Vector3 b = Vector3.zero;
        if (CommonHand != null) {
            CommonHand.SetActive(isShow);
            LeanTween.cancel(CommonHand);
        }
        if (type == RestaurantTipType.SaladCutHorizontal || type == RestaurantTipType.SaladCutVertical) {
            if (isShow) {
                if (type == RestaurantTipType.SaladCutHorizontal) {
                    a = new Vector3(-120f, 0f, 0f);
                    b = new Vector3(120f, 0f, 0f);
                }
                else if (type == RestaurantTipType.SaladCutVertical) {
                    a = new Vector3(0f, 100f, 0f);
                    b = new Vector3(0f, -100f, 0f);
                }
                // Setting the start position before the tween matters, because the tween runs from
                // wherever the hand currently is.
                CommonHand.transform.localPosition = a;
                LeanTween.moveLocal(CommonHand, b, 1f).setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.SaladCheeseLeftRight) {
            if (isShow) {
                a = new Vector3(-80f, 30f, 0f);
                b = new Vector3(110f, 30f, 0f);
                CommonHand.transform.localPosition = a;
                // Ping-pong makes the cheese hint sweep back and forth between x -80 and x 110
                // rather than jumping back to the start each cycle.
                LeanTween.moveLocal(CommonHand, b, 1f).setLoopPingPong().setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.SaladSauceLeft) {
            if (isShow) {
                a = new Vector3(220f, 80f, 0f);
                b = new Vector3(-50f, -80f, 0f);
                CommonHand.transform.localPosition = a;
                LeanTween.moveLocal(CommonHand, b, 1f).setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.SaladDecorateLeftDown) {
            if (isShow) {
                a = new Vector3(250f, 180f, 0f);
                b = new Vector3(-30f, -50f, 0f);
                CommonHand.transform.localPosition = a;
                LeanTween.moveLocal(CommonHand, b, 1f).setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.SaladDragLeft) {
            if (isShow) {
                a = new Vector3(320f, 135f, 0f);
                b = new Vector3(76f, 6f, 0f);
                CommonHand.transform.localPosition = a;
                // This stroke takes 2 seconds, longer than the other hints, and its path is longer
                // too.
                LeanTween.moveLocal(CommonHand, b, 2f).setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.BananaPeelCutDown) {
            if (isShow) {
                a = new Vector3(0f, 150f, 0f);
                b = new Vector3(0f, -150f, 0f);
                CommonHand.transform.localPosition = a;
                LeanTween.moveLocal(CommonHand, b, 1.5f).setRepeat(-1);
            }
        }
        else if (type == RestaurantTipType.JuiceDrag) {
            if (JuiceCircle != null) {
                JuiceCircle.SetActive(isShow);
            }
            if (isShow) {
                a = new Vector3(250f, 180f, 0f);
                b = new Vector3(-38f, -34f, 0f);
                CommonHand.transform.localPosition = a;
                LeanTween.moveLocal(CommonHand, b, 1.5f).setRepeat(-1);
                // Alpha is reset to 1 before fading, so each show starts fully visible even if an
                // earlier pulse was cancelled mid-fade; it then pulses to 0 and back every 0.5
                // seconds.
                Color color = JuiceCircle.GetComponent<UnityEngine.UI.Image>().color;
                color.a = 1f;
                JuiceCircle.GetComponent<UnityEngine.UI.Image>().color = color;
                LeanTween.alpha(JuiceCircle.GetComponent<RectTransform>(), 0f, 0.5f).setRepeat(-1).setLoopPingPong();
            }
            else if (JuiceCircle != null) {
                LeanTween.cancel(JuiceCircle);
            }
        }
        else if (type == RestaurantTipType.EggClick && ClickHandTip != null) {
            ClickHandTip.SetActive(isShow);
        }
    }

    private void HideArrowTipHander(){
        if (ArrowTip != null) {
            ArrowTip.SetActive(value: false);
        }
    }

    private void ShowOKHander(){
        if (BtnOK != null) {
            BtnOK.SetActive(value: true);
        }
    }

    private void HideOKHander(){
        if (BtnOK != null) {
            BtnOK.SetActive(value: false);
        }
    }

    private void ShowHideDownHandTipHander(bool show){
        if (DownHandTip != null) {
            DownHandTip.SetActive(show);
        }
    }

    /// <summary>
    /// Only the menu at index is activated, and the others are hidden. The chosen menu is pushed
    /// 200 units right and tweened back over 0.4 seconds, so a menu resting at x 0 slides from 200
    /// to 0. An index outside the array hides all of them.
    /// </summary>
    private void ShowDragItemHander(int index){
        if (DragMenus != null && DragMenus.Length > 0) {
            for (int i = 0; i < DragMenus.Length; i++) {
                GameObject gameObject = DragMenus[i];
                gameObject.SetActive(i == index);
                if (i == index) {
                    Vector3 localPosition = gameObject.transform.localPosition;
                    localPosition.x += 200f;
                    gameObject.transform.localPosition = localPosition;
                    LeanTween.moveLocalX(gameObject, localPosition.x - 200f, 0.4f);
                }
            }
        }
    }

    /// <summary>
    /// Each active menu slides 200 units right over 0.4 seconds. Its completion callback then
    /// subtracts the 200 and deactivates it, so a hidden menu sits at its rest x again and the next
    /// ShowDragItemHander offset starts from the same place.
    /// </summary>
    private void HideDragItemHander(){
        if (DragMenus != null && DragMenus.Length > 0) {
            for (int i = 0; i < DragMenus.Length; i++) {
                GameObject gameObject = DragMenus[i];
                if (gameObject.activeSelf) {
                    Vector3 localPosition = gameObject.transform.localPosition;
                    LeanTween.moveLocalX(gameObject, localPosition.x + 200f, 0.4f).setOnComplete(delegate(object menu){
                        GameObject gameObject2 = (GameObject)menu;
                        gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x - 200f, gameObject2.transform.localPosition.y, gameObject2.transform.localPosition.z);
                        gameObject2.SetActive(value: false);
                    }).setOnCompleteParam(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The click sound plays even when the step change is refused. Changes are blocked during the
    /// 0.8 second cooldown and while gameData.isJuiceMoving is set.
    /// </summary>
    public void ChangeStep(bool isnext){
        soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick);
        if (!(activeBtn != null) && !gameData.isJuiceMoving) {
            // false picks btnPrev and true picks btnNext, matching the isnext value dispatched
            // below.
            activeBtn = ((!isnext) ? btnPrev : btnNext);
            StartCoroutine(buttonEnable());
            TallenorSignals.RestaurantGameChangeStepSignal.Dispatch(isnext);
        }
    }

    /// <summary>
    /// Hides the clicked button and, after 0.8 seconds, clears the lock. It does not reactivate the
    /// button.
    /// </summary>
    private IEnumerator buttonEnable(){
        activeBtn.SetActive(value: false);
        yield return new WaitForSeconds(0.8f);
        activeBtn = null;
    }

    private void PrevNextHandler(int index, bool isShow){
        // Index 0 means btnPrev and any other index means btnNext; interactable is restored each
        // time the button is toggled.
        GameObject gameObject = (index != 0) ? btnNext : btnPrev;
        if (gameObject != null) {
            gameObject.SetActive(isShow);
            gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }
}
