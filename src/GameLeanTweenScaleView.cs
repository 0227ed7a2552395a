/*
 * Scales a UI element from initScale to targetScale with LeanTween while the component is enabled,
 * optionally scaling back and repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1. 在 mLeanTweenType 中，选中 EaseInOutBack。
/// 2. 设置 initScale，速度 time，targetScale 。
/// 3. 勾选 isLoop，为循环播放。
/// 4. 如果要做呼吸效果，勾选 isPingPong。
/// 5. 如果要开始时间有延迟，请设置 delay 的时间（秒）
/// </summary>
public class GameLeanTweenScaleView : MonoBehaviour {
	public Vector3 initScale;
	public Vector3 targetScale;
	public float time;
	public LeanTweenType	mLeanTweenType;
	public bool isLoop;
	public float delay;
	public bool isPingPong;


	/// <summary>
	/// Guards OnEnable so that only one ChangeScale run is started.
	/// </summary>
	private bool isPlay;

	void OnEnable()
	{
		if (!this.isPlay) 
		{
			this.isPlay = true;
			this.StartCoroutine ("ChangeScale");
		}
	}

	void OnDisable()
	{
		this.isPlay = false;
		this.StopCoroutine ("ChangeScale");
	}

	IEnumerator ChangeScale()
	{
		if (this.delay != 0) 
		{
			yield return new WaitForSeconds (this.delay);
			// Clearing delay makes it apply only to the first run, so later loops and re-enables
			// start at once.
			this.delay = 0;
		}
		this.transform.localScale = this.initScale;
		LeanTween.scale (this.GetComponent<RectTransform>(), this.targetScale, this.time).setEase (this.mLeanTweenType);
		yield return new WaitForSeconds(this.time);
		if (this.isPingPong) 
		{
			LeanTween.scale (this.GetComponent<RectTransform>(), this.initScale, this.time).setEase (this.mLeanTweenType);
			yield return new WaitForSeconds(this.time);
		}
		if (this.isLoop) {
			// Each loop starts a fresh coroutine by name, which OnDisable's StopCoroutine of that
			// name still stops. With time 0.5 and isPingPong set, one cycle lasts 1 second.
			this.StartCoroutine ("ChangeScale");
		}
	}		
}
