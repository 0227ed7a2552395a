/*
 * Runs the spa scene. On register it fixes the camera, hides the dress-up character, resets any
 * existing makeup kits and attaches listeners. It then starts InitCharacter, which builds and
 * dresses a separate spa character and waits for its clothes and the scene transition. Only after
 * that does it dispatch the spa setup signal and select the first category. Drag gestures either
 * turn the character or move a dragged tool. A finished category is recorded in gameData and sent
 * on as an erase request. Every listener added in OnRegister is removed in OnUnRegister, which
 * also restores the dress-up character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSpaSceneManager : GameSceneManagerBase
{
	private Camera mMainCamera;
	private Transform mCharacterTrans;
	public RuntimeAnimatorController targetAnimController;
	private Animator characterAnimator;
	public GameObject categoryOverEffectPrefab;
	// 整體 Category 的 Prefab
	public GameObject targetCategoryGridObj;
	// 貼片動畫的物件
	public GameObject nozzle;

	/// <summary>
	/// activeSelf of the dress controller's character, captured in OnRegister before hiding it and
	/// written back in OnUnRegister.
	/// </summary>
	private bool characterActiveStatus;

	// 現階段正在操作的Category TallenorNewUITabType
	private AssetCategoryType targetCategoryType;

	/// <summary>
	/// First non-null data from InitUICategoryButtonSignal. InitCharacter dispatches it as the
	/// initial selection, and it is still null if no data has arrived by then.
	/// </summary>
	protected TallenorUICategoryData firstData;

	// 當前正在觸控UGUI
	private bool isUGUITouched;
	// 當前正在拖曳角色
	private bool isDragCharacter;
	// 拖曳物件
	private GameObject dragHitObj;

	// 角色得時間, Flush 放自言自語-卡門姿勢
	private float addTime;
	/// <summary>
	/// Seconds between idle-pose chances in Update; each chance fires with 50% odds.
	/// </summary>
	private float flushTime = 5f;

	/// <summary>
	/// 下一步按鈕
	/// </summary>
	public GameObject nextButton;

	[Inject]
	public CreateUICategorySignal createUICategorySignal { get; set; }

	[Inject]
	public GameMakeupController makeupController { get; set; }

	[Inject]
	public TallenorUICategoryData selfCategoryData { get; set; }

	[Inject]
	public GameSpaSetupSignal spaSetupSignal { get; set; }

	[Inject]
	public SpaCleanMainPaintSignal spaCleanMainPaintSignal { get; set; }

	/// <summary>
	/// Not injected: InitCharacter creates this spa character, and it is removed by name again in
	/// PlayEnd and OnUnRegister.
	/// </summary>
	private GameCharacterController characterController { get; set; }

	/// <summary>
	/// 提示氣泡
	/// </summary>
	public GameObject bubble;

	protected override void OnRegister()
	{
		base.OnRegister();
		// Single-touch input is switched back on in OnUnRegister, so the two must stay paired.
		gameData.CurSceneID = GameSceneID.Spa;
		
		Input.multiTouchEnabled = false;

		mMainCamera = Camera.main;
		mMainCamera.transform.localPosition = new Vector3(0.026f, 1.1f, -0.67f);
		mMainCamera.transform.localEulerAngles = new Vector3(5f, 0f, 0f);
		mMainCamera.transform.localScale = Vector3.one;

		// The dress-up character is hidden while the spa character is shown, and its prior state
		// is saved for restoring.
		if (dressController.mCharacterTrans != null)
		{
			characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
			dressController.mCharacterTrans.gameObject.SetActive(false);
		}

		// Scale zero hides the button until GameGenerGiftSignal runs NextButton.
		nextButton.transform.localScale = Vector3.zero;

		gameData.InitSpaToolsData();

        gameData.mPopupClosedSingnal.AddListener(changeNextButton);
		TallenorSignals.DragGestureSignal.AddListener(ProcessDragGesture);
		TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
        TallenorSignals.UICategoryButtonSelectSignal.AddListener(GetCurrentCategory);
		TallenorSignals.SpaCategoryOverSignal.AddListener(CategoryOverEvent);
		TallenorSignals.InitUICategoryButtonSignal.AddListener(GetCategoryData);

        // The listeners are attached before this dispatch, so signals raised while the category UI
        // is built reach this manager. StartCoroutine then runs InitCharacter synchronously up to
        // its first yield, so characterController and characterAnimator are already set when
        // OnRegister returns.
        createUICategorySignal.Dispatch(GameSceneID.Spa);
        StartCoroutine(InitCharacter());

		// Each kit is reset only if it exists. The eyelash kit additionally makes the dress-up
		// character re-initialise its eyelash paint.
		if (makeupController.mMakeupKit != null)
		{
			makeupController.mMakeupKit.Reset();
		}

		if (makeupController.mMainMakeupKit != null)
		{
			makeupController.mMainMakeupKit.Reset();
		}

		if (makeupController.mMakeupEyeShadowKit != null)
		{
			makeupController.mMakeupEyeShadowKit.Reset();
		}
		
		if (makeupController.mMakeupEyeLashKit != null)
		{
			makeupController.mMakeupEyeLashKit.Reset();
			
			if (dressController.mCharacterController != null)
			{
				dressController.mCharacterController.ForceInitEyelashPaint();
			}
		}
		
		if (makeupController.mMakeupPaintingKit != null)
		{
			makeupController.mMakeupPaintingKit.Reset();
		}
	}

	protected override void OnUnRegister()
	{
		categoryOverEffectPrefab = null;
		// Hands the current-character slot back to the dress-up character before the spa character
		// is removed.
		dressController.mCurCharacterController = dressController.mCharacterController;
		
		if (characterController != null)
		{
			dressController.RemoveCharacterController(characterController.selfCharacterName);
		}
		
		if (dressController.mCharacterTrans != null)
		{
			dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
		}

		// Update stops animating once the animator is null. Clearing the references here lets the
		// UnloadUnusedAssets and GC.Collect calls below reclaim them.
		characterAnimator = null;

        gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);

        TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(GetCurrentCategory);
		TallenorSignals.DragGestureSignal.RemoveListener(ProcessDragGesture);
		TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);
		TallenorSignals.SpaCategoryOverSignal.RemoveListener(CategoryOverEvent);
		TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);

		Input.multiTouchEnabled = true;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		base.OnUnRegister();
	}

	protected override void PlayEnd(GameSceneID pSceneId)
	{
		// Clears makeup assets and detaches the animator controller before the spa character is
		// removed.
		base.PlayEnd(pSceneId);
		makeupController.CleanAssets();
		makeupController.Clean();
		
		if (characterController != null)
		{
            characterAnimator.runtimeAnimatorController = null;
			dressController.RemoveCharacterController(characterController.selfCharacterName);
		}

        targetAnimController = null;
	}

	/// <summary>
	/// 碰撞完畢
	/// </summary>
	/// <param name="pTargetCategoryType">Target category type.</param>
	private void CategoryOverEvent(AssetCategoryType pTargetCategoryType)
	{
		// 特別分類的特效(臉)
		if (pTargetCategoryType == AssetCategoryType.All)
		{
			// The All category only spawns the effect; it records nothing and sends no erase.
			GameObject lSM = GameObject.Instantiate(categoryOverEffectPrefab) as GameObject;
			return;
		}

		GameObject lSMAll = GameObject.Instantiate(categoryOverEffectPrefab) as GameObject;
		
		List<AssetCategoryType> lCategoryTypeList = new List<AssetCategoryType>();
		// Chooses the grid's target local Y: +176 by default, −176 for the five listed treatments.
		// For example, Spa_Pimple records Spa_PimpleSwab and then Spa_Pimple, and slides the grid
		// to y = −176 over 0.2 s.
		float lFlagValue = 1f;

		switch (pTargetCategoryType)
		{
		case AssetCategoryType.Spa_Cleanser:
		case AssetCategoryType.Spa_Mask:
		case AssetCategoryType.Spa_Nosestrip:
			lFlagValue = -1f;
			break;
		case AssetCategoryType.Spa_Pimple:
			lFlagValue = -1f;
			// Pimple and PimpleSwab mark each other finished, so completing either one counts for
			// both.
			lCategoryTypeList.Add(AssetCategoryType.Spa_PimpleSwab);
			break;
		case AssetCategoryType.Spa_PimpleSwab:
			lFlagValue = -1f;
			lCategoryTypeList.Add(AssetCategoryType.Spa_Pimple);
			break;
		}

		LeanTween.moveLocalY(targetCategoryGridObj, 176f * lFlagValue, 0.2f).setEase(LeanTweenType.easeOutQuad);

		// 加入紀錄清單
		foreach (AssetCategoryType lTargetCategoryType in lCategoryTypeList)
		{
			gameData.listSpaOverCategory.Add(lTargetCategoryType);
		}

		// List.Add does not deduplicate, so finishing a category again adds another entry.
		gameData.listSpaOverCategory.Add(pTargetCategoryType);
		// The finished treatment takes its layer off the client's face.
		spaCleanMainPaintSignal.Dispatch(pTargetCategoryType, true);
	}

	private void GetCurrentCategory(TallenorUICategoryData getCategory)
	{
		// Only the first category type is kept, and the list must have at least one entry.
		// ProcessDragGesture uses it when hiding the tooltip.
		targetCategoryType = getCategory.assetCategoryTypes[0];
	}

	// 與  UIButton 順序有關
	private void GetCategoryData(TallenorUICategoryData tempData) 
	{
		// Null data is ignored and the listener stays attached.
		if (tempData == null)
		{
			return;
		}

		firstData = tempData;
		// Unsubscribing itself keeps firstData at the first value, so later button inits cannot
		// overwrite it.
		TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);
	}

	private IEnumerator InitCharacter()
	{
		// Makes the new spa character the current one and makes sure it has a GameMorphController.
		characterController = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.tallenor, 0);
		dressController.mCurCharacterController = characterController;
		
		mCharacterTrans = characterController.transform;

		GameMorphController pMorphController = characterController.GetComponent<GameMorphController>();
		if (pMorphController == null)
		{
			pMorphController = characterController.gameObject.AddComponent<GameMorphController>();
		}

		mCharacterTrans.localEulerAngles = new Vector3(0f, 177.5f, 0f);

        characterController.RequestNewClothByDesign("head_001", false);
        characterController.RequestNewClothByDesign("body_001", false);
        characterController.RequestNewClothByDesign("eyelash_002", false);
        characterController.RequestNewClothByDesign("eyeshadow_001_1", false);
        characterController.RequestNewClothByDesign("towel_001_1", false);

		//給眼睛/眉毛的預設顏色
		string eyecolorID = string.Empty;
		string eyebrowID = string.Empty;
		// Scans the saved outfit for eye colour and eyebrow items. A later match overwrites an
		// earlier one, and the built-in defaults are used when there is none. For example, a
		// record containing eyecolor_003_2 requests that item in place of eyecolor_001_1.
		string[] pTargetItemIds = gameData.GetCharacterDressRecord(gameData.curRole).ToArray();
		foreach(string pId in pTargetItemIds)
		{
			if(pId.Contains("eyecolor"))
			{
				eyecolorID = pId;
			}
			if(pId.Contains("eyebrow"))
			{
				eyebrowID = pId;
			}
		}
		if(eyecolorID != string.Empty) characterController.RequestNewClothByDesign(eyecolorID, false);
		else characterController.RequestNewClothByDesign("eyecolor_001_1", false);
		if(eyebrowID != string.Empty) characterController.RequestNewClothByDesign(eyebrowID, false);
		else characterController.RequestNewClothByDesign("eyebrow_001_1", false);
		
		characterAnimator = mCharacterTrans.GetComponent<Animator>();
		characterAnimator.runtimeAnimatorController = targetAnimController;

        // Waits at least one frame, then polls every frame until every requested cloth reports
        // ready.
        yield return new WaitForEndOfFrame();

        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }
		
        gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
		
		characterController.GetComponent<GameAnimtorController>().isCrew = false;

		CapsuleCollider pCollider = mCharacterTrans.GetComponent<CapsuleCollider>();
		if (pCollider != null)
		{
			// Sets a narrower capsule, which is what RayCastHitObj hits when a drag starts on the
			// character.
			pCollider.radius = 0.11f;
		}
		
		spaSetupSignal.Dispatch(mCharacterTrans);
		
		// The first category is selected only after the scene transition has finished.
		while (!mainController.SceneTranstionFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		TallenorSignals.UICategoryButtonSelectSignal.Dispatch(firstData);
    }

	private void ProcessDragGesture(DragGesture pDragGesture)
	{
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// The UI-touch state is sampled once at the start. A drag that began on UI is then
			// ignored until Ended.
			isUGUITouched = mainController.IsUITouched;
			
			if (!isUGUITouched)
			{
				dragHitObj = RayCastHitObj(pDragGesture.Position);
				
				Debug.Log(dragHitObj + " " + mCharacterTrans.gameObject);
				// Hitting nothing counts as dragging the character; any other hit object is
				// treated as a tool to move.
				isDragCharacter = dragHitObj == null || dragHitObj == mCharacterTrans.gameObject;

				if (!isDragCharacter)
				{
					nozzle.transform.localEulerAngles = new Vector3(0f, -7f, 0f);
				}
				else
				{
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(targetCategoryType, false);
				}
			}

			break;
		case ContinuousGesturePhase.Updated:
			if (!isUGUITouched)
			{
				if (isDragCharacter)
				{
					if (!characterController.IsFacingCamera && !gameData.spaDropItemInUse)
					{
						// Turns by half a degree per pixel of horizontal movement; a 20-pixel move
						// gives −10° around Y. It is blocked while the character faces the camera
						// or a dropped item is in use.
						mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
					}
				}
				else
				{
					TallenorSignals.MoveModelByPosSignal.Dispatch(dragHitObj, pDragGesture.Position);
				}
			}

			break;
		case ContinuousGesturePhase.Ended:
			if (!isUGUITouched && !isDragCharacter)
			{
				// Ends the tool drag by sending Vector3.back as the position and straightening the
				// nozzle.
				TallenorSignals.MoveModelByPosSignal.Dispatch(dragHitObj, Vector3.back);
				nozzle.transform.localEulerAngles = Vector3.zero;
			}

			// Clears the state so the next gesture starts fresh.
			isUGUITouched = false;
			dragHitObj = null;
			isDragCharacter = false;
			break;
		}
	}

	private GameObject RayCastHitObj(Vector3 pScreenPos)
	{
		Ray lRay = mMainCamera.ScreenPointToRay(pScreenPos);

		RaycastHit lRaycastHit;
		// Physics.Raycast here has no distance or layer limit; the first collider hit is returned,
		// or null.
		if (Physics.Raycast(lRay, out lRaycastHit))
		{
			return lRaycastHit.transform.gameObject;
		}

		return null;
	}

	public void Update()
    {
		if(characterAnimator == null)
		{
			return;
		}

		// For example, if addTime reaches 5.02 it resets to 0, and an idle pose plays only if
		// Random.value exceeds 0.5.
		addTime = addTime + Time.deltaTime;
		if(addTime >= flushTime)
		{
			addTime = 0;
			// The integer overload of Random.Range gives Blend a whole value from 0 to 4. wait
			// clears ToTree 2 s later.
			if(Random.value > 0.5f)
			{
				characterAnimator.SetFloat("Blend", Random.Range(0,5));
				characterAnimator.SetBool("ToTree",true);
				StartCoroutine(wait());
			}
		}
	}
	
	IEnumerator wait()
	{
		yield return new WaitForSeconds(2f);
		characterAnimator.SetBool("ToTree",false);
	}
	
	private void NextButton ()
	{
		nextButton.transform.localScale = Vector3.zero;
		
		ParticleSystem _particleSystem = nextButton.transform.GetComponentInChildren<ParticleSystem>();
		_particleSystem.Play();
		
		// Grows the button from 0 to full size with an elastic ease over 1 s, then PingpongAnim
		// pulses it between 1 and 1.1 indefinitely.
		LeanTween.scale(nextButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
	}
	
	private void PingpongAnim()
	{
		LeanTween.scale(nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }

    private IEnumerator ShowBubble()
    {
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        // Elastic pop-in over 1 s, then three ping-pong pulses, and the bubble is hidden 7 s after
        // it appeared.
        LeanTween.scale(bubble, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic);

		yield return new WaitForSeconds(1f);
        LeanTween.scale(bubble, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(3);

        yield return new WaitForSeconds(6f);

        bubble.SetActive(false);

        yield return new WaitForSeconds(3f); 
        // Repeats every 10 seconds (1 + 6 + 3) for as long as this object lives; each popup close
        // starts the loop afresh in place of the running one.
        StartCoroutine("ShowBubble");
        
    }
	
    private void changeNextButton(string _str)
    {
        // The string forms of StopCoroutine and StartCoroutine are paired, and cancelling the
        // bubble's tweens avoids stacked scale animations.
        StopCoroutine("ShowBubble");
        LeanTween.cancel(bubble);
        StartCoroutine("ShowBubble");

		// Owners of the full version keep the default next scene and bubble.
		if(GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
		{
			return;
		}

        // With all stars earned, UltimateDance not bought and the guide finished, both the next
        // scene and the bubble point to Show, and the bubble shows its dance image.
        if (recordStateModel.currentStar == recordStateModel.maxStar
           && !mainController.IsPurchased(GameProductId.UltimateDance)
           && mainController.isGuideOver)
        {
            nextSceneId = GameSceneID.Show;
            bubbleSceneId = GameSceneID.Show;

            bubble.transform.FindChild("BubbleImage").gameObject.SetActive(false);
            bubble.transform.FindChild("dance").gameObject.SetActive(true);
        }
    }
}
