/*
 * Forwards drag phases on gameData.dragUISignal as code 0 on begin, 1 during the drag and 2 on
 * end, each with the pointer's delta for that event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RestaurantDragModelView : TabTale.GameView, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler{
    [Inject]
    public GameData gameData { get; set; }

    protected override void OnRegister(){
        base.OnRegister();
    }

    protected override void OnUnRegister(){
        base.OnUnRegister();
    }

    public void OnBeginDrag(PointerEventData eventData){
        gameData.dragUISignal.Dispatch(0, eventData.delta);
    }

    public void OnDrag(PointerEventData eventData){
        gameData.dragUISignal.Dispatch(1, eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData){
        gameData.dragUISignal.Dispatch(2, eventData.delta);
    }
}
