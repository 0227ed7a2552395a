/*
 * Slides the play-dance selection panel in and out and builds the item list for a chosen category.
 * On a dance-step change it hides the panel and opens or closes a duration analytics event. On the
 * show-UI signal it slides the panel in and, before the guide is over, dispatches the default
 * category after 0.2 s. On a category selection it loads that category's prefab from Resources and
 * animates it in. During the guide, a tip and hand pointer stay up until IsTeachStep is cleared or
 * five seconds pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

/// <summary>
//玩家运动时间选择界面
/// </summary>
public class PlayDanceManagerView : GameView{
		
	[Inject]
	public GameData gameData{
		get;
		set;
	}
	
	[Inject]
	public GameRecordStateModel recordStateModel{
		get;
		set;
	}
	
	[Inject]
	public GamePluginManager pluginManager{
		get;
		set;
	}
	
	///目标装载父类
	public GameObject targetUIParent;
	public Vector3 showPos = Vector3.zero;
	public Vector3 hidePos = Vector3.right * 400f;

	///当前作用步骤-----------------------------------------------
	private bool isSelfStep = false;
	///生成的item父类
	private GameObject targetItemsParent;

	//---引导箭头
	public GameObject pauseButtonObj;
	public GameObject secondTipObj;
	
	public GameObject handParent;
	
	///是否正在处理过自己的Flurry
	private bool isProcessingFlurry;
	
	/// 协加
	private Coroutine tipCoroutine = null;
	
	/// <summary>
	/// 注册监听
	/// </summary>
	protected override void OnRegister(){
		base.OnRegister();
		if(targetUIParent == null){
			targetUIParent = gameObject;
		}
		secondTipObj.SetActive(false);	
		TallenorSignals.processDanceStepSignal.AddListener(ProcessDanceStepEvent);
		gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
		gameData.showEffectUISingal.AddListener(ProcessShowUIEvent);
		targetUIParent.transform.localPosition = hidePos;
		
		// Runs the step handler with None so the panel and pause button tween to their hidden
		// positions at start.
		ProcessDanceStepEvent(DanceStep.None);
	}
	
	protected override void OnUnRegister()
	{			
		TallenorSignals.processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
		gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
		gameData.showEffectUISingal.RemoveListener(ProcessShowUIEvent);
		base.OnUnRegister();
	}
	
	/// 当前步骤开始处理
	private void ProcessDanceStepEvent(DanceStep pStep){
		isSelfStep = pStep == DanceStep.PlayDance;
		if(!isSelfStep){
			// Inside this branch isSelfStep is false, so the end position is always hidePos and
			// the pause button goes to x = -60; showing is done by ProcessShowUIEvent.
			Vector3 pEndPos = isSelfStep ? showPos : hidePos;
			LeanTween.moveLocal(targetUIParent,pEndPos,0.2f);
			float pX = isSelfStep ? 60f : -60f;
			LeanTween.moveLocalX(pauseButtonObj,pX,0.2f);
		}
		
		if(isSelfStep){
			// The flag pairs each start event with one end event, so repeated steps of the same
			// kind send nothing extra.
			if(!isProcessingFlurry){
				pluginManager.ShowSceneStartDurationFlurry("Aerobic Play Dance",false);
				isProcessingFlurry = true;
			}
		}
		else{
			if(isProcessingFlurry){
				pluginManager.ShowSceneEndDurationFlurry("Aerobic Play Dance",false);
				isProcessingFlurry = false;
			}
		}
	}
	
	/// 显示UI
	private void ProcessShowUIEvent(){
		LeanTween.moveLocal(targetUIParent,showPos,0.2f);
		LeanTween.moveLocalX(pauseButtonObj,60f,0.2f);
		
		if(!GameMainController.Instance.isGuideOver){
			StartCoroutine(StartProcessForFisrtTime());
		}
	}
	
	/// 延时第一次执行
	private IEnumerator StartProcessForFisrtTime(){
		yield return new WaitForSeconds(0.2f);
		gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance,"UIPrefabs/Show_Items_Particles");
	}
	
	/// <summary>
	/// 类别被选中前处理
	/// </summary>
	/// <param name="pName">P name.</param>
	private void ProcessCategorySelectEvent(DanceStep pStep,string pName){

		if(pStep != DanceStep.PlayDance || string.IsNullOrEmpty(pName)){
			return;
		}
		///--生成当前类别的动作
		StartCoroutine(CreateItemsPrefab(pName));
	}

	/// 生成对应的Items
	private IEnumerator CreateItemsPrefab(string pName){
		// Touch is off while the old list slides out and is destroyed, and back on before the new
		// prefab loads.
		GameMainController.Instance.SetTouchEnable(false);
		if(tipCoroutine != null){
			//---有协加，取消----------------------
			StopCoroutine(tipCoroutine);
		}

		if(targetItemsParent != null){
			// A negative x means the old list is on screen (lists tween to -175), so it first
			// slides back to 80 over 0.2 s before being destroyed.
			if(targetItemsParent.transform.localPosition.x < 0f){
				LeanTween.moveLocalX(targetItemsParent,80f,0.2f);
				yield return new WaitForSeconds(0.2f);
			}
			Destroy(targetItemsParent);
		}
		GameMainController.Instance.SetTouchEnable(true);
		GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
		if (pResPrefab == null){
			yield break;
		}
		targetItemsParent = Instantiate(pResPrefab);
		if(targetItemsParent == null){
			Debug.LogError("Prefab is not exit ! path : "+pName);
			yield break;
		}
		//---生成到下一索引-----------
		targetItemsParent.transform.SetParent(transform);
		
		// Moves the new list three places earlier among this object's children; e.g. appended at
		// index 4 it moves to index 1, ahead of the three siblings before it.
		if(targetItemsParent.transform.GetSiblingIndex() >= 3){
			targetItemsParent.transform.SetSiblingIndex(targetItemsParent.transform.GetSiblingIndex() - 3);
		}
		targetItemsParent.transform.localPosition = Vector3.right * 80f;
		targetItemsParent.transform.localScale = Vector3.one;
		LeanTween.moveLocalX(targetItemsParent,-175f,0.2f);
		yield return new WaitForSeconds(0.2f);
		if(!GameMainController.Instance.isGuideOver){
			tipCoroutine = StartCoroutine(StartShowTipEffect());
		}
	}
	
	/// 显示提示效果
	private IEnumerator StartShowTipEffect(){
		yield return new WaitForSeconds(0.3f);
		secondTipObj.SetActive(true);
		// The hand is placed on the first child of the new list's first child, so the category
		// prefab needs that nesting.
		handParent.transform.position = targetItemsParent.transform.GetChild(0).GetChild(0).position;
		handParent.SetActive(true);
		
		gameData.IsTeachStep = true;
		// Cleared once the tip shows, so a later category selection no longer stops this
		// coroutine.
		tipCoroutine = null;
		float pTime = Time.time + 5f;
		while(gameData.IsTeachStep && pTime > Time.time){
			yield return new WaitForEndOfFrame();
		}
		gameData.IsTeachStep = false;
		secondTipObj.SetActive(false);
		handParent.SetActive(false);
	}
}
