/*
 * Shows a yes/no confirmation panel with a scale-in tween, and reports the choice once through
 * HidePanelCallBackOnce after the hide tween ends. ShowDelectPanel registers the panel with the
 * back-button service. A Sure or Not click, or a back press, records the choice, starts the hide
 * coroutine and unregisters the panel. The callback is cleared after one call, so a caller sets it
 * again before each showing.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class SecondSurePanelControl : GameView, IBackButtonListener
{
    [SerializeField]
    private GameObject mMask;
    [SerializeField]
    private GameObject mMainPanel;
    [SerializeField]
    private CommonButtonBase mSureBtn;
    [SerializeField]
    private CommonButtonBase mNotBtn;
    /// <summary>
    /// Invoked with true for Sure and false for Not or back, then set to null, so it fires at most
    /// once per assignment.
    /// </summary>
    public System.Action<bool> HidePanelCallBackOnce;

    private bool mIsSelectSure;
    /// <summary>
    /// Non-null while the hide animation runs; the click handlers use it to ignore further choices
    /// until HideAnim clears it.
    /// </summary>
    private Coroutine mHideCoroutine;
    [Inject]
    public GameMainController m_MainCtrl { get; set; }

    [Inject]
    public BackButtonService backButtonService { get; set; }

    private void Start()
    {
        mSureBtn.onClick = OnSureButtonClick;
        mNotBtn.onClick = OnNotButtonClick;
    }

    public void ShowDelectPanel()
    {
        SubscribeToBackButtonEvent();
        // Starting from zero scale lets the tween grow the panel to full size over 0.3 seconds.
        mMainPanel.transform.localScale = Vector3.zero;
        mMask.SetActive(true);
        mMainPanel.SetActive(true);
        LeanTween.scale(mMainPanel, Vector3.one, 0.3f);
    }
    protected void OnSureButtonClick(CommonButtonBase button)
    {
        // The first choice stands until the hide animation has ended.
        if (mHideCoroutine != null) return;
        mIsSelectSure = true;
        HideDelectPanel();
    }

    protected void OnNotButtonClick(CommonButtonBase button)
    {
        if (mHideCoroutine != null) return;
        mIsSelectSure = false;
        HideDelectPanel();
    }

    public void HideDelectPanel()
    {
        mHideCoroutine = StartCoroutine(HideAnim());
        // Once hiding has begun, later back presses no longer reach this panel.
        UnSubscribeFromBackButtonEvent();
    }

    private IEnumerator HideAnim()
    {
        LeanTween.scale(mMainPanel, Vector3.zero, 0.3f);
        // The wait matches the 0.3-second tween, so the objects are deactivated only after they
        // have shrunk.
        yield return new WaitForSeconds(0.3f);
        mMainPanel.SetActive(false);
        mMask.SetActive(false);
        // Cleared before the callback runs, so a callback that reopens the panel can accept a new
        // click.
        mHideCoroutine = null;
        if (HidePanelCallBackOnce != null)
        {
            HidePanelCallBackOnce(mIsSelectSure);
            HidePanelCallBackOnce = null;
        }
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    public bool HandleBackButtonPress()
    {
        return OnBackButtonPress();
    }

    public virtual bool OnBackButtonPress()
    {
        // A back press counts as declining, and true is returned to report the press as handled.
        mIsSelectSure = false;
        HideDelectPanel();
        return true;
    }
}
