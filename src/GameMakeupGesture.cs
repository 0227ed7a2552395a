/*
 * Plays a hand hint: showGesture restarts a coroutine that tweens the object toward a target with
 * LeanTween while cycling the texMar frames one per second, then snaps back to the start position.
 * stopC halts the coroutine and hides the image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMakeupGesture : MonoBehaviour
{
    public Texture[] texMar;
    private Vector3 startPos;
    private int i;
    private Coroutine gestureRoutine;
    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
    }
	public void showGesture(Vector3 endPos){
        transform.GetComponent<Image>().enabled = true;
        if (gestureRoutine != null)
            StopCoroutine(gestureRoutine);
		gestureRoutine = StartCoroutine(gesture(endPos));
	}
    public void stopC()
    {
        if (gestureRoutine != null)
        {
            StopCoroutine(gestureRoutine);
            gestureRoutine = null;
        }
        transform.GetComponent<Image>().enabled = false;
    }
		IEnumerator gesture(Vector3 Pos)
		{ 
        transform.GetComponent<Image>().enabled = true;
        // i is never reset, so this instance loops three times in total across all showGesture
        // calls, each loop lasting texMar.Length seconds.
        while (i < 3)
        {
            Image ges = transform.GetComponent<Image>();
            LeanTween.move(transform.gameObject, Pos, 1.0f);
            foreach (Texture image in texMar)
            {
                // Each texture must be at least 152 by 183 pixels for this fixed rectangle.
                ges.sprite = Sprite.Create((Texture2D)image, new Rect(0, 0, 152, 183), new Vector2(0, 0));
                ges.SetNativeSize();
                yield return new WaitForSeconds(1.0f);
            }
            transform.position = startPos;
            i++;
        }
		}
}
