/*
 * Runs the hair salon as a chain of steps, where currStepIndex indexes both GameSalonItemId and
 * StepsUIs. Start builds the character in a temporary default hair and fills the colour and style
 * grids with HairSalonItemView tiles. Completing a step through ChangeChangeNextItem adds its
 * value to crt_score, fires a star signal and plays a character reaction that leads, through
 * NextItem, to the next step's UI. From step 4 the dye panel is open, and each tile selection
 * rebuilds the hair id from the chosen style and colour. PlayEnd restores input, accessories, hair
 * visibility and the hair the character leaves with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class HairSalonSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// The character controller.
	/// </summary>
	GameCharacterController characterController;
	/// <summary>
	/// The character trans.
	/// </summary>
	Transform mCharacterTrans;
	/// <summary>
	/// The character animator.
	/// </summary>
	Animator characterAnimator;
	/// <summary>
	/// The target animator controller.
	/// </summary>
	public RuntimeAnimatorController targetAnimatorController;
	/// <summary>
	/// The scene root trans.
	/// </summary>
	Transform mSceneRootTrans;
	/// <summary>
	/// The initial position.
	/// </summary>
	Vector3 initPos;

	/// <summary>
	/// The game generate item count.
	/// </summary>
	private Dictionary<GameSalonItemId, int> GameGenerateItemCount = new Dictionary<GameSalonItemId, int> ();
	/// <summary>
	/// The game generate item value.
	/// </summary>
	private Dictionary<GameSalonItemId, int> GameGenerateItemValue = new Dictionary<GameSalonItemId, int> ();
	/// <summary>
	/// This map lets each step score only once; finishing the same step again does nothing.
	/// </summary>
	private Dictionary<GameSalonItemId, bool> ItemCompleteState = new Dictionary<GameSalonItemId, bool>();
	public GameObject[] StepsUIs;
	public Animation allItemAnima;

	Transform hairTrans;
	public Transform hairMoveTrans;
	public Image[] needChangeColorItem;

	/// <summary>
	/// These defaults build hair ids as model plus "_" plus colour index, for example hair_009_8.
	/// InitCharacter replaces defaultColorIndex with the colour of the hair the character arrives
	/// with.
	/// </summary>
	private int defaultColorIndex = 8;
	private string defaultHairType = "hair_009";
	/// <summary>
	/// This holds the hair id the character had on entry, which PlayEnd restores or recolours.
	/// </summary>
	private string originalHairId = string.Empty;
	[SerializeField]
	public GameObject mColorGrid;

	[SerializeField]
	public GameObject mHairTypeGrid;

	[SerializeField]
	public GameObject mHairPanel;

	[SerializeField]
	public GameObject ScoreBar;

	private int currStepIndex;

	protected override void OnRegister()
	{
		base.OnRegister ();
		// InitData uses Dictionary.Add, which throws on a key already present, so it must run only
		// once per instance.
		InitData ();
		currStepIndex = 0;
		crt_score = 0;
		isChangeColor = false;
		// The multi-touch setting is saved here and restored in PlayEnd.
		recordTouch = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;
		gameData.CurSceneID = GameSceneID.HairSalon;
		TallenorSignals.tallenorUIButtonIdSignal.AddListener(btnIdHandler);
		TallenorSignals.SalonPlayIdleAniSignal.AddListener(PlayIdleAnim);
		TallenorSignals.SalonPayItemAnimationSignal.AddListener(ChangeChangeNextItem);
		TallenorSignals.SalonChangeHairActiveSignal.AddListener(changeHairActiveHandler);
		TallenorSignals.SalonSelectItemSignal.AddListener(SelectChangeHandler);
		TallenorSignals.SalonChangeMaterialColorSignal.AddListener (ChangeHairColorInPanel);
		TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
        gameData.mPopupClosedSingnal.AddListener(changeNextButton);
        // The next button stays at zero scale until GameGenerGiftSignal grows it in NextButton.
        nextButton.transform.localScale = Vector3.zero;
        bubble.SetActive(false);
    }

	protected override void OnUnRegister ()
	{
		base.OnUnRegister ();
		TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(btnIdHandler);
		TallenorSignals.SalonPlayIdleAniSignal.RemoveListener(PlayIdleAnim);
		TallenorSignals.SalonSelectItemSignal.RemoveListener(SelectChangeHandler);
		TallenorSignals.SalonPayItemAnimationSignal.RemoveListener(ChangeChangeNextItem);
		TallenorSignals.SalonChangeHairActiveSignal.RemoveListener(changeHairActiveHandler);
		TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);
		TallenorSignals.SalonChangeMaterialColorSignal.RemoveListener (ChangeHairColorInPanel);
        gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);

    }

	protected override void PlayEnd (GameSceneID pSceneId)
	{
		base.PlayEnd (pSceneId);
		Input.multiTouchEnabled = recordTouch;
		// This undoes the hiding of accessories and hair done during the scene.
		setAccessoriesActive(true);
		changeHairActiveHandler(true);
        if (nextButton != null)
        {
            LeanTween.cancel(nextButton);
        }
        if (bubble != null)
        {
            LeanTween.cancel(bubble);
        }
        if (isChangeColor) {
			// The dye step may also be scored by a style choice; without a chosen colour the
			// original colour stays.
			if (crt_score < 100) {
				// Only the last segment is replaced. For example, an original hair_004_3 with
				// colour 7 chosen becomes hair_004_7, so the entry style is kept.
				string[] tmpHairIds = originalHairId.Split('_');
				tmpHairIds [tmpHairIds.Length - 1] = string.Empty + (gameData.mCurColorSelectData != null ? gameData.mCurColorSelectData.colorIndex : defaultColorIndex);
				string idx = string.Join ("_", tmpHairIds);
				characterController.RequestNewClothByDesign (idx, false);
			}
		} else {
			// Without the dye step completed, the character leaves with exactly the hair it came
			// in with.
			characterController.RequestNewClothByDesign (originalHairId, false);
		}
		// Stopping by name works because both coroutines are only ever started by name.
		StopCoroutine ("PlayCharacterAnimation");
		StopCoroutine ("PlayIdleAnima");
		characterAnimator.runtimeAnimatorController = null;
		targetAnimatorController = null;

	}

	private void InitData()
	{
		// Every step passes 5 and 18 to GenerateStarSingal. crt_score reaches 100 only on the
		// sixth step, since 5 × 18 = 90 and 6 × 18 = 108.
		GameGenerateItemCount.Add (GameSalonItemId.Shampo, 5);
		GameGenerateItemCount.Add (GameSalonItemId.Shower, 5);
		GameGenerateItemCount.Add (GameSalonItemId.Drier, 5);
		GameGenerateItemCount.Add (GameSalonItemId.Bacteria, 5);
		GameGenerateItemCount.Add (GameSalonItemId.Dye, 5);
		GameGenerateItemCount.Add (GameSalonItemId.Comb, 5);

		GameGenerateItemValue.Add (GameSalonItemId.Shampo, 18);
		GameGenerateItemValue.Add (GameSalonItemId.Shower, 18);
		GameGenerateItemValue.Add (GameSalonItemId.Drier, 18);
		GameGenerateItemValue.Add (GameSalonItemId.Bacteria, 18);
		GameGenerateItemValue.Add (GameSalonItemId.Dye, 18);
		GameGenerateItemValue.Add (GameSalonItemId.Comb, 18);

		ItemCompleteState.Add (GameSalonItemId.Shampo, false);
		ItemCompleteState.Add (GameSalonItemId.Shower, false);
		ItemCompleteState.Add (GameSalonItemId.Drier, false);
		ItemCompleteState.Add (GameSalonItemId.Bacteria, false);
		ItemCompleteState.Add (GameSalonItemId.Dye, false);
		ItemCompleteState.Add (GameSalonItemId.Comb, false);
	}

	private void setAccessoriesActive(bool IsShow)
	{
		foreach (Transform trans in mCharacterTrans)
		{
			if (trans.name.Contains("accessories"))
			{
				trans.gameObject.SetActive(IsShow);
			}
		}
	}

	protected override void Start ()
	{
		base.Start ();
		StartCoroutine (InitCharacter ());
	}
		
	private IEnumerator InitCharacter()
	{
		// This builds the character, zeroes its pose and root position, and switches to the
		// default style in the entry colour before the grids are built.
		characterController = dressController.CreateMainCharacter (true);
		mCharacterTrans = dressController.mCharacterTrans;

		mCharacterTrans.localPosition = Vector3.zero;
		mCharacterTrans.localEulerAngles = Vector3.zero;
		characterAnimator = mCharacterTrans.GetComponent<Animator> ();
		characterAnimator.runtimeAnimatorController = targetAnimatorController;

		mSceneRootTrans = dressController.mCharacterRootTrans;
		initPos = mSceneRootTrans.localPosition;
		mSceneRootTrans.localPosition = new Vector3 (0, 0, 0);

		TallenorAssetData hairdata = characterController.GetDressupStatusRef (AssetCategoryType.HairSalon_Hair);
		if (hairdata != null) {
			originalHairId = hairdata.targetAssetId;
		} else {
			originalHairId = defaultHairType + "_" + defaultColorIndex;
		}
		string[] tmpHairIds = originalHairId.Split ('_');
		// int.Parse throws if the last segment is not a number. For example, hair_004_3 sets 3,
		// and the temporary hair becomes hair_009_3.
		defaultColorIndex = int.Parse (tmpHairIds [tmpHairIds.Length - 1]);

		string idx = defaultHairType + "_" + defaultColorIndex;
		characterController.RequestNewClothByDesign (idx, false);
		// The loop waits a frame at a time until the clothes are loaded, because the hair record,
		// hair transform and materials below need the new hair in place.
		while(!characterController.IsAllClothReady)
		{
			yield return new WaitForEndOfFrame();
		}
		characterController.SaveHairRecord (idx, originalHairId);


		// The first child whose name contains "hair" becomes the transform that
		// changeHairActiveHandler shows and hides.
		foreach (Transform trans in mCharacterTrans) {
			if (trans.name.Contains ("hair")) {
				hairTrans = trans;
				break;
			}
		}

		// The moving hair model takes the materials of the first skinned mesh of the current hair,
		// so it shows the same colour.
		hairMoveTrans.GetComponentInChildren<Renderer> ().materials = characterController.GetDressupStatusRef (AssetCategoryType.HairSalon_Hair).targetSMRs [0].materials; 

		setAccessoriesActive(false);

		StartCoroutine ("PlayIdleAnima");
		isPlayingIdle = true;
		initHairitem ();
		// The panel items take the colour of the character's hair.
		TallenorSignals.SalonChangeMaterialColorSignal.Dispatch ();
	}

	private void initHairitem()
	{
		List<SalonItemData> salonColors = gameData.GetSalonItemDatas (SalonItemType.Color);
		// The list is reset on each entry; SelectChangeHandler adds each distinct hair id tried.
		gameData.usedSalonItems = new List<string> ();
		if (salonColors != null) {
			foreach (SalonItemData data in salonColors) {
				GameObject colorItem = Instantiate (Resources.Load ("UIPrefabs/SalonColorItem")) as GameObject;
				colorItem.transform.SetParent (mColorGrid.transform);
				colorItem.transform.localPosition = Vector3.zero;
				colorItem.transform.localRotation = Quaternion.identity;
				colorItem.transform.localScale = Vector3.one;
				HairSalonItemView itemView = colorItem.GetComponentInChildren<HairSalonItemView> ();
				itemView.Init (data);
			}
		}

		List<SalonItemData> salonHairTypes = gameData.GetSalonItemDatas (SalonItemType.HairType);
		if (salonHairTypes != null) {
			// The default style is stored before the tiles run Init, so its tile starts selected.
			gameData.mCurHairTypeSelectdata = gameData.GetSalonItemdataInHairTypeByHairModel (defaultHairType);
			foreach (SalonItemData hairtypeData in salonHairTypes) {
				GameObject colorItem = Instantiate (Resources.Load ("UIPrefabs/SalonHairTypeItem")) as GameObject;
				colorItem.transform.SetParent (mHairTypeGrid.transform);
				colorItem.transform.localPosition = Vector3.zero;
				colorItem.transform.localRotation = Quaternion.identity;
				colorItem.transform.localScale = Vector3.one;
				HairSalonItemView itemView = colorItem.GetComponentInChildren<HairSalonItemView> ();
				itemView.Init (hairtypeData);
			}
		}
	}

	private void ChangeHairColorInPanel()
	{
		// The panel tint comes from the entry colour, not from a colour the player selects; a
		// missing entry for that index would make data null.
		SalonItemData data = gameData.GetSalonItemdataInHairColorByColorIndex (defaultColorIndex);
		foreach (Image item in needChangeColorItem) {
			item.material.SetColor ("_Color", data.color);
		}
	}

	private void SelectChangeHandler(SalonItemData data)
	{
		// The first colour pick and the first style pick, each made while no step is moving, count
		// as completing the current step. Later picks only play a reaction.
		if (data.type == SalonItemType.Color) {
			if (!isHairColor && !IsMoving) {
				isHairColor = true;
				ChangeChangeNextItem (true);
			} else {
				StartCoroutine ("PlayCharacterAnimation", false);
			}
		} else {
			if (!isHairType && !IsMoving) {
				isHairType = true;
				ChangeChangeNextItem (true);
			} else {
				StartCoroutine ("PlayCharacterAnimation", false);
			}
		}
		StartCoroutine (PlayParicleEffect ());

		// The hair id falls back to the defaults. For example, style hair_002 with no colour
		// chosen and an entry colour of 3 gives hair_002_3.
		string idx = gameData.mCurHairTypeSelectdata != null ? gameData.mCurHairTypeSelectdata.modelName : defaultHairType;
		idx += gameData.mCurColorSelectData != null ? "_" + gameData.mCurColorSelectData.colorIndex : "_" + defaultColorIndex;
		characterController.RequestNewClothByDesign (idx, true);
		if (!gameData.usedSalonItems.Contains(idx))
		{
			gameData.usedSalonItems.Add(idx);
		}
		// Colour choices are saved only while the score is below 100; PlayEnd uses the same
		// threshold.
		if (crt_score < 100 && data.type == SalonItemType.Color) {
			StartCoroutine (SaveHairColor ());
		}
	}

	private IEnumerator SaveHairColor()
	{
		while(!characterController.IsAllClothReady)
		{
			yield return new WaitForEndOfFrame();
		}
		// This waits for the new hair to load, then pairs the current hair id with the entry id
		// recoloured to the chosen colour. It needs mCurColorSelectData, which a colour tile sets
		// before it broadcasts.
		string[] tmpHairs = originalHairId.Split ('_');
		tmpHairs [tmpHairs.Length - 1] = string.Empty + gameData.mCurColorSelectData.colorIndex;
		string hairId = string.Join ("_", tmpHairs);
		TallenorAssetData hairdata = characterController.GetDressupStatusRef (AssetCategoryType.HairSalon_Hair);
		characterController.SaveHairRecord (hairdata.targetAssetId, hairId);
	}


	private void PlayIdleAnim(bool value)
	{
		// Passing true restarts the idle loop only if it is not already running; passing false
		// snaps to Idle and ends it.
		if (value) {
			if (!isPlayingIdle) {
				StartCoroutine ("PlayIdleAnima");
				isPlayingIdle = true;
			}
		} else {
			characterAnimator.Play ("Base Layer.Idle");
			isPlayingIdle = false;
			StopCoroutine ("PlayIdleAnima");
		}
	}

	/// <summary>
	/// Plaies the idle animation.
	/// </summary>
	/// <returns>The idle animation.</returns>
	IEnumerator PlayIdleAnima()
	{
		// Random.Range with ints excludes the upper bound, so the wait is 2 to 5 seconds. Then a 3
		// s look animation plays and the loop restarts itself, checking the flag after each wait.
		int random = UnityEngine.Random.Range(2, 6);
		yield return new WaitForSeconds((float)random);
		if (!isPlayingIdle) {
			yield break;
		}
		characterAnimator.Play (IdleLookAniName);
		yield return new WaitForSeconds(3f);
		if (!isPlayingIdle) {
			yield break;
		}
		StartCoroutine ("PlayIdleAnima");
	}

	/// <summary>
	/// The idle look ani name.
	/// </summary>
	string IdleLookAniName = "Base Layer.Stand_look";
	/// <summary>
	/// The mirror01 ani name.
	/// </summary>
	string Mirror01AniName = "Base Layer.Mirror_01";
	/// <summary>
	/// The mirror02 ani name.
	/// </summary>
	string Mirror02AniName = "Base Layer.Mirror_02";
	/// <summary>
	/// The smile ani name.
	/// </summary>
	string SmileAniName = "Base Layer.Smile";
	/// <summary>
	/// The win ani name.
	/// </summary>
	string WinAniName = "Base Layer.Win";

	/// <summary>
	/// Plaies the character animation.
	/// </summary>
	/// <returns>The character animation.</returns>
	private IEnumerator PlayCharacterAnimation(bool isChangeItem)
	{
		// The idle loop stops for the reaction and each step restarts it after its animation.
		isPlayingIdle = false;
		StopCoroutine ("PlayIdleAnima");
		// From step 4 the advance starts alongside the reaction; below step 4 it starts only after
		// the reaction ends.
		if (currStepIndex >= 4 && isChangeItem) {
			StartCoroutine (NextItem (1));
		}
		// Steps 0 to 2 smile for 2 s, middle steps play one of two mirror animations at random (1
		// or 2), and the last step plays Win only if it is not already playing.
		if (currStepIndex <= 2) {
			characterAnimator.Play (SmileAniName, 0, 0f);
			yield return new WaitForSeconds (2f);
			PlayIdleAnim (true);
		} else if (currStepIndex < StepsUIs.Length - 1 && currStepIndex > 2) {
			int random = UnityEngine.Random.Range (1, 3);
			if (random == 1) {
				characterAnimator.Play (Mirror01AniName, 0, 0f);
				yield return new WaitForSeconds (3.3f);
			} else {
				characterAnimator.Play (Mirror02AniName, 0, 0f);
				yield return new WaitForSeconds (3.6f);
			}
			PlayIdleAnim (true);
		} else if (currStepIndex == StepsUIs.Length - 1) {
			if (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName (WinAniName)) {
				characterAnimator.Play (WinAniName, 0, 0f);
				yield return new WaitForSeconds (5f);
				PlayIdleAnim (true);
			}
		}
		if (isChangeItem && currStepIndex < 4) {
			StartCoroutine (NextItem (1));
		}
	}

	private IEnumerator PlayParicleEffect()
	{
		soundManager.PlaySound (CustomSoundMapping.Map.CompleteStarParticle, SoundLayer.Main);
		BigPar.gameObject.SetActive (true);
		if (BigPar.isPlaying) {
			BigPar.Stop ();
		}
		yield return new WaitForEndOfFrame ();
		BigPar.Play ();
	}


	private void ChangeChangeNextItem(bool isChangeItem)
	{
		StartCoroutine (PlayParicleEffect());
		// Steps are cast straight to GameSalonItemId, so every index reached must be a key in all
		// three maps. A completion is ignored while a step is moving.
		if (!IsMoving && !ItemCompleteState [(GameSalonItemId)currStepIndex]) {
			ItemCompleteState [(GameSalonItemId)currStepIndex] = true;
			crt_score += GameGenerateItemValue [(GameSalonItemId)currStepIndex];
			// Completing step 4 is what lets PlayEnd recolour the hair instead of restoring it.
			if (currStepIndex == 4) {
				isChangeColor = true;
			}
			// The achievement is set once the sixth completed step lifts the score from 90 to 108.
			if (crt_score >= 100) {
				mainController.SetHairSalonAchievements (1);
			}
			TallenorSignals.GenerateStarSingal.Dispatch (GameGenerateItemCount[(GameSalonItemId)currStepIndex], GameGenerateItemValue[(GameSalonItemId)currStepIndex]);
			StartCoroutine ("PlayCharacterAnimation", isChangeItem);
		}
	}

	/// <summary>
	/// Nexts the item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="index">Index.</param>
	private IEnumerator NextItem(int index)
	{
		// Nothing advances from the last StepsUI. The only callers here always pass 1.
		if (index > 0 && currStepIndex < StepsUIs.Length - 1) {
			IsMoving = true;
			// Steps 4 and 5 have no item bar to slide down, because their UI is the hair panel.
			if (currStepIndex != 4 && currStepIndex != 5) {
				allItemAnima.clip = allItemAnima.GetClip ("Salon_ItemDown");
				allItemAnima.Play ();
				yield return new WaitForSeconds (allItemAnima.clip.length);
				StepsUIs [currStepIndex].SetActive (false);
			}
			if (index > 0 && currStepIndex == StepsUIs.Length - 1) {
				currStepIndex = StepsUIs.Length - 1;
			} else {
				currStepIndex += index;
			}
			bool isSpecialStep = currStepIndex == 4 || currStepIndex == 5;
			if (isSpecialStep) {
				// Entering step 4 moves both grids off, slides in the panel and shifts the score
				// bar, camera and particle; entering step 5 changes nothing on screen.
				if (currStepIndex == 4) {
					LeanTween.moveLocalY (mHairTypeGrid, -1000, 0.1f);
					LeanTween.moveLocalY (mColorGrid, -1000, 0.1f);
					mHairPanel.SetActive (true);
					LeanTween.moveLocalX (mHairPanel, 0, 0.5f);
					LeanTween.moveLocalX (ScoreBar, -150, 0.5f);
					LeanTween.moveX (Camera.main.gameObject, 0.1f, 0.5f);
					LeanTween.moveLocalX (BigPar.gameObject, -130, 0.1f);
					yield return new WaitForSeconds (0.5f);
				}
			} else {
				StepsUIs [currStepIndex].SetActive (true);
				allItemAnima.clip = allItemAnima.GetClip ("Salon_ItemUp");
				allItemAnima.Play ();
				yield return new WaitForSeconds (allItemAnima.clip.length);
			}
			// While IsMoving is true, tile picks and step completions do not score.
			IsMoving = false;
		}
	}


	// The drier and bacteria steps have no tool: the next button of their bar completes them.
	protected override void OnButtonClickByName(string pName)
	{
		// The step check makes each next button count only during its own step.
		if ((pName == "DrierNext" && currStepIndex == (int)GameSalonItemId.Drier) || (pName == "BacteriaNext" && currStepIndex == (int)GameSalonItemId.Bacteria)) {
			ChangeChangeNextItem (true);
		}
	}

	private void changeHairActiveHandler(bool value)
	{
		if (hairTrans != null) {
			hairTrans.gameObject.SetActive (value);
		}
	}

	private void btnIdHandler(TallenorUIButtonId id)
	{
		if(id.Equals(TallenorUIButtonId.BackHome))
		{
			loadLevelSignal.Dispatch (GameSceneID.Map);
		}
	}

	/// <summary>
	/// The next button.
	/// </summary>
	public GameObject nextButton;
	private void NextButton()
	{
		// This resets the button to zero scale and plays its particle. It then grows elastically
		// over 1 s and pulses between 1 and 1.1 until PlayEnd cancels the tween.
		nextButton.transform.localScale = Vector3.zero;
		var particle = nextButton.transform.GetComponentInChildren<ParticleSystem> ();
		particle.Play ();
		LeanTween.scale (nextButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
	}

	/// <summary>
	/// Pingpongs the animation.
	/// </summary>
	private void PingpongAnim()
	{
		LeanTween.scale (nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong ();
	}

    /// <summary>
    /// The bubble button.
    /// </summary>
    public GameObject bubble;

    /// <summary>
    /// Each cycle grows the bubble for 1 s, pulses it with a repeat count of 3, hides it after 6 s
    /// and restarts 3 s later. The cycle runs until it is stopped by name.
    /// </summary>
    private IEnumerator ShowBubble()
    {
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1f);
        LeanTween.scale(bubble, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(3);
        yield return new WaitForSeconds(6f);
        bubble.SetActive(false);
        yield return new WaitForSeconds(3f);
        StartCoroutine("ShowBubble");
    }

    private bool IsMoving;
	private bool recordTouch;
	private int crt_score;
	private bool isChangeColor;
	private int crt_color;

	[SerializeField] private GameObject[] materialGameobject;
	private bool isHairColor;
	private bool isHairType;

	public ParticleSystem BigPar;
	private bool isPlayingIdle;

	private void changeNextButton(string _str)
    {
        // A later popup close restarts the loop in place of the running one.
        StopCoroutine("ShowBubble");
        LeanTween.cancel(bubble);
        StartCoroutine("ShowBubble");

        // After the full version is bought, the bubble still cycles but the target scene is left
        // unchanged.
        if (GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
        {
            return;
        }
        // With every star collected, the guide finished and UltimateDance not bought, both the
        // next scene and the bubble point to Show, and the bubble swaps its "self" child for
        // "show".
        if (recordStateModel.currentStar == recordStateModel.maxStar && !mainController.IsPurchased(GameProductId.UltimateDance) && mainController.isGuideOver)
        {
            nextSceneId = GameSceneID.Show;
            bubbleSceneId = GameSceneID.Show;

            bubble.transform.FindChild("self").gameObject.SetActive(false);
            bubble.transform.FindChild("show").gameObject.SetActive(true);
        }
    }
}
