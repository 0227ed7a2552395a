/*
 * Drives one makeup item button in a category list. The button takes its asset from the first
 * InitUICategoryItemButtonSignal it receives and then unsubscribes. It loads the icon, marks
 * itself selected if the character already wears that asset, and works out whether the item is
 * locked. A locked item either offers a rewarded video, when one is ready, or opens the mini
 * store. An unlocked one toggles: it is removed if selected, otherwise it broadcasts the selection
 * so buttons of that category update their markers, and requests the item on the character.
 */
using UnityEngine;
using strange.extensions.signal.impl;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class GameMakeupClickItemView: TabTale.GameView,UnityEngine.EventSystems.IPointerClickHandler
{
	
	/// <summary>
	/// Buying this product unlocks every default-locked item; it defaults to AllItems.
	/// </summary>
	public GameProductId targetProductId = GameProductId.AllItems;
	[Inject]
	public GamePlayerDressController dressController { get; set; }
	
	[Inject]
	public TallenorAssetData makeupAssetData{ get; set; }
	
	[Inject ]
	public GameData gameData { get; set; }
	[Inject ]
	public TabTale.SoundManager soundManager{ set; get; }
	
	public UnityEngine.UI.Image mTargetImage;
	
	[Inject ]
	public GameRecordStateModel recordStateModel{ set; get; }
	[Inject ]
	public GamePluginManager pluginManager{ set; get; }
	
	[Inject ]
	public GameMainController mainController{ set; get; }
			
	[Inject ]
	public TabTale.RequestRewardedAdsSignal requestRvSignal{get;set;}
	
	[Inject ]
	public TabTale.RewardedAdResultSignal rewardAdResultSignal{get;set;}
	
	
	/// <summary>
	/// Starts true, so a click before Init takes the unlocked path.
	/// </summary>
	private bool mIsUnlocked = true;
	private bool mIsRvReady = false;
	private bool mIsSelect = false;
	// This button's own copy of a colour-changeable icon material.
	private Material iconMaterial;
	public  GameObject mLockekObj;
	public  GameObject mGetFreeObj;
	public  GameObject mSelectObj;

	public GameObject getFreeEffect;

	bool useRvLock = false;

	bool useRankLock = false;

	int rankLockLevel = 0;

	bool rankLock = false;
	
	protected override void OnRegister()
	{
		base.OnRegister ();
		
		TallenorSignals.InitUICategoryItemButtonSignal.AddListener (Init);
		TallenorSignals.UICategoryItemButtonSelectSignal.AddListener (ItemButtonSelectedEvent);
		// Any button's reward result broadcasts this signal, and every listening button recomputes
		// its lock.
		TallenorSignals.refreshButtonRvSignal.AddListener (InitLoackStatus);

		this.mLockekObj.SetActive (false);
		this.mGetFreeObj.SetActive (false);
		this.mSelectObj.SetActive (false);

		
	}

	EventSystem eventsys;

	void Start()
	{
		eventsys = EventSystem.current;
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener (Init);
		TallenorSignals.UICategoryItemButtonSelectSignal.RemoveListener (ItemButtonSelectedEvent);
		TallenorSignals.refreshButtonRvSignal.RemoveListener (InitLoackStatus);
		// Also drops a reward listener left over from a request still pending.
		rewardAdResultSignal.RemoveListener (RewardResultEvent);
		if (iconMaterial != null)
			Destroy (iconMaterial);
	}
	
	/// <summary>
	/// Position in the list overrides the holder's lock settings, and the result is written back
	/// onto the shared asset data. Index 0 and indexes 1, 4, 7… are free. Indexes 2, 5, 8… are
	/// locked with a video unlock. Indexes 3, 6, 9… are locked without one, leaving the rank lock
	/// or a plain lock icon. A negative index matches no rule, since C# % keeps the sign, so it
	/// keeps the holder's values.
	/// </summary>
	void Init (TallenorAssetData _TargetTallenorAsseTData)
	{
		this.makeupAssetData = _TargetTallenorAsseTData;
		useRvLock = makeupAssetData.AssetsHolder.useRvLock;
		useRankLock = makeupAssetData.AssetsHolder.useRankLock;
		rankLockLevel = makeupAssetData.AssetsHolder.rankLevel;
		if (makeupAssetData.targetIndex == 0)
		{
			makeupAssetData.lockDefault = false;
			useRvLock = false;
		}
		
		if (makeupAssetData.targetIndex % 3 == 1)
		{
			makeupAssetData.lockDefault = false;
			useRvLock = false;
		}
		
		if (makeupAssetData.targetIndex % 3 == 2)
		{
			makeupAssetData.lockDefault = true;
			useRvLock = true;
		}
		
		if (makeupAssetData.targetIndex != 0 && makeupAssetData.targetIndex % 3 == 0)
		{
			makeupAssetData.lockDefault = true;
			useRvLock = false;
		}
		InitIcon();
		InitLoackStatus ();
		
		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
	}
	
	/// <summary>
	/// Needs at least one image holder; its first path names either a colour-changeable material,
	/// copied and sized to its _MainTex, or a texture turned into a sprite with a bottom-left pivot
	/// at native size.
	/// </summary>
	void InitIcon()
	{
		if (this.makeupAssetData == null || this.makeupAssetData.AssetsHolder.imageHolderList.Count < 1)
		{
			return;
		}
		
		string iconPath = this.makeupAssetData.AssetsHolder.imageHolderList[0].imagePath;
		Debug.LogWarning ("------------"+iconPath+"---------"+makeupAssetData.AssetsHolder.iconChangeColor);
		if (this.makeupAssetData.AssetsHolder.iconChangeColor)
		{
			// The copy is destroyed with the button (OnUnRegister).
			Material NewMaterial = Resources.Load (iconPath, typeof(Material)) as Material;
			NewMaterial = iconMaterial = Instantiate (NewMaterial);
			this.mTargetImage.material = NewMaterial;
			Vector2 imageSize = new Vector2 (NewMaterial.GetTexture ("_MainTex").width, NewMaterial.GetTexture ("_MainTex").height);
			TabTale.RectTransformExtensions.SetSize (this.mTargetImage.GetComponent<RectTransform> (), imageSize);
		} 
		else
		{
			
			Sprite newSprite = new Sprite ();
			Texture2D newTexture2D = Resources.Load (iconPath, typeof(Texture2D)) as Texture2D;
			newSprite = Sprite.Create (newTexture2D, new Rect (0, 0, newTexture2D.width, newTexture2D.height), Vector2.zero);
			this.mTargetImage.sprite = newSprite;
			mTargetImage.color = Color.white;
			this.mTargetImage.SetNativeSize ();
		}
		
		this.InitButtonSelectStatus ();
	}
	
	/// <summary>
	/// Selected when the character's current entry for this category has the same asset id; with no
	/// controller or entry, the marker stays as it was.
	/// </summary>
	void InitButtonSelectStatus()
	{
		if (dressController.mCurCharacterController == null)
		{
			return;
		}
		TallenorAssetData _AssetData = dressController.mCurCharacterController.GetDressupStatusRef (makeupAssetData.targetCategoryType);
		if (_AssetData == null)
		{
			return;
		}
		
		this.mIsSelect = (dressController.mCurCharacterController.GetDressupStatusRef (makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId);

		this.mSelectObj.SetActive (mIsSelect);
	}
	
	/// <summary>
	/// Unlocked if the item is not locked by default, the product is purchased, its video reward
	/// was already earned or it is a default dress. A video-locked item shows the free badge only
	/// when ads are allowed and a rewarded video is loaded, and the lock icon otherwise. With the
	/// rank lock, the item is unlocked when curRankLevel ≤ rankLockLevel: level 3 against a current
	/// rank of 2 unlocks, and 4 locks. No icon is shown in that case.
	/// </summary>
	void InitLoackStatus()
	{
		this.mLockekObj.SetActive (false);
		this.mGetFreeObj.SetActive (false);
		
		this.mIsUnlocked = !makeupAssetData.lockDefault ? true :
			    (GameMainController.Instance.IsPurchased (targetProductId) ||
				gameData.GetExistRvButtonData((makeupAssetData.targetAssetId)) ||
				gameData.IsDefaultDress(makeupAssetData.targetAssetId));
		if (!mIsUnlocked)
		{
			if (useRvLock)
			{
				this.mIsUnlocked = (gameData.GetExistRvButtonData ((makeupAssetData.targetAssetId)));
				if (!mIsUnlocked) 
				{
					mIsRvReady = recordStateModel.CanShowAds;
					if (mIsRvReady)
					{
						mIsRvReady = pluginManager.RvIsReady;
					}
					pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex,mIsRvReady); 
					mLockekObj.SetActive (!mIsRvReady);
					mGetFreeObj.SetActive (mIsRvReady);
				}
			}
			else
			{
				if (useRankLock)
				{
					rankLock = (mainController.curRankLevel > rankLockLevel);

					Sprite sp = Resources.Load<Sprite>("league"+rankLockLevel);
					this.mIsUnlocked = !rankLock;
				}
				else
				{
					mLockekObj.SetActive (true);

				}

			}
		}
	}
	
	/// <summary>
	/// The key filter means only the button whose asset was requested reacts. On success it spawns
	/// the effect as a child at scale 160×130 and records the asset as earned. It refreshes and
	/// unsubscribes whether or not the reward succeeded.
	/// </summary>
	void RewardResultEvent(bool pResult , TabTale.GameElementData pData)
	{
		if (pData.key != makeupAssetData.targetAssetId)
		{
			return;
		}
		if (pResult)
		{
			if (getFreeEffect != null)
			{
				GameObject tt = Instantiate(getFreeEffect) as GameObject;
				tt.transform.SetParent(this.transform);
				tt.transform.localPosition = Vector3.zero;
				tt.transform.localEulerAngles = Vector3.zero;
				tt.transform.localScale = new Vector3(160,130,1);
			}
			gameData.AddRvGetButtonDatas((makeupAssetData.targetAssetId));
		}
		TallenorSignals.refreshButtonRvSignal.Dispatch();
		rewardAdResultSignal.RemoveListener (RewardResultEvent);
	}
	
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!mIsUnlocked)
		{
			if(mIsRvReady)
			{
				// The confirm popup reports debug mode and success. In debug mode the result is
				// applied directly. Otherwise the button subscribes before dispatching the
				// request, so a result sent during the dispatch is not missed.
				StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((bool isDebugMode, bool success) => {
					if(isDebugMode){
						pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex);
						RewardResultEvent(success,
						                  new TabTale.GameElementData(TabTale.GameElementType.State, makeupAssetData.targetAssetId, 0));
					}else{
						pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex);
						rewardAdResultSignal.AddListener (RewardResultEvent);
						requestRvSignal.Dispatch (
							new TabTale.GameElementData(TabTale.GameElementType.State, makeupAssetData.targetAssetId, 0));
					}
					
				}));
			}
			else
			{
				GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab",TabTale.IModalMaskType.NonMasked);
			}
			return;
		}
		// Clicking the selected item takes it off; the removal does not clear mIsSelect here.
		if (mIsSelect)
		{
			dressController.mCurCharacterController.RemoveClothByClothAssetData(makeupAssetData,true);
		}
		else
		{
			dressController.mCurCharacterController.MakeCharacterFaceToCamera();
			this.soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, TabTale.SoundLayer.Main,false);
			this.gameData.GameOver.Dispatch();
			// This button also receives its own selection broadcast, which sets its marker.
			TallenorSignals.UICategoryItemButtonSelectSignal.Dispatch (makeupAssetData);

			dressController.mCharacterTrans.GetComponent<GameCharacterController>().RequestNewClothByClothAssetData(this.makeupAssetData);
		}
	}
	
	/// <summary>
	/// Ignores other categories; within one category, only the button with the matching asset id
	/// shows the marker.
	/// </summary>
	void ItemButtonSelectedEvent (TallenorAssetData pTargetAssetData)
	{
		
		if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)
		{
			return;
		}
		this.mIsSelect = (pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId);
		this.mSelectObj.SetActive (mIsSelect);
	}
}
