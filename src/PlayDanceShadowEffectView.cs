/*
 * Shows a shadow-style effect under the character by scaling this object from zero to one when its
 * dance item is selected. Each frame it keeps the object at the ground position of a named
 * character node. Selecting another item of the same category, meaning the same name before the
 * last underscore, hides it again. The first selection outside replay adds 40 to EffectsScore and
 * advances the guide step.
 */
using UnityEngine;
using TabTale;

public class PlayDanceShadowEffectView : GameView{
	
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
	
	[SerializeField]
	private DanceStep targetDanceStep;
	
	///是否是跟随角色的
	public bool isFollowPlayer = false;
	///角色层
	public GameObject followParent = null;
	
	///---跟随的层级名称
	[SerializeField]
	private string targetFollowName = string.Empty;
	
	public Vector3 offSetPos = Vector3.zero;
	
	[SerializeField]
	private float workTime = 8f;//--作用时间
	
	///---记录名称
	private string selfCategoryName = string.Empty;
	protected override void OnRegister()
	{
		base.OnRegister();
		gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
		///---基础是隐藏缩小至0
		transform.localScale = Vector3.zero;
		int index = this.transform.name.LastIndexOf("_");
		selfCategoryName = this.transform.name.Substring(0,index);
	}

	protected override void OnUnRegister()
	{
		CancelInvoke();
		gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
		followParent = null;
		transform.localScale = Vector3.zero;
		base.OnUnRegister();
	}
	
	private void Update(){
		/// 不是跟随角色直接返回
		if(!isFollowPlayer || followParent == null || !gameData.canPlayDanceEffect){
			StopEffect();
			return;
		}
		Vector3 pStartPos = followParent.transform.position;
		pStartPos.y = 0f;
		pStartPos += offSetPos;
		transform.position = pStartPos;
	}
	
	/// 开始播放动作
	private void ProcessDanceItemSelectEvent(DanceStep pStep,string pName){
		if(!gameData.canPlayDanceEffect){
			return;
		}
		if(pStep != targetDanceStep || string.IsNullOrEmpty(pName) || !pName.Contains(selfCategoryName)){
			return;
		}
		if(pName != this.transform.name){
			transform.localScale = Vector3.zero;//---跟随动作中，把自己重置了
			// The other item is logged only when its name contains this object's full name.
			if(!gameData.isPlayingRecord && pName.Contains(transform.name)){
				string pVideoStr = gameData.curTimeIndex.ToString() + "," + pName;
				gameData.curRecordVideoData.danceEffectData.Add(pVideoStr);
			}
			return;
		}
		if(!gameData.isPlayingRecord){
			if(!gameData.listRecordDanceEffect.Contains(transform.name)){
				
				gameData.EffectsScore += 40;
				gameData.listRecordDanceEffect.Add(this.transform.name);
				//--引导步骤-------------------------------------------
				recordStateModel.ShowTeachStep++;
			}
			string pVideoStr = gameData.curTimeIndex.ToString() + "," + pName;
			gameData.curRecordVideoData.danceEffectData.Add(pVideoStr);
		}
		
		InitFollowParent();
	}

	/// <summary>
	/// 初始化跟随对象
	/// </summary>
	private void InitFollowParent(){
		if(isFollowPlayer && !string.IsNullOrEmpty(targetFollowName) && GamePlayerDressController.Instance.mCurCharacterTrans != null){
			followParent = GamePlayerDressController.Instance.mCurCharacterController.transform.FindNode(targetFollowName,true).gameObject;
		}
		// followParent keeps an earlier target when the lookup is skipped, so the effect can
		// reappear on the previous node.
		if(followParent != null){
			transform.localScale = Vector3.one;
		}
	}
	
	/// 设为收缩回去
	private void StopEffect(){
		transform.localScale = Vector3.zero;
	}
}
