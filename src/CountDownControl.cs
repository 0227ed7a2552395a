/*
 * Plays a four-step count-down on this object's Image each time the object is enabled, then
 * reports completion and hides itself. Awake shows sprite 3 as the resting frame. OnEnable
 * restarts the countDownAnim coroutine, which steps through sprites 2, 1, 0 and 3, each with a
 * sound and a grow-then-shrink pulse. When the coroutine ends it calls AnimOverAction, clears its
 * handle and deactivates the object. OnDisable stops any coroutine still running, so disabling
 * mid-count cancels it without calling AnimOverAction.
 */
using UnityEngine;
using System;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;

//---------------------------------------------------------------------
public class CountDownControl : GameView
{
    /// <summary>
    /// The change sprite.
    /// </summary>
    [SerializeField]
    private Sprite[] changeSprites;

    /// <summary>
    /// The main image.
    /// </summary>
    private Image mainImage;

    /// <summary>
    /// The count down anim coroutine.
    /// </summary>
    private Coroutine countDomwAnimCoroutine;

    /// <summary>
    /// The anim time.
    /// </summary>
    public float animTime = 3;

    /// <summary>
    /// Callback invoked once when a full count-down finishes; it is not called when the object is
    /// disabled before the last pulse ends.
    /// </summary>
    public Action AnimOverAction;		

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Falls back to the Image on this object. changeSprites must hold at least four entries,
        // because indices 0 to 3 are read directly here and in countDownAnim.
        if (mainImage == null)
        {
            mainImage = GetComponent<Image>();
        }

        mainImage.sprite = changeSprites[3];

        mainImage.SetNativeSize();
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Stopping any earlier run before starting a new one keeps at most one count-down running,
        // and re-enabling always begins from the first sprite.
        if (countDomwAnimCoroutine != null)
        {
            StopCoroutine(countDomwAnimCoroutine);
        }

        countDomwAnimCoroutine = StartCoroutine(countDownAnim());
    }

    IEnumerator countDownAnim()
    {
        // The four pulses each have a scale-up and a scale-down, giving eight equal segments that
        // fill animTime; with the default 3 seconds, each segment lasts 0.375 s.
        float time = animTime / 8;

        // Resetting the scale first makes each run start from 1, even if a previous run was cut
        // off in the middle of a tween.
        transform.localScale = Vector3.one;

        mainImage.sprite = changeSprites[2];

        mainImage.SetNativeSize();

        soundManager.PlaySound(new List<string> {"6.01"}, SoundLayer.Main, false);
        LeanTween.scale(gameObject, Vector3.one * 2, time);
        yield return new WaitForSeconds(time);

        LeanTween.scale(gameObject, Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        mainImage.sprite = changeSprites[1];

        mainImage.SetNativeSize();

        soundManager.PlaySound(new List<string> {"6.01"}, SoundLayer.Main, false);
        LeanTween.scale(gameObject, Vector3.one * 2, time);
        yield return new WaitForSeconds(time);

        LeanTween.scale(gameObject, Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        mainImage.sprite = changeSprites[0];

        mainImage.SetNativeSize();

        soundManager.PlaySound(new List<string> {"6.01"}, SoundLayer.Main, false);
        LeanTween.scale(gameObject, Vector3.one * 2, time);
        yield return new WaitForSeconds(time);

        LeanTween.scale(gameObject, Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        mainImage.sprite = changeSprites[3];

        mainImage.SetNativeSize();

        soundManager.PlaySound(new List<string> {"6.01"}, SoundLayer.Main, false);
        LeanTween.scale(gameObject, Vector3.one * 2, time);
        yield return new WaitForSeconds(time);

        LeanTween.scale(gameObject, Vector3.one * 1, time);
        yield return new WaitForSeconds(time);          

        if (AnimOverAction != null)
        {
            AnimOverAction();
        }

        // The handle is cleared before SetActive(false), so OnDisable, which runs from that call,
        // finds no handle to stop.
        countDomwAnimCoroutine = null;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        if (countDomwAnimCoroutine != null)
        {
            StopCoroutine(countDomwAnimCoroutine);
            countDomwAnimCoroutine = null;
        }
    }

}
//---------------------------------------------------------------------
