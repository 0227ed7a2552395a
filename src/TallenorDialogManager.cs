/*
 * Drives six speech-bubble panels, for mentor, judge and player on a left and a right side. A
 * panel slides in from off-screen and pops its text bubble open. It then waits for a timeout, a
 * finger lift or its OK button, pops the bubble shut and slides out. The first registered instance
 * becomes the static Instance and resets every panel to its hidden state, and callers chain the
 * coroutines, usually through ShowAutoCloseDialogAfterMove. Each wait's outcome goes out on
 * buttonClickedSignal, while the shared timeCount field holds the current deadline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TabTale;
using strange.extensions.signal.impl;

public class TallenorDialogManager : TabTale.GameView
{
	public GameObject mentorDialogLeft;
	public GameObject mentorLeftTxtParent;
	public Text mentorLeftText;
	public GameObject mentorDialogRight;
	public GameObject mentorRightTxtParent;
	public Text mentorRightText;
	public GameObject judgeDialogLeft;
	public GameObject judgeLeftTxtParent;
	public Text judgeLeftText;
	public GameObject judgeDialogRight;
	public GameObject judgeRightTxtParent;
	public Text judgeRightText;
	public GameObject playerDialogLeft;
	public GameObject playerLeftTxtParent;
	public Text playerLeftText;
	public GameObject playerDialogRight;
	public GameObject playerRightTxtParent;
	public Text playerRightText;

	[Inject]
	public SoundManager soundManager { get; set; }

	/// <summary>
	/// Set by the first instance to register; any later instance removes itself.
	/// </summary>
	private static TallenorDialogManager instance = null;
	public static TallenorDialogManager Instance {
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Dispatched at the end of each ShowAutoCloseDialog with true if the OK button ended it, false
	/// if the timeout or a finger lift did.
	/// </summary>
	public Signal<bool> 						buttonClickedSignal 			= new Signal<bool>	();

	/// <summary>
	/// Deadline in Time.time seconds for the waiting dialog; zero ends the wait at its next check.
	/// Being a single field, every ShowAutoCloseDialog running at once reads and ends on the same
	/// value.
	/// </summary>
	public float timeCount = 0.0f;

	// Use this for initialization
	protected override void OnRegister()
	{	
		base.OnRegister();
		
		// Destroy(this) removes only this component, and returning skips InitDialogUIs so the
		// existing instance's panels are untouched.
		if (instance != null) {
			Destroy (this);
			return;
		}
		
		instance = this;
		
		InitDialogUIs ();
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister();
	}

	/// <summary>
	/// Each panel is put 900 units off its side, with TxtParent at zero scale so the bubble stays
	/// hidden until a scale-in. Its hand tip and OK button are hidden. The Text fields are replaced
	/// by the first Text found under each panel. Every panel needs a TxtParent child holding
	/// HandTip and Image_Button.
	/// </summary>
	public void InitDialogUIs()
	{
		mentorDialogLeft.transform.localPosition = Vector3.left * 900;
		mentorLeftTxtParent = mentorDialogLeft.transform.FindChild("TxtParent").gameObject;
		mentorLeftTxtParent.transform.localScale = Vector3.zero;
		mentorLeftText = mentorDialogLeft.GetComponentInChildren<Text> ();
		mentorLeftTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		mentorLeftTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);

		mentorDialogRight.transform.localPosition = Vector3.right * 900;
		mentorRightTxtParent = mentorDialogRight.transform.FindChild("TxtParent").gameObject;
		mentorRightTxtParent.transform.localScale = Vector3.zero;
		mentorRightText = mentorDialogRight.GetComponentInChildren<Text> ();
		mentorRightTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		mentorRightTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);

		judgeDialogLeft.transform.localPosition = Vector3.left * 900;
		judgeLeftTxtParent = judgeDialogLeft.transform.FindChild("TxtParent").gameObject;
		judgeLeftTxtParent.transform.localScale = Vector3.zero;
		judgeLeftText = judgeDialogLeft.GetComponentInChildren<Text> ();
		judgeLeftTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		judgeLeftTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);
		
		judgeDialogRight.transform.localPosition = Vector3.right * 900;
		judgeRightTxtParent = judgeDialogRight.transform.FindChild("TxtParent").gameObject;
		judgeRightTxtParent.transform.localScale = Vector3.zero;
		judgeRightText = judgeDialogRight.GetComponentInChildren<Text> ();
		judgeRightTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		judgeRightTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);

		playerDialogLeft.transform.localPosition = Vector3.left * 900;
		playerLeftTxtParent = playerDialogLeft.transform.FindChild("TxtParent").gameObject;
		playerLeftTxtParent.transform.localScale = Vector3.zero;
		playerLeftText = playerDialogLeft.GetComponentInChildren<Text> ();
		playerLeftTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		playerLeftTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);
		
		playerDialogRight.transform.localPosition = Vector3.right * 900;
		playerRightTxtParent = playerDialogRight.transform.FindChild("TxtParent").gameObject;
		playerRightTxtParent.transform.localScale = Vector3.zero;
		playerRightText = playerDialogRight.GetComponentInChildren<Text> ();
		playerRightTxtParent.transform.FindChild("HandTip").gameObject.SetActive(false);
		playerRightTxtParent.transform.FindChild("Image_Button").gameObject.SetActive(false);
	}

	#region move scale trails

	/// <summary>
	/// Writes to the first Text under the panel, the same one InitDialogUIs stores.
	/// </summary>
	public void	SetTxtContent(GameObject pDialogUI, string pContent)
	{
		Text pText = pDialogUI.GetComponentInChildren<Text>();
		pText.text = pContent;
	}

	public void EnableOkButton(GameObject pDialogUI, bool pEnable)
	{	
		pDialogUI.transform.FindChild("TxtParent").FindChild("Image_Button").gameObject.SetActive(pEnable);
	}
	
	/// <summary>
	/// Slide in, auto-close wait and slide out run in order, each awaited, and a null or empty text
	/// keeps what the panel already shows. The hand tip defaults off here, unlike
	/// ShowAutoCloseDialog. With pTime 5 and no tap the whole sequence takes about 5.9 s.
	/// </summary>
	public IEnumerator ShowAutoCloseDialogAfterMove(GameObject pDialogUI, float pTime, string pText = "", bool pShowTip = false)
	{
		if (!string.IsNullOrEmpty (pText))
		{
			SetTxtContent (pDialogUI, pText);
		}
		yield return StartCoroutine(ShowDialogByMove (pDialogUI));
		yield return StartCoroutine (ShowAutoCloseDialog (pDialogUI, pTime, pShowTip));
		yield return StartCoroutine(HideDialogByMove (pDialogUI));
	}

	public IEnumerator ShowDialogByMove(GameObject pDialogUI)
	{
		this.soundManager.PlaySound(new List<string>{"1.21"}, SoundLayer.Main, false);

		// Target x is -370 for the three left panels and +370 for any other object; the 0.3 s wait
		// matches the tween.
		LeanTween.moveLocal(pDialogUI, GetShowPos(pDialogUI), 0.3f);
		yield return new WaitForSeconds(0.3f);
	}

	public IEnumerator HideDialogByMove(GameObject pDialogUI)
	{
		this.soundManager.PlaySound(new List<string>{"1.21"}, SoundLayer.Main, false);

		LeanTween.moveLocal(pDialogUI, GetHidePos(pDialogUI), 0.3f);
		yield return new WaitForSeconds(0.3f);
	}
	
	/// <summary>
	/// Pops the bubble to full size with an overshoot ease; HideDialogTxtByScale reverses it with
	/// easeInBack.
	/// </summary>
	public IEnumerator ShowDialogTxtByScale(GameObject pDialogUI)
	{
		GameObject pScaleParent = pDialogUI.transform.FindChild("TxtParent").gameObject;
		LeanTween.scale (pScaleParent, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
		this.soundManager.PlaySound(new List<string>{"1.16"}, SoundLayer.Main, false);
		yield return new WaitForSeconds(0.3f);
	}
	
	public IEnumerator HideDialogTxtByScale(GameObject pDialogUI)
	{
		GameObject pScaleParent = pDialogUI.transform.FindChild("TxtParent").gameObject;
		LeanTween.scale (pScaleParent, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds(0.3f);
	}

	public IEnumerator ShowAutoCloseDialog(GameObject pDialogUI, float pTime, bool pShowTip = true)
	{
		// The deadline is set before the 0.3 s pop-in, so the pop-in counts toward pTime.
		timeCount = Time.time + pTime;
		
		GameObject pScaleParent = pDialogUI.transform.FindChild("TxtParent").gameObject;
		LeanTween.scale (pScaleParent, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
		this.soundManager.PlaySound(new List<string>{"1.16"}, SoundLayer.Main, false);

		yield return new WaitForSeconds (0.3f);

		GameObject pTipUI = pScaleParent.transform.FindChild("HandTip").gameObject;
		bool pTipShowed = false;
		// A finger lift anywhere ends the wait with a click sound but leaves pButtonClicked false.
		Action<FingerUpEvent> pAction = (gesture) =>
		{
			timeCount = 0;
			this.soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
		};

		bool pButtonClicked = false;
		Button pButton = pScaleParent.transform.FindChild("Image_Button").GetComponent<Button>();
		// Only the OK button marks the wait as clicked.
		pButton.onClick.AddListener (()=>{
			timeCount = 0;
			pButtonClicked = true;
		});
		
		TallenorSignals.UpEventSignal.AddListener (pAction);
		
		// Checked once per frame. The hand tip appears once fewer than 4 s remain: with pTime 10
		// after about 6 s, and at the first check when pTime is 4 or less.
		while (timeCount > Time.time)
		{
			if (pShowTip && pTipShowed == false && timeCount < Time.time + 4f)
			{
				pTipShowed = true;
				pTipUI.SetActive(true);
			}
			yield return new WaitForEndOfFrame ();
		}

		// Removes this wait's button handler, with any other runtime listener on that button, and
		// the finger handler, so neither fires during a later wait.
		pButton.onClick.RemoveAllListeners ();
		
		TallenorSignals.UpEventSignal.RemoveListener (pAction);
		
		pTipUI.SetActive (false);
		
		LeanTween.scale (pScaleParent, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);
		yield return new WaitForSeconds (0.3f);

		buttonClickedSignal.Dispatch (pButtonClicked);
	}

	/// <summary>
	/// Any object other than the three left panels counts as a right panel.
	/// </summary>
	private Vector3 GetShowPos(GameObject pUI)
	{
		Vector3 pShowPos = pUI == mentorDialogLeft || pUI == judgeDialogLeft || pUI == playerDialogLeft ? Vector3.left * 370 : Vector3.right * 370;
		return pShowPos;
	}
	
	private Vector3 GetHidePos(GameObject pUI)
	{
		// Same split as GetShowPos, returning to the ±900 off-screen spots set in InitDialogUIs.
		Vector3 pHidePos = pUI == mentorDialogLeft || pUI == judgeDialogLeft || pUI == playerDialogLeft ? Vector3.left * 900 : Vector3.right * 900;
		return pHidePos;
	}
	#endregion
}
