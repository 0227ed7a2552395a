/*
 * Runs a banana mini game driven by downward swipes: peel first, then, unless the eat type is Raw,
 * slice. OnRegister picks which model plays the peel clips and subscribes to the close button, and
 * Start shows the tip and subscribes to swipes. Each accepted swipe starts a coroutine that plays
 * the next numbered clip and advances a step counter. After four peel steps the Raw path finishes,
 * while the other path plays a transition clip, moves the camera and re-subscribes swipes for six
 * slice steps. foodStatus decides which coroutine a swipe starts, and completion and the close
 * button dispatch the same Banana finish signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class RestMiniGameBanana : TabTale.GameView 
{
	[Inject]
	public GameData gameData { get; set; }
	[Inject]
	public TabTale.SoundManager soundManager { get; set; }

	enum FoodStatus
	{
		None,
		Peel,
		PutOnBoard,
		UseKnife
	}

	/// <summary>
	/// Set to Peel by AppearPopupView, PutOnBoard while swipes are off between stages, and UseKnife
	/// while slicing; None is the value before Start runs.
	/// </summary>
	private FoodStatus foodStatus;
	/// <summary>
	/// Counts peel clips started, 0 to 4; reaching 4 ends the peel stage.
	/// </summary>
	private int curPeelStepIndex;
	/// <summary>
	/// Counts slice clips started and starts at the field default 0; reaching 6 finishes the game.
	/// </summary>
	private int curSliceStepIndex;
	private bool miniGameFinished;

	public GameObject modelParent;
	private Camera modelCamera;	
	public Animation firstPartModelAnim;
    public Animation firstPeelModelAnim;
	public Animation secondPartModelAnim;
	public Animation thirdPartModelAnim;

	protected override void OnRegister()
	{
		base.OnRegister();

		modelCamera = modelParent.GetComponentInChildren<Camera>();
		// Framing for the peel stage; PlayBananaAfterPeelAnim later tweens the camera to a higher,
		// steeper view for slicing.
		modelCamera.transform.localPosition = new Vector3(0, 119f, -103f);
		modelCamera.transform.localEulerAngles = new Vector3(10f, 0, 0);
		// With no clear flags, the model camera draws over what is already on screen instead of
		// clearing its viewport.
		modelCamera.clearFlags = CameraClearFlags.Nothing;

		curPeelStepIndex = 0;
		// For Raw, the peel model takes over the firstPartModelAnim reference, so all later peel
		// code drives it without checking the eat type again.
		if (gameData.curRestaurantEatType == RestaurantEatType.Raw) {
			firstPartModelAnim.gameObject.SetActive (false);
			firstPeelModelAnim.gameObject.SetActive (true);
			firstPartModelAnim = firstPeelModelAnim;
		} else {
			firstPeelModelAnim.gameObject.SetActive (false);
		}
		// Enables whichever model firstPartModelAnim now refers to.
		firstPartModelAnim.gameObject.SetActive (true);
		secondPartModelAnim.gameObject.SetActive (false);
		thirdPartModelAnim.gameObject.SetActive (false);

		TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
	}

	protected override void OnUnRegister()
	{
		firstPartModelAnim = null;
		secondPartModelAnim = null;
		thirdPartModelAnim = null;
		modelParent = null;
		// Also covers leaving while a stage still has the swipe listener subscribed.
		TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);

		Resources.UnloadUnusedAssets();

		base.OnUnRegister();
	}

	void Start () 
	{	
		AppearPopupView();
		initCameraView();
	}
		
	private void initCameraView(){
		// Sizes the viewport to 688x588 canvas units and centres it, e.g. a 1376x1176 canvas gives
		// width and height 0.5 and x and y 0.25.
		Vector2 prefSize = new Vector2 (688f, 588f);
		RectTransform rt = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		Vector2 canvasSize = new Vector2(rt.GetWidth(), rt.GetHeight());
		Rect rectCamera = new Rect (0, 0, prefSize.x / canvasSize.x, prefSize.y / canvasSize.y);
		rectCamera.x = (1.0f - rectCamera.width) / 2;
		rectCamera.y = (1.0f - rectCamera.height) / 2;
		modelCamera.rect = rectCamera;
	}

	private void onUIButtonByNameClick(string btnName){
		if(btnName.Equals("RestaurantMiniGameClose")){
			// Closing dispatches the same finish signal as completing the game.
			TallenorSignals.RestaurantFinishGameSignal.Dispatch (GameRestaurantItemId.Banana);
		}
	}

	private void AppearPopupView()
	{
		foodStatus = FoodStatus.Peel;
		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, true);
		TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);
	}

	void ProcessSwipeGesture(SwipeGesture pGesture)
	{
		// Swipes are ignored in None and PutOnBoard.
		if (foodStatus != FoodStatus.UseKnife && foodStatus != FoodStatus.Peel) {
			return;
		}

		// Only straight-down and the two lower-diagonal swipes count; other directions do nothing.
		switch (pGesture.Direction) {
		case FingerGestures.SwipeDirection.Down:
		case FingerGestures.SwipeDirection.LowerRightDiagonal:			
		case FingerGestures.SwipeDirection.LowerLeftDiagonal:
			if (foodStatus == FoodStatus.Peel) {
				TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, false);
				StartCoroutine (ProcessPeelBanana ());
			} else if (foodStatus == FoodStatus.UseKnife) {
				TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, false);
				StartCoroutine (ProcessSliceBanana ());
			}
			break;
		}
	}

    IEnumerator ProcessPeelBanana()
    {
        // A swipe that arrives while a clip is still playing is dropped without advancing the
        // step.
        if (firstPartModelAnim.isPlaying)
        {
            yield break;
        }

		// The base clip name depends on the eat type, and the step suffix 01 to 04 is appended
		// below.
		string aniname = gameData.curRestaurantEatType == RestaurantEatType.Raw ? "eating_peel_banana" : "slice_banana_part+A";

        switch (curPeelStepIndex)
        {
            case 0:
				firstPartModelAnim.clip = firstPartModelAnim.GetClip(aniname + "01");
                break;
            case 1:
				firstPartModelAnim.clip = firstPartModelAnim.GetClip(aniname + "02");
                break;
            case 2:
				firstPartModelAnim.clip = firstPartModelAnim.GetClip(aniname + "03");
                break;
            case 3:
				firstPartModelAnim.clip = firstPartModelAnim.GetClip(aniname + "04");
                break;
        }

        firstPartModelAnim.Play();
        curPeelStepIndex += 1;

		soundManager.PlaySound(CustomSoundMapping.Map.ResPeel, SoundLayer.Main, false);

		// After steps 1 to 3 the tip comes back only once the clip has had its full length.
		if (curPeelStepIndex < 4) {
			yield return new WaitForSeconds (firstPartModelAnim.clip.length);
			TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, true);
		}

		// After the fourth clip, swipes are unsubscribed and the status leaves Peel, so no fifth
		// peel step can start.
		if (curPeelStepIndex == 4) {
			TallenorSignals.SwipeGestureSignal.RemoveListener (ProcessSwipeGesture);
			foodStatus = FoodStatus.PutOnBoard;

			if (gameData.curRestaurantEatType == RestaurantEatType.Raw) {
				yield return new WaitForSeconds (firstPartModelAnim.clip.length);
				soundManager.PlaySound (new List<string> { "sound_mesh_particle_effect" }, SoundLayer.Main, false);
				TallenorSignals.RestaurantFinishGameSignal.Dispatch (GameRestaurantItemId.Banana);
			} else {
				// This coroutine waits for the fourth clip itself before swapping models, while
				// the Raw path above waits one clip length and then finishes.
				StartCoroutine (PlayBananaAfterPeelAnim ());
			}
		}
    }

	IEnumerator PlayBananaAfterPeelAnim()
	{
		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, false);
        yield return new WaitForEndOfFrame();
		// Holds until the last peel clip stops before the first model is hidden.
		while (firstPartModelAnim.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		firstPartModelAnim.gameObject.SetActive (false);
        secondPartModelAnim.gameObject.SetActive(true);

        // The camera moves and tilts over 1 s while the transition clip plays.
        LeanTween.moveLocal (modelCamera.gameObject, new Vector3(0f, 176f, 119f), 1f);
        LeanTween.rotateLocal (modelCamera.gameObject, new Vector3(60f, 0, 0), 1f);
        secondPartModelAnim.clip = secondPartModelAnim.GetClip("slice_banana_part+A05");

        // Speed 2 plays the clip in half its length.
        secondPartModelAnim[secondPartModelAnim.clip.name].speed = 2f;
        secondPartModelAnim.Play();
        while(secondPartModelAnim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        secondPartModelAnim.gameObject.SetActive(false);
        thirdPartModelAnim.gameObject.SetActive(true);
		// Swipes come back only now, with UseKnife, so the next downward swipe starts
		// ProcessSliceBanana.
		TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);
		foodStatus = FoodStatus.UseKnife;
		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.BananaPeelCutDown, true);
	}

	IEnumerator ProcessSliceBanana()
	{
        // Same guard as peeling: a swipe during a playing slice clip is dropped.
        if (thirdPartModelAnim.isPlaying)
        {
            yield break;
        }

        // Steps 0 to 5 select clips B01 to B06.
        switch (curSliceStepIndex)
        {
	    case 0:
	        thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B01");
	        break;
        case 1:
            thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B02");
            break;
        case 2:
            thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B03");
            break;
        case 3:
            thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B04");
            break;
        case 4:
            thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B05");
            break;
        case 5:
            thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B06");
            break;
        default:
            break;
        }

		soundManager.PlaySound(CustomSoundMapping.Map.ResCutVeg, SoundLayer.Main, false);
        thirdPartModelAnim[thirdPartModelAnim.clip.name].speed = 2f;
        thirdPartModelAnim.Play();
        curSliceStepIndex += 1;

        if (curSliceStepIndex == 6)
        {
			// Finishes at 80% of the last clip as played (at double speed), so the effect sound
			// overlaps its end and the clip still plays through the wait.
			yield return new WaitForSeconds (thirdPartModelAnim.clip.length * 0.8f / 2f);
			soundManager.PlaySound (new List<string> { "sound_mesh_particle_effect" }, SoundLayer.Main, false);
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.Banana);
            TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
        }
	}
}
