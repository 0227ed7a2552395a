/*
 * Spawns roses that fly along random spline paths while the rose signal is on. Signal value 0
 * restarts the spawner coroutine, 1 ends its loop, and 2 destroys every child object that has a
 * BoxCollider. The signal is ignored while the grandparent object is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class ShowDropRoseView : GameView
{
	[Inject]
	public GameData gameData{
		get;
		set;
	}
	
	public GameObject rosePrefab;
	private bool isEffectShow = false;
	private Coroutine roseCoroutine;
	
	///--调整位置用------
	public float factor = 100f;
	private List<List<Vector3>> recordVecs;

	protected override void OnRegister()
	{
		base.OnRegister();
		gameData.showEffectRoseSingal.AddListener(ShowRoseEffectEvent);
		recordVecs = new List<List<Vector3>>();
	}

	protected override void OnUnRegister()
	{
		gameData.showEffectRoseSingal.RemoveListener(ShowRoseEffectEvent);
		base.OnUnRegister();
	}
	
	/// 显示或者关闭掉落效果
	private void ShowRoseEffectEvent(int pShow){
		if(!transform.parent.parent.gameObject.activeSelf)
			return;
		switch(pShow){
			case 0:
				// A running spawner is stopped first, so only one spawns roses.
				if (roseCoroutine != null)
					StopCoroutine(roseCoroutine);
				roseCoroutine = StartCoroutine(StartPlayRoseEffect());
				break;
			case 1:
				isEffectShow = false;
				break;
			case 2:
				BoxCollider[] pColiderArr = transform.GetComponentsInChildren<BoxCollider>();
				for(int i = 0;i < pColiderArr.Length; i ++){
					Destroy(pColiderArr[i].gameObject);
				}
				break;
		}
	}
	
	/// 开始播放效果
	private IEnumerator StartPlayRoseEffect(){
		isEffectShow = true;
		float pTime = 0f;
		while(isEffectShow){
			if(pTime < Time.time){
				// Each spawn sets the next one 0.1 to 0.5 seconds later; the time is checked every
				// frame until isEffectShow is cleared.
				pTime = Time.time + Random.Range(0.1f,0.5f);
				CreateRose();
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// 这部分都是为了能领玫瑰旋转一圈------
	private void CreateRose(){
		GameObject pRoseObj = Instantiate(rosePrefab);
		pRoseObj.transform.SetParent(transform);
		pRoseObj.transform.localPosition = Vector3.right * Random.Range(-1f,1f);
		pRoseObj.transform.LookAt(Vector3.up * Random.Range(1f,1.8f));
		pRoseObj.transform.localEulerAngles += Vector3.up * Random.Range(0f,180f);
		//---
		Vector3 pRoseStartVec = new Vector3(Random.Range(-1f,1f),Random.Range(0.2f,1f),Random.Range(-0.2f,0f));
		Vector3 pRoseEndVec = new Vector3(Random.Range(-1.5f,1.5f),0f,Random.Range(-4f,-7f));
		List<Vector3> pList = new List<Vector3>();
		pList.Add(pRoseStartVec);
		float pAddHeight = Random.Range(1.5f,2.2f);
		// Both middle control points sit at one random height h of 1.5 to 2.2; e.g. start (0.5,
		// 0.6, -0.1) and end (-1, 0, -5) give (1.05, h, -1.53) and (0.45, h, -3.57).
		pList.Add(new Vector3((pRoseStartVec.x - pRoseEndVec.x) * 0.7f, pAddHeight, (pRoseStartVec.z + pRoseEndVec.z) * 0.3f));
		pList.Add(new Vector3((pRoseStartVec.x - pRoseEndVec.x) * 0.3f, pAddHeight, (pRoseStartVec.z + pRoseEndVec.z) * 0.7f));
		pList.Add(pRoseEndVec);
		//---防止LeanTween 回头，补充一个位置
		pList.Add(pRoseEndVec);
		
		if(pList.Count < 4){
			return;
		}
		recordVecs.Add(pList);
		// The path points are local to this object, end on the end point given twice, and take 1
		// to 2 seconds to travel.
		LeanTween.moveSplineLocal(pRoseObj,pList.ToArray(),Random.Range(1f,2f));
	}
}
