using System;
using System.Collections;
using TabTale;
using UnityEngine;

/// <summary>
/// Popup base of the phone / photo UI. Start runs Show() and, once its animation time has
/// passed, OnShow(). ClosePopup runs Hide() and, after its time, OnDelayClose(), which ends the
/// popup (PlayEnd) and then calls delayCallBack; HardClose skips the hide animation. The child
/// CommonButtonBase buttons report their taps to OnButtonClick, and the back key (through the
/// back-button service) goes to OnBackButtonPress while the popup is open.
/// </summary>
public class CommonPopupBase : GameView, IBackButtonListener
{
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public IBackButtonService backButtonService { get; set; }

    bool mClosing;

    /// <summary>Set when the player closed the popup (close button or back key).</summary>
    public bool ClosePopupByCloseBtn { get; set; }
    /// <summary>Called once the popup has closed.</summary>
    public Action delayCallBack { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
        foreach (CommonButtonBase button in GetComponentsInChildren<CommonButtonBase>())
            if (button.onClick == null) button.onClick = OnButtonClick;
        SubscribeToBackButtonEvent();
    }

    protected override void OnUnRegister()
    {
        UnSubscribeFromBackButtonEvent();
        base.OnUnRegister();
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        SetTouchEable(false);
        float time = Show();
        if (time > 0f) yield return new WaitForSeconds(time);
        SetTouchEable(true);
        OnShow();
    }

    /// <summary>Starts the show animation; returns its length in seconds.</summary>
    protected virtual float Show()
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        return 0.3f;
    }

    /// <summary>Starts the hide animation; returns its length in seconds.</summary>
    protected virtual float Hide()
    {
        LeanTween.scale(gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);
        return 0.3f;
    }

    protected virtual void OnShow() { }

    public void ClosePopup()
    {
        if (mClosing) return;
        mClosing = true;
        UnSubscribeFromBackButtonEvent();
        SetTouchEable(false);
        StartCoroutine(CloseRoutine(Hide()));
    }

    /// <summary>Closes at once, without the hide animation.</summary>
    public void HardClose()
    {
        if (mClosing) return;
        mClosing = true;
        UnSubscribeFromBackButtonEvent();
        OnDelayClose();
    }

    IEnumerator CloseRoutine(float time)
    {
        if (time > 0f) yield return new WaitForSeconds(time);
        OnDelayClose();
    }

    public virtual void OnDelayClose()
    {
        PlayEnd();
        Action callback = delayCallBack;
        delayCallBack = null;
        if (callback != null) callback();
    }

    /// <summary>Ends the popup: closes its modal, or destroys it when it was not opened as one.</summary>
    protected virtual void PlayEnd() { End(this); }

    internal static void End(Component popup)
    {
        AppModalView modal = popup.GetComponent<AppModalView>();
        if (modal != null) modal.Close();
        else Destroy(popup.gameObject);
    }

    /// <summary>Turns the popup's buttons on or off.</summary>
    protected virtual void SetTouchEable(bool enable)
    {
        foreach (CommonButtonBase button in GetComponentsInChildren<CommonButtonBase>()) button.enabled = enable;
    }

    /// <summary>A button without its own case closes the popup.</summary>
    protected virtual void OnButtonClick(CommonButtonBase button)
    {
        ClosePopupByCloseBtn = true;
        ClosePopup();
    }

    public virtual bool OnBackButtonPress()
    {
        ClosePopupByCloseBtn = true;
        ClosePopup();
        return true;
    }

    public void SubscribeToBackButtonEvent()
    {
        if (backButtonService != null && !mClosing) backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        if (backButtonService != null) backButtonService.RemoveListener(this);
    }

    bool IBackButtonListener.HandleBackButtonPress() { return OnBackButtonPress(); }
}
