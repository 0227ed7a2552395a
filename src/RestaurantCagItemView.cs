/*
 * Makes a cooking item that the player drags onto a target circle to start its mini-game, built on
 * RestaurantRVItemView's lock handling. A press on a locked item goes to doClickRv. On an unlocked
 * item, a press enlarges it and starts a hand demo toward the circle, and a drag follows the
 * pointer through the UI camera. Once the item comes within one world unit of the circle, it snaps
 * back and RestaurantStartMiniGameSignal is sent with itemId.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class RestaurantCagItemView : RestaurantRVItemView, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler{
    public GameRestaurantItemId itemId;

    public GameObject ShiledObj;

    public GameObject TargetObj;

    public Transform circleTrans;

    public Transform handTrans;

    private Camera UICamera;

    private Vector3 initPos;

    private Vector3 initScale;

    private Vector3 handInitPos;

    /// <summary>
    /// Cleared once a drag reaches the circle so the rest of that drag is ignored; OnEndDrag sets
    /// it again.
    /// </summary>
    private bool isCanDrag = true;

    /// <summary>
    /// Seconds for one hand stroke toward the circle and the wait between strokes in StartArrow.
    /// </summary>
    private float time = 1.5f;

    protected override void OnRegister(){
        base.OnRegister();
        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        // The rest position and scale are captured once here, and every reset returns to them.
        initPos = base.transform.localPosition;
        initScale = base.transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData){
        if (isCanDrag) {
            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick);
            if (!mUnlockSatus) {
                doClickRv();
                return;
            }
            base.transform.localScale = Vector3.one * 1.1f;
            SetTipState(state: true);
            // Turns on ShiledObj's raycast blocking while the item is held; release and finish
            // turn it off.
            ShiledObj.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData){
        if (isCanDrag && !!mUnlockSatus) {
            base.transform.localScale = initScale;
            ShiledObj.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
            SetTipState(state: false);
        }
    }

    public void OnBeginDrag(PointerEventData eventData){
    }

    /// <summary>
    /// Always restores position and scale and re-arms dragging, whether or not the drag reached the
    /// circle.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData){
        base.transform.localPosition = initPos;
        base.transform.localScale = initScale;
        isCanDrag = true;
    }

    public void OnDrag(PointerEventData eventData){
        if (isCanDrag && !!mUnlockSatus) {
            base.transform.position = UICamera.ScreenToWorldPoint(eventData.position);
            float num = Vector3.Distance(base.transform.position, circleTrans.position);
            // The threshold is in world units, measured after the item is placed at the pointer's
            // world point.
            if (num < 1f) {
                isCanDrag = false;
                FinishDrag();
            }
        }
    }

    private void FinishDrag(){
        SetTipState(state: false);
        base.transform.localPosition = initPos;
        ShiledObj.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        base.transform.localScale = initScale;
        TallenorSignals.RestaurantStartMiniGameSignal.Dispatch(itemId);
    }

    private void SetTipState(bool state){
        if (state) {
            if (handTrans != null) {
                StartCoroutine("StartArrow");
                handTrans.position = base.transform.position;
                // The hand starts 90 local units below the item, and the stroke target in
                // StartArrow uses the same 90 offset below the circle.
                handTrans.localPosition -= new Vector3(0f, 90f, 0f);
                handInitPos = handTrans.localPosition;
            }
        }
        else {
            if (circleTrans != null) {
                circleTrans.gameObject.SetActive(value: false);
            }
            if (handTrans != null) {
                StopCoroutine("StartArrow");
                LeanTween.cancel(handTrans.gameObject);
                handTrans.gameObject.SetActive(value: false);
                handTrans.position = base.transform.position;
                handInitPos = handTrans.localPosition;
            }
        }
    }

    private IEnumerator StartArrow(){
        // The Juice item's target circle sits at x 200; every other item uses x -47, both at y
        // -245.6.
        float num = ((itemId == GameRestaurantItemId.Juice) ? 200f : (-47f));
        circleTrans.localPosition = new Vector3(num, -245.6f, 0f);
        circleTrans.gameObject.SetActive(value: true);
        int i = 0;
        // Three strokes of 1.5 seconds each run for 4.5 seconds in total, after which the hand is
        // hidden.
        while (i < 3) {
            if (handTrans != null) {
                handTrans.localPosition = handInitPos;
                handTrans.gameObject.SetActive(value: true);
                LeanTween.moveLocal(handTrans.gameObject, circleTrans.localPosition - new Vector3(0f, 90f, 0f), time).setEase(LeanTweenType.linear);
            }
            yield return new WaitForSeconds(time);
            int num2 = i + 1;
            i = num2;
        }
        handTrans.gameObject.SetActive(value: false);
    }
}
