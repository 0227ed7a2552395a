/*
 * Turns pointer drags and scroll-wheel input on this view into game-wide signals. The begin, move
 * and end of a drag each dispatch dragUISignal with a drag-type code and the screen position.
 * Scrolling dispatches pinchUISignal with the scroll delta. The view keeps no state of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

/// <summary>
/// drag 和 縮放 的 控制器
/// </summary>
public class MapDragPinchView : GameView, IBeginDragHandler,
    IDragHandler, IEndDragHandler, IScrollHandler
{
    [Inject]
    public GameData gameData { get; set; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The enum is cast to int, so listeners receive the drag phase as a plain number.
        gameData.dragUISignal.Dispatch((int)GameData.DRAGTYPE.beginDrag, eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        gameData.dragUISignal.Dispatch((int)GameData.DRAGTYPE.drag, eventData.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        gameData.dragUISignal.Dispatch((int)GameData.DRAGTYPE.endDrag, eventData.position);
    }

    public void OnScroll(PointerEventData eventData)
    {
        gameData.pinchUISignal.Dispatch(eventData.scrollDelta);
    }
}
