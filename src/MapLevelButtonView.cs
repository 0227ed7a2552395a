/*
 * Map button that sends its selfButtonId on tallenorUIButtonIdSignal when tapped, unless the
 * pointer was dragged too far. It grows to toScale while pressed, plays a sound on click, and
 * greys its child images while the scene in tarSceneID is locked. Other code can trigger the same
 * click by sending a matching id on tallenorUIButtonHandleIdSignal, and refreshButtonRvSignal
 * recomputes the grey tint. Both listeners are added in OnRegister and removed in OnUnRegister.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

public class MapLevelButtonView : GameView, IPointerClickHandler,
    IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// A press that receives this many OnDrag calls or more counts as a drag rather than a tap.
    /// </summary>
    private const int DRAG_MAX_COUNT = 5;

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// 按鈕功能綁定
    /// </summary>
    public TallenorUIButtonId selfButtonId;

    /// <summary>
    /// 此按鈕需要跳轉的地圖
    /// </summary>
    public GameSceneID tarSceneID;

    /// <summary>
    /// 按鈕的狀態
    /// </summary>
    public bool enableButton = true;

    /// <summary>
    /// 是否有縮放的功能
    /// </summary>
    public bool handleScale = true;

    /// <summary>
    /// 調整的大小
    /// </summary>
    public Vector3 toScale = Vector3.one * 1.1f;

    /// <summary>
    /// 這個按鈕的控制
    /// </summary>
    public bool handleClick = true;

    /// <summary>
    /// 是否處理按鈕事件
    /// </summary>
    public bool handleButtonSignal = true;

    private Vector3 fromScale = Vector3.one;

    /// <summary>
    /// 啟動滑動的計數
    /// </summary>
    private int dragCount;

    public bool enableSound = true;
    public string soundName = "1.01";

    protected override void OnRegister()
    {
        base.OnRegister();

        // The scale at registration is the one that pointer-up and resetScale return to.
        fromScale = transform.localScale;

        TallenorSignals.tallenorUIButtonHandleIdSignal.AddListener(HandleUIButtonIdEvent);
        TallenorSignals.refreshButtonRvSignal.AddListener(UpdateGreyHandler);
        // Registering always re-enables the button, whatever value was set in the inspector.
        enableButton = true;
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.tallenorUIButtonHandleIdSignal.RemoveListener(HandleUIButtonIdEvent);
        TallenorSignals.refreshButtonRvSignal.RemoveListener(UpdateGreyHandler);

        base.OnUnRegister();
    }

    void Start()
    {
        UpdateGreyHandler();
    }

    private void UpdateGreyHandler()
    {
        bool lockLevel = GameMainController.Instance.GetSceneIsLocked(tarSceneID);
        var itemList = GetComponentsInChildren<Image>();
        foreach (var item in itemList)
        {
            // Each image keeps its own alpha, so only the tint changes; a locked scene gives 60%
            // grey.
            item.color = lockLevel ? new Color(0.6f, 0.6f, 0.6f, item.color.a) : new Color(1f, 1f, 1f, item.color.a);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enableButton)
            return;

        if (enableSound && !string.IsNullOrEmpty(soundName))
            soundManager.PlaySound(new List<string>(){ soundName });

        if (handleClick)
        {
            // Cancels any pending Invoke calls on this component before the click is handled.
            CancelInvoke();
            OnButtonClicked();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The drag count resets on every press, before the enabled check, so each tap starts
        // counting from zero.
        dragCount = 0;

        if (!enableButton)
            return;

        if (handleClick && handleScale)
            transform.localScale = toScale;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!enableButton)
            return;

        if (handleClick && handleScale)
            transform.localScale = fromScale;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragCount++;
    }

    public void OnButtonClicked()
    {
        if (!enableButton)
            return;

        //当移动或滑动
        if (dragCount >= DRAG_MAX_COUNT)
        {
            return;
        }

        if (handleButtonSignal)
            TallenorSignals.tallenorUIButtonIdSignal.Dispatch(selfButtonId);
    }

    public void resetScale()
    {
        transform.localScale = fromScale;
    }

    private void HandleUIButtonIdEvent(TallenorUIButtonId pTargetButtonId)
    {
        // When handleButtonSignal is off, the button ignores external triggers as well as sending
        // none.
        if (!handleButtonSignal)
            return;

        // Going through OnButtonClicked means enableButton and the drag count also apply to
        // external triggers.
        if (selfButtonId == pTargetButtonId)
        {
            OnButtonClicked();
        }
    }
}
