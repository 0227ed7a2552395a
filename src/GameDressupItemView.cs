/*
 * Implements a clickable clothing-item button for the dress-up screen. The button takes its asset
 * data from a one-shot init signal, loads its icon and shows whether the item is worn on the
 * current character. It then picks a lock state: open, purchase-locked, unlockable by a rewarded
 * ad, or rank-locked. Clicking a locked item starts the ad flow, does nothing, or opens the store.
 * Clicking an unlocked item toggles it on the character and, the first time after registration,
 * dispatches a star reward. Ad results arrive through a listener that is added just before the
 * request and removed once this item's result is handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class GameDressupItemView : GameView, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IPointerDownHandler
{
	[Inject]
	public TallenorAssetData clothAssetData{ get; set;}
	[Inject]
	public GamePlayerDressController dressController{ get; set;}
	[Inject]
	public GameData gameData { get; set;}
	[Inject]
	public GameRecordStateModel recordStateModel { get; set;}
	[Inject]
	public GamePluginManager pluginManager { get; set;}

	[Inject]
	public TabTale.SoundManager soundManager { get; set; }

	[Inject]
	public GameMainController mainController{get;set;}

	[Inject]
	public DressAniPlaySignal dressAniPlaySignal{ get; set;}

	[Inject]
	public RequestRewardedAdsSignal requestRvSignal{ get; set;}

	[Inject]
	public RewardedAdResultSignal rewardAdResultSignal{ get; set;}

	public GameObject mLockekObj;
	public GameObject mGetFreeObj;
	public GameObject mSelectObj;
	/// <summary>
	/// Purchase that unlocks items whose lockDefault is true; it is checked in InitLoackStatus.
	/// </summary>
	public GameProductId targetProductId = GameProductId.AllItems;
	private bool mIsSelect = false;
	public UnityEngine.UI.Image mTargetImage;
	public Material targetMaterial;
	public GameObject getFreeEffect;

	public GameObject rankLockUI;

	/// <summary>
	/// Both values are passed to GenerateStarSingal on the first wear; goldCount is only ever set
	/// to 3 in the shown branches.
	/// </summary>
	private int goldCount = 3;
	private int goldScore = 25;
	/// <summary>
	/// Reset on each registration so the star reward fires once per registration, not once per
	/// click.
	/// </summary>
	private bool once = true;

	protected override void OnRegister()
	{
		base.OnRegister ();

		TallenorSignals.InitUICategoryItemButtonSignal.AddListener(Init);
		TallenorSignals.UICategoryItemButtonSelectSignal.AddListener(ItemButtonSelectEvent);
		// Lets any sender make every registered button re-run its lock evaluation, for example
		// after an ad result.
		TallenorSignals.refreshButtonRvSignal.AddListener (InitLoackStatus);

		once = true;
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister ();

		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
		TallenorSignals.UICategoryItemButtonSelectSignal.RemoveListener(ItemButtonSelectEvent);
		TallenorSignals.refreshButtonRvSignal.RemoveListener (InitLoackStatus);
	}

	private void Init(TallenorAssetData pTargetData)
	{
		clothAssetData = pTargetData;
		// The holder's lock flags are copied first, then the index pattern below overrides
		// lockDefault and useRvLock.
		useRvLock = clothAssetData.AssetsHolder.useRvLock;
        useRankLock = clothAssetData.AssetsHolder.useRankLock;
        rankLockLevel = clothAssetData.AssetsHolder.rankLevel;

		var category = pTargetData.targetCategoryType;

        // Index pattern: 0, 1, 4, 7… are open; 2, 5, 8… are locked but unlockable by ad; 3, 6, 9…
        // are locked without ad, for example index 6 gives 6 % 3 == 0 and a nonzero index, so
        // lockDefault is true and useRvLock is false.
        if (clothAssetData.targetIndex == 0) {
            clothAssetData.lockDefault = false;
            useRvLock = false;
        }
        if (clothAssetData.targetIndex % 3 == 1) {
            clothAssetData.lockDefault = false;
            useRvLock = false;
        }
        if (clothAssetData.targetIndex % 3 == 2) {
            clothAssetData.lockDefault = true;
            useRvLock = true;
        }
        if ((clothAssetData.targetIndex != 0) && (clothAssetData.targetIndex % 3 == 0)) {
            clothAssetData.lockDefault = true;
            useRvLock = false;
        }

		InitIcon();
		InitLoackStatus();

		// Unsubscribing after the first call means only the first init dispatch after registration
		// configures this button.
		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
	}

	private void InitIcon()
	{
        // With no image entries this returns before InitButtonSelectStatus, so the selection
        // marker is not refreshed either.
        if (clothAssetData == null || (clothAssetData.AssetsHolder.imageHolderList.Count < 1) )return;
        string ImgPath = clothAssetData.AssetsHolder.imageHolderList[0].imagePath;

        Debug.LogWarning("------------" + ImgPath + "---------" + clothAssetData.AssetsHolder.iconChangeColor);
        if (clothAssetData.AssetsHolder.iconChangeColor)
        {

            // Colour-changeable icons load a Material, which is cloned so edits to this button's
            // material don't touch the shared asset; the rect is sized to the material's _MainTex.
            Material textureMat = (Resources.Load(ImgPath, typeof(Material)) as Material);

            textureMat = Instantiate(textureMat) as Material;
            mTargetImage.material = textureMat;
            Vector2 _imageSize = new Vector2(textureMat.GetTexture("_MainTex").width, textureMat.GetTexture("_MainTex").height);
            mTargetImage.GetComponent<RectTransform>().SetSize(_imageSize);
        }
        else
        {
            var texture = new Sprite();
            var textureImg = (Resources.Load(ImgPath, typeof(Texture2D)) as Texture2D);
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            texture = Sprite.Create(textureImg, new Rect(0, 0, textureImg.width, textureImg.height), Vector2.zero);
            mTargetImage.sprite = texture;
            mTargetImage.color = Color.white;
            mTargetImage.SetNativeSize();
        }
		InitButtonSelectStatus();
	}

	private void InitButtonSelectStatus()
	{
		// With no current character, or no dress status for the category, mIsSelect keeps its
		// previous value.
		if (dressController.mCurCharacterController == null)	return;

		var _dressState = dressController.mCurCharacterController.GetDressupStatusRef(clothAssetData.targetCategoryType);
		if (_dressState == null)	return;

		mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(clothAssetData.targetCategoryType).targetAssetId == clothAssetData.targetAssetId;
		mSelectObj.SetActive(mIsSelect);
	}

    public bool isNeverLock = false;
    private bool useRvLock;

    private bool mIsRvReady;

    private bool useRankLock = false;
    private int rankLockLevel;
    private bool rankLock;

    private bool mIsUnlocked = false;
    private void InitLoackStatus()
	{
		// Never-locked buttons return before the overlay objects are reset, leaving them as they
		// are.
		if (isNeverLock) {
			mIsUnlocked = true;

			return;
		}

		mLockekObj.SetActive(false);
		mGetFreeObj.SetActive(false);
        rankLockUI.SetActive(false);

        // Items without lockDefault are always unlocked; locked ones open if the product is
        // purchased or the asset is a default dress.
        mIsUnlocked = (clothAssetData.lockDefault ? GameMainController.Instance.IsPurchased(targetProductId) || gameData.IsDefaultDress(clothAssetData.targetAssetId) : true);

        if (!mIsUnlocked)
		{
			if (useRvLock) {
				// Ad-locked items count as unlocked once AddRvGetButtonDatas has recorded them;
				// otherwise an ad is offered only if both CanShowAds and RvIsReady hold.
				mIsUnlocked = gameData.GetExistRvButtonData(clothAssetData.targetAssetId);
				if(!mIsUnlocked){
					mIsRvReady = recordStateModel.CanShowAds;
					if (mIsRvReady) {
						mIsRvReady = pluginManager.RvIsReady;
					}
					pluginManager.ButtonRvAvailableRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex, mIsRvReady);
					mLockekObj.SetActive(!mIsRvReady);
					mGetFreeObj.SetActive(mIsRvReady);
				}
			}else if(useRankLock){
                // The lock holds when the current rank exceeds the item's level, e.g. curRankLevel
                // 5 and rankLockLevel 3 locks it and shows the "league3" sprite 40 units below
                // centre.
                rankLock = mainController.curRankLevel > rankLockLevel;
                rankLockUI.SetActive(rankLock);

                var s =  Resources.Load<Sprite>("league" + rankLockLevel.ToString()) ;
                rankLockUI.GetComponent<Image>().sprite =s;
                rankLockUI.GetComponent<Image>().SetNativeSize();
                rankLockUI.transform.localPosition = Vector3.down * 40;

				mIsUnlocked = !rankLock;
            }else {
                // Purchase-only lock: plain lock overlay, and a click opens the store.
                mLockekObj.SetActive(true);
			}
		}
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// The click sound plays on press whatever the lock state.
		soundManager.PlaySound( CustomSoundMapping.Map.CategoryItemButtonClick, TabTale.SoundLayer.Main, false );
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
        if (!mIsUnlocked)
		{
			// In debug mode the callback's result is applied directly. Otherwise the result
			// listener is attached before the request is dispatched, so a synchronous reply isn't
			// missed.
			if (useRvLock && mIsRvReady){
				StartCoroutine (pluginManager.ShowWatchRvConfirmPopup (
					(bool isDebugMode, bool success) => {
						if (isDebugMode) {
							pluginManager.ButtonRvClickedRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex);
							RewardResultEvent(success, new GameElementData (GameElementType.State, clothAssetData.targetAssetId));
						} else  {
							pluginManager.ButtonRvClickedRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex);
							rewardAdResultSignal.AddListener (RewardResultEvent);
							requestRvSignal.Dispatch (new GameElementData (GameElementType.State, clothAssetData.targetAssetId));
						}
					}));
				return;
			}
			// Rank-locked clicks are ignored; other locked cases, including an ad lock with no ad
			// ready, fall through to the store popup.
			if (useRankLock && rankLock) {
                return;
            }
            GameMainController.Instance.ShowPopup ("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);

			return;
		}

        // A click on the worn item takes it off; it doesn't wear it again.
        if (mIsSelect)
        {
            dressController.mCurCharacterController.RemoveClothByClothAssetData(clothAssetData, true);
            return;
        }
        else
        {
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(Camera.main.transform);
            dressController.mCurCharacterController.RequestNewClothByClothAssetData(clothAssetData, true);
            dressAniPlaySignal.Dispatch(dressController.currentCategory);

            // changedCategory gains each category at most once.
            if (!dressController.changedCategory.Contains(dressController.currentCategory))
            {
                dressController.changedCategory.Add(dressController.currentCategory);
            }

            if (once)
            {
                // Reward trace: with dressSceneTimes 1 the score is 35; on any other count it is
                // 25, or 35 for a lockDefault item.
                int times = recordStateModel.dressSceneTimes;
                switch (times)
                {
                    case 1:
                        goldScore = 35;
                        if (clothAssetData.lockDefault)
                        {
                            goldCount = 3;
                        }
                        break;

                    default:
                        goldScore = 25;
                        if (clothAssetData.lockDefault)
                        {
                            goldScore = 35;
                            goldCount = 3;
                        }
                        break;

                }

                TallenorSignals.GenerateStarSingal.Dispatch(goldCount, goldScore);
                once = false;
            }
        }
		Debug.Log (dressController.changedCategory.Count);
	}

	private void ItemButtonSelectEvent(TallenorAssetData pTargetData)
	{
		// Every button in the same category handles this, so only the one with the matching asset
		// id keeps its marker shown.
		if (pTargetData.targetCategoryType != clothAssetData.targetCategoryType)	return;

		mIsSelect = pTargetData.targetAssetId == clothAssetData.targetAssetId;
		mSelectObj.SetActive(mIsSelect);
	}

	private void RewardResultEvent(bool pResult, GameElementData pData){
        Debug.LogError("XXXXXXXX " + pData.key);
		// Each listening button receives every result, so results for other assets are ignored and
		// this listener stays attached.
		if (pData.key != clothAssetData.targetAssetId) {
			return;
		}
			
		// On success the effect is spawned as a child with a fixed 160×130 local scale, and the
		// asset is recorded so later lock checks treat it as unlocked.
		if (pResult)
		{
			if (getFreeEffect != null) {
				GameObject instantEffect = Instantiate (getFreeEffect);
				instantEffect.transform.SetParent (transform);
				instantEffect.transform.localPosition = Vector3.zero;
				instantEffect.transform.localEulerAngles = Vector3.zero;
				instantEffect.transform.localScale = new Vector3 (160f, 130f, 1.0f);
			}

			gameData.AddRvGetButtonDatas(clothAssetData.targetAssetId);

		}

		// The refresh is sent on both success and failure, so every button re-evaluates its lock
		// before this listener is detached.
		TallenorSignals.refreshButtonRvSignal.Dispatch ();
		rewardAdResultSignal.RemoveListener (RewardResultEvent);
	}
}
