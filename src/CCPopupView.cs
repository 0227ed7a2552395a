using TabTale;
using UnityEngine;

/// <summary>
/// Popup of the cover-shoot UI kit: pops in (when AnimationEnable), receives the taps of its
/// CCButtons, closes on the back key, and on ClosePopup shrinks and closes its modal.
/// </summary>
public class CCPopupView : GameView, IBackButtonListener
{
    [Inject]
    public IBackButtonService backButtonService { get; set; }

    bool mClosing;

    public bool AnimationEnable { get; set; } = true;

    protected override void OnRegister()
    {
        base.OnRegister();
        if (backButtonService != null) backButtonService.AddListener(this);
    }

    protected override void OnUnRegister()
    {
        if (backButtonService != null) backButtonService.RemoveListener(this);
        base.OnUnRegister();
    }

    protected override void Start()
    {
        base.Start();
        if (!AnimationEnable) return;
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
    }

    public void ClosePopup()
    {
        if (mClosing) return;
        mClosing = true;
        if (backButtonService != null) backButtonService.RemoveListener(this);
        if (AnimationEnable)
            LeanTween.scale(gameObject, Vector3.zero, 0.2f).setOnComplete(PlayEnd);
        else
            PlayEnd();
    }

    internal void ButtonClicked(CCButton button) { OnButtonClick(button); }

    protected virtual void OnButtonClick(CCButton button) { }

    /// <summary>Ends the popup: closes its modal, or destroys it when it was not opened as one.</summary>
    protected virtual void PlayEnd() { CommonPopupBase.End(this); }

    public virtual bool OnBackButtonPress()
    {
        ClosePopup();
        return true;
    }

    bool IBackButtonListener.HandleBackButtonPress() { return OnBackButtonPress(); }
}
