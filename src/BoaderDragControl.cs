/*
 * Forwards drag gestures on this UI element to listeners. The screen position where a drag began
 * is kept, and each drag move passes both the current pointer event and that start position to
 * OnDragMoveUpdate. The end of the drag raises OnDrageEndCallBack. Either action may be left null,
 * in which case it is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class BoaderDragControl : TabTale.GameView, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Action<PointerEventData, Vector2> OnDragMoveUpdate;
    public Action OnDrageEndCallBack;
    private Vector2 startPos;
    private Transform mMainPanel;

    #region 生命周期

    protected override void OnRegister()
    {
        mMainPanel = base.transform.parent;

        base.OnRegister();
    }

    #endregion

    #region 拖拽事件

    protected virtual void OnCCDragMove(PointerEventData eventData)
    {
        if (OnDragMoveUpdate != null)
            OnDragMoveUpdate(eventData, startPos);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // This is captured once per drag, so every move in that drag is measured from the same
        // point.
        startPos = eventData.position;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        OnCCDragMove(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (OnDrageEndCallBack != null)
            OnDrageEndCallBack();
    }

    #endregion
}
