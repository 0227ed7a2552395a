/*
 * Opening popup of the cover-shoot scene, which animates its pieces into place and reports the
 * photo the player picks. Awake moves the three cover backgrounds and the bottom bar to start
 * offsets, shrinks the talk bubble to zero and hooks every child CSStartItem's click to
 * OnPhotoClick. Start then runs showAppear to tween them back. A click dispatches the selected
 * photo ID and closes the popup after a short delay. The Image123 image is enabled while either
 * coroutine runs and disabled when it ends.
 */
using UnityEngine;
using System.Collections;

public class CSStartPopup : CCPopupView {
	
	#region InjectObject
	
	[Inject]
	public CSStartSelectedSingal m_SelectedSingal{get;set;}
	[Inject]
	public TabTale.SoundManager soundManager {get;set;}
	
	#endregion

	[SerializeField]
	private GameObject m_CoverBG_01;
	[SerializeField]
	private GameObject m_CoverBG_02;
	[SerializeField]
	private GameObject m_CoverBG_03;
	[SerializeField]
	private GameObject m_Character;
	[SerializeField]
	private GameObject m_Talk;
	[SerializeField]
	private GameObject m_Bottom;
	
	#region MonoBehaviour Life Cycle
	
	protected override void Awake() {
		base.Awake();
		AnimationEnable = false;
		// Start offsets that showAppear undoes: covers tween from y 768 to 0 (the second cover to
		// 36), the bottom from -250 to 0, and the talk bubble from scale zero to one.
		m_Talk.transform.localScale = Vector3.zero;
		m_CoverBG_01.transform.SetLocal_Y(768);
		m_CoverBG_02.transform.SetLocal_Y(768);
		m_CoverBG_03.transform.SetLocal_Y(768);
		m_Bottom.transform.SetLocal_Y(-250);
		// Init
		CSStartItem[] items = GetComponentsInChildren<CSStartItem>();
		foreach (var item in items) {
			item.onPhotoClick = OnPhotoClick;
		}
	}
	
	protected override void Start() {
		base.Start();
		StartCoroutine (showAppear ());
	}




	/// <summary>
	/// Searches the scene for the object named Image123 on every access, so each read of dangban
	/// costs a lookup.
	/// </summary>
	public UnityEngine.UI.Image dangban
	{
		get { return GameObject.Find("Image123").GetComponent<UnityEngine.UI.Image>(); }
	}


	/// <summary>
	/// Covers enter in the order 01, 03, 02, each 0.2 s after the last and each with the same
	/// sound. After a further 0.8 s the bottom slides in over 0.2 s, then the bubble grows over 0.2
	/// s, so dangban stays on for about 1.6 s.
	/// </summary>
	private IEnumerator showAppear() {
		dangban.enabled = true;
		soundManager.PlaySound(new System.Collections.Generic.List<string> { "1.21" }, TabTale.SoundLayer.Main);
		CCAction.MoveLocalY(m_CoverBG_01, 0, 0.8f,LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.2f);
		soundManager.PlaySound(new System.Collections.Generic.List<string> { "1.21" }, TabTale.SoundLayer.Main);
		CCAction.MoveLocalY(m_CoverBG_03, 0, 0.8f,LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (0.2f);
		soundManager.PlaySound(new System.Collections.Generic.List<string> { "1.21" }, TabTale.SoundLayer.Main);
		CCAction.MoveLocalY(m_CoverBG_02, 36, 0.8f,LeanTweenType.easeOutBack);


		yield return new WaitForSeconds(0.8f);
		CCAction.MoveLocalY(m_Bottom, 0.0f, 0.2f, LeanTweenType.linear);
		yield return new WaitForSeconds(0.2f);
		CCAction.ScaleTo(m_Talk, Vector3.one, 0.2f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.2f);
		dangban.enabled = false;
	}
	
	/// <summary>
	/// Input.multiTouchEnabled is set back to true here, although the scene manager turned it off
	/// when it registered.
	/// </summary>
	private void OnPhotoClick(CSStartItem item) {
		GameObject.Find ("MainCharacter").GetComponent<Animator> ().SetBool ("Loop", true);
		m_SelectedSingal.Dispatch(item.PhotoID);;
		StartCoroutine (MyDelayClose());
		Input.multiTouchEnabled = true;
	}

	/// <summary>
	/// The 0.3 s wait comes before ClosePopup, and dangban is switched off only after the close
	/// call.
	/// </summary>
	IEnumerator MyDelayClose() {
		dangban.enabled = true;
		yield return new WaitForSeconds (0.3f);
		ClosePopup();
		dangban.enabled = false;

	}

	
	#endregion
	

	
	protected override void OnButtonClick(CCButton button) {
		base.OnButtonClick(button);
		if (button.ButtonID == GameButtonID.Scene_Back) {
		}
	}
}
