/*
 * Runs the clinic scene: builds a separate patient character with fixed and recorded dress items,
 * then plays a treatment animation each time a tool signal arrives. Each of the eight tools counts
 * once, and a win sequence plays when all eight have been used. Listeners added in OnRegister
 * drive PlayAni, the stand-loop controls, the spray replay, navigation and the next-button reveal;
 * OnUnRegister removes them and restores multi-touch and the main character. One Animator is
 * steered through bool parameters by coroutines that are started by name and stopped by the same
 * names. isPlaying blocks overlapping treatments until PlayAniFinish clears it and re-enables
 * dragging.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

using TabTale;

public class ClinicSceneManager:GameSceneManagerBase{

	/// <summary>
	/// Legacy Animation components for props. Cup, pill and towel play together for the Pill tool,
	/// and the ice bag for IceBag; TowelAnim also plays named clips during idle and win.
	/// </summary>
	public Animation CupAnim;
	public Animation IceBagAnim;
	public Animation TowelAnim;
	public Animation PillAnim;

	private bool isPlaying=false;

	/// <summary>
	/// Star count and star value per tool, sent with GenerateStarSingal on a tool's first use.
	/// GameGenerateItemValue.Count, which is 8, is also the number of distinct tools that triggers
	/// the win.
	/// </summary>
	private Dictionary<GameClinicItemId,int> GameGenerateItemCount=new Dictionary<GameClinicItemId, int>();
	private Dictionary<GameClinicItemId,int> GameGenerateItemValue=new Dictionary<GameClinicItemId, int>();

	/// <summary>
	/// Becomes true once a tool's animation has finished at least once. PlayAniFinish checks it in
	/// two groups of four to move the tool bars.
	/// </summary>
	public Dictionary<GameClinicItemId,bool> ItemCompleteState=new Dictionary<GameClinicItemId, bool>();
	/// <summary>
	/// Maps each tool to the full animator state path awaited after raising the matching bool in
	/// mCharacterClinicStateNames. Corron and Spray share the same pair.
	/// </summary>
	private Dictionary<GameClinicItemId,string> mCharacterClinicAniNames;
	private Dictionary<GameClinicItemId,string> mCharacterClinicStateNames;
	
	/// <summary>
	/// Shared by PlayCharaterAni, PlaySprayAnima and PlayIdleAnima; whichever coroutine sampled it
	/// last decides the length used for the next wait.
	/// </summary>
	private AnimatorStateInfo animatorInfo;
	private Animator charaterAnimator;

	public RuntimeAnimatorController targetAnimatorController;
	
	private string mWinHeartParName="Particle_heart_start";

	private Transform mCharacterTrans;
	private GameCharacterController characterController;
	/// <summary>
	/// Active state of the main character before this scene hid it; OnUnRegister restores it.
	/// </summary>
	private bool characterActiveStatus=false;

	/// <summary>
	/// Instanced overlay materials appended to the head renderer; MaterialColorFade lowers their
	/// alpha to 0.
	/// </summary>
	private Material faceMaterial;
	private Material headMaterial;
	/// <summary>
	/// Alpha lost per second, so a fade from 1 to 0 takes about 2 seconds.
	/// </summary>
	float fadeSpeed=0.5f;
	public ParticleSystem IceBagPar;
	string idleStateName="IsLook";
	string idleAnimName="Base Layer.Stand_Look";

	/// <summary>
	/// Number of distinct tools used so far; it equals 8 when every tool has been used.
	/// </summary>
	int itemCompleteCount=0;
	private bool recordTouch;
	
	private string mCurAnimName=string.Empty;

	/// <summary>
	/// True while the stand-loop signal holds the character; PlayIdleAnima exits when it sees this.
	/// </summary>
	private bool isPlaingIdle=false;

	public GameObject nextButton;
	public GameObject bubble;

	[Inject]
	public GameMakeupController makeupController{get;set;}

	protected override void Start (){
		base.Start ();
		
		// Runs as a coroutine because the build waits frames until every cloth is ready.
		StartCoroutine(InitCharacter());
	}

	/// <summary>
	/// The order matters: dress requests go first, then the animator controller, then a wait for
	/// IsAllClothReady before the morph signal and the overlay materials, which read the head
	/// renderer's materials.
	/// </summary>
	IEnumerator InitCharacter(){
		string charactername = "Stooge_Clinic";
		string originalHairId=string.Empty;
		
		TallenorAssetData hairdata = null;
		
		// The main character's hair is read here only to pick a matching clinic hair;
		// characterController is replaced a few lines later.
		if (dressController.mCurCharacterController != null) {
			characterController = dressController.CreateMainCharacter(true);
			hairdata=characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
		}
		
		if(hairdata!=null){
			originalHairId=hairdata.targetAssetId;
			// Keeps the third underscore-separated part of the hair id. For example, "hair_010_3"
			// becomes "hair_004_3". An id with fewer than three parts throws
			// IndexOutOfRangeException.
			originalHairId="hair_004_"+originalHairId.Split(new char[]{'_'})[2];
		}else{
			originalHairId="hair_004_8";
		}

		characterController = dressController.CreateNewCharaterTrans(charactername, DressPersonType.tallenor, 0);
		// The clinic character becomes the current controller until OnUnRegister switches back.
		dressController.mCurCharacterController = characterController;
		
		mCharacterTrans = characterController.transform;
		GameMorphController pMorphController = characterController.GetComponent<GameMorphController>();
		if(pMorphController == null) {
			pMorphController = characterController.gameObject.AddComponent<GameMorphController>();
		}
		
		string[] dress_ids = {
			"head_001",
			"body_001",		
			"eyeshadow_001_1",
			"eyecolor_001_1",
			"eyebrow_001_1",
			"eyelash_002",
			originalHairId
		};

		// The base set already includes default eyecolor and eyebrow items, which the recorded
		// ones below may replace.
		foreach (string id in dress_ids) {
			characterController.RequestNewClothByDesign(id, false);
		}

		BindCloth123(characterController.gameObject);

		string eyecolorID=string.Empty;
		string eyebrowID=string.Empty;

		// If the record holds several eyecolor or eyebrow ids, the last one wins; if it holds
		// none, the same defaults are requested again.
		string[] pTargetItemIds = gameData.GetCharacterDressRecord(gameData.curRole).ToArray();
			
		foreach(string pId in pTargetItemIds){
			if(pId.Contains("eyecolor")){
				eyecolorID=pId;
			}
			if(pId.Contains("eyebrow")){
				eyebrowID=pId;
			}
		}

		if(eyecolorID!=string.Empty){
			characterController.RequestNewClothByDesign(eyecolorID, false);
		}else{
			characterController.RequestNewClothByDesign("eyecolor_001_1", false);
		}

		if(eyebrowID!=string.Empty){
			characterController.RequestNewClothByDesign(eyebrowID, false);
		}else{
			characterController.RequestNewClothByDesign("eyebrow_001_1", false);
		}
		
		mCharacterTrans.localPosition = Vector3.zero;

		charaterAnimator=mCharacterTrans.GetComponent<Animator>();
		charaterAnimator.runtimeAnimatorController=targetAnimatorController;

		while(!characterController.IsAllClothReady) {
			yield return new WaitForEndOfFrame();
		}

		gameData.setTargetMorphValueSignal.Dispatch (mCharacterTrans);

		// Instantiate makes per-scene copies, so changing their alpha leaves the loaded assets
		// untouched.
		faceMaterial=Instantiate(Resources.Load("face_red",typeof(Material))) as Material;
		headMaterial=Instantiate(Resources.Load("head_red",typeof(Material))) as Material;
		
		yield return new WaitForEndOfFrame();

		if(faceMaterial!=null&&headMaterial!=null){
			TallenorAssetData tempTallenorAssetData = characterController.GetDressupStatusRef (AssetCategoryType.Basic_Head);
			// The material array gets two extra slots. For example, 2 existing materials give an
			// array of 4: slots 0 and 1 are copied, slot 2 is face and slot 3 is head.
			Material[] tempMaterials=new Material[tempTallenorAssetData.targetSMRs[0].materials.Length+2];
			for (int i=0; i<tempTallenorAssetData.targetSMRs[0].materials.Length; ++i) {
				tempMaterials[i]=tempTallenorAssetData.targetSMRs [0].materials [i];
			}
			
			tempMaterials[tempMaterials.Length-1]=headMaterial;
			tempMaterials[tempMaterials.Length-2]=faceMaterial;
			
			// Both overlays start as opaque white at alpha 1 so the later fade has a full range.
			headMaterial.SetColor("_Color",new Color(1,1,1,1));
			faceMaterial.SetColor("_Color",new Color(1,1,1,1));

			tempTallenorAssetData.targetSMRs [0].sharedMaterials = tempMaterials;
		}
	}
	
	
	protected override void OnRegister(){
		base.OnRegister ();
		TallenorSignals.ClinicPlayAniSignal.AddListener (PlayAni);
		TallenorSignals.PlayStandLoopSignal.AddListener (PlayStandLoop);
		TallenorSignals.StopPlayStandLoopSignal.AddListener (StopPlayStandLoop);
		TallenorSignals.PlaySparyAnimSingal.AddListener (StartPlaySprayAnima);
		TallenorSignals.tallenorUIButtonIdSignal.AddListener (onUIButtonByIdClick);
		TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
		
		gameData.mPopupClosedSingnal.AddListener(changeNextButton);

		gameData.CurSceneID = GameSceneID.Clinic;
		
		TallenorSignals.GameGenerGiftSignal.AddListener (NextButton);

		// The next button stays hidden at scale zero until GameGenerGiftSignal calls NextButton.
		nextButton.transform.localScale=Vector3.zero;
		bubble.SetActive (false);

		// Saves the current multi-touch setting and disables it for this scene; OnUnRegister puts
		// the saved value back.
		recordTouch = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;

		// InitData uses Dictionary.Add, so it may run only once per instance; a second call would
		// throw on duplicate keys.
		InitData ();

		// Hides the main character while the clinic character is shown, remembering its active
		// state.
		if(dressController.mCharacterTrans != null) {
			characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
			dressController.mCharacterTrans.gameObject.SetActive(false);
		}

		// Started by string so StopCoroutine("PlayIdleAnima") can end it.
		StartCoroutine ("PlayIdleAnima");
	}

	protected override void OnUnRegister (){
		TallenorSignals.ClinicPlayAniSignal.RemoveListener (PlayAni);
		// The clinic data is reset on leaving, so the next visit starts fresh.
		gameData.InitClinicData ();
		Input.multiTouchEnabled = recordTouch;
		TallenorSignals.PlayStandLoopSignal.RemoveListener (PlayStandLoop);
		TallenorSignals.StopPlayStandLoopSignal.RemoveListener (StopPlayStandLoop);
		TallenorSignals.PlaySparyAnimSingal.RemoveListener (StartPlaySprayAnima);
		TallenorSignals.tallenorUIButtonIdSignal.RemoveListener (onUIButtonByIdClick);
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);
		TallenorSignals.GameGenerGiftSignal.RemoveListener (NextButton);
		gameData.mPopupClosedSingnal.RemoveListener (changeNextButton);
		makeupController.Clean();
		if (charaterAnimator != null) {
			charaterAnimator.runtimeAnimatorController=null;
		}
		targetAnimatorController = null;
		// Points the current controller back at the main character before the clinic one is
		// removed.
		dressController.mCurCharacterController = dressController.mCharacterController;
		
		dressController.RemoveCharacterController(characterController.selfCharacterName);
		
		if(dressController.mCharacterTrans != null) {
			dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
		}

		base.OnUnRegister ();
	}
	
	private void onUIButtonByIdClick(TallenorUIButtonId pId) {
		if(pId.Equals(TallenorUIButtonId.BackHome)) {
			loadLevelSignal.Dispatch(GameSceneID.Map);
		}
	}

	private void onUIButtonByNameClick(string btnName){
		if(btnName.Equals("ClinicHome")){
			// The entry type is set before loading so the map scene can read how it was reached.
			gameData.ClickEnteySceneType=EnteySceneClickType.From_Other;
			loadLevelSignal.Dispatch(GameSceneID.Map);
		}else if(btnName.Equals("ClinicShow")){
			gameData.ClickEnteySceneType=EnteySceneClickType.From_Done_Click;
			loadLevelSignal.Dispatch(GameSceneID.Show);
		}
	}

	void InitData(){
		itemCompleteCount=0;
		
		GameGenerateItemCount.Add (GameClinicItemId.Corron, 5);
		GameGenerateItemCount.Add (GameClinicItemId.IceBag, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Injector, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Pill, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Spray, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Stethoscope, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Termomete, 5);
		GameGenerateItemCount.Add (GameClinicItemId.Perspective, 5);

		GameGenerateItemValue.Add (GameClinicItemId.Corron, 13);
		GameGenerateItemValue.Add (GameClinicItemId.IceBag, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Injector, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Pill, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Spray, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Stethoscope, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Termomete, 13);
		GameGenerateItemValue.Add (GameClinicItemId.Perspective, 13);

		mCharacterClinicAniNames = new Dictionary<GameClinicItemId, string>();
		
		mCharacterClinicAniNames.Add (GameClinicItemId.Corron, "Base Layer.Spray");
		mCharacterClinicAniNames.Add (GameClinicItemId.IceBag, "Base Layer.IceBag");
		mCharacterClinicAniNames.Add (GameClinicItemId.Injector, "Base Layer.Injection");
		mCharacterClinicAniNames.Add (GameClinicItemId.Pill, "Base Layer.Pill");
		mCharacterClinicAniNames.Add (GameClinicItemId.Spray, "Base Layer.Spray");
		mCharacterClinicAniNames.Add (GameClinicItemId.Stethoscope, "Base Layer.Stethoscope");
		mCharacterClinicAniNames.Add (GameClinicItemId.Termomete, "Base Layer.Thermometer");
		mCharacterClinicAniNames.Add (GameClinicItemId.Perspective, "Base Layer.Smile");
		
		mCharacterClinicStateNames = new Dictionary<GameClinicItemId, string> ();
		
		mCharacterClinicStateNames.Add (GameClinicItemId.Corron, "IsSpray");
		mCharacterClinicStateNames.Add (GameClinicItemId.IceBag, "IsIceBag");
		mCharacterClinicStateNames.Add (GameClinicItemId.Injector, "IsInjection");
		mCharacterClinicStateNames.Add (GameClinicItemId.Pill, "IsEatPill");
		mCharacterClinicStateNames.Add (GameClinicItemId.Spray, "IsSpray");
		mCharacterClinicStateNames.Add (GameClinicItemId.Stethoscope, "IsStethoscope");
		mCharacterClinicStateNames.Add (GameClinicItemId.Termomete, "IsThermometer");
		mCharacterClinicStateNames.Add (GameClinicItemId.Perspective, "IsSmile");

		ItemCompleteState.Add (GameClinicItemId.Corron, false);
		ItemCompleteState.Add (GameClinicItemId.IceBag, false);
		ItemCompleteState.Add (GameClinicItemId.Injector, false);
		ItemCompleteState.Add (GameClinicItemId.Pill, false);
		ItemCompleteState.Add (GameClinicItemId.Spray, false);
		ItemCompleteState.Add (GameClinicItemId.Stethoscope, false);
		ItemCompleteState.Add (GameClinicItemId.Termomete, false);
		ItemCompleteState.Add (GameClinicItemId.Perspective, false);
	}
	
	/// <summary>
	/// 入口方法  参数：当前道具的ID	控制动画
	/// </summary>
	public void PlayAni(GameClinicItemId itemid){
		if (isPlaying)
						return;
		// Each tool counts once, before the animation runs, so the win check below sees this tool
		// already included.
		if (!ItemCompleteState [itemid]) itemCompleteCount++;
		// isPlaying stays true and dragging stays off until PlayAniFinish runs at the end of the
		// coroutine.
		isPlaying = true;
		TallenorSignals.IsClinicCanDragSignal.Dispatch (false);
		// Any earlier treatment coroutine is stopped, and IsPlayAin is cleared, before the new one
		// starts.
		StopCoroutine ("PlayCharaterAni");
		charaterAnimator.SetBool ("IsPlayAin", false);
		StartCoroutine ("PlayCharaterAni", itemid);
	}
	
	//播放动画  通过设置人物身上的bool值来控制人物的动画状态

	IEnumerator PlayCharaterAni(GameClinicItemId itemid){
		// Perspective, Spray and Corron skip the tool-state wait: they finish at once, then play
		// either the win or the Smile state.
		if ((itemid != GameClinicItemId.Perspective) && (itemid != GameClinicItemId.Spray) && (itemid != GameClinicItemId.Corron)) {
						switch (itemid) {
						case GameClinicItemId.Injector:
								break;
						// The stethoscope waits 1 second before the animator bools are raised.
						case GameClinicItemId.Stethoscope:
								//看胸口的动画
								yield return new WaitForSeconds (1.0f);
								break;
						case GameClinicItemId.Pill:
								CupAnim.Play ();
								PillAnim.Play ();
								TowelAnim.Play("prop_maojin_chiyao");
								break;
						case GameClinicItemId.IceBag:
								IceBagAnim.Play ();
								// The head overlay fade starts with the ice bag; the face overlay
								// fades after Injector, in PlayAniFinish.
								StartCoroutine ("MaterialColorFade", headMaterial);
						break;
						}

						// Idle is stopped so its IsLook and IsPlayAin changes cannot compete with
						// the treatment bools.
						StopCoroutine ("PlayIdleAnima");

						string stateName = mCharacterClinicStateNames [itemid];
						string animatorInfoName = mCharacterClinicAniNames [itemid];

						charaterAnimator.SetBool ("IsPlayAin", true);
						charaterAnimator.SetBool (stateName, true);
						// Waits until the animator enters the tool's state. The bools are then
						// cleared so the state is not entered again, and the loop below waits
						// until the state is left.
						animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
						while (!(animatorInfo.IsName (animatorInfoName))) {
								animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
								yield return new WaitForEndOfFrame ();
						}

						charaterAnimator.SetBool (stateName, false);
						charaterAnimator.SetBool ("IsPlayAin", false);
						while (animatorInfo.IsName (animatorInfoName)) {
								animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
								yield return new WaitForEndOfFrame ();
						}

						yield return new WaitForEndOfFrame ();
						PlayAniFinish (itemid);
						// The win plays only when all 8 distinct tools have been counted.
						if(itemCompleteCount == GameGenerateItemValue.Count){
							charaterAnimator.SetBool("IsWin",true);
							while (!(animatorInfo.IsName ("Win"))) {
									animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
									yield return new WaitForEndOfFrame ();
							}
							TowelAnim.Play("prop_maojin_shengli");
							charaterAnimator.SetBool("IsWin",false);
							// Hearts spawn partway through the Win state. For a 2.5 s state they
							// appear at 1.1 s and the coroutine ends at 2.5 s.
							yield return new WaitForSeconds(animatorInfo.length*0.44f);
							Instantiate(Resources.Load(mWinHeartParName,typeof(GameObject)));
							yield return new WaitForSeconds(animatorInfo.length*0.56f);
						}else{
							// animatorInfo was last sampled after leaving the tool state, so this
							// waits for the length of the state that followed it.
							yield return new WaitForSeconds(animatorInfo.length);
							if (!charaterAnimator.GetBool ("IsPlayAin")) {
								charaterAnimator.SetBool ("IsPlayAin", true);
							}
						}

						// After a win no idle cycle restarts.
						if (itemCompleteCount != GameGenerateItemValue.Count) {
								StartCoroutine ("PlayIdleAnima");
						}
		}else{
			// Here the tool is marked done before any animation, unlike the other branch.
			PlayAniFinish(itemid);
			StopCoroutine("PlayIdleAnima");
			if(itemCompleteCount == GameGenerateItemValue.Count){
				charaterAnimator.SetBool("IsWin",true);
				while (!(animatorInfo.IsName ("Win"))) {
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
					yield return new WaitForEndOfFrame ();
				}
				TowelAnim.Play("prop_maojin_shengli");
				charaterAnimator.SetBool("IsWin",false);
				yield return new WaitForSeconds(animatorInfo.length*0.44f);
				Instantiate(Resources.Load(mWinHeartParName,typeof(GameObject)));
				yield return new WaitForSeconds(animatorInfo.length*0.56f);
			}else{
				// A non-winning use of these three tools plays the Smile state, waits for it to
				// start, then waits for its length.
				charaterAnimator.SetBool("IsPlayAin",false);
				charaterAnimator.SetBool("IsSmile",true);
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
				while (!(animatorInfo.IsName ("Base Layer.Smile"))) {
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
					yield return new WaitForEndOfFrame ();
				}
				charaterAnimator.SetBool("IsSmile",false);
				yield return new WaitForSeconds(animatorInfo.length);
				charaterAnimator.SetBool("IsPlayAin",true);
			}
			// As in the other branch, the win keeps its end pose.
			if (itemCompleteCount != GameGenerateItemValue.Count) {
				StartCoroutine("PlayIdleAnima");
			}
		}
		
	}

	void PlayAniFinish(GameClinicItemId itemid){
		// First use is read before marking the tool, so stars are sent only once per tool.
		bool firstUse = !ItemCompleteState [itemid];
		ItemCompleteState [itemid] = true;

		// Sends Down once Corron, IceBag, Spray and Perspective are all done and fewer than 8
		// tools are counted; it fires again on each later finish while that holds. The Up check
		// below works the same way for the other four tools.
		if(itemCompleteCount<ItemCompleteState.Count&&ItemCompleteState [GameClinicItemId.Corron]&&  ItemCompleteState [GameClinicItemId.IceBag] &&(ItemCompleteState [GameClinicItemId.Spray]) &&(ItemCompleteState [GameClinicItemId.Perspective])){
			TallenorSignals.ClinicItemUpDownStateSignal.Dispatch(MoveType.Down);
		}
		if (itemCompleteCount<ItemCompleteState.Count&&ItemCompleteState [GameClinicItemId.Injector]&& ItemCompleteState [GameClinicItemId.Termomete] && (ItemCompleteState [GameClinicItemId.Pill]) && (ItemCompleteState [GameClinicItemId.Stethoscope])) {
				TallenorSignals.ClinicItemUpDownStateSignal.Dispatch (MoveType.Up);
		} 

		// Unblocks PlayAni and lets the tools be dragged again.
		isPlaying = false;
		TallenorSignals.IsClinicCanDragSignal.Dispatch (true);
		// Each tool yields its 5 stars worth 13 once, on its first use, as set in InitData.
		if (firstUse) TallenorSignals.GenerateStarSingal.Dispatch (GameGenerateItemCount [itemid], GameGenerateItemValue [itemid]);
		if (itemid == GameClinicItemId.Injector) {
			StartCoroutine ("MaterialColorFade", faceMaterial);
		}
	}

	IEnumerator MaterialColorFade(Material mat){
		// The instanced head overlay's name contains "head", so only that fade waits 1.5 s and
		// shows the ice-bag particles; the face overlay fades at once.
		if(mat.name.ToLower().Contains("head")){
			yield return new WaitForSeconds(1.5f);
			IceBagPar.gameObject.SetActive(true);
		}

		// Alpha drops by deltaTime × 0.5 each frame. From 1 it reaches 0 or less after about 2
		// seconds, which ends the loop.
		while(mat.GetColor("_Color").a>0){
			mat.SetColor("_Color",new Color(1,1,1,mat.GetColor("_Color").a-Time.deltaTime*fadeSpeed));
			yield return new WaitForEndOfFrame();
		}

		// The particle object is destroyed after the head fade, so a later head fade would not
		// find it.
		if (mat.name.ToLower().Contains("head")&&IceBagPar!=null) {
			Destroy(IceBagPar.gameObject);
		}
	}

	/// <summary>
	/// Halts the idle cycle and clears IsLook so the character holds its stand loop until
	/// StopPlayStandLoop.
	/// </summary>
	void PlayStandLoop(){
		isPlaingIdle = true;
		StopCoroutine ("PlayIdleAnima");
		charaterAnimator.SetBool ("IsPlayAin", true);
		charaterAnimator.SetBool (idleStateName, false);
	}

	void StopPlayStandLoop(){
		isPlaingIdle=false;
		StartCoroutine ("PlayIdleAnima");
	}

	/// <summary>
	/// Clears the spray bool, then restarts PlaySprayAnima from its beginning.
	/// </summary>
	void StartPlaySprayAnima(){
		charaterAnimator.SetBool (mCharacterClinicStateNames[GameClinicItemId.Spray], false);
		StopCoroutine("PlaySprayAnima");
		StartCoroutine ("PlaySprayAnima");
	}

	IEnumerator PlaySprayAnima(){
		// The one-frame wait keeps the false set by StartPlaySprayAnima from being overwritten
		// within the same frame.
		yield return new WaitForEndOfFrame();
		charaterAnimator.SetBool (mCharacterClinicStateNames[GameClinicItemId.Spray], true);
		animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
		while (!(animatorInfo.IsName (mCharacterClinicAniNames[GameClinicItemId.Spray]))) {
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
			yield return new WaitForEndOfFrame ();
		}
		// Holds the bool for one length of the spray state, then clears it.
		yield return new WaitForSeconds(animatorInfo.length);
		
		charaterAnimator.SetBool (mCharacterClinicStateNames[GameClinicItemId.Spray], false);
	}
	
	//人物动画  进行随机播放！ 随机数为2 3 4 5
	IEnumerator PlayIdleAnima(){
		// Random.Range with ints excludes the maximum, so the pause is 2, 3, 4 or 5 seconds.
		int random=UnityEngine.Random.Range(2,6);
		yield return new WaitForSeconds (random);
		if (isPlaingIdle) {
						yield break;
			
		}
		charaterAnimator.SetBool("IsPlayAin",false);
		charaterAnimator.SetBool (idleStateName, true);
		TowelAnim.Play ("prop_maojin_daiji02");
		animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
		// The loop also ends early when a stand loop begins; in that case the towel clip is
		// stopped and the cycle ends.
		while (!animatorInfo.IsName (idleAnimName)&&!isPlaingIdle) {
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
			yield return new WaitForEndOfFrame ();
		}
		charaterAnimator.SetBool (idleStateName, false);
		if (isPlaingIdle) {
			TowelAnim.Stop();
			yield break;
		}
		yield return new WaitForSeconds (animatorInfo.length);
		charaterAnimator.SetBool("IsPlayAin",true);
		// Each cycle starts the next one, so idle keeps repeating until it is stopped by name or a
		// stand loop begins.
		StartCoroutine ("PlayIdleAnima");
	}

	//测试绑定衣物
	void BindCloth123(GameObject go){
		string towelpath = "towel/models/hospitalgown";
		string materialpath = "towel/models/Materials/hospitalgown";
		GameObject towel =(GameObject)Instantiate(Resources.Load(towelpath,typeof(GameObject)))as GameObject;
		SkinnedMeshRenderer towelSk= towel.GetComponentInChildren<SkinnedMeshRenderer>();
		towelSk.material = (Instantiate(Resources.Load (materialpath,typeof(Material))))as Material;
		GameObject newClothGo = new GameObject();
		newClothGo.transform.parent = go.transform;
		// Splitting "towel/models/hospitalgown" on '/' and taking index 2 names the child
		// "hospitalgown".
		newClothGo.transform.name =towelpath.Split (new char[]{'/'},System.StringSplitOptions.RemoveEmptyEntries)[2];
		newClothGo.transform.localPosition = Vector3.zero;
		GameCoverPageManager.tmpBindPart(
			towelSk, 
			newClothGo.AddComponent<SkinnedMeshRenderer>()
			);
		Destroy (towel);
	}

	private void NextButton(){
		nextButton.transform.localScale = Vector3.zero;
		ParticleSystem nextBtnPar = nextButton.transform.GetComponentInChildren<ParticleSystem> ();
		nextBtnPar.Play ();
		// Pops the button from scale 0 to 1 over 1 s, then PingpongAnim loops it between 1 and
		// 1.1.
		LeanTween.scale (nextButton, Vector3.one * 1.0f, 1.0f).setEase (LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
		StartCoroutine ("ShowBubble");
		// The result panel coroutine runs alongside the button and bubble animations.
		StartCoroutine (showResult ());
	}

	/// <summary>
	/// One bubble cycle takes about 10 seconds: a 1 s pop, a pulse during a 6 s wait, hiding, a 3 s
	/// pause, then a restart. PlayEnd stops it by name.
	/// </summary>
	IEnumerator ShowBubble(){
		bubble.SetActive (true);
		bubble.transform.localScale = Vector3.zero;
		LeanTween.scale (bubble, Vector3.one * 1.0f, 1.0f).setEase (LeanTweenType.easeOutElastic);
		yield return new WaitForSeconds (1.0f);
		LeanTween.scale (bubble, Vector3.one * 1.1f, 1.0f).setLoopPingPong ().setRepeat (3);
		yield return new WaitForSeconds (6.0f);
		bubble.SetActive (false);
		yield return new WaitForSeconds (3.0f);
		StartCoroutine ("ShowBubble");
	}
	
	private void PingpongAnim(){
		LeanTween.scale (nextButton, Vector3.one * 1.1f, 1.0f).setLoopPingPong ();
	}

	IEnumerator showResult(){
		yield return new WaitForEndOfFrame ();

		yield return new WaitForEndOfFrame ();
		// The result panel is added only after no other modal is present, with a few extra frames
		// waited before and after.
		while (modalityManager.IsModalPresent) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		modalityManager.Add (new AppModalHandle("ClinicResultPanel", IModalMaskType.Masked), false, false);
	}
	
	private void changeNextButton(string _str) {
			if(GameMainController.Instance.IsPurchased(GameProductId.FullVersion)) {
				return;
			}
			// While the full version is not owned, reaching the maximum star count with the guide
			// finished and UltimateDance not purchased sends the next scene to Show.
			if ((recordStateModel.currentStar == recordStateModel.maxStar) && !mainController.IsPurchased(GameProductId.UltimateDance) && mainController.isGuideOver) {
				nextSceneId=GameSceneID.Show;
			}
			
	}


	protected override void PlayEnd (GameSceneID pSceneId){
		base.PlayEnd (pSceneId);
		if(nextButton!=null){
			// Cancels the next button's looping tween and stops the bubble cycle when the scene
			// ends.
			LeanTween.cancel (nextButton);
		}
		StopCoroutine("ShowBubble");
	}

}
