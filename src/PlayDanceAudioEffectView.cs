/*
 * Plays a one-shot sound when the dance item whose name equals this object's name is selected, and
 * pauses or resumes that sound with the game. OnRegister subscribes to the item-select and pause
 * signals and takes a category prefix from the object name. The select handler runs a chain of
 * guards and, when not replaying, logs the selection into the recording data. It then plays the
 * clip and schedules StopEffect after the clip's length. isPlaying is static, so while any
 * instance's clip runs, every instance of this class ignores selections.
 */
using UnityEngine;
using TabTale;

/// 临时音效方式
public class PlayDanceAudioEffectView : GameView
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
	
	[SerializeField]
	private DanceStep targetDanceStep;
	private AudioSource audioSource;
	private static bool isPlaying = false;
	
	///---记录名称
	private string selfCategoryName = string.Empty;
	
	protected override void OnRegister()
	{
		base.OnRegister();
		gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
		gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);
		// The category prefix is everything before the last underscore, so "Clap_02" gives "Clap".
		int index = this.transform.name.LastIndexOf("_");
		selfCategoryName = this.transform.name.Substring(0,index);
		audioSource = GetComponentInChildren<AudioSource>();
		isPlaying = false;
	}

	protected override void OnUnRegister()
	{
		isPlaying = false;
		CancelInvoke();
		gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
		gameData.pauseGameSignal.RemoveListener(PauseGameSignalEvent);
		base.OnUnRegister();
	}
	
	/// 开始播放动作
	private void ProcessDanceItemSelectEvent(DanceStep pStep,string pName){
		if(!gameData.canPlayDanceEffect){
			return;
		}
		if(soundManager.IsLayerMuted(SoundLayer.Music)){
			return;
		}
		if(pStep != targetDanceStep || string.IsNullOrEmpty(pName) || !pName.Contains(selfCategoryName)){
			return;
		}
		if(pName != this.transform.name){
			return;
		}
		if(audioSource == null){
			return;
		}
		if(!this.transform.parent.parent.parent.gameObject.activeSelf)
			return;//上层父类未激活，跳出

		if(isPlaying){
			return;
		}
		isPlaying = true;
		//--record------------------------------------
		if(!gameData.isPlayingRecord){
			string pVideoStr = gameData.curTimeIndex.ToString() + "," + pName;
			gameData.curRecordVideoData.danceEffectData.Add(pVideoStr);
			// The video entry above is added on every selection, but the name and the guide step
			// count only the first time this name is recorded.
			if(!gameData.listRecordDanceEffect.Contains(this.transform.name)){
				gameData.listRecordDanceEffect.Add(this.transform.name);
				//--引导步骤-------------------------------------------
				recordStateModel.ShowTeachStep++;
			}
		}
		
		audioSource.Play();
		// StopEffect clears the shared flag once the clip's length in seconds has passed;
		// CancelInvoke in OnUnRegister drops a pending call.
		Invoke("StopEffect",audioSource.clip.length);
	}
	
	/// 作用时间结束，重置
	private void StopEffect(){
		isPlaying = false;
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
