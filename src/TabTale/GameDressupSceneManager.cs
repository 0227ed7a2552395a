/*
 * Runs the dress-up scene: it places the main character and camera, builds the category and item
 * button grids, and turns drag and pinch gestures into character rotation, vertical movement and
 * camera zoom. Start sets the camera to its far position and starts InitCharacter. InitCharacter
 * creates the character and builds the category grid. Selecting the first category leads to
 * CreateCategoryItems. Once the clothes are ready and the scene transition is over, InitCharacter
 * sets haveFinishScene, which turns on the LateUpdate zoom timeout. OnRegister subscribes the
 * signal handlers and creates the hint object that InitCharacter later parents. OnUnRegister
 * removes the handlers and restores the character's transforms. While the character is idle,
 * Update plays random waves; other signals trigger dress animations, the next button and the
 * bubble cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
	public class GameDressupSceneManager : GameSceneManagerBase
	{
		#region PUBLIC_MEMBERS

		/// <summary>
		/// Used to filter which big categories belong to this scene and dispatched when categories
		/// are created.
		/// </summary>
		public GameSceneID        mSceneId = GameSceneID.Dress;

		public GameObject                           mirrorModel;
		public GameObject                           Hint;
		public GameObject                           nextButton;
		public GameObject                           bubble;

		#endregion // PUBLIC_MEMBERS
		
		#region PRIVATE_MEMBERS

		[Inject]
		public CreateUICategorySignal               createDressupCategorySignal { get; set; }
		[Inject]
		public TallenorUICategoryData                   dressCategoryData           { get; set; }
		[Inject]
		public DressAniPlaySignal				    dressAniPlaySignal     		{ get; set; }
		[Inject]
		public GiftGoldMoveFinishSignal			 	giftGoldMoveFinishSignal 	{ get; set; }
		
		private Camera                              mMainCamera;
		private Transform                           mSceneRootTrans;
		private Animator 							characterAni;
		private AnimatorStateInfo 					animatorInfo;
		
		/// <summary>
		/// Set once when a drag on the character starts: true when the first movement is more
		/// horizontal than vertical. It decides whether the whole drag rotates or moves.
		/// </summary>
		private bool                                mIsDragRotating             = false;
		
		/// <summary>
		/// Point on the character's z plane under the finger, with x pinned to the character. The
		/// offset keeps the grabbed point under the finger so the character does not jump.
		/// </summary>
		private Vector3                             mHitPointPos;
		private Vector3                             mHitPointOffset;
		
		private Transform                           mCharacterTrans;
		private Transform                           mBgTextureTrans;
		private GameCharacterController             characterController;
		
		// Camera position recognition values;
		private Vector3                             mCameraFarPos;
		/// <summary>
		/// Vector from the zoom position to the far position, (-1.77, 0, 14.36). Pinch moves the
		/// camera along its normalized direction.
		/// </summary>
		private Vector3                             mCameraMoveDir;
		/// <summary>
		/// Depth between the far and zoom positions, 28.01 - 13.65 = 14.36. Used to scale the
		/// vertical drag limits.
		/// </summary>
		private float                               mCameraPosOffSet;
		/// <summary>
		/// Range for the scene root's y position, computed at each drag start from how far the
		/// camera has zoomed.
		/// </summary>
		private float                               mYLimitUp;
		private float                               mYLimitDown;
		/// <summary>
		/// Character scale before InitCharacter enlarges it tenfold; restored in OnUnRegister.
		/// </summary>
		private Vector3                             mRecordScale;
		private bool								isPlaying;
		
		private bool								isUGUITouched;
		
		/// <summary>
		/// Seconds without a gesture, while zoomed in, before the camera returns to the far
		/// position.
		/// </summary>
		private float                               showInterval                = 10f;
		private float                               curshowTime                 = 10f;
				
		/// <summary>
		/// Controller given to the character's Animator in InitCharacter and cleared on unregister.
		/// </summary>
		public RuntimeAnimatorController 			targetAnimatorController;
		private int 								recordAnimIndex 	= 0;
		private bool								animChanged = false;
		/// <summary>
		/// randomTime is the idle wait before a wave, and currentTime counts toward it. blendValue
		/// holds the last value sent to the Wave or Blend parameter.
		/// </summary>
		private float 								animDuration;
		private float								currentTime;
		private float 								randomTime;
		private float 								blendValue;

		/// <summary>
		/// Instance of Hint, parented to the character. It is destroyed on the first rotation drag
		/// or on unregister.
		/// </summary>
		private GameObject                          ob;
		[SerializeField]
		private GameObject                          BackMapButton;
		/// <summary>
		/// Gates LateUpdate; set once InitCharacter has finished.
		/// </summary>
		private bool                                haveFinishScene;
		private TallenorUICategoryData                  mCurCateforyData;
		
		#endregion // PRIVATE_MEMBERS
		
		#region MONO_BEHAVIOUR

		protected override void Start ()
		{
			base.Start();
			// Rolled once per scene, so every idle wait before a wave lasts this same 3–5 s.
			randomTime = UnityEngine.Random.Range(3f, 5f);
			mCameraFarPos = new Vector3 ( -0.81f, 11.65f, 28.01f);
			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = mCameraFarPos;
			mMainCamera.transform.localEulerAngles = new Vector3 (10.000f, -176.751f, 0.5638907f);
			mMainCamera.transform.localScale = Vector3.one;
			
			Vector3 mCamaeraZoomPos = new Vector3 (0.96f, 11.65f, 13.65f);
			
			// Far minus zoom position; pinch clamps keep the camera between these two points.
			mCameraMoveDir = mCameraFarPos - mCamaeraZoomPos;
			mCameraPosOffSet = mCameraFarPos.z - mCamaeraZoomPos.z;
			
			// guide BackMapButton
			if(!mainController.isGuideOver){	
				BackMapButton.SetActive(false);
			}else{
				BackMapButton.SetActive(true);
			}
			
			// Found by name here, parented under the scene root in InitCharacter and destroyed in
			// OnUnRegister.
			mBgTextureTrans = GameObject.Find("Canvas_SceneBg_Texture").transform;
			
			StartCoroutine(InitCharacter());
		}
		
		void Update ()
		{
			if(characterAni == null)
			{
				return;
			}
			
			#region Play Animation Finished
			
			// While in Idle, time builds up to randomTime, then RandomWave plays and resets
			// currentTime. Dress animations also reset it, which pushes back the next wave.
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
			{ 
				if (currentTime < randomTime) {
					currentTime += Time.deltaTime; 
				} else {
					RandomWave();
				}
			}
			
			#endregion
		}
		
		protected override void OnRegister ()
		{
			base.OnRegister();
			
			gameData.CurSceneID = GameSceneID.Dress;
			
			// Created here because InitCharacter parents it to the character once the clothes are
			// ready.
			ob = Instantiate<GameObject>(Hint);
			
			// Stays false until the gift signal calls NextButton; OnUnRegister reads it.
			isFull = false;
			
			TallenorSignals.DragGestureSignal.AddListener (ProcessDragGesture);
			TallenorSignals.PinchGestureSignal.AddListener (ProcessPinchGesture);
			TallenorSignals.UICategoryButtonSelectSignal.AddListener (ProcessCategorySelectEvent);
			
			gameData.playAnimSignal.AddListener (ProcessPlayAnimEvent);
			gameData.mPopupClosedSingnal.AddListener(changeNextButton);

			TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
			
			dressAniPlaySignal.AddListener (PlayAni);
			
			// Next button starts hidden at scale zero until NextButton pops it in.
			nextButton.transform.localScale = Vector3.zero;
			
			// Clears the changed-item lists and sets the default category for this visit.
			dressController.changedCategory = new List<string>();
			dressController.changedDress = new List<string>();
			dressController.currentCategory = "Dressup_Leotards";
		}	

		protected override void PlayEnd (GameSceneID pSceneId)
		{
			// Undoes the parenting from InitCharacter so the mirror no longer follows the
			// character root.
			mirrorModel.transform.SetParent(null);
			
			base.PlayEnd (pSceneId);
		}

		void ResetCameraPos(GameSceneID id)
		{
			// Tweens the camera back to the far position and the character's parent to y 0, both
			// over 0.3 s.
			LeanTween.moveLocal (mMainCamera.gameObject, mCameraFarPos, 0.3f); 
			haveFinishScene = true;
			LeanTween.moveLocalY(mCharacterTrans.parent.gameObject, 0f, 0.3f);
		}

		protected override void OnUnRegister ()
		{
			// If the guide is not over, the current star count is set to 1.
			if (!mainController.isGuideOver) {
				recordStateModel.currentStar = 1;
			}

			if (ob != null)
			{
				Destroy(ob);
			}
			
			// Saves the clothing before the character's transforms are reset below.
			characterController.SaveClothRecord ();
			
			TallenorSignals.DragGestureSignal.RemoveListener (ProcessDragGesture);
			TallenorSignals.PinchGestureSignal.RemoveListener (ProcessPinchGesture);
			TallenorSignals.UICategoryButtonSelectSignal.RemoveListener (ProcessCategorySelectEvent);
			
			gameData.playAnimSignal.RemoveListener (ProcessPlayAnimEvent);
			TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);
			gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);

			// Returns the root and character to their rest transforms, including the scale saved
			// in InitCharacter.
			mSceneRootTrans.localPosition = Vector3.zero;
			mCharacterTrans.localScale = mRecordScale;
			
			gameData.lastSceneUICategoryData = null;
			
			// Destroy temp background
			Destroy(mBgTextureTrans.gameObject);
			
			dressAniPlaySignal.RemoveListener (PlayAni);
			
			mCharacterTrans.localEulerAngles = Vector3.zero;
			mSceneRootTrans.localEulerAngles = Vector3.zero;
			
			// Resets the animator to the first frame of Idle before its controller is removed.
			characterAni.Play ("Idle", 0, 0);
			characterAni.runtimeAnimatorController = null;
			targetAnimatorController = null;
			Resources.UnloadUnusedAssets();
			
			base.OnUnRegister ();
			
			characterAni.runtimeAnimatorController = null;

			// Counts a dress-up visit only when the gift signal fired during it.
			if(isFull){
				DressupTimeAdd();
			}
		}
		
		#endregion // MONO_METHODS
		
		#region PRIVATE_METHODS
		
		private void InitDressupCategories()
		{
			createDressupCategorySignal.Dispatch (mSceneId);
		}
		
		private IEnumerator InitCharacter () {
			
			// On the first entry, logs the event, moves the guide to step 1 and adds Dress to the
			// star scene list without duplicating it.
			if(recordStateModel.curGuideIndex == 0)
			{
				pluginManager.LogEvent( "FirstTimeFlow_DU_Enter" ) ;
				recordStateModel.curGuideIndex = 1;
				
				// Update star get list, to shows
				if(!gameData.GetStarSceneIDs.Contains(GameSceneID.Dress))
					gameData.GetStarSceneIDs.Add(GameSceneID.Dress);
				
			}
			
			characterController = dressController.CreateMainCharacter (true);

			mCharacterTrans = dressController.mCharacterTrans;

       	    // Saves the scale so OnUnRegister can restore it, then enlarges the character tenfold
       	    // for this scene.
       	    mRecordScale = mCharacterTrans.localScale;
			mCharacterTrans.localScale = Vector3.one * 10f;
			mCharacterTrans.localPosition = new Vector3(2.4f,0f,0.89f);
			
			characterAni = mCharacterTrans.GetComponent<Animator>();
			characterAni.runtimeAnimatorController = targetAnimatorController;
			characterController.MakeCharacterFaceToCamera (mMainCamera.transform, null);
			
			mSceneRootTrans = dressController.mCharacterRootTrans;

			mSceneRootTrans.position = Vector3.zero;
			
			// Builds the category buttons; this also selects the first category, which builds its
			// items.
			InitDressupCategoriesUI ();
			
			// Checks once per frame end until every clothing piece is ready.
			while (!characterController.IsAllClothReady)
				yield return new WaitForEndOfFrame ();
			
			// The mirror, hint and background are parented so they move with the root or character
			// during drags.
			mirrorModel.transform.SetParent(mSceneRootTrans);
			ob.transform.SetParent(mCharacterTrans);
			mBgTextureTrans.SetParent(mSceneRootTrans);
			
			ob.transform.localPosition = Vector3.zero;
			ob.transform.localScale = Vector3.one*0.8f;
			// World rotation, applied after parenting, so it does not depend on the character's
			// facing.
			ob.transform.eulerAngles = new Vector3(-90,0,0);
			
			// wait the transition finish
			while (!mainController.SceneTranstionFinished)
				yield return new WaitForEndOfFrame ();
			
			// During the guide, both the next scene and the bubble target go to the map.
			if(!mainController.isGuideOver){	
				nextSceneId = GameSceneID.Map;
				bubbleSceneId = GameSceneID.Map;
			}
			// Enables the zoom timeout in LateUpdate.
			haveFinishScene = true;
		}
		
		private void OnDressupItemsCreateEvent (TallenorUICategoryData pTargetData)
		{
			// Turns the character to face the camera even when no category data is given.
			if (characterController != null)
				characterController.MakeCharacterFaceToCamera (mMainCamera.transform, null);
			
			if (pTargetData == null)
			{
				return;
			}
			
			dressCategoryData = pTargetData;
			
			// Moves the camera and the scene root to the category's preset positions over 0.5 s.
			LeanTween.moveLocal(mMainCamera.gameObject, pTargetData.cameraPos, 0.5f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.moveLocal(mSceneRootTrans.gameObject, pTargetData.characterPos, 0.5f).setEase(LeanTweenType.easeOutQuad);
			
		}
		
		private void ProcessPlayAnimEvent (string pAnimState)
		{
			
			if(characterAni == null)
			{
				return;
			}
			
			Debug.LogError("pAnimState is : " + pAnimState);
			
			characterAni.Play(pAnimState , 0 , 0);
		}

		private void InitDressupCategoriesUI()
		{		
			List<TallenorUICategoryData> targetCategories = gameData.SceneUIBigCategoryGroup;
			// With no categories at all, returns before the old buttons are cleared.
			if(targetCategories.Count == 0)
				return;
			
			List<TallenorUICategoryData> addedCategories = new List<TallenorUICategoryData>();
			// Keeps only the categories whose target scene is this scene.
			foreach(TallenorUICategoryData tempData in targetCategories)
			{
				if(tempData.targetSceneId == mSceneId)
				{
					addedCategories.Add(tempData);
				}else{
				}
			}
			
			GridLayoutGroup mCategoryGride = GameObject.Find ("Gride - BigCategory").GetComponent<GridLayoutGroup>();

			// Clears old buttons; when a button is nested, its parent object is destroyed instead.
			Button[] buttons = mCategoryGride.transform.GetComponentsInChildren<Button>();
			if(buttons.Length != 0){
				for(int i = 0; i < buttons.Length; i++){
					if(buttons[i].transform.parent != mCategoryGride.transform){
						Destroy(buttons[i].transform.parent.gameObject);
					}else{
						Destroy(buttons[i].gameObject);
					}
				}
			}
			
			foreach(TallenorUICategoryData tempCategoryData in addedCategories)
			{
				// Loads each button prefab by name, names the instance after the category and
				// dispatches a signal to set it up.
				UnityEngine.Object tempPrefab = Resources.Load(tempCategoryData.categoryPrefabName, typeof(GameObject));
				GameObject tempNewObject = Instantiate(tempPrefab) as GameObject;
				tempNewObject.transform.SetParent(mCategoryGride.transform);
				tempNewObject.transform.localScale = Vector3.one;
				tempNewObject.name = tempCategoryData.categoryName;
				
				TallenorSignals.InitUICategoryButtonSignal.Dispatch(tempCategoryData);
			}
			
			
			RectTransform mCategoryGameRect = mCategoryGride.GetComponent<RectTransform>();
			// Grid height = n·cellY + (n−1)·spacingY + 20. Example: 5 categories, cell 150,
			// spacing 20 gives 750 + 80 + 20 = 850. That is over 700, so the height is 850 and y
			// is −1275. Otherwise the height is a fixed 700.
			float tempHeight = addedCategories.Count * mCategoryGride.cellSize.y + (addedCategories.Count -1) * mCategoryGride.spacing.y + 20;
			Debug.LogWarning("----------" + tempHeight);
			if(tempHeight > 700f)
			{
				mCategoryGameRect.SetHeight(tempHeight);
				
				Vector3 targetPos = new Vector3(mCategoryGameRect.localPosition.x, - mCategoryGameRect.GetHeight() * 1.5f , mCategoryGameRect.localPosition.z);
				mCategoryGameRect.localPosition = targetPos;
			}else{
				ScrollRect temp = mCategoryGride.GetComponentInParent<ScrollRect>();
				mCategoryGameRect.SetHeight(700f);	
			}
			
			//Change default data as first one 
			if(addedCategories.Count > 0)
			{
				// This class listens to this signal, so it leads to CreateCategoryItems for the
				// first category.
				TallenorSignals.UICategoryButtonSelectSignal.Dispatch(addedCategories[0]);
			}
			
		}
		
		private void ProcessCategorySelectEvent (TallenorUICategoryData pCategoryData)
		{
			// Categories without an item prefab leave the current item grid unchanged.
			if (String.IsNullOrEmpty(pCategoryData.itemPrefabName))
			{
				return;
			}
			
			StartCoroutine (CreateCategoryItems (pCategoryData));
		}
		
		/// <summary>
		/// There is no wait except the early exit, so StartCoroutine runs this to the end in the
		/// same frame.
		/// </summary>
		private IEnumerator CreateCategoryItems (TallenorUICategoryData pCategoryData)
		{
			mCurCateforyData = pCategoryData;
			
			OnDressupItemsCreateEvent (pCategoryData);
			
			GridLayoutGroup tempGride = GameObject.Find ("Gride_CategoryItems").GetComponent<GridLayoutGroup> ();
			ScrollRect mItemsRect = tempGride.GetComponentInParent<ScrollRect> ();
			// Detached from the scroll view while the grid is rebuilt; reattached at the end.
			mItemsRect.content = null;
			RectTransform mItemsGrideRect = tempGride.GetComponent<RectTransform> ();
			 
			// Old items move into a temporary group at the grid's position, slide down to −1.5 ×
			// the grid height over 0.2 s and are destroyed after 0.2 s, while new items fill the
			// grid.
			List<Transform> childs = tempGride.transform.GetChildren().ToList(); 
			if(childs.Count != 0){
				GameObject lollyGroup = new GameObject("OldItems_"+childs.Count);
				lollyGroup.transform.SetParent(mItemsGrideRect.transform.parent);
				lollyGroup.layer = mItemsGrideRect.gameObject.layer;
				lollyGroup.transform.localPosition = mItemsGrideRect.localPosition;
				for(int i = 0; i < childs.Count; ++i)
					childs[i].transform.SetParent(lollyGroup.transform);
				float destY = -mItemsGrideRect.GetHeight()*1.5f;
				LeanTween.moveLocalY(lollyGroup, destY, 0.2f);
				Destroy(lollyGroup,0.2f);
			}
			
			// Grid collapsed and moved far off-screen until it is sized below.
			mItemsGrideRect.SetHeight (0f);
			Vector3 pos = tempGride.transform.localPosition;
			pos.y = - 10000;
			tempGride.transform.localPosition = pos;
			
			int tempCount = 0;
			// For each asset type, the holders are fetched and sorted by index. MakeUp keeps only
			// holders whose scene string equals the target scene's name. Other scene ids, or
			// config that is not yet initialized, give an empty list.
			foreach (AssetCategoryType tempType in pCategoryData.assetCategoryTypes)
			{
				List<TallenorAssetsHolder> targetList = new List<TallenorAssetsHolder>();
				switch(pCategoryData.targetSceneId){
				case GameSceneID.Dress:
					if (tallenorAssetsManager.GlobalConfigInit) {
						TallenorDressCategoryConfigHolder mCategoryConfigHolder = tallenorAssetsManager.GetTargetCategoryHolder (tempType);
				
						if (mCategoryConfigHolder != null) {
							targetList = mCategoryConfigHolder.assetsHolderList.OrderBy (item => item.index).ToList ();
						}
					}
				break;
					
				case GameSceneID.MakeUp:
				if (tallenorAssetsManager.GlobalConfigInit) {
					TallenorDressCategoryConfigHolder mCategoryConfigHolder = tallenorAssetsManager.GetTargetCategoryHolder (tempType);
						if (mCategoryConfigHolder != null) {
							targetList = mCategoryConfigHolder.assetsHolderList.Where (item => item.scene == pCategoryData.targetSceneId.ToString ()).OrderBy (item => item.index).ToList ();
						}
				}

				break;

				case GameSceneID.Wardrobe:
					if (tallenorAssetsManager.GlobalConfigInit) {
						TallenorDressCategoryConfigHolder mCategoryConfigHolder = tallenorAssetsManager.GetTargetCategoryHolder (tempType);
						if (mCategoryConfigHolder != null) {

							targetList = mCategoryConfigHolder.assetsHolderList.OrderBy (item => item.index).ToList ();
						}
					}
					
					break;
				}
				
				// One prefab load per type and one button per holder, named by its id. tempCount
				// totals buttons across all types.
				GameObject tempPrefab = Resources.Load (pCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;
				foreach (TallenorAssetsHolder tempHolder in targetList)
				{
					tempCount += 1;
					GameObject tempObject = Instantiate (tempPrefab) as GameObject;
					tempObject.transform.SetParent (tempGride.transform);
					tempObject.transform.localScale = Vector3.one;
					tempObject.name = tempHolder.id;
					
					TallenorAssetData tempAssetData = new TallenorAssetData ();
					tempAssetData.InitAssetData (tempHolder);
					
					TallenorSignals.InitUICategoryItemButtonSignal.Dispatch (tempAssetData);
				}
			}
			
			tempGride.cellSize = Vector2.zero;
			
			gameData.processNewCategoryItem = false;
			
			if (mItemsRect == null || tempGride == null || mItemsGrideRect == null)
			{
				yield break;
			}
			
			tempGride.cellSize = pCategoryData.itemGrideCellVec;
			tempGride.spacing = pCategoryData.itemGrideSpace;
			Vector3 localPos = tempGride.transform.localPosition;
			localPos.x = pCategoryData.itemGrideX;
			tempGride.transform.localPosition = localPos;
			
			
			// Rows = ceil(items / columns). Example: 10 items in 3 columns gives 4 rows, so height
			// = 4·cellY + 3·spacingY + 20. Above 700 the grid grows and moves to −1.5 × its
			// height; otherwise it is fixed at 700.
			int tempCountH = Mathf.CeilToInt (tempCount/(float)tempGride.constraintCount);
			float tempHeight = tempCountH * tempGride.cellSize.y + (tempCountH -1) * tempGride.spacing.y + 20;
			
			if(tempHeight > 700f)
			{
				mItemsGrideRect.SetHeight (tempHeight);
				Vector3 targetPos = new Vector3 (mItemsGrideRect.localPosition.x, - mItemsGrideRect.GetHeight () * 1.5f, mItemsGrideRect.localPosition.z);
				mItemsGrideRect.localPosition = targetPos;
			}
			else{
				mItemsGrideRect.SetHeight (700f);
			}
			// When old items were replaced, the grid is placed at −1.5 × its height in both height
			// cases.
			if(childs.Count != 0){
				Vector3 targetPos = new Vector3(mItemsGrideRect.localPosition.x, - mItemsGrideRect.GetHeight() * 1.5f , mItemsGrideRect.localPosition.z);
			
				mItemsGrideRect.localPosition = targetPos;
			}
			mItemsRect.content = mItemsGrideRect;
		}
		
		private Vector3 GetWorldPos (Camera pCamera, Vector2 pScreenPos, float pZ) {
			
			Ray tempRay = pCamera.ScreenPointToRay (pScreenPos);
			
			// Distance along the ray to the plane z = pZ. Example: origin z 28, direction z −1, pZ
			// 0 gives k = 28. A ray with direction.z 0 gives an infinite or NaN distance.
			float k = (pZ - tempRay.origin.z)/tempRay.direction.z;
			
			return tempRay.GetPoint (k); 
		}
		
		/// <summary>
		/// Runs once the scene is set up. While zoomed in the bubble stays hidden,
		/// and after showInterval seconds with no tap the camera returns to the far position.
		/// </summary>
		void LateUpdate(){
			if(!haveFinishScene){
				return;
			}
			// Zoomed means the camera z is below 27; the far position is at 28.01.
			if(isCameraZoom())     
			{
				gameData.HideBubbleSignal.Dispatch();
				if(!havetapSomething){
					if(curshowTime > 0)
					{
						// Counts down from 10 s; when it runs out, the camera resets and the timer
						// refills.
						curshowTime -= Time.smoothDeltaTime;
						
						if(curshowTime <= 0)
						{
							ResetCameraPos(GameSceneID.Dress);
							curshowTime = showInterval;
						}
					}
				}else{
					// Any gesture since the last frame restarts the full countdown.
					curshowTime = showInterval;
					// Set by the drag and pinch gestures.
					havetapSomething = false;
				}

			}
			else
			{
				// When not zoomed in, the bubble is re-shown every frame.
				gameData.ReshowBubbleSignal.Dispatch();

			}
		} 
		
		/// <summary>
		/// Set by the gesture handlers and cleared by LateUpdate.
		/// </summary>
		private bool havetapSomething = false;     
		
		/// <summary>
		/// True only for a drag that began on an object named MainCharacter.
		/// </summary>
		private bool isOperateCharacter;
		private bool isFull;
		private void ProcessDragGesture (DragGesture pDragGesture)
		{  
			havetapSomething = true;
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				// Records whether the touch began on UI; such drags are ignored until they end.
				isUGUITouched = mainController.IsUITouched;
				Debug.LogWarning("touched ui "+isUGUITouched);
				Ray   ray = Camera.main.ScreenPointToRay(pDragGesture.Position) ;
				RaycastHit hitInfo;
				if(Physics.Raycast (ray, out hitInfo))
				{
					Debug.Log(hitInfo.transform.name);
					if (hitInfo.transform.name == "MainCharacter")
					{
						isOperateCharacter = true;
						mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);
						if(gameData.dressCanDrag)  
						{
							mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);
							if(!mIsDragRotating)
							{
								// Vertical-move setup: stores the grab point and its offset from
								// the character.
								mHitPointPos = GetWorldPos (mMainCamera, pDragGesture.Position, mCharacterTrans.position.z);
								mHitPointPos.x = mCharacterTrans.position.x;
								mHitPointOffset = mHitPointPos - mCharacterTrans.position;
								
								// Limits grow with zoom depth. At the far position tempScale is 0,
								// so both limits are 0 and the root cannot move vertically. Fully
								// zoomed, 14.36 / 14.36 = 1, so y is clamped to [−0.8, 7].
								float tempScale = mCameraFarPos.z - mMainCamera.transform.localPosition.z;
								mYLimitUp = Mathf.Abs(tempScale)/Mathf.Abs(mCameraPosOffSet) * 0.8f;
								mYLimitDown = Mathf.Abs(tempScale)/Mathf.Abs(mCameraPosOffSet) * 7f;
							}		
						}
					}
				}
				break;
			case ContinuousGesturePhase.Updated:
				if(!isUGUITouched &&gameData.dressCanDrag &&isOperateCharacter)   
				{  
					if (mIsDragRotating)
					{
						// Rotates about y by half a degree per pixel of horizontal movement; the
						// first rotation removes the hint.
						mCharacterTrans.Rotate (0, -pDragGesture.DeltaMove.x * 0.5f, 0);
						if (ob != null)
						{
							Destroy(ob);
						}
					}
					else
					{
						// Places the root so the grab point stays under the finger, with x kept
						// and z pinned to 0.
						Vector3 tempPosVec = GetWorldPos (mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
						tempPosVec.x = mSceneRootTrans.position.x;
						tempPosVec.y = Mathf.Clamp(tempPosVec.y, -mYLimitUp, mYLimitDown);
						tempPosVec.z = 0;
						mSceneRootTrans.position = tempPosVec;
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				// Clears the per-drag flags so the next drag decides again.
				isUGUITouched = false;
				isOperateCharacter = false;
				break;
			}
		}
		
		private void ProcessPinchGesture (PinchGesture pPinchGesture) {
			havetapSomething = true;
			switch (pPinchGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUITouched;
				break;
			case ContinuousGesturePhase.Updated:
				if(!isUGUITouched)
				{  
					Vector3 tempCameraPos = mMainCamera.transform.localPosition;
					// Positive Delta moves the camera toward the zoom position, scaled by frame
					// time and 0.8. The clamps hold x and z between the far and zoom coordinates.
					tempCameraPos -= mCameraMoveDir.normalized * pPinchGesture.Delta * Time.deltaTime * .8f;
					tempCameraPos.x = Mathf.Clamp(tempCameraPos.x, -0.81f, 0.96f);
					tempCameraPos.z = Mathf.Clamp(tempCameraPos.z, 13.65f, 28.01f);
					mMainCamera.transform.localPosition = tempCameraPos;  
					// Pinching out also eases the scene root toward the origin; Lerp caps the step
					// at 1.
					if(pPinchGesture.Delta <0)                                   
					{
						mSceneRootTrans.localPosition =  Vector3.Lerp(mSceneRootTrans.localPosition,Vector3.zero,-pPinchGesture.Delta *Time.deltaTime* 1.7f);
					}
					
				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				break;
			}
		}
		
		private bool isCameraZoom() {
			return mMainCamera.transform.localPosition.z < 27f;
		}
		
		/// <summary>
		/// Handler for dressAniPlaySignal, receiving a category name.
		/// </summary>
		public void PlayAni(string currentCategory)
		{ 
			
			PlayDressAni(currentCategory);  
		} 
		
		private void PlayDressAni(string currentCategory){     
			// Only starts from Idle; in any other state the request is dropped.
			if(!characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
			{       
				return;
			}
			
			// Leotards and Top play the upper animation; Bottom, Shoes and Socks the lower one;
			// Earrings the hair one. Other names do nothing.
			switch (currentCategory){      
				
			case ("Dressup_Leotards"):{         
					currentTime = 0;         
					PlayUpperDressAni();       
				}       
				break;                               
				
			case ("Dressup_Top"):{    
					currentTime = 0;      
					PlayUpperDressAni();   
				}       
				break;                      
				
			case ("Dressup_Bottom"):     
				{           
					currentTime = 0;          
					PlayLowerDressAni();       
				} 
				break;                       
				
			case ("Dressup_Shoes"):{       
					currentTime = 0;           
					PlayLowerDressAni();      
				}       
				break;                       
				
			case ("Dressup_Socks"):{        
					currentTime = 0;        
					PlayLowerDressAni();       
				}       
				break;                      
				
			case ("Dressup_Earrings"):
				{     
					currentTime = 0;      
					PlayHairAni();   
				}  
				break;      
			}    
		}
		
		void RandomWave(){
		// Integer Range excludes 3, so the wave variant is 0, 1 or 2 with equal chance.
		int random = UnityEngine.Random.Range(0,3);
			switch(random){
			case 0 :
				blendValue = 0;
				break;
			case 1 :
				blendValue = 1;
				break;
			case 2 :
				blendValue = 2;
				break;
			}
			characterAni.SetFloat("Wave", blendValue);
			characterAni.SetTrigger("IsWave");
			currentTime = 0;
		}
		void PlayUpperDressAni(){
			// Half the time blend 0, a quarter each 3 or 4. The lower animation uses 2/3/4 and the
			// hair animation 1/3/4.
			int random = UnityEngine.Random.Range(0,4);
			switch (random){
				case 0:
				case 1:
					blendValue = 0;
					break;
				case 2:
					blendValue = 3;
					break;
				case 3:
					blendValue = 4;
					break;
			}
			characterAni.SetFloat("Blend", blendValue);
			// Fires the trigger from Idle or Wave; if the blend tree is already playing, it
			// restarts from the start.
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{			
			    characterAni.SetTrigger("IsDress");  
			}
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree", -1, 0.0f);         
			}
		} 
		void PlayLowerDressAni(){   
			int random = UnityEngine.Random.Range(0,4);
			switch (random)
			{
				case 0:
				case 1:
					blendValue = 2;
					break;
				case 2:
					blendValue = 3;
					break;
				case 3:
					blendValue = 4;
					break;
			}
			characterAni.SetFloat("Blend", blendValue);
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{			
				characterAni.SetTrigger("IsDress");  
			}
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree", -1, 0.0f);         
			}   
		} 
		void PlayHairAni(){
			int random = UnityEngine.Random.Range(0,4);
			switch (random)
			{
				case 0:
				case 1:
					blendValue = 1;
					break;
				case 2:
					blendValue = 3;
					break;
				case 3:
					blendValue = 4;
					break;
			}
			characterAni.SetFloat("Blend", blendValue);
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{			
				characterAni.SetTrigger("IsDress");  
			}
			if(characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree", -1, 0.0f);         
			}   
		}
		
		/// <summary>
		/// Counts dress-up visits that reached the gift.
		/// </summary>
		private void DressupTimeAdd(){
			recordStateModel.dressSceneTimes ++;                
		} 
		
		/// <summary>
		/// Handler for the gift signal. It marks the visit as full, plays the child particles and
		/// pops the button from 0 to full size over 1 s, then starts the pulse.
		/// </summary>
		void NextButton(){
			isFull = true;
			nextButton.transform.localScale = Vector3.zero;
			ParticleSystem tempSyatem = nextButton.transform.GetComponentInChildren<ParticleSystem>();                
			tempSyatem.Play();   
			LeanTween.scale(nextButton,Vector3.one * 1f,1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
		}
		
		private void PingpongAnim(){  
			// Pulses between the current scale and 1.1 with no end.
			LeanTween.scale(nextButton,Vector3.one * 1.1f,1f).setLoopPingPong(); 
		} 

		/// <summary>
		/// Cycle: 1 s pop-in, a 6 s pulse, then hidden for 3 s, and it starts again. Started by
		/// name, so a popup close can restart it in place of the running cycle.
		/// </summary>
		IEnumerator ShowBubble(){
			bubble.SetActive(true);
			bubble.transform.localScale = Vector3.zero;
			LeanTween.scale(bubble, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic);
			yield return new WaitForSeconds(1f); 
			// Pulses three times before the bubble is hidden.
			LeanTween.scale(bubble, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(3);
			yield return new WaitForSeconds(6f); 
			bubble.SetActive(false);
			yield return new WaitForSeconds(3f);
			// Started by name so that StopCoroutine("ShowBubble") in changeNextButton can stop it.
			StartCoroutine("ShowBubble");
		}

		/// <summary>
		/// Handler for the popup-closed signal.
		/// </summary>
		private void changeNextButton(string _str){
			if(mainController.isGuideOver){
				// After the guide, stops the running cycle and its tweens, then starts a fresh
				// cycle.
				StopCoroutine("ShowBubble");
				LeanTween.cancel(bubble);
				StartCoroutine("ShowBubble");
			}
			// With the full version bought, the next scene is not retargeted.
			if (GameMainController.Instance.IsPurchased(GameProductId.FullVersion)) {
				return;
			}
			// At max stars, after the guide and without UltimateDance, sends the next scene and
			// bubble to Show and swaps the bubble image for the dance child.
			if(recordStateModel.currentStar == recordStateModel.maxStar && !mainController.IsPurchased(GameProductId.UltimateDance) && mainController.isGuideOver){
				nextSceneId = GameSceneID.Show;
				bubbleSceneId = GameSceneID.Show;
				bubble.transform.FindChild("BubbleImage").gameObject.SetActive(false);
				bubble.transform.FindChild("dance").gameObject.SetActive(true);
			} 
		} 
		#endregion
		
	}
}
