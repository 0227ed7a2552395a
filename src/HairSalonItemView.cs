/*
 * Drives one tile in the salon's colour grid or hair-style grid. Init loads the icon, takes the
 * tile's selection from gameData and, for hair styles, works out whether it is locked. Clicking an
 * unselected, unlocked tile stores it in gameData and broadcasts it on SalonSelectItemSignal, so
 * every tile of that type updates its mark. A locked style offers a rewarded video when one is
 * ready and otherwise opens the mini store. Any reward result makes every tile recompute its lock.
 */
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hair salon item view.
/// </summary>
public class HairSalonItemView : GameView, IPointerClickHandler,IPointerDownHandler
{
	[Inject]
	public RequestRewardedAdsSignal requestRvSignal { get; set;}

	[Inject]
	public RewardedAdResultSignal rewardAdResultSignal { get; set;}

	[Inject]
	public GamePluginManager pluginManager{ get; set;}

	[Inject]
	public GameRecordStateModel recordStateModel{ get; set;}

	[Inject]
	public GameData gameData{ get; set;}

	[Inject]
	public SoundManager soundManager {get; set;}

	/// <summary>
	/// This is the tile's own type, not itemData.type. Init never changes it, so it must match the
	/// data Init receives.
	/// </summary>
	public SalonItemType type;
	public SalonItemData itemData;
	public GameObject mSelectObj;
	public Image mTargetImage;
	private bool mIsSelect;
	/// <summary>
	/// Only InitLock and RewardResultEvent write this, and only hair-style clicks read it, so
	/// colour tiles are never treated as locked.
	/// </summary>
	private bool mUnlockSatus;
	public GameProductId targetProductId = GameProductId.AllItems;
	private bool mIsRvReady;
	public GameObject getFreeEffect;
	public GameObject GetFree;
	public GameObject LockObj;

	protected override void OnRegister()
	{
		base.OnRegister ();
		TallenorSignals.SalonSelectItemSignal.AddListener(changeSelectHandler);
		TallenorSignals.refreshButtonRvSignal.AddListener (InitLock);
		Debug.LogError ("SSSS ");
	}

	protected override void OnUnRegister ()
	{
		Resources.UnloadUnusedAssets ();
		TallenorSignals.refreshButtonRvSignal.RemoveListener (InitLock);
		TallenorSignals.SalonSelectItemSignal.RemoveListener(changeSelectHandler);
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
		base.OnUnRegister ();
	}

	void Start()
	{
		InitSelectIcon ();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
	}

	private void changeSelectHandler(SalonItemData data)
	{
		// Only tiles of the broadcast type react. For example, selecting colour 3 marks the colour
		// tile whose colorIndex is 3 and clears the other colour tiles, while hair-style tiles
		// keep their state.
		if (type == data.type) {
			if (data.type == SalonItemType.Color) {
				mIsSelect = data.colorIndex == itemData.colorIndex;
			} else {
				mIsSelect = data.modelName == itemData.modelName;
			}
			InitSelectIcon ();
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (mIsSelect) {
			return;
		}
		if (type == SalonItemType.HairType && !mUnlockSatus) {
			if (mIsRvReady) {
				// In debug mode the popup result is applied directly. Otherwise the listener is
				// attached before the request is sent, so the result finds it.
				StartCoroutine (pluginManager.ShowWatchRvConfirmPopup (delegate(bool isDebugMode, bool success) {
					pluginManager.ButtonRvClickFlurry(itemData.id);
					if(isDebugMode)
					{
						RewardResultEvent(success, new GameElementData(GameElementType.State, itemData.id, 0));
					}
					else
					{
						rewardAdResultSignal.AddListener(RewardResultEvent);
						requestRvSignal.Dispatch(new GameElementData(GameElementType.State, itemData.id, 0));
					}
				}));
			}
            else {
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
            }
            // A locked tile is never selected by this click; it needs another click once unlocked.
            return;
		}
		if (type == SalonItemType.Color) {
			gameData.mCurColorSelectData = itemData;
		} else if (type == SalonItemType.HairType) {
			gameData.mCurHairTypeSelectdata = itemData;
		}
		// The broadcast also reaches this tile's own changeSelectHandler, which shows its mark and
		// clears the previous tile of the same type.
		mIsSelect = true;
		TallenorSignals.SalonSelectItemSignal.Dispatch (itemData);
	}

	public void Init(SalonItemData data)
	{
		itemData = data;
		InitIcon ();
		if (data.type == SalonItemType.Color) {
			mIsSelect = gameData.mCurColorSelectData == null ? false : data.colorIndex == gameData.mCurColorSelectData.colorIndex;
		} else {
			mIsSelect = gameData.mCurHairTypeSelectdata == null ? false : data.modelName == gameData.mCurHairTypeSelectdata.modelName;
			InitLock ();
		}
		InitSelectIcon ();
	}

	private void InitIcon()
	{
		string targetIconName = itemData.iconName;
		Sprite targetSprite = Resources.Load (targetIconName, typeof(Sprite)) as Sprite;
		mTargetImage.sprite = targetSprite;
		mTargetImage.color = Color.white;
		mTargetImage.SetNativeSize ();
	}

	private void InitSelectIcon()
	{
		mSelectObj.SetActive (mIsSelect);
	}

	private void InitLock()
	{
		// A tile is unlocked when it is not flagged Islock or when targetProductId has been
		// bought. Failing both, an earlier rewarded unlock stored in gameData for its id counts.
		mUnlockSatus = itemData.Islock ? GameMainController.Instance.IsPurchased (targetProductId) : true;
		if (mUnlockSatus) {
			if (GetFree != null) {
				GetFree.SetActive (false);
			}
			if (LockObj != null) {
				LockObj.SetActive (false);
			}
		} else {
			mUnlockSatus = gameData.GetExistRvButtonData (itemData.id);
			if (!mUnlockSatus) {
				// The free button shows only when ads are allowed and a video is ready; otherwise
				// the lock shows.
				mIsRvReady = recordStateModel.CanShowAds;
				if (mIsRvReady) {
					mIsRvReady = pluginManager.RvIsReady;
				}
				pluginManager.ButtonRvStatusFlurry(mIsRvReady, itemData.id);
				if (GetFree != null) {
					GetFree.SetActive (mIsRvReady);
				}
				if (LockObj != null) {
					LockObj.SetActive (!mIsRvReady);
				}
			}
		}
	}

	private void RewardResultEvent(bool pResult, GameElementData pData)
	{
		if (pData.key != itemData.id) {
			return;
		}
		if (pResult) {
			if (getFreeEffect != null) {
				GameObject effect = Instantiate (getFreeEffect);
				effect.transform.SetParent (transform);
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localEulerAngles = Vector3.zero;
				effect.transform.localScale = new Vector3 (160, 130, 1);
			}
			mUnlockSatus = true;
			if (GetFree != null) {
				GetFree.SetActive (false);
			}
			if (LockObj != null) {
				LockObj.SetActive (false);
			}
			gameData.AddRvGetButtonDatas (itemData.id);
		}
		// On success or failure the listener is dropped, and every tile re-runs InitLock, which
		// also refreshes ad readiness.
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
		TallenorSignals.refreshButtonRvSignal.Dispatch ();
	}
}
