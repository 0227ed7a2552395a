using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scenes' buttons: a tap dispatches the button's id on tallenorUIButtonIdSignal, or, for a
/// name button (buttonName set, or no id), its name on tallenorUIButtonNameSignal.
/// </summary>
public class TallenorUIButtonView : GameView, IPointerClickHandler
{
    public TallenorUIButtonId buttonId = TallenorUIButtonId.None;
    /// <summary>Name sent in name mode; empty means the object's name.</summary>
    public string buttonName = string.Empty;

    bool IsNameButton { get { return !string.IsNullOrEmpty(buttonName) || buttonId == TallenorUIButtonId.None; } }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsNameButton)
            TallenorSignals.tallenorUIButtonNameSignal.Dispatch(string.IsNullOrEmpty(buttonName) ? gameObject.name : buttonName);
        else
            TallenorSignals.tallenorUIButtonIdSignal.Dispatch(buttonId);
    }
}
