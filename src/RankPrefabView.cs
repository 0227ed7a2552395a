using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankPrefabView : GameView,IBackButtonListener
{
	/// <summary>
	/// Row views reused for every tab. changeData and UpdateRankLines fill them from rankList
	/// starting at index 80 - tab * rankLines.Length, so tab 0 shows the highest indices and tab 4
	/// the lowest.
	/// </summary>
	public GameObject[] rankLines;
	/// <summary>
	/// Entries sorted by fans, highest first, plus the player's own entry; an entry's list index is
	/// the rank that rows and the tab formula use.
	/// </summary>
	private List<RankList> rankList;

	public GameObject rankPar;
	public GameObject rankGride;

	private RankItemView mMyRankItemView;
	public GameObject particlParent;
	public GameObject startTrans;
	public GameObject uiParent;
	public GameObject bgImage;
	public Transform scrollRolerTrans;

    /// <summary>
    /// A value of 100 gives 4 - 100 / 20 = -1, which Start and previewAppear clamp to tab 0 while
    /// ShowGrideItems uses it unclamped.
    /// </summary>
    private int myRankLevel = 100;
	private ScrollRect scrollRect;
	private EventSystem eventSystem;
	public GameObject handTip;
	/// <summary>
	/// Set once the opening tween ends; until then changeData skips the grid scroll and
	/// StartProcessRankup waits.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// Vertical spacing between rows; animations shift rows by one step of this and UpdateRankLines
	/// lays rows out with it.
	/// </summary>
	private float itemHigh = 68.5f;

	private string popupName = "Leaderboard";
	/// <summary>
	/// Rank before this opening, or 99 when the stored rank is negative; the player's entry is
	/// first inserted at this index.
	/// </summary>
	private int recordRankValue = 25;
	/// <summary>
	/// Entries per tab in the formula Clamp(4 - rank / 20, 0, 4), so rank 25 gives 4 - 1 = 3 and
	/// rank 7 gives tab 4.
	/// </summary>
	private int playerNumPerRank = 20;
    /// <summary>
    /// Tab currently scrolled into view; -1 until ShowGrideItems first runs, so the first tab click
    /// is never ignored.
    /// </summary>
    private int curLeagueIndex = -1;
    /// <summary>
    /// Snapshot of the player's fans, used to pick the rows the player overtakes during the rank-up
    /// animation.
    /// </summary>
    private int fansValue = 0;

	/// <summary>
	/// True when the new rank index is smaller than the recorded one; while set it stops changeData
	/// from scrolling so StartProcessRankup can drive the grid.
	/// </summary>
	private bool rankUp;
	public GameObject shieldUIForEffect;
	/// <summary>
	/// Spare row that stands in as the player's line when no visible row holds the player;
	/// UpdateRankLines parks it at y -1750.
	/// </summary>
	public GameObject tempRankListLine;

	public GameObject moveParent;

	private GameObject mentorDialogUIRight;
	private GameObject playerDialogUILeft;
	public Button bgButton;

    [Inject]
    public SoundManager soundManager { get; set; }

	[Inject]
	public GameRecordStateModel recordStateModel { get; set; }

	[Inject]
	public GameData gameData { get; set; }
	
	[Inject]
	public GamePluginManager pluginManager { get; set; }

	[Inject]
	public IModalityManager modalityManager { get; set; }

	[Inject]
	public GameMainController mainController { get; set; }

	[Inject]
	public BackButtonService backButtonService { get; set; }

	[Inject]
	public TallenorDialogManager tallenorDialogManager { get; set; }

	protected override void OnRegister()
	{
		base.OnRegister();

		gameData.ClickEnteySceneType = EnteySceneClickType.From_Map_Click;
		gameData.curMapPopupStatus = 1;

		recordStateModel.SetData("RankBar", true);
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(OnNameButtonClick);

		SubscribeToBackButtonEvent ();

		// The ScrollRect must be fetched before previewAppear starts, because that coroutine sets
		// its movement type on its first step.
		this.scrollRect = this.scrollRolerTrans.GetComponentInParent<ScrollRect> ();
		this.handTip.SetActive (false);
		// Ranks are computed here, before Start reads them to choose between the plain opening and
		// the animated one.
		initRankData ();

		gameData.updateNewFlagUISignal.Dispatch ();

		if (!mainController.isGuideOver) {
			pluginManager.LogEvent ("FirstTimeFlow_DU_Leaderboard_Open");
		}
	
		StartCoroutine (previewAppear ());
	
        TallenorSignals.EnableFingerGestureSignal.Dispatch(false);
        pluginManager.SceneEntryRecord(popupName);
        pluginManager.StartSceneEntryFlurry(EnteySceneClickType.From_Map_Click, false, popupName);
        pluginManager.ShowSceneStartDurationFlurry(popupName);
	}

	protected override void OnUnRegister ()
	{
		gameData.curMapPopupStatus = 0;

		UnSubscribeFromBackButtonEvent ();

		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(OnNameButtonClick);
		pluginManager.ShowSceneEndDurationFlurry(popupName);
		Resources.UnloadUnusedAssets ();

		// Stores the rank shown here and resets the count of scene entries since the popup closed.
		recordStateModel.RankPopShowLevel = recordStateModel.rankValue;
		recordStateModel.EnterSceneCountWithRankPopClose = 0;

        TallenorSignals.EnableFingerGestureSignal.Dispatch(true);
        // Only the entry type set in OnRegister is reverted, so a different type set while the
        // popup was open is kept.
        if (gameData.ClickEnteySceneType == EnteySceneClickType.From_Map_Click)
        {
            gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
        }
		base.OnUnRegister ();
	}

    /// <summary>
    /// Hides the rank-up particle root whenever the view is disabled; only StartProcessRankup
    /// activates it.
    /// </summary>
    void OnDisable()
    {
        if (particlParent != null)
        {
            particlParent.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the tab names "table0" to "table4" onto tab indices. A click on the tab already shown
    /// is ignored, and other names match no case.
    /// </summary>
    void OnNameButtonClick(string name)
    {
        switch (name)
        {
            case "table0":
                if (curLeagueIndex != 0)
                {
                    RankLeagueClickedEvent(0);
                    changeData(0);
                }
                break;
            case "table1":
                if (curLeagueIndex != 1)
                {
                    RankLeagueClickedEvent(1);
                    changeData(1);
                }
                break;
            case "table2":
                if (curLeagueIndex != 2)
                {
                    RankLeagueClickedEvent(2);
                    changeData(2);
                }
                break;
            case "table3":
                if (curLeagueIndex != 3)
                {
                    RankLeagueClickedEvent(3);
                    changeData(3);
                }
                break;
            case "table4":
                if (curLeagueIndex != 4)
                {
                    RankLeagueClickedEvent(4);
                    changeData(4);
                }
                break;
        }
    }

	/// <summary>
	/// Shrinks the view to zero over 0.4 s, then closes its AppModalView, signals that rank and
	/// video should close, and flags that a player icon was clicked.
	/// </summary>
	IEnumerator ClickRankPlayerIcon()
	{
        LeanTween.scale(gameObject, Vector3.zero, 0.4f)
            .setIgnoreTimeScale(true)
            .setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds (0.4f);
		gameObject.GetComponent<AppModalView>().Close ();
		gameData.closeRankAndVideoSignal.Dispatch ();
		gameData.isRankPopPlayerIconClick = true;
	}

    /// <summary>
    /// Start relies on rankUp, recordRankValue and myRankLevel, which initRankData sets during
    /// OnRegister. On a rank-up it logs the league reached and passes the tab change to
    /// StartProcessRankup. It clears rankUp right after, so changeData calls made by that coroutine
    /// also scroll the grid. Otherwise it fills the player's tab directly. Example: old rank 25 and
    /// new rank 18 give old tab 3 and new tab 4.
    /// </summary>
    void Start()
    {
		this.InitDialogUIs ();
		this.eventSystem = EventSystem.current;
		this.RankButtonClickedFlurry ();
		int pOldTabIndex = Mathf.Clamp((4 - this.recordRankValue / this.playerNumPerRank), 0, 4);
		int pNewTabIndex = Mathf.Clamp((4 - this.myRankLevel / this.playerNumPerRank), 0, 4);
		if (this.rankUp) {
			this.RankLeagueReachedFlurry(pNewTabIndex);
			StartCoroutine(StartProcessRankup(pOldTabIndex, pNewTabIndex));
			this.rankUp = false;
		} else {
			// If the opening tween has not finished, changeData only fills the rows and
			// previewAppear scrolls the grid afterwards.
			changeData(pNewTabIndex);
			this.ShowRankStory();
		}
    }

	/// <summary>
	/// Opening sequence: the grid is parked at y -1000 and the UI scaled to zero. After 0.2 s the
	/// UI moves from startTrans to the origin while growing to full size over 0.4 s, independent of
	/// time scale.
	/// </summary>
	IEnumerator previewAppear()
	{
        mainController.SetTouchEnable(false);
		this.ClearBgColor ();
		// Unrestricted lets the grid sit outside its scroll bounds while parked and tweened;
		// ResumeScrollRect restores Elastic when the scroll ends.
		scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		this.rankGride.transform.localPosition = new Vector3 (rankGride.transform.localPosition.x, -1000f, this.rankGride.transform.localPosition.z);
		this.uiParent.transform.localScale = Vector3.zero;
		yield return new WaitForSeconds (0.2f);

		this.uiParent.transform.localPosition = this.startTrans.transform.localPosition;
		Vector3 pTargetPos = Vector3.zero;
		Vector3 pTargetScale = Vector3.one;

        LeanTween.moveLocal(this.uiParent, pTargetPos, 0.4f).setIgnoreTimeScale(true);
        LeanTween.scale(this.uiParent, pTargetScale, 0.4f).setIgnoreTimeScale(true);

		// The background dim is applied as the grow tween ends.
		Invoke ("SetBgColor", 0.4f);

		yield return new WaitForSeconds (0.4f);
		this.isOpen = true;
		// Touch is re-enabled only here, so back presses are swallowed until the popup is fully
		// open.
		int pNeedNewTabIndex = Mathf.Clamp((4 - this.myRankLevel / this.playerNumPerRank), 0, 4);
		mainController.SetTouchEnable (true);
		if (!rankUp) {
			this.ShowGrideItems (pNeedNewTabIndex);
		}
	}

    private void SetBgColor()
    {
        Color pColor = bgImage.GetComponent<Image>().color;
        // 100/255 is about 0.39 opacity; only the alpha changes.
        pColor.a = 100f / 255.0f;
        bgImage.GetComponent<Image>().color = pColor;
    }

    private void ClearBgColor()
    {
        Color pColor = bgImage.GetComponent<Image>().color;
        pColor.a = 0f;
        bgImage.GetComponent<Image>().color = pColor;
    }

    /// <summary>
    /// Close entry point used by the back button and the restaurant story. It zeroes the dialog
    /// timer and disables the captured EventSystem so no input arrives while the view shrinks.
    /// </summary>
    public void prefabViewDisAppear()
    {
        tallenorDialogManager.timeCount = 0f;
        this.eventSystem.enabled = false;
        this.soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
        StartCoroutine (showDisAppear ());
    }


	IEnumerator showDisAppear()
	{
		this.ClearBgColor ();
        LeanTween.moveLocal(this.uiParent, this.startTrans.transform.localPosition, 0.4f).setIgnoreTimeScale(true);
        LeanTween.scale(this.uiParent, Vector3.zero, 0.4f).setIgnoreTimeScale(true);
        yield return new WaitForSeconds(0.4f);
        // Destroying the parent camera's object removes the popup. Unity defers Destroy to the end
        // of the frame, so the lines below still run and re-enable input.
        GameObject.Destroy (GetComponentInParent<Camera> ().gameObject);
        this.eventSystem.enabled = true;
		this.soundManager.StopSound (CustomSoundMapping.Map.ShowRandomCheer, SoundLayer.Main);
	}

    /// <summary>
    /// Fills the rows for one tab. With 20 rows, tab 2 reads rankList[40] to rankList[59] into rows
    /// 0 to 19, so rankList must reach the tab's last index, and tab 0 needs 100 entries. Each
    /// row's rankValue is its list index, and the player's row is marked and remembered.
    /// </summary>
    void changeData(int index)
    {
        gameData.rankTableSelectSignal.Dispatch(index);
		int pStartIndex = 80 - index * this.rankLines.Length;
		int pEndIndex = pStartIndex + this.rankLines.Length;
		int num = 0;
		for(int i = pStartIndex; i < pEndIndex; i++)
		{
			RankItemView pRankLine = this.rankLines[num].GetComponent<RankItemView>();
			pRankLine.initInfo();
			pRankLine.ResetRankBG();
			pRankLine.mPlayerName.text = this.rankList[i].playerName;
            pRankLine.mPlayerFans.text = this.rankList[i].playerFans.ToString();
            pRankLine.mPlayerShows.text = this.rankList[i].playerShows.ToString();
            pRankLine.fansNum = this.rankList[i].playerFans;
			pRankLine.rankValue = i;
            pRankLine.selfName = this.rankList[i].playerName;
            pRankLine.isMy = false;
            if(this.rankList[i].isMy)
			{
				this.mMyRankItemView = pRankLine;
				pRankLine.setMyRank();
				pRankLine.isMy = true;
			}
			pRankLine.SetVideoData(this.rankList[i].videoIndex);
			num++;
		}

		if(rankUp || !isOpen)
			return;
		this.ShowGrideItems (index);
    }

	/// <summary>
	/// Scrolls the grid to a tab after parking it at y -1000. For the player's tab, the scroll
	/// roller is put on the player's row, clamped to rows 2 to 17, and the grid target is offset by
	/// the roller's local Y. Other tabs land at y -492.4. Example: rank 43 uses row 3 and rank 40
	/// uses row 2.
	/// </summary>
	void ShowGrideItems(int pIndex)
	{
		curLeagueIndex = pIndex;
		this.rankGride.transform.localPosition = new Vector3 (rankGride.transform.localPosition.x, -1000f, this.rankGride.transform.localPosition.z);
		// Cancelling running tweens first stops an earlier scroll from continuing over the new
		// one.
		LeanTween.cancel (rankGride);
			
		this.scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		int pNeedNewTabIndex = 4 - this.myRankLevel / this.playerNumPerRank;
		float pGrideMoveToY = -492.4f;
		if (pNeedNewTabIndex == pIndex)
		{
			int pMyRank = Mathf.Clamp (myRankLevel, 0, 99);
			int pMyArrayIndex = Mathf.Clamp (pMyRank % 20 , 2, 17);
			scrollRolerTrans.position = this.rankLines [pMyArrayIndex].transform.position;
			pGrideMoveToY = this.rankGride.transform.localPosition.y - this.scrollRolerTrans.localPosition.y;
		}
		LeanTween.moveLocalY (this.rankGride, pGrideMoveToY, 0.6f).setEase (LeanTweenType.easeOutQuad).setOnComplete (ResumeScrollRect);
	}

	void ResumeScrollRect()
	{
		this.scrollRect.movementType = ScrollRect.MovementType.Elastic;
	}

    /// <summary>
    /// Builds rankList from the controller's records, adds the player and decides rankUp. rankValue
    /// is overwritten with the new index, so later reads of it in logging and SetRankLineToSelf see
    /// the new rank.
    /// </summary>
    private void initRankData()
    {
		this.shieldUIForEffect.SetActive(false);
        this.recordRankValue = recordStateModel.rankValue >= 0 ? recordStateModel.rankValue : 99;
        this.rankList = new List<RankList>();
		int pNewPosIndex = recordRankValue;

		// Records are added from the last index down, and OrderByDescending is stable, so among
		// equal fans the record with the higher controller index comes first.
		for (int i = mainController.GetRankPlayerCount - 1; i >= 0; i--) 
		{
			RecordVideoData recordVideoData = mainController.GetRecordVideoDataByIndex(i);
			rankList.Add(new RankList (recordVideoData.showName, recordVideoData.showTimesIndex, recordVideoData.fansNum, false, i));
		}
		this.rankList = this.rankList.OrderByDescending<RankList, int> (item => item.playerFans).ToList<RankList>();
		// The player's new rank is the first entry with fans at or below the player's own, so ties
		// place the player above. If none qualifies, pNewPosIndex keeps the old rank and
		// myRankLevel keeps its initial 100; the player's row then goes last.
		for (int j = 0; j < this.rankList.Count; j++) {
			if (this.rankList[j].playerFans <= this.recordStateModel.fansValue) {
				pNewPosIndex = j;
				this.myRankLevel = j;
				break;
			}
		}
			
		// The index comes from the list without the player, so inserting there places the player
		// just above the first entry it matches or beats.
		this.recordStateModel.rankValue = pNewPosIndex;
		// The player goes in at the old rank first; on a rank-up it stays there so the animation
		// can start from the old row.
		this.rankList.Insert(this.recordRankValue, new RankList("Tallenor", this.recordStateModel.ShowVideoTotalNum, this.recordStateModel.fansValue, true, 0));
		this.fansValue = recordStateModel.fansValue;
		// Example: old rank 25 and new index 18 set rankUp; a new index of 30 does not, and the
		// entry moves straight to index 30.
		this.rankUp = recordRankValue > recordStateModel.rankValue;
		gameData.refreshRankUISignal.Dispatch ();
		if(!this.rankUp)
		{
			this.rankList.RemoveAt(this.recordRankValue);
			// Min keeps the insert within range when myRankLevel is 100 and the list is shorter
			// than that.
			this.rankList.Insert(Mathf.Min(this.myRankLevel, this.rankList.Count), new RankList("Tallenor", this.recordStateModel.ShowVideoTotalNum, this.recordStateModel.fansValue, true, 0));
		}
		TallenorSignals.refreshRankStatusSignal.Dispatch ();
    }

	/// <summary>
	/// Rank-up animation, run once the popup is open. The overtaken rows have fewer fans than the
	/// player and an index above the old rank. The one with the most fans is the target: the
	/// player's row slides to its Y, each overtaken row drops by one itemHigh, then rankList is
	/// reordered and the rows are redrawn.
	/// </summary>
	IEnumerator StartProcessRankup(int pOldTabIndex, int pNewTabIndex)
	{
		while (!this.isOpen) {
			yield return new WaitForEndOfFrame();
		}
		bool pIsOldTab = pOldTabIndex == pNewTabIndex;
		this.shieldUIForEffect.SetActive (true);
		RankItemView pSelfRankItem = this.tempRankListLine.GetComponent<RankItemView>();
		// Captured once; the loops below rely on these being the same rows that changeData fills,
		// so they read the isMy, fansNum and rankValue it just wrote.
		RankItemView[] pChildItems = this.rankGride.GetComponentsInChildren<RankItemView>();
		RankItemView pToRankItem = null;
		List<GameObject> pAllMoveItems = new List<GameObject>();
		int pDefeatNum = 0;
		int pMaxFansValue = 0;
		// Same tab: the player's row already sits at the old rank in this tab, so a single slide
		// is enough.
		if (pIsOldTab) {
			
			this.changeData (pNewTabIndex);
			for (int i = 0; i < pChildItems.Length; i++) {
				if (pChildItems [i].isMy) {
					pSelfRankItem = pChildItems [i];
				} else {
					if (pChildItems [i].fansNum < this.fansValue && pChildItems [i].rankValue < this.recordRankValue) {
						pAllMoveItems.Add (pChildItems [i].gameObject);
						if(pChildItems[i].fansNum > pMaxFansValue)
						{
							pToRankItem = pChildItems [i];
							pMaxFansValue = pChildItems [i].fansNum;
						}
					}
				}
			}
			this.SetRankLineToSelf (pSelfRankItem);
			this.ShowGrideItems(pNewTabIndex);

			this.particlParent.transform.localPosition = Vector3.zero;
			this.particlParent.SetActive (true);
			this.soundManager.PlaySound (new List<string>{ "9.99" }, SoundLayer.Main);
			yield return new WaitForSeconds (0.6f);
			this.tempRankListLine.transform.SetAsLastSibling ();
			// The temp line is moved one row below the last row and drawn above its siblings; it
			// acts as the player's row only if no row was marked isMy.
			this.tempRankListLine.transform.localPosition = pChildItems [pChildItems.Length - 1].transform.localPosition - this.itemHigh * Vector3.up;
			// pToRankItem stays null when no row was overtaken, and the slide is skipped.
			if (pToRankItem != null) {
				LeanTween.scale (pSelfRankItem.gameObject, new Vector3 (1.05f,1,1), 0.2f);
				yield return new WaitForSeconds (0.2f);
				this.soundManager.PlaySound (CustomSoundMapping.Map.GoldFly, SoundLayer.Main);
				float pMoveDis = pToRankItem.transform.localPosition.y;
				LeanTween.moveLocalY (pSelfRankItem.gameObject, pMoveDis, 0.3f);

				for (int i = 0; i < pAllMoveItems.Count; i++) {
					float pTargetPos = pAllMoveItems [i].transform.localPosition.y - this.itemHigh;
					LeanTween.moveLocalY (pAllMoveItems [i], pTargetPos, 0.3f);
				}
				yield return new WaitForSeconds (0.3f);
				LeanTween.scale (pSelfRankItem.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack);
				yield return new WaitForSeconds (0.2f);
			}
			// The player moves in the list from the old index to the new one; UpdateRankLines then
			// resets every row's Y, undoing the tween offsets.
			this.rankList.RemoveAt (this.recordRankValue);
			this.rankList.Insert (this.myRankLevel, new RankList ("Tallenor", this.recordStateModel.ShowVideoTotalNum, this.recordStateModel.fansValue, true, 0));
			this.UpdateRankLines (pNewTabIndex);
		} else {
			// Different tabs: the player first climbs to the top row of the old tab, then the view
			// switches tabs and the player slides in from below to its new slot.
			this.changeData (pOldTabIndex);
			yield return new WaitForSeconds (0.6f);
			// 19 is the default when no row is the player, so every row above the last one shifts.
			int pSelfIndex = 19;
			int pInsertRank = this.recordRankValue;
			for (int i = 0; i < pChildItems.Length; i++) {
				if (pChildItems [i].isMy) {
					pSelfRankItem = pChildItems [i];
					pSelfIndex = i;
					break;
				}
			}
			// When the player is already in row 0, nothing moves and pInsertRank keeps the old
			// rank.
			if (pSelfIndex > 0) {
				for (int i = 0; i < pSelfIndex; i++) {
					pAllMoveItems.Add (pChildItems [i].gameObject);
				}
				LeanTween.scale (pSelfRankItem.gameObject, new Vector3 (1.05f,1,1), 0.2f);
				yield return new WaitForSeconds (0.2f);
				this.soundManager.PlaySound (CustomSoundMapping.Map.GoldFly, SoundLayer.Main);
				float pMoveDis = pChildItems [0].transform.localPosition.y;
				LeanTween.moveLocalY (pSelfRankItem.gameObject, pMoveDis, 0.3f);

				for (int i = 0; i < pAllMoveItems.Count; i++) {
					float pTargetPos = pAllMoveItems [i].transform.localPosition.y - this.itemHigh;
					LeanTween.moveLocalY (pAllMoveItems [i], pTargetPos, 0.3f);
				}
				yield return new WaitForSeconds (0.3f);
				LeanTween.scale (pSelfRankItem.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack);
				yield return new WaitForSeconds (0.2f);

				// The top row's rank is the old tab's first index, for example 20 for tab 3 with
				// 20 rows; the player is parked there before the tab switch.
				pInsertRank = pChildItems [0].rankValue;
				this.rankList.RemoveAt (this.recordRankValue);
				this.rankList.Insert (pInsertRank, new RankList ("Tallenor", this.recordStateModel.ShowVideoTotalNum, this.recordStateModel.fansValue, true, 0));
				this.UpdateRankLines (pOldTabIndex);
			}
			yield return new WaitForSeconds (0.1f);

			this.particlParent.transform.localPosition = Vector3.zero;
			this.particlParent.SetActive (true);
			this.soundManager.PlaySound (new List<string>{ "9.99" }, SoundLayer.Main);
		
			// The overtaken test below still compares with the old rank; when no row of the new
			// tab holds the player, the temp line filled by SetRankLineToSelf plays that part.
			this.changeData (pNewTabIndex);
			yield return new WaitForSeconds (0.6f);
			this.tempRankListLine.transform.SetAsLastSibling ();
			pAllMoveItems = new List<GameObject>();
			pSelfRankItem = this.tempRankListLine.GetComponent<RankItemView>();
			for (int i = 0; i < pChildItems.Length; i++) {
				if (pChildItems [i].isMy) {
					pSelfRankItem = pChildItems [i];
				} else {
					if (pChildItems [i].fansNum < this.fansValue && pChildItems [i].rankValue < this.recordRankValue) {
						pAllMoveItems.Add (pChildItems [i].gameObject);
						if(pChildItems[i].fansNum > pMaxFansValue)
						{
							pToRankItem = pChildItems [i];
							pMaxFansValue = pChildItems [i].fansNum;
						}
					}
				}
			}
			this.SetRankLineToSelf (pSelfRankItem);
			yield return new WaitForSeconds (0.6f);
			this.soundManager.PlaySound (CustomSoundMapping.Map.ShowRandomCheer, SoundLayer.Main);
			if (pToRankItem != null) {
				LeanTween.scale (pSelfRankItem.gameObject, new Vector3 (1.05f,1,1), 0.2f);
				yield return new WaitForSeconds (0.2f);
				this.soundManager.PlaySound (CustomSoundMapping.Map.GoldFly, SoundLayer.Main);
				float pMoveDis = pToRankItem.transform.localPosition.y;
				for (int i = 0; i < pAllMoveItems.Count; i++) {
					float pTargetPos = pAllMoveItems [i].transform.localPosition.y - this.itemHigh;
					LeanTween.moveLocalY (pAllMoveItems [i], pTargetPos, 0.3f);
				}
				// The player's row starts one itemHigh below the last row and slides up to the
				// target while the overtaken rows drop.
				pSelfRankItem.transform.localPosition = this.rankLines[this.rankLines.Length - 1].transform.localPosition - this.itemHigh * Vector3.up;
				LeanTween.moveLocalY (pSelfRankItem.gameObject, pMoveDis, 0.3f);
				yield return new WaitForSeconds (0.3f);
				LeanTween.scale (pSelfRankItem.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack);
				yield return new WaitForSeconds (0.2f);
			}
			// The entry parked at pInsertRank moves to the new index before the new tab is
			// redrawn.
			this.rankList.RemoveAt (pInsertRank);
			this.rankList.Insert(this.myRankLevel, new RankList("Tallenor", this.recordStateModel.ShowVideoTotalNum, this.recordStateModel.fansValue, true, 0));
			this.UpdateRankLines(pNewTabIndex);
		}

		// Achievements and the story run only after the list and rows show the new rank.
		this.mainController.SetLeagueAchievements ();
		this.shieldUIForEffect.SetActive (false);

		this.ShowRankStory ();
	}

	/// <summary>
	/// Writes the player's name, fans, show count and new rankValue into a row and marks it as the
	/// player's; a null row is ignored.
	/// </summary>
	private void SetRankLineToSelf(RankItemView pItem)
	{
		if (pItem == null)
			return;
		pItem.initInfo();
		pItem.ResetRankBG();
		pItem.mPlayerName.text = "Tallenor";
		pItem.mPlayerFans.text = this.recordStateModel.fansValue.ToString();
		pItem.mPlayerShows.text = this.recordStateModel.ShowVideoTotalNum.ToString();
		pItem.fansNum = this.recordStateModel.fansValue;
		pItem.rankValue = this.recordStateModel.rankValue;
		pItem.setMyRank();
		pItem.isMy = true;
	}

	/// <summary>
	/// Fills rows like changeData but also resets their positions and parks the temp line, and
	/// never scrolls; it runs after animations have moved rows. Row i sits at 653 - i * 68.5, so
	/// row 0 is at 653 and row 19 at -648.5.
	/// </summary>
	void UpdateRankLines(int index)
    {
		gameData.rankTableSelectSignal.Dispatch(index);
		for (int i = 0; i < this.rankLines.Length; i++) {
			this.rankLines [i].transform.localPosition = new Vector3 (0, 653 - i * this.itemHigh, 0);
		}
		int pStartIndex = 80 - index * this.rankLines.Length;
		int pEndIndex = pStartIndex + this.rankLines.Length;
		int num = 0;
		for(int i = pStartIndex; i < pEndIndex; i++)
		{
			RankItemView pRankLine = this.rankLines[num].GetComponent<RankItemView>();
			pRankLine.initInfo();
			pRankLine.ResetRankBG();
			pRankLine.mPlayerName.text = this.rankList[i].playerName;
			pRankLine.mPlayerFans.text = this.rankList[i].playerFans.ToString();
			pRankLine.mPlayerShows.text = this.rankList[i].playerShows.ToString();
			pRankLine.fansNum = this.rankList[i].playerFans;
			pRankLine.rankValue = i;
            pRankLine.selfName = this.rankList[i].playerName;
            pRankLine.isMy = false;
			if(this.rankList[i].isMy)
			{
				this.mMyRankItemView = pRankLine;
				pRankLine.setMyRank();
				pRankLine.isMy = true;
			}
			pRankLine.SetVideoData(this.rankList[i].videoIndex);
			num++;
		}
		this.tempRankListLine.transform.localPosition = new Vector3 (0, -1750, 0);
    }

	/// <summary>
	/// Looks up two dialog parents by object name and hides bgButton by scaling it to zero; the
	/// stories scale it up while they run.
	/// </summary>
	void InitDialogUIs()
	{
		this.mentorDialogUIRight = GameObject.Find ("MentorDialogParentRight");
		this.playerDialogUILeft = GameObject.Find ("PlayerDialogParentLeft");
		this.bgButton.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Stories run only at completion counts 1, 3 and 4. Each saves its flag key before starting,
	/// so later openings skip it.
	/// </summary>
	void ShowRankStory()
	{
		switch (this.recordStateModel.ShowCompleteTimes)
		{
		case 1:
			if (!this.recordStateModel.HasKey ("RankStoryFirst"))
			{
				this.recordStateModel.SetData ("RankStoryFirst", 1);
				StartCoroutine (StartStoryFirst());
			}
			break;
		case 3:
			if (!this.recordStateModel.HasKey ("RankStoryThree"))
			{
				this.recordStateModel.SetData ("RankStoryThree", 1);
				StartCoroutine (StartStoryThree());
			}
			break;
		case 4:
			if (!this.recordStateModel.HasKey ("RankStoryFour"))
			{
				this.recordStateModel.SetData ("RankStoryFour", 1);
				StartCoroutine (StartStoryFour());
			}
			break;
		}
	}

	IEnumerator StartStoryFirst()
	{
		this.bgButton.transform.localScale = Vector3.one;
		yield return new WaitForSeconds (1);
		yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.mentorDialogLeft, 8f, GameLocalization.Get("txt_story_1_mentor_6"), true));
		this.bgButton.transform.localScale = Vector3.zero;
	}

	IEnumerator StartStoryThree()
	{
		this.bgButton.transform.localScale = Vector3.one;
		yield return new WaitForSeconds (2);

		pluginManager.LogEvent("Story_3_Impression");
		yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.mentorDialogLeft, 8f, GameLocalization.Get("txt_story_3_mentor_1"), true));
		this.bgButton.transform.localScale = Vector3.zero;
	}

	IEnumerator StartStoryFour()
	{
		this.bgButton.transform.localScale = Vector3.one;
		yield return new WaitForSeconds (2);
		GameObject pRightDialog = tallenorDialogManager.judgeDialogRight;
		GameObject pLeftDialog = tallenorDialogManager.mentorDialogLeft;

		pluginManager.LogEvent("Story_4_Impression");
		yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pRightDialog));
		this.tallenorDialogManager.SetTxtContent (pRightDialog, GameLocalization.Get ("txt_story_4_student_1"));
		yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pRightDialog, 8f, true));

		yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pLeftDialog));
		this.tallenorDialogManager.SetTxtContent (pLeftDialog, GameLocalization.Get ("txt_story_4_menter_2"));
		yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pLeftDialog, 8f, true));

		this.tallenorDialogManager.SetTxtContent (pRightDialog, GameLocalization.Get ("txt_story_4_student_3"));
		yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pRightDialog, 8f, true));

		pluginManager.LogEvent("Story_4_Restaurant_Invite_Impression");
		this.tallenorDialogManager.SetTxtContent (pLeftDialog, GameLocalization.Get ("txt_story_4_menter_4"));
		this.tallenorDialogManager.EnableOkButton (pLeftDialog, true);
		// Set from the button signal; the dialog is shown with no practical timeout, and the loop
		// below waits until the signal arrives.
		bool pCloseDialog = false;
		bool pClickedButton = false;

		Action<bool> pClickAction = (f) => {
			pCloseDialog = true;
			pClickedButton = f;
		};

		// AddOnce drops the handler after its first call, so the flags are written once.
		tallenorDialogManager.buttonClickedSignal.AddOnce (pClickAction);
		yield return StartCoroutine (tallenorDialogManager.ShowAutoCloseDialog (pLeftDialog, float.MaxValue, true));
		this.tallenorDialogManager.EnableOkButton (pLeftDialog, false);
		StartCoroutine(tallenorDialogManager.HideDialogByMove(pRightDialog));
		StartCoroutine (tallenorDialogManager.HideDialogByMove (pLeftDialog));
		while (!pCloseDialog) {
			yield return new WaitForEndOfFrame ();
		}
		// When the signal passes true, the popup closes, and after 0.3 s the restaurant button id
		// is dispatched and logged.
		if (pClickedButton) {
			this.prefabViewDisAppear ();
			yield return new WaitForSeconds (0.3f);
			TallenorSignals.tallenorUIButtonIdSignal.Dispatch (TallenorUIButtonId.Map_Resturant);
			pluginManager.LogEvent("Story_4_Go_to_Restaurant_Clicked");
		}
		this.bgButton.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// 将当前ui脚本注册到UI返回系统中
	/// </summary>
	public void SubscribeToBackButtonEvent()
	{
		// Registers this view with the back-button service; OnUnRegister removes it.
		backButtonService.AddListener(this);
	}

	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}

	/// <summary>
	/// 执行系统返回操作按下后触发该方法
	/// </summary>
	/// <returns><c>true</c>, if back button press was handled, <c>false</c> otherwise.</returns>
	public bool HandleBackButtonPress()
	{
		// Returning true marks the press as handled. The checks run in order. A dialog timer still
		// in the future is cancelled and consumed. While touch is disabled, the press is consumed
		// without closing. During record playback false is returned. Otherwise the popup closes.
		if (tallenorDialogManager.timeCount > Time.time) 
		{
			tallenorDialogManager.timeCount = 0f;
			return true;
		}
		
		if (!mainController.GetTouchEnable()) {
			return true;
		}
		if (gameData.isPlayingRecord) 
		{
			return false;
		}
		prefabViewDisAppear();
		return true;
	}

	#region Flurry
	void FirstTimeRankPopupOpenFlurry()
	{
	}

	void RankButtonClickedFlurry()
	{
	}

	void RankLeagueClickedEvent(int pIndex)
	{
	}

	void RankLeagueReachedFlurry(int pIndex)
	{
		// Logs the new rank, since initRankData has already replaced rankValue.
		pluginManager.LogEvent ("User_Level_Reached", "Level", recordStateModel.rankValue.ToString());
	}

	string GetLeagueNameByIndex(int pIndex)
	{
		// Indices 0 to 4 map to league names; any other index keeps this default.
		string pName = "Rooky";
		switch (pIndex) {
		case 0:
			pName = "New Stars";
			break;
		case 1:
			pName = "Rising Stars";
			break;
		case 2:
			pName = "Shooting Stars";
			break;
		case 3:
			pName = "Elite Stars";
			break;
		case 4:
			pName = "Super Stars";
			break;
		}
		return pName;
	}
	#endregion
    
}
