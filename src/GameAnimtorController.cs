/*
 * Plays sound for one animated character and sets its Animator parameters. On register it listens
 * for a character-init signal to learn its own character name, and for two pause signals that
 * pause or resume its AudioSource. Each frame, Update passes control to PlayAnimAudio, which
 * starts the audio mapped to the current clip name once per animation loop, unless the scene
 * transition is unfinished or the main sound layer is muted. OnRequestAnimEvent sets Animator
 * parameters for a numbered request, but only when the request's name matches the one stored by
 * InitCharacterEvent. LateUpdate keeps a tooth bone scaled to zero.
 */
using UnityEngine;
using TabTale;
using System;

public class GameAnimtorController : GameView {

	[Inject]
	public SoundManager soundManager { get; set; }

	[Inject]
	public GameData gameData { get; set;}

	[Inject]
	public GameMainController mainController { get; set;}

	[Inject]
	public GamePlayerDressController dressController {get; set; }

	/// <summary>
	/// Set by InitCharacterEvent; until then it is null, so only requests passing a null name get
	/// through OnRequestAnimEvent.
	/// </summary>
	private string selfCharacterName;
	private Animator characterAnimator;
	private int recordAnim = 0;
	private bool changeAnim = false;
	private AudioSource audioSource;
	private Transform toothTrans;
	public bool CanPlaySound = true;
	public bool isGirl = true;
	public bool isCrew = false;
	private bool playAudio = false;
	private string mCurAnimName = "";
	private int mLastAnimHash;
	/// <summary>
	/// Starts at -1 so the first sampled state always counts as a new cycle: (int)-1f is -1, which
	/// differs from the whole part of any time from 0 upward.
	/// </summary>
	private float mLastAnimTime = -1f;

	protected override void OnRegister() { 
		base.OnRegister();

		characterAnimator = GetComponent<Animator>();
		TallenorSignals.InitCharacterSignal.AddListener(InitCharacterEvent);
		TallenorSignals.pauseGameSignal.AddListener(ProcessPauseGameEvent);

		gameData.pauseGameSignal.AddListener(ProcessPauseGameEvent);

		audioSource = GetComponent<AudioSource>() == null ? gameObject.AddComponent<AudioSource>() : GetComponent<AudioSource>();
		// With playOnAwake off, the source stays silent until PlayAnimAudio assigns a clip.
		audioSource.playOnAwake = false;
		audioSource.spread = 0;

		toothTrans = transform.FindNode ("Bone_tooth01", true);
	}

	protected override void OnUnRegister() { 
		TallenorSignals.InitCharacterSignal.RemoveListener(InitCharacterEvent);
		TallenorSignals.pauseGameSignal.RemoveListener(ProcessPauseGameEvent);

		gameData.pauseGameSignal.RemoveListener(ProcessPauseGameEvent);

		base.OnUnRegister();
	}

	void Start () {
		// Any character whose transform is not the dress controller's main character transform
		// counts as crew.
		isCrew = dressController.mCharacterTrans != transform;
	}
	
	void Update () {
		// With no controller assigned the Animator has nothing to play, so any running clip is
		// stopped and the audio check is skipped.
		if (characterAnimator.runtimeAnimatorController == null) {
			changeAnim = false;
			audioSource.Stop ();
			return;
		}

		PlayAnimAudio ();
	}

	void LateUpdate () {
		if (toothTrans != null) {
			// LateUpdate runs after the Animator has written the frame's bone poses, so zeroing
			// the scale here wins over any scale the animation sets; if the node was not found at
			// register, this is skipped.
			toothTrans.localScale = Vector3.zero;
		}
	}

	void InitCharacterEvent (TallenorCharacterData pTargetData) {
		// The init signal reaches every character; only the one whose bone transform is this
		// object records the name.
		if (pTargetData.targetBoneTrans != transform) {
			return;
		}

		selfCharacterName = pTargetData.targetPersonName;
	}

	void PlayAnimAudio () {
		// Returning here leaves any playing clip running, unlike the checks below, which stop it.
		if(!CanPlaySound)
			return;

		if (!mainController.SceneTranstionFinished) {
			audioSource.Stop ();
			return;
		}

		if (soundManager.IsLayerMuted (SoundLayer.Main)) {
			audioSource.Stop ();
			return;
		}

		// This return, and the one for empty clip info, skip the tracking update, so the first
		// sample after a transition is compared with the last sample taken before it.
		if (characterAnimator.IsInTransition (0)) {
			return;
		}

		AnimatorClipInfo[] clipInfo = characterAnimator.GetCurrentAnimatorClipInfo(0);
		
		//判断当前是否有动画
		if(clipInfo.Length == 0)
			return;

		AnimatorStateInfo anim = characterAnimator.GetCurrentAnimatorStateInfo(0);
		// Only the first frame of a state's cycle (a new state, a restart, or a new loop: the whole
		// part of normalizedTime counts the loops) may start audio, and only inside the cycle's
		// first 1%, so a clip starts once per loop and not on every frame the state is current.
		bool newCycle = anim.fullPathHash != mLastAnimHash || anim.normalizedTime < mLastAnimTime || (int)anim.normalizedTime != (int)mLastAnimTime;
		mLastAnimHash = anim.fullPathHash;
		mLastAnimTime = anim.normalizedTime;
		// Example: a loop sampled at 0.98 and then 1.004 changes its whole part from 0 to 1, and
		// 0.004 is inside the first 1%, so audio starts; if the frame jumps to 1.03 instead, the
		// loop counts as new but gets no audio.
		if (!newCycle || anim.normalizedTime % 1f > 0.01f) {
			return;
		}

		// When several clips play at once, as in a blend tree, only the last one listed picks the
		// audio.
		mCurAnimName = clipInfo[clipInfo.Length -1].clip.name;
		string audioName = gameData.GetCharacterAnimAudio(mCurAnimName, isGirl);

		if (string.IsNullOrEmpty(audioName)) {
			// With no audio mapped to this clip, whatever an earlier clip started is stopped.
			audioSource.Stop ();
			return;
		}

		Debug.LogWarning("mCurAnimName " + mCurAnimName + " num " + clipInfo.Length + "------" + audioName);

		var clip = Resources.Load("Sounds/" + audioName, typeof(AudioClip)) as AudioClip;
		if (clip == null) {
			// A mapped name with no clip under Resources/Sounds leaves the previous clip playing.
			return;
		}

		Debug.LogWarning("mCurAudioName " + audioName);

		audioSource.clip = clip;
		audioSource.Play ();
	}

	void PauseAudio (bool pIsPause) {
		Debug.LogError ("11");
		// While the main layer is muted, pause and resume are skipped and the source is left as it
		// is.
		if (soundManager.IsLayerMuted (SoundLayer.Main)) {
			return;
		}

		if (pIsPause) {
			audioSource.Pause ();
		} else {
			audioSource.UnPause ();
		}
	}

	/// <summary>
	/// Negative indexes clear StartPose, and -3 and -2 also set ForceIdle; 0 to 2 start a random
	/// pose in the Blend Tree; 3 to 9 toggle the stand, eye, perfume and pain bools; any other
	/// index changes nothing.
	/// </summary>
	void OnRequestAnimEvent (string pCharacterName, int pAnimIndex) {
		if (pCharacterName != selfCharacterName) {
			return;
		}

		var blend = 0f;

		switch (pAnimIndex) {
		case -3:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("StartPose", false);
			break;
		case -2:
			characterAnimator.SetBool ("ForceIdle", true);
			characterAnimator.SetBool ("StartPose", false);
			break;
		case -1:
			characterAnimator.SetBool ("StartPose", false);
			break;
		case 0:
			// Flooring a float in [0, 5] gives a whole-number Blend, 0 to 4 in practice; Play
			// restarts "Blend Tree" at time 0, but only when layer 0 has a state of that name.
			blend = Mathf.Floor(UnityEngine.Random.Range (0f, 5f));
			characterAnimator.SetFloat ("Blend", blend);
			characterAnimator.SetBool ("StartPose", true);
			characterAnimator.SetBool ("ForceIdle", false);
			if (characterAnimator.HasState(0, Animator.StringToHash("Blend Tree"))) {
				characterAnimator.Play ("Blend Tree", -1, 0);
			}
			playAudio = true;
			recordAnim = characterAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash;
			changeAnim = true;
			break;
		case 1:
			// Unlike cases 0 and 2, this case leaves ForceIdle unchanged.
			blend = Mathf.Floor (UnityEngine.Random.Range (0f, 7f));
			characterAnimator.SetFloat ("Blend", blend);
			characterAnimator.SetBool ("StartPose", true);
			if (characterAnimator.HasState(0, Animator.StringToHash("Blend Tree"))) {
				characterAnimator.Play ("Blend Tree", -1, 0);
			}
			playAudio = true;
			recordAnim = characterAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash;
			changeAnim = true;
			break;
		case 2:
			blend = Mathf.Floor (UnityEngine.Random.Range (0f, 5f));
			characterAnimator.SetFloat ("Blend", blend);
			characterAnimator.SetBool ("StartPose", true);
			if (characterAnimator.HasState(0, Animator.StringToHash("Blend Tree"))) {
				characterAnimator.Play ("Blend Tree", -1, 0);
			}
			playAudio = true;
			recordAnim = characterAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash;
			characterAnimator.SetBool ("ForceIdle", false);
			changeAnim = true;
			break;
		case 3:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("StartStand", true);
			playAudio = true;
			break;
		case 4:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("StartStand", false);
    		changeAnim = true;
			playAudio = true;
			break;
		case 5:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("CloseEyes", true);
			characterAnimator.SetBool ("Perfume", false);
			changeAnim = true;
			playAudio = true;
			break;
		case 6:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("CloseEyes", false);
			characterAnimator.SetBool ("Idle", true);
			changeAnim = true;
			playAudio = true;
			break;
		case 7:
			characterAnimator.SetBool ("FacePain", true);
			changeAnim = true;
			playAudio = true;
			break;
		case 8:
			characterAnimator.SetBool ("FacePain", false);
			changeAnim = true;
			playAudio = true;
			break;
		case 9:
			characterAnimator.SetBool ("ForceIdle", false);
			characterAnimator.SetBool ("CloseEyes", false);
			characterAnimator.SetBool ("Perfume", true);
			changeAnim = true;
			playAudio = true;
			break;
		}
	}

	/// <summary>
	/// Both pause signals subscribed in OnRegister land here, so a pause raised on both runs
	/// PauseAudio twice.
	/// </summary>
	void ProcessPauseGameEvent (bool pIsPause) {
		PauseAudio (pIsPause);
	}
}
