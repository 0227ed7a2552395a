/*
 * Fills a horizontal scroll list with one item per saved record video and reports scrolling. On
 * register it saves and disables multi-touch, sets popup state in gameData, and reports the saved
 * video count. It also hooks the scroll and name-button events and starts building the items;
 * unregister reverses these steps. Update reads the horizontal velocity stored by the scroll
 * callback and reports a Left or Right scroll once the list comes to rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

/// <summary>
/// Pairs an integer time index with an effect name.
/// </summary>
public class RecordEffectData{
	public int timeIndex;
	public string effectName;
	public RecordEffectData(int pIndex,string pName)
	{
		timeIndex = pIndex;
		effectName = pName;
	}
}


public class ShowRecordVideoUIPopupView:GameView {


	const string videoItemPrefab = "Show/ShowRecordVideoItemPrefab";
	const string videoEmptyItemPrefab = "Show/ShowRecordVideoEmtyPrefab";

	public GameObject targetGride;

	[Inject]
	public GameRecordStateModel recordStateModel{get;set;}
	[Inject]
	public GameData gameData{get;set;}
	[Inject]
	public GamePluginManager pluginManager{get;set;}
	


	private ScrollRect scrollRect;

	private bool multiTouch = false;
	public GameObject shieldImage;

	protected override void OnRegister ()
	{
		base.OnRegister ();
		shieldImage.SetActive (false);

		// The previous multi-touch setting is kept so OnUnRegister can restore it.
		multiTouch = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;
		gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
		gameData.curMapPopupStatus = 2;

		pluginManager.ShowVideoUIPopupFlurry("Number_of_Saved_Videos" ,recordStateModel.ShowRecordList.Count.ToString());

		scrollRect = GetComponentInChildren<ScrollRect>();
		scrollRect.onValueChanged.AddListener(OnScrollRectValueChangeEvent);
		TallenorSignals.GameCommonNameButtonSignal.AddListener (ProcessNameButtonEvent);

		StartCoroutine(CreateAllVideoItems());

		pluginManager.ShowSceneStartDurationFlurry ("MyDances_Videos_PopUp", false);
	}
	protected override void OnUnRegister ()
	{
		pluginManager.ShowSceneEndDurationFlurry ("MyDances_Videos_PopUp", false);
		Input.multiTouchEnabled = multiTouch;
		gameData.curMapPopupStatus = 0;
		TallenorSignals.GameCommonNameButtonSignal.RemoveListener (ProcessNameButtonEvent);
		scrollRect.onValueChanged.RemoveListener (OnScrollRectValueChangeEvent);
		base.OnUnRegister ();
	}

	Vector2 scrollVelocity = Vector2.zero;
	/// <summary>
	/// Both fields start equal, so Update does nothing until the scroll callback stores a velocity.
	/// </summary>
	float lastChangeX = 10000;
	float curChangeX = 10000;
	bool isChange = false;
	void Update()
	{
		// While the stored velocity keeps changing from frame to frame, Update only marks that a
		// scroll is under way.
		if(lastChangeX != curChangeX)
		{
			lastChangeX =curChangeX;
			isChange = true;
		}
		else if(isChange)
		{
			// Reports once the list has stopped and the last stored velocity was small but
			// non-zero, its sign giving the direction. A last value of 1.2 reports Right, and
			// isChange then stays clear until the next change.
			if(Mathf.Abs(scrollRect.velocity.x) < 0.001f &&
			   Mathf.Abs(curChangeX) < 1.5f && Mathf.Abs(curChangeX) > 0)
			{
				isChange = false;
				string paraString = curChangeX > 0 ? "Right" : "Left";
				pluginManager.ShowVideoUIPopupFlurry("Scroll",paraString);
			}
		}
	}


	IEnumerator CreateAllVideoItems()
	{

		if(targetGride == null)
		{
			yield break;
		}
		GridLayoutGroup pGrid = targetGride.GetComponent<GridLayoutGroup>();
		if(pGrid == null)
		{
			yield break;
		}
		int pVideoNum = recordStateModel.ShowRecordList.Count;
		int pNewCreateNum = 0;
		// Iterating from the highest index down makes the last entry of ShowRecordList the grid's
		// first child.
		for (int i=pVideoNum-1; i>=0; i--) 
		{
			GameObject pItemPrefab = Resources.Load(videoItemPrefab, typeof(GameObject)) as GameObject;
			
			// A missing prefab skips the item without counting it, so the width below matches the
			// children actually made.
			if(pItemPrefab == null)
			{
				continue;
			}
			GameObject pItemObj = (GameObject) Instantiate(pItemPrefab);
			pItemObj.transform.SetParent(targetGride.transform) ;
			pItemObj.transform.localScale = Vector3.one;
			
			// Dispatched right after each instantiation, carrying that record's index.
			gameData.initRecordVideoItemSignal.Dispatch(i);
			
			pNewCreateNum++;
		}
		
		int pNeedEmptyNum = 2- (pNewCreateNum);
		pNeedEmptyNum = 2;
		int pNewEmptyNum = 0;
		for (int i=0; i<pNeedEmptyNum; i++) 
		{
			GameObject pItemPrefab = Resources.Load(videoEmptyItemPrefab, typeof(GameObject)) as GameObject;
			
			if(pItemPrefab == null)
			{
				continue;
			}
			GameObject pItemObj = (GameObject) Instantiate(pItemPrefab);
			pItemObj.transform.SetParent(targetGride.transform) ;
			pItemObj.transform.localScale = Vector3.one;
			pNewEmptyNum++;
		}

		// With cell 200, spacing 20, three videos and two empty items: 200*5 + 20*4 = 1080.
		float pWidth = pGrid.cellSize.x * (pNewCreateNum+pNewEmptyNum) + pGrid.spacing.x * (pNewCreateNum+pNewEmptyNum-1);
		targetGride.GetComponent<RectTransform>().SetWidth(pWidth);
		// Sets a value below 0, past the left end of the normalized range.
		scrollRect.horizontalNormalizedPosition =  -10f;

	}

	void  OnScrollRectValueChangeEvent(Vector2 pChangeVec)
	{
		curChangeX = scrollRect.velocity.x;
	}
	
	void ProcessNameButtonEvent(string pName)
	{
		switch (pName) {
		case "VideoBack":
			// Only the VideoBack name is handled; any other name is ignored.
			StartCoroutine(StartResumeGride());
			break;
		}
	}
	IEnumerator StartResumeGride()
	{
		// Two end-of-frame waits come before the scroll position is reset.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		scrollRect.horizontalNormalizedPosition =  -10f;
	}

	public void ClosePopup()
	{
		// Closing here only activates the shield image.
		shieldImage.SetActive (true);
	}

}
