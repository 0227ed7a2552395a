/*
 * Decides whether an item is usable and shows its GetFree and lock badges. An item counts as
 * unlocked if the product is purchased, if it has no rewarded-video id, or if gameData already
 * holds its key. doClickRv offers a rewarded video or opens the mini store. On success, the item
 * unlocks, its key is stored and refreshButtonRvSignal is dispatched, so every instance runs
 * InitLock again.
 */
using UnityEngine;

public class RestaurantRVItemView :TabTale.GameView {

	bool mIsSelect;

	/// <summary>
	/// Read by subclasses to choose between normal interaction and doClickRv.
	/// </summary>
	protected bool mUnlockSatus;

	bool mIsRvReady;

	public GameObject getFreeEffect;

	public GameObject GetFree;

	public GameObject LockObj;

	public RestaurantRVItemID RvItemID;

	[Inject]
	public TabTale.RequestRewardedAdsSignal requestRvSignal{ get; set; }

	[Inject]
	public TabTale.RewardedAdResultSignal rewardAdResultSignal { get; set; }

	[Inject]
	public GamePluginManager pluginManager { get; set; }

	[Inject]
	public GameData gameData{get;set;}

	[Inject]
	public GameMainController mainController {get;set;}

	[Inject]
	public GameRecordStateModel recordStateModel {get;set;}

	[Inject]
	public TabTale.SoundManager  soundManager{get;set;}

	protected override void OnRegister () {
		base.OnRegister ();
		InitLock();
		TallenorSignals.refreshButtonRvSignal.AddListener(InitLock);
	}

	protected override void OnUnRegister () {
		TallenorSignals.refreshButtonRvSignal.RemoveListener (InitLock);
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
		base.OnUnRegister ();
	} 

	/// <summary>
	/// mIsRvReady is computed by InitLock. When no video can be shown, the store popup opens
	/// instead.
	/// </summary>
	protected void doClickRv(){
		if(mIsRvReady){
			StartCoroutine (pluginManager.ShowWatchRvConfirmPopup(
				(isDebugMode,success)=>{
					// In debug mode, the reward is granted at once by calling RewardResultEvent
					// directly with the popup's result.
					if(isDebugMode){
						pluginManager.ButtonRvClickFlurry(RVStringValue);
						RewardResultEvent (success, new TabTale.GameElementData (TabTale.GameElementType.State,RVStringValue,0));
					}else{
						pluginManager.ButtonRvClickFlurry(RVStringValue);
						// The listener is added only before a real request; RewardResultEvent
						// removes it once a result with this item's key arrives.
						rewardAdResultSignal.AddListener (RewardResultEvent);
						requestRvSignal.Dispatch(new TabTale.GameElementData (TabTale.GameElementType.State, RVStringValue,0));
					}
				}));
		}else{
			GameMainController.Instance.ShowPopup ("UIPrefabs/MiniStorePrefab", TabTale.IModalMaskType.NonMasked);
		}
	}
		
	protected void InitLock(){
		mUnlockSatus = mainController.IsPurchased(targetProductId);
		// An item whose RvItemID is None is always unlocked.
		mUnlockSatus = mUnlockSatus || RvItemID == RestaurantRVItemID.None;
		if (mUnlockSatus) {
			if (GetFree != null) {
				GetFree.SetActive (false);
			}
			if (LockObj != null) {
				LockObj.SetActive(false);
			}
		} else {
			mUnlockSatus = gameData.GetExistRvButtonData(RVStringValue);
			if (!mUnlockSatus) {
				// Videos count as ready only if the record model allows ads and the plugin reports
				// one loaded.
				mIsRvReady = recordStateModel.CanShowAds;
				if (mIsRvReady) {
					mIsRvReady = pluginManager.RvIsReady;
				}
				pluginManager.ButtonRvStatusFlurry (mIsRvReady,RVStringValue);
				GetFree.SetActive (mIsRvReady);
				LockObj.SetActive (!mIsRvReady);
			} 
		}
	}
			
	protected void RewardResultEvent(bool pResult, TabTale.GameElementData pData){
		// Results for other items' keys return here early and leave the listener in place.
		if (pData.key != RVStringValue) {
			return;
		}
		if(pResult){
			if (getFreeEffect != null) {
				GameObject effect = GameObject.Instantiate (getFreeEffect);
				effect.transform.SetParent (this.transform);
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localEulerAngles = Vector3.zero;
				effect.transform.localScale = new Vector3 (160, 130, 1);
			}
			mUnlockSatus = true;
			GetFree.SetActive (false);
			LockObj.SetActive (false);
			gameData.AddRvGetButtonDatas(RVStringValue);

		}
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
		// Broadcasting the refresh makes all items, this one included, recompute their lock state,
		// whether or not the video succeeded.
		TallenorSignals.refreshButtonRvSignal.Dispatch ();
	}

	public string RVStringValue{
		// Built as the scene's string for Restaurant, then an underscore, then the RvItemID name;
		// this is the key used for stored unlocks, ad requests and result matching.
		get { return pluginManager.GetFlurryStringBySceneId(GameSceneID.Restaurant) + "_" + RvItemID.ToString(); }
	}

	public GameProductId targetProductId = GameProductId.AllItems;

}
