/*
 * Popup that grows its main panel in from startAppearPos and shows the newest stagram item if it
 * is a video. When shown it plays a particle effect and sound, then closes itself after three
 * seconds unless a record is playing. Show and Hide start scale-and-move tweens and return their
 * lengths in seconds. After the delayed close it dispatches processDanceStepSignal with ViewVideo.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class ShowVideoRecordPopup : CommonPopupBase
{
    private Vector3 StartPos;

    [SerializeField]
    private GameObject MainPanel;

    [SerializeField]
    private GameObject itemGird;

    [SerializeField]
    private GameObject videoPrefabs;

    [SerializeField]
    private GameObject effectParticle;

    [SerializeField]
    private GameObject startAppearPos;

    [Inject]
    public StagramStateModel mStagramModel { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    protected override float Show()
	{
        // The panel's laid-out position becomes the tween target, then the panel snaps to StartPos
        // at zero scale so it grows and slides from there.
        Vector3 mainPos = MainPanel.transform.localPosition;
        MainPanel.transform.localPosition =StartPos;
        transform.localScale = Vector3.one;
        MainPanel.transform.localScale = Vector3.zero;
        MainPanel.SetActive(true);
        LeanTween.scale(MainPanel, Vector3.one, 400*0.001f).setEase(LeanTweenType.easeInSine);
        LeanTween.moveLocal(MainPanel, mainPos, 400*0.001f).setEase(LeanTweenType.easeInSine);
        // 400 * 0.001 gives the 0.4 s tween length in seconds.
        return 400 * 0.001f;
    }

    protected override float Hide()
    {
        LeanTween.scale(MainPanel, Vector3.zero, 500 * 0.001f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocal(MainPanel, StartPos, 500 * 0.001f).setEase(LeanTweenType.easeOutSine);
        return 500 * 0.001f;
    }

    protected override void Start()
    {
        // StartPos and the item are set up before base.Start runs.
        StartPos = startAppearPos.transform.localPosition;
        InitUI();
        base.Start();
    }

    private void InitUI()
    {
        if (mStagramModel.ItemsCount() > 0)
        {
            List<StagramItemData> lstData = mStagramModel.GetItems();
            // Only the last item in the list is shown.
            StagramItemData curData = lstData[lstData.Count - 1];
           StagramMessageItem mObj  = CreateStagramMessage(curData);
            if (mObj != null) mObj.transform.localPosition = new Vector3(0, 59, 0);
        }
    }

    private StagramMessageItem CreateStagramMessage(StagramItemData data)
    {
        if (data == null)
            return null;
        // A non-video item returns null and creates nothing.
        if (!data.IsVideoStagram)
            return null;
        GameObject newObj = CommonKit.AddChild(itemGird, videoPrefabs);
        StagramMessageItem curObj = newObj.GetComponent<StagramMessageItem>();
        data.peopleLikeNum = data.peopleLikeNum;
        // Routes the item's delete button to this popup's OnButtonClick.
        curObj.deletedBtn.onClick = OnButtonClick;
        curObj.ItemMessage = data;
        return curObj;
    }

    protected override void OnShow()
    {
        base.OnShow();
      
        StartCoroutine(showEffect());
    }

    private IEnumerator showEffect()
    {
        effectParticle.SetActive(true);
        soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);
        // After a fixed 3 s wait the flag is checked once; if a record is playing then, the popup
        // stays open and this coroutine does not check again.
        yield return new WaitForSeconds(3f);
        if (!gameData.isPlayingRecord)
            Close();
    }

    public void Close()
	{
		ClosePopup();
	}

	public override void OnDelayClose ()
	{
		base.OnDelayClose ();
		// Dispatched after the base close handling, moving the dance flow to its ViewVideo step.
		TallenorSignals.processDanceStepSignal.Dispatch (DanceStep.ViewVideo);
	}

    public override bool OnBackButtonPress()
    {
        Close();
        // Returns true after starting the close, marking the back press as handled.
        return true; 
    }

}
