/*
 * Runs the gift popup. After a short idle wait the gift opens by itself and its star objects fly
 * off. After a fixed delay the popup closes and announces either a level-up or the end of the gold
 * flight. Each non-star GameGoldMoveView1 that finishes its flight dispatches
 * GiftOneGoldMoveFinishSignal, which ProcessIncrease handles by redrawing the level bar from the
 * injected GameRecordStateModel and, through CheckIsUpdate, promoting the player when the fan
 * count reaches the next threshold in ScoreList. That writes new bounds into the shared model and
 * sets isLevelUp, which SendSignal reads when the popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using TabTale;
using FileMappings;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;

/// <summary>
/// Clicks and back presses both go through OnButtonClicked to OpenGift, which acts only while
/// isFirstClick is set.
/// </summary>
public class GameGiftView : GameView,IPointerClickHandler,IBackButtonListener
{

	[Inject]
	public SoundManager soundManager { get; set; }

	[Inject]
	public IBackButtonService backButtonService { get; set; }

	[Inject]
	public GiftGoldMoveFinishSignal				giftGoldMoveFinishSignal	{ get; set; }

	[Inject]
	public GiftOneGoldMoveFinishSignal			oneMoveFinishSignal	{ get; set; }

	[Inject]
	public GameData 			gameData { get; set; }

	[Inject]
	public GameRecordStateModel recordStateModel {get; set;}

	[Inject]
	public LevelUpSignal        levelUpSignal{ get; set; }

	[Inject]
	public GamePluginManager pluginManager { get; set; }

	/// <summary>
	/// Their GameGoldMoveView1 is switched off in Start and on in OpenGift, so their flight timers
	/// only count once the gift opens.
	/// </summary>
	public GameObject[] star;

	public Image LVPower;
	public Text LVText;
	public Image playerIcon;
	private GameObject top;
	private GameObject bg;
	private GameObject lighting;
	private GameObject lighting1;
	private Animation mAnimation;
	/// <summary>
	/// Set by CheckIsUpdate when the model's level rises; SendSignal reads it to dispatch
	/// LevelUpSignal instead of GiftGoldMoveFinishSignal.
	/// </summary>
	private bool isLevelUp;
	/// <summary>
	/// Gate for OpenGift: PlayIdleAnim sets it and OpenGift clears it before doing anything, so the
	/// opening plays at most once per set.
	/// </summary>
	private bool isFirstClick;
	/// <summary>
	/// Fan thresholds filled by AddScoreList; for level i, entry i is the upper bound and entry i -
	/// 1 the lower bound.
	/// </summary>
	private ArrayList ScoreList = new ArrayList();
	private ArrayList HeartScoreList = new ArrayList();
	private int recordFans;
	private int lastLevelPoint;
	private int curLevelPoint;
	private int curLevel;
	private float needTime;
	public bool isDanceGift;
	public GameObject mapStar;
	public GameObject starPar;
	private bool isAddValue;

	#region IGameView implementation

	protected override void OnRegister ()
	{
		base.OnRegister();
		
		// Every landed coin redraws the bar and may level the player up; removed again in
		// OnUnRegister.
		oneMoveFinishSignal.AddListener(ProcessIncrease);

		SubscribeToBackButtonEvent();

		recordFans = recordStateModel.fansValue;
		lastLevelPoint = recordStateModel.lastLevelPoint;
		curLevelPoint = recordStateModel.currentLevelPoint;
	}

	protected override void OnUnRegister()
	{
		if (mAnimation != null)
		{
			mAnimation = null;
		}

		LVText = null;
		LVPower = null;
		ScoreList = null;
		
		oneMoveFinishSignal.RemoveListener(ProcessIncrease);
		
		UnSubscribeFromBackButtonEvent();

		Resources.UnloadUnusedAssets ();
		GC.Collect ();
		
		base.OnUnRegister();
	}

	#endregion

	// Use this for initialization
	void Start () 
	{
		AddScoreList();

		top = transform.FindChild("Gift_Top").gameObject;
		bg = GameObject.Find("Gift_Bg");
		lighting = GameObject.Find("GiftLighting");
		// The glow stays hidden and its rotation off until PlayIdleAnim turns both on after 0.7 s.
		lighting.SetActive(false);
		lighting1 = GameObject.Find("GiftLighting (1)");
		lighting1.GetComponent<UIAutoRotate>().enabled = false;

		foreach(GameObject iStar in star)
		{
			iStar.GetComponent<GameGoldMoveView1>().enabled = false;
		}
		
		mAnimation = gameObject.GetComponent<Animation> ();
		
		// Fill is progress inside the current level, (fans - lastLevelPoint) / (currentLevelPoint
		// - lastLevelPoint); e.g. 1000 fans between 380 and 2400 gives 620 / 2020 ≈ 0.31. Not
		// clamped here.
		LVPower.fillAmount = (recordStateModel.fansValue - recordStateModel.lastLevelPoint) * 1.0f / (recordStateModel.currentLevelPoint - recordStateModel.lastLevelPoint);
		LVText.text = "LV." + recordStateModel.levelValue.ToString();
		curLevel = recordStateModel.levelValue;
		
		StartCoroutine (setPlayerIcon ());

		StartCoroutine(PlayIdleAnim());
	}

	/// <summary>
	/// Resolves the avatar's local path from the plugin manager and waits on its download
	/// coroutine, which hands the texture to ProcessImageDownloadFinished.
	/// </summary>
	private IEnumerator setPlayerIcon()
	{
		string pImagePath = pluginManager.GetTexturePersistentDataPath (pluginManager.characterAvatarImagePath);
		yield return StartCoroutine (pluginManager.ProcessDownloadImage(pImagePath, ProcessImageDownloadFinished));
	}

	private void ProcessImageDownloadFinished(Texture2D pTex)
	{
		// A null texture leaves the icon's current sprite in place.
		if (pTex != null)
		{
			// Uses the whole texture with a bottom-left pivot, then forces the icon to 80 by 80
			// whatever the image size.
			playerIcon.sprite = Sprite.Create(pTex, new Rect(0f, 0f, (float)pTex.width, (float)pTex.height), Vector2.zero);
			playerIcon.GetComponent<RectTransform>().SetSize(new Vector2(80, 80));
		}
	}

	/// <summary>
	/// Gives the idle animation 0.7 s, then lights up and opens the gift without waiting for a
	/// click.
	/// </summary>
	private IEnumerator PlayIdleAnim()
	{
		yield return new WaitForSeconds(0.7f);
		
		isFirstClick = true;
		lighting.SetActive(true);
		lighting1.GetComponent<UIAutoRotate>().enabled = true;
		
		OpenGift();
	}

	public void OnPointerClick(PointerEventData eventData)
	{	
		Debug.Log("pointer");
		OnButtonClicked();
	}

	public void OnButtonClicked()
	{	
		if(isFirstClick)
		{
			OpenGift();
		}
	}

	private void OpenGift()
	{
		if(!isFirstClick)
			return;
		
		isFirstClick = false;
		// Ends the idle clip so the opening clip starts from its beginning.
		mAnimation.Stop();

		foreach(GameObject iStar in star)
		{
			iStar.GetComponent<GameGoldMoveView1>().enabled = true;
		}

		mAnimation.Play("GiftOpenAnimation");
		// All close timing hangs on this coroutine: about 5 s for a dance gift and 7 s otherwise,
		// then SendSignal.
		StartCoroutine("PlayParticle");

		soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);
	}

	private IEnumerator PlayParticle()
	{
		yield return new WaitForSeconds(0.5f);
		starPar.SetActive(true);
		yield return new WaitForSeconds(4.5f);

		// A dance gift closes its popup straight after the 5 s. Otherwise the map star is shown
		// and given its flight, and the ordinary popup closes 2 s later. Both popups are found by
		// clone name and must exist at that moment.
		if(isDanceGift)
		{
			GameObject.Find("GiftDance(Clone)").GetComponent<AppModalView>().Close();
		}
		else
		{
			mapStar.SetActive(true);
			mAnimation.Play ("GiftMapStar");
			mapStar.GetComponent<GameGoldMoveView1>().enabled = true;
			yield return new WaitForSeconds(2.0f);
			GameObject.Find("Gift(Clone)").GetComponent<AppModalView>().Close();
		}

		// Runs only after the popup has closed, so isLevelUp reflects every coin that landed
		// before then.
		SendSignal();
	}

	private void SendSignal()
	{
		if (isLevelUp)
		{
			levelUpSignal.Dispatch();
		}
		else
		{
			giftGoldMoveFinishSignal.Dispatch();
		}
	}

	/// <summary>
	/// Sixteen ascending thresholds, entries 0 to 15; reaching the last one, 48350, makes
	/// CheckIsUpdate cap the level at 16.
	/// </summary>
	private void AddScoreList()
	{
		ScoreList.Add(0);
		ScoreList.Add(380);
		ScoreList.Add(2400);
		ScoreList.Add(5150);
		ScoreList.Add(7000);
		ScoreList.Add(8850);
		ScoreList.Add(10700);
		ScoreList.Add(12550);
		ScoreList.Add(14400);
		ScoreList.Add(16350);
		ScoreList.Add(20250);
		ScoreList.Add(24150);
		ScoreList.Add(28050);
		ScoreList.Add(31950);
		ScoreList.Add(38100);
		ScoreList.Add(48350);
	}

	/// <summary>
	/// Called once per landed coin. It first draws the bar for the current bounds, clamped to 1 so
	/// overshoot shows as full, and stops there at level 16.
	/// </summary>
	private void ProcessIncrease()
	{
		float process = (recordStateModel.fansValue - recordStateModel.lastLevelPoint) * 1.0f / (recordStateModel.currentLevelPoint - recordStateModel.lastLevelPoint);
		if(process >= 1)
		{
			process = 1;
		}
		LVPower.fillAmount = process;
		
		if(recordStateModel.levelValue == 16)
		{
			return;
		}
		
		// After a possible level-up the bar is redrawn against the new bounds without clamping.
		// For example, 3000 fans with bounds 380 to 2400 first shows 1. CheckIsUpdate then moves
		// to level 3 with bounds 2400 to 5150, giving 600 / 2750 ≈ 0.22.
		CheckIsUpdate();
		LVPower.fillAmount = (recordStateModel.fansValue - recordStateModel.lastLevelPoint) * 1.0f / (recordStateModel.currentLevelPoint - recordStateModel.lastLevelPoint);
		LVText.text = "LV." + recordStateModel.levelValue.ToString();
	}

	private IEnumerator ProcessIncreaseAnim()
	{
		yield return new WaitForSeconds(1.6f);

		float value = 0;
		float tempValue = 0;
		float averageValue = 0;
		float process = 0;

		value = recordFans;
		
		if(recordStateModel.levelValue == 16)
		{
			LVPower.fillAmount = 1;
			LVText.text = "LV." + recordStateModel.levelValue.ToString();
		}
		else
		{
			while(value < recordStateModel.fansValue)
			{
				value += averageValue;
				
				if(value >= curLevelPoint)
				{
					lastLevelPoint = curLevelPoint;
					curLevel = ScoreList.IndexOf(curLevelPoint) + 1;
					curLevelPoint = (int)ScoreList[curLevel];
					
					if(curLevel == 16)
					{
						LVPower.fillAmount = 1;
						LVText.text = "LV." + curLevel.ToString();
						yield return new WaitForSeconds(0.5f);
						GameObject.Find("Gift(Clone)").GetComponent<AppModalView>().Close();
						SendSignal();
						yield return null;
					}
					
					LVText.text = "LV." + curLevel.ToString();
				}
				
				process = (value - lastLevelPoint) * 1.0f / (curLevelPoint - lastLevelPoint);
				LVPower.fillAmount = process;
				yield return new WaitForSeconds(0.03f);
			}

			process = (recordStateModel.fansValue - lastLevelPoint) * 1.0f / (curLevelPoint - lastLevelPoint);
			LVPower.fillAmount = process;

			yield return new WaitForSeconds(0.3f);
			GameObject.Find("Gift(Clone)").GetComponent<AppModalView>().Close();
			SendSignal();
		}
	}

	/// <summary>
	/// Acts only once fans reach the current upper bound. It scans ScoreList for the first
	/// threshold above the fan count, which becomes the upper bound, with the entry before it as
	/// the lower bound and its index as the level. For example, 3000 fans stops at index 3 (5150),
	/// giving level 3 with bounds 2400 to 5150. lastLevel keeps the level held before the change.
	/// </summary>
	private void CheckIsUpdate()
	{
		if (recordStateModel.fansValue >= recordStateModel.currentLevelPoint)
		{
			for (int i = 0; i < ScoreList.Count; i++)
			{
				if (recordStateModel.fansValue < (int)ScoreList [i])
				{
					recordStateModel.lastLevelPoint = (int)ScoreList [i - 1];
					recordStateModel.currentLevelPoint = (int)ScoreList [i];
					recordStateModel.lastLevel = recordStateModel.levelValue;
					recordStateModel.levelValue = i;
					
					isLevelUp = true;

					return;
				}
				else if(recordStateModel.fansValue >= 48350)
				{	
					// From 48350 fans no list entry is above the count, so the level caps at 16.
					if(recordStateModel.levelValue == 16)
						return;

					// At or past the final threshold the level becomes 16 with bounds 48350 and
					// 49350; on the next loop pass the level check above returns.
					recordStateModel.lastLevelPoint = (int)ScoreList [ScoreList.Count - 1];
					recordStateModel.currentLevelPoint = 49350;
					recordStateModel.lastLevel = recordStateModel.levelValue;
					recordStateModel.levelValue = 16;
					
					isLevelUp = true;
				}
			}//for
			
			recordStateModel.lastLevel = recordStateModel.levelValue;
		}
	}

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener(this);
	}
	
	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}
	
	#region IBackButtonListener implementation
	/// <summary>
	/// Treats back like a tap on the gift and always returns true.
	/// </summary>
	public bool HandleBackButtonPress()
	{	
		OnButtonClicked();
		return true;
	}
	#endregion
}

/// <summary>
/// Payload-free signal that SendSignal dispatches instead of GiftGoldMoveFinishSignal when
/// CheckIsUpdate raised the level.
/// </summary>
public class LevelUpSignal : Signal
{
}
