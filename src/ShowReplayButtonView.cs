/*
 * Replay button that plays the replay once UltimateDance is owned, offers one replay for a
 * rewarded ad, or opens the mini store. InitLoackStatus sets mIsUnlocked from inventory and, when
 * locked, sets ad readiness from CanShowAds and the ad service, toggling the lock and get-free
 * badges. It reruns on refreshButtonRvSignal. A click when unlocked dispatches
 * ShowFinalScoreReplay and invokes unityEvents; when locked with an ad ready, it requests the ad.
 * The ad's result either takes the same replay path or asks the buttons to refresh.
 */
using UnityEngine;
using TabTale;
using TabTale.Publishing;
using UnityEngine.EventSystems;

public class ShowReplayButtonView : GameView,IPointerClickHandler,IPointerDownHandler,IPointerUpHandler {

	[Inject]
	public IRewardedAds rewardedAds{get;set;}
	[Inject]
	public SoundManager soundManager{ get; set;} 
	[Inject]
	public GamePluginManager pluginManager{get;set;}
	[Inject]
	public RequestRewardedAdsSignal requestRvSignal { get; set; }
	[Inject]
	public RewardedAdResultSignal rewardAdResultSignal { get; set; }
	
	//unlock reward
	[Inject]
	public InventoryStateModel inventoryStateModel{get;set;}
	[Inject]
	public GameData gameData{get;set;}
	[Inject]
	public GameShowMiniStoreSignal showMiniStoreSignal{get;set;}
	[Inject]
	public GameRecordStateModel recordStateModel{get;set;}

	/// <summary>
	/// Tags this button's ad requests; RewardResultEvent ignores results carrying any other key.
	/// </summary>
	private const string rvKey = "Theatre_Replay_RV";
	public GameObject mLockekObj;
	public GameObject mGetFreeObj;
	public GameObject getFreeEffect;
	private bool mIsRvReady = false;
	public UnityEngine.Events.UnityEvent unityEvents;
	
	public bool mIsUnlocked = false;
	public  Sprite toSprite;
	public Vector3 toScale = Vector3.one * 1.1f;
	private Vector3 recordScale = Vector3.one;
	protected override void OnRegister ()
	{
		base.OnRegister ();
		recordScale = transform.localScale;
		InitLoackStatus();
		TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
	}

	protected override void OnUnRegister ()
	{
		TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
		// Removes the result listener too, covering a request still pending when the view goes
		// away.
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
		base.OnUnRegister ();
	}

	

	
	public void OnPointerClick(PointerEventData eventData) {
		if (!mIsUnlocked)
		{
			if (mIsRvReady)
			{
				pluginManager.LogEvent("Rewarded_Videos", "Video_Clicked", rvKey);
				// Subscribes only for one request; RewardResultEvent removes itself after handling
				// a matching result.
				rewardAdResultSignal.AddListener(RewardResultEvent);
				requestRvSignal.Dispatch(new GameElementData(GameElementType.State, rvKey, 0));
			}
			else
			{
				// With no ad ready, the show scene is limited to UltimateDance before the store
				// opens.
				gameData.isLimitShowScene = true;
				gameData.LimitShowSceneProductId = GameProductId.UltimateDance;
				showMiniStoreSignal.Dispatch(false);
			}
		}
		else
		{
			TallenorSignals.GameCommonNameButtonSignal.Dispatch("ShowFinalScoreReplay");
			unityEvents.Invoke ();
		}
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		transform.localScale = toScale;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		transform.localScale = recordScale;
	}

	void InitLoackStatus()
	{
		string pProductBundleId  = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
		mIsUnlocked = inventoryStateModel.HasItem(pProductBundleId);
		if (!mIsUnlocked) {
			// An ad counts as ready only if CanShowAds and IsAdReady are both true, and IsAdReady
			// is not queried when CanShowAds is false.
			mIsRvReady = recordStateModel.CanShowAds;
			if(mIsRvReady)
			{
				mIsRvReady = rewardedAds.IsAdReady();
			}
			
			pluginManager.ButtonRvStatusFlurry(mIsRvReady,"Dance_Replay");
			mLockekObj.SetActive(!mIsRvReady);
			mGetFreeObj.SetActive(mIsRvReady);
		} else {
			mLockekObj.SetActive(false);
			mGetFreeObj.SetActive(false);

		}
	}
	
	void RewardResultEvent(bool pResult, GameElementData pData)
	{
		// A result for another key returns before the removal at the end, so this listener stays
		// attached for its own result.
		if (pData.key != rvKey)
			return;
		if (pResult)
		{
			if(getFreeEffect!= null)
			{
				GameObject pEffectObj = Instantiate(getFreeEffect) as GameObject;
				pEffectObj.transform.SetParent(transform);
				pEffectObj.transform.localPosition = Vector3.zero;
				pEffectObj.transform.localEulerAngles = Vector3.zero;
				pEffectObj.transform.localScale = new Vector3(160f, 130f, 1f);
			}
			
			// mIsUnlocked is left false, so the reward covers only this replay, and the badge
			// stays hidden until the next refresh.
			mIsRvReady = false;
			mGetFreeObj.SetActive(mIsRvReady);
			
			TallenorSignals.GameCommonNameButtonSignal.Dispatch("ShowFinalScoreReplay");
			unityEvents.Invoke ();
		}
		else
		{
			// A failed or skipped ad makes every listening button recompute its lock status.
			TallenorSignals.refreshButtonRvSignal.Dispatch();
		}
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
	}
}
