/*
 * Runs a boiled egg mini game: tap the egg five times to crack it, then drag its top half down to
 * cut it open. In the Peel step each button click shakes the egg, counts the tap and shows the
 * crack clip at a fixed point; the fifth tap swaps in the split model and moves to Cut. In Cut,
 * drag updates map the finger's height onto the top half, clamp it, turn it into a cut fraction
 * that scrubs the second clip, and at the lower limit run FinishDrag. crt_step gates both inputs,
 * and completion and the close button dispatch the same BoiledEgg finish signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class RestMiniGameEgg : TabTale.GameView 
{
    [Inject]
    public GameData gameData { get; set; }
	[Inject]
    public TabTale.SoundManager soundManager { get; set; }

    enum EggStep
    {
        None,
        Peel,
        Cut,
        Finish
    }

    /// <summary>
    /// EggAni uses clickCount - 1 to index five crack fractions, so this must match that array's
    /// length.
    /// </summary>
    private int CLICK_MAX_COUNT = 5;

    /// <summary>
    /// Local y heights of egg2Top: TOP is where it starts, MID its resting point and upper clamp,
    /// TOUCH_EGG where cutting begins, BTM the lower clamp that finishes the cut.
    /// </summary>
    private const float EGGTOP_TOP = 1.7f;
    private const float EGGTOP_MID = 1.38f;
    private const float EGGTOP_TOUCH_EGG = 1.175f;
    private const float EGGTOP_BTM = 0.28f;

    public GameObject egg0Model;
    public GameObject egg1Model;
    public GameObject egg2Model;
    public GameObject foodParent;
    public GameObject modelParent;
    public GameObject egg2Top;
    public GameObject egg2Btm;
    public Camera modelCamera;

    private int clickCount;
    private EggStep crt_step;
    private float cut_pro;
    private bool isPlayedSound = false;

    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.AddListener(onDragGestureHandler);

        modelCamera = modelParent.GetComponentInChildren<Camera>();
        modelCamera.clearFlags = CameraClearFlags.Nothing;
        egg0Model.SetActive(true);
        egg1Model.SetActive(false);
        egg2Model.SetActive(false);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        if (egg2Top != null) {
            LeanTween.cancel (egg2Top);
        }
        egg1Model = null;
        modelParent = null;
        foodParent = null;
        modelCamera = null;
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.RemoveListener(onDragGestureHandler);
    }

    void Start()
    {
        isPlayedSound = false;
        crt_step = EggStep.Peel;
        TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.EggClick, true);
    }

    private void onUIButtonByNameClick(string btnName)
    {
        if (btnName.Equals("RestaurantMiniGameClose"))
        {
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.BoiledEgg);
        }
        else if (btnName.Equals("RestaurantGameEggCK") && crt_step == EggStep.Peel)
        {
			// clickCount is still Peel-gated here, so taps during the drop sequence also count and
			// start EggAni.
			StartCoroutine(clickEgg());
			soundManager.PlaySound (CustomSoundMapping.Map.ResClickEgg, SoundLayer.Main, false);

			// The tip is hidden on the first tap only.
			if (clickCount == 0) {
				TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.EggClick, false);
			}
			clickCount++;
			StartCoroutine(EggAni());

        }
    }

    IEnumerator EggAni()
    {
        // Taps after the fifth return here before indexing, e.g. a sixth tap gives clickCount 6
        // and would otherwise read past the five fractions.
        if (clickCount > CLICK_MAX_COUNT)
        {
            yield break;
        }
        egg0Model.SetActive(false);
        egg1Model.SetActive(true);

        // Normalized crack-clip positions per tap, e.g. the third tap uses 0.449.
        float[] pros = new float[] { 0.025f, 0.088f, 0.449f, 0.52f, 0.52f };
        float tar = pros[clickCount - 1];
        Animation ani = egg1Model.GetComponent<Animation>();
        ani["egg01"].normalizedTime = tar;
        ani.Play();

        yield return new WaitForEndOfFrame();
        // Taps 1 to 4 show one frame of the clip at that position and stop; the fifth lets it run
        // on.
        if (clickCount < CLICK_MAX_COUNT)
        {
            ani.Stop();
        }
        else
        {
			yield return new WaitForSeconds(0.2f);
			soundManager.PlaySound (CustomSoundMapping.Map.ResEggDrop, SoundLayer.Main, false);
			yield return new WaitForSeconds(0.8f);
            egg1Model.SetActive(false);
            egg2Model.SetActive(true);

            egg2Top.SetActive(true);
            float topBtmMoveTime = 0.5f;

            // The top starts at TOP and the bottom at -1, then both ease back to MID and 0 over
            // 0.5 s.
            egg2Top.transform.localPosition = new Vector3(egg2Top.transform.localPosition.x, EGGTOP_TOP, egg2Top.transform.localPosition.z);
            egg2Btm.transform.localPosition = new Vector3(egg2Btm.transform.localPosition.x, -1f, egg2Btm.transform.localPosition.z);
            LeanTween.moveLocalY(egg2Top, EGGTOP_MID, topBtmMoveTime).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalY(egg2Btm, 0f, topBtmMoveTime).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(topBtmMoveTime);
            TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(true);
            // Cut begins only after the halves settle, so drags before then are ignored.
            crt_step = EggStep.Cut;
        }
    }

    IEnumerator clickEgg()
    {
        // Nudges the cracking model down 0.5 then 1 and back over four frames.
        egg1Model.transform.localPosition = new Vector3(0, -0.5f, 0);
        yield return new WaitForEndOfFrame();

        egg1Model.transform.localPosition = new Vector3(0, -1f, 0);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        egg1Model.transform.localPosition = new Vector3(0, 0, 0);
        yield return new WaitForEndOfFrame();
    }

    void onDragGestureHandler(DragGesture pDragGesture)
    {
        if (crt_step != EggStep.Cut)
        {
            return;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(false);
                break;

            case ContinuousGesturePhase.Updated:
                float targetPos = 0f;
                // Projects the top to screen only to get its depth, then unprojects the finger at
                // that depth and keeps just its y.
                Vector3 screenPoint = modelCamera.gameObject.GetComponent<Camera>().WorldToScreenPoint(egg2Top.transform.position);

                screenPoint = modelCamera.gameObject.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(pDragGesture.Position.x, pDragGesture.Position.y, screenPoint.z));
                egg2Top.transform.position = new Vector3(egg2Top.transform.position.x, screenPoint.y, egg2Top.transform.position.z);
                targetPos = egg2Top.transform.localPosition.y;
                // Keeps the top between BTM and MID whatever the finger does.
                targetPos = Mathf.Clamp(targetPos, EGGTOP_BTM, EGGTOP_MID);
                egg2Top.transform.localPosition = new Vector3(egg2Top.transform.localPosition.x, targetPos, egg2Top.transform.localPosition.z);

                // Cut fraction is (1.175 - y) / 0.895, clamped to 0..1, e.g. y 0.728 gives about
                // 0.5, y at BTM gives 1, and y at MID gives 0.
                float TopTarIn = 0.895f;
                float moveTop = EGGTOP_TOUCH_EGG - targetPos;
                float cuttingPro = moveTop / TopTarIn;
                cuttingPro = Mathf.Clamp(cuttingPro, 0, 1);
                // The cutting sound plays once, after the fraction passes 0.2; the flag is cleared
                // only in Start.
                if (cuttingPro > 0.2f && !isPlayedSound) {
                    isPlayedSound = true;
                    soundManager.PlaySound (new List<string>{ "1.21" }, SoundLayer.Main, false);
                }

                // cut_pro only grows, so lifting the top back up does not rewind the clip; 1.0
                // itself is left to the finish branch.
                if (cut_pro < cuttingPro && cuttingPro < 1.0f) {
                    cut_pro = cuttingPro;
                    // Started by name so the finish branch can stop it by name.
                    StartCoroutine ("EggRip");
                }
                if (targetPos <= EGGTOP_BTM)
                {
                    StopCoroutine("EggRip");
                    // FinishDrag sets Finish before its first wait, so later drag updates return
                    // at the step check.
                    StartCoroutine(FinishDrag());
                }
                break;

            case ContinuousGesturePhase.Ended:
                break;
        }
    }

    IEnumerator EggRip()
    {
        Animation ani = egg2Model.GetComponent<Animation>();
        // The drag covers only the first half of egg02; FinishDrag plays on from this point.
        ani["egg02"].normalizedTime = cut_pro * 0.5f;
        ani.Play();
        yield return new WaitForEndOfFrame();
        ani.Stop();
    }

    IEnumerator FinishDrag()
    {
        TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(false);
        crt_step = EggStep.Finish;
        // The top eases back up to MID while the clip plays.
        LeanTween.moveLocalY(egg2Top, EGGTOP_MID, 0.5f);
        Animation ani = egg2Model.GetComponent<Animation>();
        ani["egg02"].normalizedTime = cut_pro * 0.5f;
        ani.Play();

        yield return new WaitForSeconds(ani.clip.length * 0.5f);
		soundManager.PlaySound (new List<string>{ "sound_mesh_particle_effect" }, SoundLayer.Main, false);
        TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.BoiledEgg);
    }
}
