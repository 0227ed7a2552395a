/*
 * Walks three map characters back and forth between fixed local positions, each in its own endless
 * coroutine started in Start. Each leg flips the x scale so the character faces the way it moves,
 * tweens it with LeanTween, then waits for the walk plus a pause. Dispose stops the coroutines
 * stored in Start, cancels the tweens and drops the references.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MapRunningView : TabTale.GameView {
	public GameObject boy;
	public GameObject gril1;
	public GameObject gril2;
	Coroutine coroutine1;
	Coroutine coroutine2;
	Coroutine coroutine3;
	// Use this for initialization
	void Start () {
		coroutine1=StartCoroutine(runBoy());
		coroutine2=StartCoroutine(runGril1());
		coroutine3=StartCoroutine(runGril2());
	}

	IEnumerator runGril1()
	{
		while(true)
		{
			float waitTime=3f;
			float runTime=6;
			gril1.transform.localPosition=new Vector3(-920.8f,-404.6f,0);
			gril1.transform.localScale=new Vector3(1,1,1);
			LeanTween.moveLocal(gril1,new Vector3(-531.5f,-170.2f,0),runTime);
			// The wait covers the 6 s walk plus a 3 s pause, so the tween has finished before the
			// next leg starts.
			yield return new WaitForSeconds(waitTime+runTime);
			gril1.transform.localScale=new Vector3(-1,1,1);
			LeanTween.moveLocal(gril1,new Vector3(-920.8f,-404.6f,0),runTime);
			// The return leg waits twice as long, 18 s, so this character rests longer at its
			// start point.
			yield return new WaitForSeconds((waitTime+runTime)*2);
		}
	}

	IEnumerator runBoy()
	{
		while(true)
		{
			// The pause is redrawn each loop between 2 and 4 seconds, so the two runners' timing
			// varies from one loop to the next.
			float waitTime=3f+UnityEngine.Random.Range(-1f,1f);
			float runTime=10;
			boy.transform.localPosition=new Vector3(201.6f,-404.6f,0);
			boy.transform.localScale=new Vector3(-1,1,1);
			LeanTween.moveLocal(boy,new Vector3(656.5f,-92.8f,0),runTime);
			yield return new WaitForSeconds(waitTime+runTime);
			boy.transform.localScale=new Vector3(1,1,1);
			LeanTween.moveLocal(boy,new Vector3(201.6f,-404.6f,0),runTime);
			yield return new WaitForSeconds(waitTime+runTime);
		}
	}
	
	IEnumerator runGril2()
	{
		while(true)
		{
			float waitTime=3f+UnityEngine.Random.Range(-1f,1f);
			float runTime=10;
			gril2.transform.localPosition=new Vector3(650.2f,-74.3f,0);
			gril2.transform.localScale=new Vector3(-1,1,1);
			LeanTween.moveLocal(gril2,new Vector3(195.6f,-404.6f,0),runTime);
			yield return new WaitForSeconds(waitTime+runTime);
			gril2.transform.localScale=new Vector3(1,1,1);
			LeanTween.moveLocal(gril2,new Vector3(650.2f,-74.3f,0),runTime);
			yield return new WaitForSeconds(waitTime+runTime);
		}
	}
	public void Dispose()
	{
		StopCoroutine(coroutine1);
		StopCoroutine(coroutine2);
		StopCoroutine(coroutine3);
		LeanTween.cancel(boy);
		LeanTween.cancel(gril1);
		LeanTween.cancel(gril2);
		boy=null;
		gril1=null;
		gril2=null;
	}
}
