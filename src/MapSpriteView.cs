/*
 * Plays spriteList as a frame animation on this object's Image at framesPerSecond, using either
 * game time or real time. A delay counted down in FixedUpdate holds playback until it runs out.
 * Each time enough time has built up, the next sprite is shown, looping back to the first after
 * the last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// MapSpriteView
/// </summary>
public class MapSpriteView : MonoBehaviour {
	Sprite mSprite;
	public List<Sprite> spriteList;
	
	private int initIndex;
	
	private int maxIndex;
	//该UV动画在每一秒钟内播放几帧
	public int framesPerSecond;
	public bool IsRealTime;
	public bool mSnap = true;
	public float delaySeconds;//延迟时间开始播放
	bool isComplate;//已经播放完毕
	protected float mDelta = 0f;
	int mIndex = 0;
	float mStartTime = 0f;

	void Start () {
		if (mSprite == null) mSprite = GetComponent<Image>().sprite;
		
		initIndex = 0;
		maxIndex = spriteList.Count;
		
		if (IsRealTime) mStartTime = Time.realtimeSinceStartup;
	}
	
	void OnApplicationPause (bool paused)
	{
		// After a pause the real-time start is reset, so the time spent paused is not added to
		// mDelta.
		if(!paused) 
			mStartTime = Time.realtimeSinceStartup;
	}
	
	void Update ()
	{
		if(spriteList.Count>1&&Application.isPlaying && framesPerSecond > 0)
		{
			// The real-time start follows the clock while the delay counts down, so the delay
			// isn't played as frames when it ends.
			if(delaySeconds>0)
			{
				mStartTime = Time.realtimeSinceStartup;
				return;
			}
			if (IsRealTime)
			{
				mDelta += Time.realtimeSinceStartup - mStartTime;
				mStartTime = Time.realtimeSinceStartup;
			}
			else
			{
				mDelta += Time.smoothDeltaTime;
			}


			// Example: at 10 fps a frame lasts 0.1 s, so with mDelta at 0.13 one frame advances
			// and 0.03 carries over. Only one frame advances per Update, even if more time has
			// built up.
			float rate = 1f / framesPerSecond;
			
			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;
				if (++mIndex >= spriteList.Count) 
					mIndex = 0;
				
                this.GetComponent<Image> ().sprite = spriteList [mIndex];
				
				if (mSnap) 
					this.GetComponent<Image>().SetNativeSize();

			}
			// isComplate is set once the last index is reached, and nothing here ever clears it.
			if(mIndex>=maxIndex-1)
			{
				isComplate=true;
			}
		}

	}
	
	void FixedUpdate()
	{
		if(delaySeconds>0)
				delaySeconds-=Time.fixedDeltaTime;
	}
}
