/*
 * Runs the cover-shoot scene. On register it subscribes to the restart and save signals, turns off
 * multi-touch (remembering the old value) and starts InitCharacter. InitCharacter sets up the
 * character, waits for the scene transition, the scene unlock and the dialog canvas, then collects
 * the photo slots and shows the start popup. Each shot press runs PhotoShot, which flashes white
 * and fills the slots in order 01, 02, 03. The result popup appears after the third shot. Restart
 * and unregister delete the temporary PNGs, and unregister restores multi-touch.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class GameCoverShootSceneManager : GameSceneManagerBase
{
	#region InjectObject
	
	[Inject]
	public CSRestartSingal m_RestartSingal {get;set;}
	[Inject]
	public SaveImageSignal m_SavePhotoSingal {get;set;}
	
	#endregion
	
	/// <summary>
	/// Assigned only after InitCharacter's waits finish, so Instance is null until then.
	/// </summary>
	private static GameCoverShootSceneManager _this;
	public static GameCoverShootSceneManager Instance {
		get {
			return _this;
		}
	}

	#region Game Logic
	
	private Camera mMainCamera;
	private Transform mSceneRootTrans;
	private Transform mCharacterTrans;



	
	private Animator characterAnimator;
	private GameCharacterController characterController;
	public RuntimeAnimatorController targetAnimController;
	
	// SceneID
	public GameSceneID mSceneId = GameSceneID.CoverShoot;

	/// <summary>
	/// Lets Update pick a random Blend value only once each time the animator enters com_pose01.
	/// </summary>
	private bool justOnly = true;

	[SerializeField]
	private RectTransform m_Camera_White;
	// ShootPhoto
	private string m_SavePath; 
	/// <summary>
	/// Maps each PhotoID to its slot. It is built in InitCharacter and is null before that, which
	/// DeleteTempFile checks for.
	/// </summary>
	private Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict; 
	private CoverShootPhotoView m_CurShootView;
	// CameraControl
	private CSCameraControl m_CameraControl;
	[SerializeField]
	private GameObject m_CameraEffect;
	// ShotButton
	[SerializeField]
	private GameObject m_ShotButton;

	private bool recordTouchEnable;

	private GameObject DialogCanvas;

	#endregion

	#region MonoBehaviour LifeCycle

	public UnityEngine.UI.Image dangban
	{
		get { return GameObject.Find("Image123").GetComponent<UnityEngine.UI.Image>(); }
	}



	protected override void OnRegister() {
		base.OnRegister();
		m_RestartSingal.AddListener(RestartScene);
		m_SavePhotoSingal.AddListener(SetSavePath);
		// The old value is stored before multi-touch is turned off, so OnUnRegister can put it
		// back.
		recordTouchEnable = Input.multiTouchEnabled;
		Input.multiTouchEnabled = false;
		StartCoroutine(InitCharacter());

		DialogCanvas = GameObject.Find ("DialogCanvas");
	}
	
	protected override void OnUnRegister() {
		base.OnUnRegister();
		DeleteTempFile();
		Input.multiTouchEnabled = recordTouchEnable;
		m_RestartSingal.RemoveListener(RestartScene);
		m_SavePhotoSingal.RemoveListener(SetSavePath);

		// characterAnimator and mCharacterTrans are set in the first, synchronous part of
		// InitCharacter, which runs inside StartCoroutine during OnRegister.
		characterAnimator.runtimeAnimatorController = null;
		mCharacterTrans.localPosition = Vector3.zero;
	}
	
	private IEnumerator InitCharacter() {
		characterController = dressController.CreateMainCharacter (true);
		mCharacterTrans = characterController.mCharacterTrans;
		characterAnimator = this.mCharacterTrans.GetComponent<Animator>();
		characterAnimator.runtimeAnimatorController = targetAnimController;
		mCharacterTrans.localPosition = new Vector3(-0.016f,0.3f,0.448f);
		dressController.MakeCharacterFaceToCamera (null,null);
		// Waits in turn for the scene transition to finish, for this scene to unlock, and for
		// DialogCanvas to hold fewer than two children. The last wait is skipped if no
		// DialogCanvas was found.
		while(!mainController.SceneTranstionFinished){
			yield return new WaitForEndOfFrame();
		}
		while(mainController.GetSceneIsLocked(this.mSceneId))
		{
			yield return new WaitForEndOfFrame();
		}

		while(DialogCanvas != null && DialogCanvas.transform.childCount >= 2)
		{
			yield return new WaitForEndOfFrame();
		}
		_this = this;
		m_CameraControl = GetComponentInChildren<CSCameraControl>();
		
		m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();
		CoverShootPhotoView[] shootViews = GetComponentsInChildren<CoverShootPhotoView>();
		foreach (var view in shootViews) {
			// Dictionary.Add throws if two child slots share a PhotoID.
			m_ShotViewDict.Add(view.PhotoID, view);
		}
		mainController.ShowPopup("cover_start", TabTale.IModalMaskType.NonMasked);
		Init();
	}

	public void Update()
	{
		if(characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("com_pose01")
		   && justOnly)
		{
			// Random.Range with int arguments excludes the upper bound, so Blend becomes 0, 1, 2
			// or 3.
			this.characterAnimator.SetFloat("Blend",UnityEngine.Random.Range(0,4));
			justOnly = false;
		}

		if(!(characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("com_pose01")))
		{
			justOnly = true;
		}
	}

	protected virtual void Init()
	{
		CCButton[] buttons = transform.GetComponentsInChildren<CCButton>();
		
		for(int i=0; i < buttons.Length;i ++)
		{
			// Assignment replaces any handler already on each button.
			buttons[i].onClick = OnButtonClick;
		}
	}
	
	// Button Click Event
	protected void OnButtonClick(CCButton button)	{
		switch (button.ButtonID) {
		case GameButtonID.Photo_Photoshot:
			StartCoroutine(PhotoShot());
			break;
		case GameButtonID.Next_Screen:
			Debug.LogError("asdvzcx");
			// Loads the Restaurant scene.
			loadLevelSignal.Dispatch(GameSceneID.Restaurant);
			break;
		}
	}
	/// <summary>
	/// A white flash of 0.1 s in and 0.1 s out before the shot. dangban is enabled here and
	/// switched off at the end of the slot's DelayMove.
	/// </summary>
	private IEnumerator PhotoShot() {
		m_CameraEffect.SetActive(false);
		dangban.enabled = true;
		LeanTween.color(m_Camera_White,Color.white,0.1f);
		yield return new WaitForSeconds(0.1f);

		Color _color = new Color(1f,1f,1f,0);
		LeanTween.color(m_Camera_White,_color,0.1f);
		yield return new WaitForSeconds(0.1f);
		if (m_CurShootView != null) {
			m_CurShootView.SetSelectedEnable(false);
		}
		m_CurShootView = GetNextShootView();
		yield return StartCoroutine(m_CurShootView.TakeShoot());

		m_CameraEffect.SetActive(true);
		// The camera moves to position 1 after the first shot and 2 after the second; RestartScene
		// returns it to 0.
		if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01) {
			m_CameraControl.MoveIn(1);
		} else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02) {
			m_CameraControl.MoveIn(2);
		}

		// After the third shot, the shot button is hidden, the result popup opens and the
		// character returns to com_standby with Loop off.
		if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03) {
			m_ShotButton.SetActive(false);
			mainController.ShowPopup("cover_result", TabTale.IModalMaskType.Masked); 
			mCharacterTrans.GetComponent<Animator>().Play("com_standby", 0, 0f);
			mCharacterTrans.GetComponent<Animator>().SetBool("Loop", false);
		}
	}
	
	private CoverShootPhotoView GetNextShootView() {
		// Order: none to 01, 01 to 02, 02 to 03, and anything else (03) back to 01. Because
		// RestartScene leaves m_CurShootView set, a restart after the third shot starts again at
		// 01.
		if (m_CurShootView == null) {
			return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
		} else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01) {
			return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
		} else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02) {
			return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
		}
		return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
	}
	
	public string GetPhotoPath(CoverPhotoID ID) {
		// Throws if called before InitCharacter builds the dictionary, or for an ID that has no
		// slot.
		return m_ShotViewDict[ID].SavePath;
	}
	
	public Sprite GetPhotoSprite(CoverPhotoID ID) {
		return m_ShotViewDict[ID].Photo.sprite;
	}
	
	// Recieve RestartSignal
	private void RestartScene() {
		// Deletes the temp files, hides every photo, resets the camera, shows the shot button
		// again and reopens the start popup with a mask.
		DeleteTempFile();
		foreach(var data in m_ShotViewDict) {
			data.Value.Photo.gameObject.SetActive(false);
		}
		m_CameraControl.MoveIn(0);
		m_ShotButton.SetActive(true);

		mainController.ShowPopup("cover_start", TabTale.IModalMaskType.Masked); 

	}
	
	private void DeleteTempFile() {
		if (m_ShotViewDict == null) {
			return;
		}
		foreach (var data in m_ShotViewDict) {
			// File.Exists is false for an empty path, so slots never shot or emptied by
			// SetSavePath are skipped.
			if (File.Exists(data.Value.SavePath)) {
				File.Delete(data.Value.SavePath);
			}
		}
	}
	
	/// <summary>
	/// A slot whose path matches the saved one has SavePath set to empty, so DeleteTempFile no
	/// longer removes that file.
	/// </summary>
	private void SetSavePath(string _SavePath) {
		m_SavePath = _SavePath;
		foreach (var data in m_ShotViewDict) {
			if (data.Value.SavePath == _SavePath) {
				data.Value.SavePath = string.Empty;
			}
		}
	}
		
	#endregion
	
}
