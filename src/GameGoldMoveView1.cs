/*
 * Flies a coin or star to a target object. Once enabled, Update counts up to flyTime, then a 0.8 s
 * LeanTween move, rotation and shrink carry it to targetObject. Coins (isStar false) then dispatch
 * GiftOneGoldMoveFinishSignal, which the gift view uses to redraw its level bar; stars only
 * animate. On arrival the object is scaled to zero, and IconAnimation and the particle effect
 * restart with a sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using FileMappings;
using UnityEngine.UI;
using strange.extensions.signal.impl;

public class GameGoldMoveView1 : GameView
{
	private float addTime = 0;
	public float flyTime;
	public ParticleSystem particle;
	public Animation IconAnimation;
	public bool isStar;
	public GameObject targetObject;

	bool isAuto = true;
	bool isCanClick = true;

	[Inject]
	public SoundManager soundManager { get; set; }

	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public GiftOneGoldMoveFinishSignal			oneMoveFinishSignal	{ get; set; }

	#region IGameView implementation

	protected override void OnRegister ()
	{	
		if(transform.name.Contains("Map"))
		{
			Image mImage = transform.GetComponent<Image>();
		}
	}
	
	protected override void OnUnRegister()
	{
		if(IconAnimation != null)
		{
			IconAnimation = null;
		}
	}

	#endregion

	void Start () 
	{	
		if(isStar)
			transform.GetComponentInChildren<ParticleSystem>().Play();
	}
	
	/// <summary>
	/// addTime only grows while the component is enabled, so the delay counts from enabling;
	/// clearing isAuto makes the flight start just once.
	/// </summary>
	void Update () 
	{
		if(isAuto)
		{
			addTime += Time.deltaTime;
			
			if(addTime > flyTime)
			{
				FlyToTarget();
				
				isCanClick = false;
				isAuto = false;
			}
		}
	}

	private IEnumerator StartToTarget()
	{
		transform.GetComponentInChildren<ParticleSystem>().Play();

		if(!isStar)
		{
			LeanTween.move(gameObject, targetObject.transform.position, 0.8f);
			LeanTween.rotateZ(gameObject, 15, 0.8f);
			LeanTween.scale(gameObject, Vector3.one * 0.7f, 0.8f);
			
			yield return new WaitForSeconds(0.8f);
			
			oneMoveFinishSignal.Dispatch();
		}
		else
		{
			LeanTween.move(gameObject, targetObject.transform.position, 0.8f);
			LeanTween.rotateZ(gameObject, 15, 0.8f);
			LeanTween.scale(gameObject, Vector3.one * 0.5f, 0.8f);
			
			yield return new WaitForSeconds(0.8f);
		}
		
		// Hiding by zero scale keeps the object alive so this coroutine can finish the effects
		// below.
		gameObject.transform.localScale = Vector3.zero;

		// Stopping first makes Play restart the animation and particles from their beginning even
		// if they were already running.
		if(IconAnimation.isPlaying)
		{
			IconAnimation.Stop();
		}

		if(particle.isPlaying)
		{
			particle.Stop();
		}

		soundManager.PlaySound(new List<string>{"1.03"}, SoundLayer.Main, false);
		IconAnimation.Play();
		particle.Play();
		transform.GetComponentInChildren<ParticleSystem>().Stop();
	}

	private void FlyToTarget()
	{
		transform.GetComponentInChildren<ParticleSystem>().Play();
		StartCoroutine(StartToTarget());
	}
}

public class GiftGoldMoveFinishSignal : Signal
{
}

public class GiftOneGoldMoveFinishSignal : Signal
{
}
