/*
 * Loops a hint hand: it shows each sprite for four frames, can flash a click image on a chosen
 * sprite, and after each pass either tweens from fromPos to toPos and restarts from fromPos or
 * restarts at once. Every pass ends by starting a new handDown coroutine by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RestMiniGameEggDownHandView : MonoBehaviour {
	public Sprite[] sprites;
	public Vector3 fromPos;
	public Vector3 toPos;
	private Image image;
	private int index;
	public bool needMove;
	public bool needClick;
	public Image clickImage;
	/// <summary>
	/// Compared with index after it is incremented, so 1 fires once the first sprite's frames have
	/// passed.
	/// </summary>
	public int clickFrame;

	public float moveTime=1;
	void OnEnable () {
		image=GetComponent<Image>();
		image.sprite=sprites[0];
		index = 0;
		if (clickImage!=null) {
			clickImage.gameObject.SetActive (false);
		}
		if(needMove){
			transform.localPosition=fromPos;
		}
		StartCoroutine("handDown");
	}

	IEnumerator handDown(){
		while(index<sprites.Length){
		    image.sprite=sprites[index];
			index++;
            for (int i = 0; i < 4; i++)
            {
    			yield return new WaitForEndOfFrame();				
            }
			// Requires clickImage when needClick is set, since ClickEffect uses it without a null
			// check.
			if (needClick && clickFrame == index) {
				ClickEffect();
			}
		}
		index=0;
		if(needMove){
			LeanTween.moveLocal ( gameObject,toPos,moveTime).setOnComplete (()=>{
				transform.localPosition=fromPos;				
				StartCoroutine("handDown");		
			});
		}else{			
		    StartCoroutine("handDown");
		}
	}

    /// <summary>
    /// Cancels any earlier flash, then grows the image from 0.1 to full scale while fading it to
    /// zero alpha over 0.4 s, and hides it at the end.
    /// </summary>
    private void ClickEffect(){
		LeanTween.cancel (clickImage.gameObject);
		clickImage.gameObject.SetActive (true);
		clickImage.gameObject.transform.localScale = Vector3.one * 0.1f;
		Color color = clickImage.color;
		color.a = 1;
		clickImage.color = color;

		float timeDuration = 0.4f;
		LeanTween.alpha (clickImage.rectTransform, 0, timeDuration);
		LeanTween.scale (clickImage.gameObject, Vector3.one, timeDuration).setOnComplete (() => {
			clickImage.gameObject.SetActive (false);
		});
	}

    /// <summary>
    /// clickImage is set only in the inspector, so it is kept for the next enable; the hint loop
    /// (each pass a fresh coroutine, started by name) is stopped by name.
    /// </summary>
    void OnDisable(){
		if ( clickImage != null ) {
			LeanTween.cancel (clickImage.gameObject);
			clickImage.gameObject.SetActive (false);
		}
		LeanTween.cancel ( gameObject );
		StopCoroutine("handDown");
    }
}
