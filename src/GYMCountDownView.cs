/*
 * Plays an animated four-step countdown each time the object is enabled, then disables itself.
 * Each step swaps the Image sprite, resizes it to native size, scales it up to double and back,
 * and plays the countdown sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GYMCountDownView : TabTale.GameView
{
    public Sprite[] countDownSprites;
    public float totalTime = 3.2f;
    [Inject]
    public TabTale.SoundManager soundManager { get; set; }
    private void OnEnable()
    {
        StartCoroutine("StartCountDown");
    }

    private IEnumerator StartCountDown()
    {
        // Four steps of two tweens each make eight equal segments. With the default 3.2, each
        // segment is 0.4 s and the whole countdown takes 3.2 s.
        var time = totalTime / 8;

        transform.localScale = Vector3.one;
        // Sprites are shown in the order 2, 1, 0, then 3, so the array needs at least four
        // entries.
        GetComponent<Image>().sprite = countDownSprites[2];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);

        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main, false);

        yield return new WaitForSeconds(time);

        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);

        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[1];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);

        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main, false);

        yield return new WaitForSeconds(time);

        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[0];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);

        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main, false);

        yield return new WaitForSeconds(time);

        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[3];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);

        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main, false);

        yield return new WaitForSeconds(time);

        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);
        // Deactivating lets the next OnEnable restart the countdown from the first sprite.
        gameObject.SetActive(false);
    }
}
