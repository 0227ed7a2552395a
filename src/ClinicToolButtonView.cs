using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

/// <summary>
/// A clinic tool of the tray: dragged onto the patient it treats her (ClinicPlayAniSignal), then
/// flies back. The patient stands still while a tool is held; no tool moves while a treatment plays
/// (IsClinicCanDragSignal); the tray shows the other group of tools on ClinicItemUpDownStateSignal.
/// </summary>
public class ClinicToolButtonView : CommonDragButtonBase
{
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    public GameClinicItemId itemId;
    // Down moves the tray this far down (the second group waits above the first).
    public float trayOffset = 6f;
    bool mCanDrag = true;
    float mUpY;

    protected override void OnRegister()
    {
        base.OnRegister();
        mUpY = transform.localPosition.y;
        TallenorSignals.IsClinicCanDragSignal.AddListener(SetCanDrag);
        TallenorSignals.ClinicItemUpDownStateSignal.AddListener(MoveTray);
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.IsClinicCanDragSignal.RemoveListener(SetCanDrag);
        TallenorSignals.ClinicItemUpDownStateSignal.RemoveListener(MoveTray);
        base.OnUnRegister();
    }

    void SetCanDrag(bool canDrag) { mCanDrag = canDrag; }

    void MoveTray(MoveType type)
    {
        LeanTween.moveLocalY(gameObject, type == MoveType.Down ? mUpY - trayOffset : mUpY, 0.5f);
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!mCanDrag) return;
        base.OnCCDragStart(eventData);
        TallenorSignals.PlayStandLoopSignal.Dispatch();
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);
        // Spray and cotton spray while held over the patient.
        if (InDrag && (itemId == GameClinicItemId.Spray || itemId == GameClinicItemId.Corron) && OnPatient(eventData))
            TallenorSignals.PlaySparyAnimSingal.Dispatch();
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        if (!InDrag) return;
        TallenorSignals.StopPlayStandLoopSignal.Dispatch();
        if (OnPatient(eventData)) TallenorSignals.ClinicPlayAniSignal.Dispatch(itemId);
        base.OnCCDragEnd(eventData);
    }

    bool OnPatient(PointerEventData eventData)
    {
        RaycastHit hit;
        Collider body = dressController.mCurCharacterTrans.GetComponent<Collider>();
        return body != null && body.Raycast(Camera.main.ScreenPointToRay(eventData.position), out hit, Mathf.Infinity);
    }
}
