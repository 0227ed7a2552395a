/*
 * Plays a set of particle systems, plus an optional sound, for workTime seconds when the dance
 * item whose name equals this object's name is selected. Outside replay, a selection is logged to
 * the recording data and adds score: 40 the first time the name is seen, 0 afterwards. The effect
 * can follow a named node of the current character. It either copies the node's ground position
 * every frame or is reparented under the node until the effect stops. OnUnRegister puts it back
 * under its original parent.
 */
using UnityEngine;
using TabTale;

///粒子效果脚本
public class PlayDanceParticleEffectView : GameView
{
	[Inject]
	public GameData gameData{
		get;
		set;
	}
	
	[Inject]
	public SoundManager soundManager{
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
	
	///---匹配的动作
	[SerializeField]
	private DanceStep targetDanceStep;
	public float workTime = 5f;//--作用时间
	
	///是否在执行
	private bool isPlaying = false;
	///---粒子
	[SerializeField]
	private ParticleSystem[] particles;
	
	///是否是跟随动作角色
	public bool isFollowPlayer = false;
	///角色层
	public GameObject followParent = null;
	///是否是跟随位置
	public bool isFollowPos = true;
	///---跟随的层级名称
	[SerializeField]
	private string targetFollowName = string.Empty;
	public Vector3 offSetPos = Vector3.zero;
	
	///---移除时把自己放回原先的父类
	private Transform recordParent;
	
	///增加的进度
	private int addScorePlayed = 0;
	private int addScoreNotPlayed = 40;

	protected override void OnRegister()
	{
		base.OnRegister();
		gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
		// Particle systems set in the inspector are kept; only an empty or missing array falls
		// back to every system in the children.
		if(particles == null || particles.Length <= 0){
			particles = GetComponentsInChildren<ParticleSystem>();
		}
		recordParent = transform.parent;
		gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);
	}

	protected override void OnUnRegister()
	{
		CancelInvoke();
		transform.SetParent(recordParent);
		gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
		gameData.pauseGameSignal.RemoveListener(PauseGameSignalEvent);
		base.OnUnRegister();
	}
	
	private void Update(){
		/// 不是跟随角色直接返回
		if(!isPlaying || !isFollowPlayer || followParent == null){
			return;
		}
		
		if(isFollowPos){
			Vector3 pStartPos = followParent.transform.position;
			// Only the horizontal position is followed: y is zeroed before the offset is added, so
			// the effect sits at ground level plus offSetPos.y.
			pStartPos.y = 0f;
			pStartPos += offSetPos;
			transform.position = pStartPos;
		}
	}
	
	/// 开始播放动作
	private void ProcessDanceItemSelectEvent(DanceStep pStep,string pName){
		if(!gameData.canPlayDanceEffect){
			return;
		}
		
		if(pStep != targetDanceStep || string.IsNullOrEmpty(pName) ||transform.name != pName){
			return;
		}
		
		if(isPlaying){
			return;
		}

		if(!gameData.isPlayingRecord){
			string pVideoStr = gameData.curTimeIndex.ToString() + "," + pName;
			gameData.curRecordVideoData.danceEffectData.Add(pVideoStr);
			bool isHadPre = gameData.listRecordDanceEffect.Contains(transform.name);
			// The name is added on every selection, so the list can hold it more than once;
			// isHadPre is read before the add, so only the first selection scores 40.
			gameData.listRecordDanceEffect.Add(transform.name);
			int pAddNum = isHadPre ? addScorePlayed : addScoreNotPlayed;
			gameData.EffectsScore += pAddNum;//增加进度
			recordStateModel.ShowTeachStep++;
		}
		
		InitFollowParent();
		StartPlayEffect();
		///启动启动效果结束计时
		Invoke("StopPlayEffect",workTime);
	}
	
	/// 开始播放
	private void StartPlayEffect(){
		isPlaying = true;
		foreach(ParticleSystem p in particles){
			p.Play(true);
		}
		
		// Particles still play when music is muted; only the sound is skipped.
		if(soundManager.IsLayerMuted(SoundLayer.Music)){
			return;
		}
		AudioSource pAudio = transform.GetComponentInChildren<AudioSource>();
		if(pAudio == null){
			return;
		}
		pAudio.Play();
		
	}
	
	/// 停止效果
	private void StopPlayEffect(){
		isPlaying = false;
		foreach(ParticleSystem p in particles){
			p.Stop(true);
		}
		// Only the reparenting mode is undone here; the position-copy mode simply stops moving
		// once isPlaying is false in Update.
		if(isFollowPlayer && !isFollowPos){
			transform.SetParent(recordParent);
		}
	}
	
	/// <summary>
	/// 初始化跟随对象
	/// </summary>
	private void InitFollowParent(){
		if(isFollowPlayer && !string.IsNullOrEmpty(targetFollowName) && GamePlayerDressController.Instance.mCurCharacterTrans != null){
			followParent = GamePlayerDressController.Instance.mCurCharacterController.transform.FindNode(targetFollowName,true).gameObject;
		}
		//---判断是否是跟随角色类别的-------------------
		if(!isFollowPos && followParent != null){
			transform.SetParent(followParent.transform);
			transform.localPosition = offSetPos;
		}
	}
	
	/// 音效和声音全局处理
	private void PauseGameSignalEvent(bool pIsPause){
		if(soundManager.IsLayerMuted(SoundLayer.Music)){
			return;
		}
		AudioSource pAudio = transform.GetComponentInChildren<AudioSource>();
		if(pAudio == null){return;}
		if(pIsPause){
			pAudio.Pause();
		}
		else{
			pAudio.UnPause();
		}
	}
}
