/*
 * Runs a salad mini-game as a fixed chain of steps: cutting vegetables with swipes, dragging a
 * knife to push the pieces into a bowl, grating cheese by dragging, pouring sauce by dragging, and
 * then dropping toppings onto the bowl. The gesture and button signals subscribed in OnRegister
 * all lead into handlers that branch on crt_step, so the same gesture does something different in
 * each step. Coroutines play the animations and tweens between steps and move crt_step on when a
 * step is complete. isPlayAni, playProgress and isCanDrag are shared across steps and reset at
 * each transition. Placed toppings are recorded in gameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TabTale;

public  class RestMiniGameSalad:GameView{
	
	/// <summary>
	/// The handlers compare crt_step against these values, which it takes in the order Cut, Drag,
	/// Cheese, SaladSauce, Decorate.
	/// </summary>
	private enum EggStep{
		None,
		Cut,
		Drag,
		Cheese,
		SaladSauce,
		Decorate,
		Finish,
	}

	public GameObject foodParent;
	public GameObject modelParent;
	public Camera modelCamera;

	/// <summary>
	/// Index into CutAniNames, raised by one for each accepted swipe; cutting ends once it reaches
	/// the last index (5).
	/// </summary>
	int cutIndex = 0;
	/// <summary>
	/// True while a StartCut or PlaySaucePro coroutine runs; swipes are ignored while it is set,
	/// and a second sauce coroutine is not started.
	/// </summary>
	bool isPlayAni = false;

	/// <summary>
	/// Clip names played in order on the knife and vegetable Animation components: index 0 plays
	/// from Start, indices 1–3 each need a downward swipe, and indices 4–5 each need a rightward
	/// swipe.
	/// </summary>
	string[] CutAniNames = new string[] {
		"enter",
		"first",
		"second",
		"third",
		"fouth",
		"end",
	};

	public GameObject VegetablesModel;
	public GameObject BoardModel;
	public GameObject KnifeModel;
	public GameObject BowlModel;

	public GameObject cheesePeeler;
	public GameObject cheeseModel;
	public GameObject cheeseAni;
	Vector3 cheeseScale;

	public GameObject SaladSauceModel;

	private List<GameObject> veget_parts = new List<GameObject>();

	/// <summary>
	/// Local start and end of the knife in the drag step; drag progress from 0 to 1 lerps between
	/// them.
	/// </summary>
	Vector3 KnifeFromPos = new Vector3(-0.1818f,0.1848f,0);
	Vector3 KnifeEndPos	= new Vector3(-0.0398f,0.0404f,0.0013f);
	/// <summary>
	/// Screen x bounds for the knife drag; Start replaces these defaults with the projected "left"
	/// and "right" markers.
	/// </summary>
	float KnifeScreenMinX = 80;
	float KnifeScreenMaxX = 300;

	/// <summary>
	/// Three camera poses: From is applied in OnRegister, End when cheese begins, and Over for
	/// decorating.
	/// </summary>
	Vector3 modelCamFromPos		= new Vector3(0,628,364);
	Vector3 modelCamFromAngles	= new Vector3(60,180,0);
	Vector3 modelCamEndPos		= new Vector3(0,370,623);
	Vector3 modelCamEndAngles	= new Vector3(29.5f,-180,0);
	Vector3 modelCamOverPos		= new Vector3(-8,673,107);
	Vector3 modelCamOverAngles	= new Vector3(80,-180,0);


	Camera UICamera;

	[Inject]
	public GameData gameData { get; set; }	
	
	[Inject]
	public SoundManager soundManager { get; set; }	
	
	private EggStep crt_step;
	
	protected override void OnRegister()
	{
		base.OnRegister();
		TallenorSignals.tallenorUIButtonNameSignal.AddListener (onUIButtonByNameClick);
		TallenorSignals.DragGestureSignal.AddListener (onDragGestureHandler);
		TallenorSignals.RestaurantAddItemModeSignal.AddListener (AddItemModelHandler);
		TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);
		
		// The camera found here replaces any inspector value, so a Camera must exist under
		// modelParent before registration.
		modelCamera = modelParent.GetComponentInChildren<Camera> ();
		modelCamera.transform.localPosition = modelCamFromPos;
		modelCamera.transform.localEulerAngles = modelCamFromAngles;
		modelCamera.clearFlags = CameraClearFlags.Nothing;
	}
	
	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
		modelParent = null;
		foodParent = null;
		modelCamera = null;
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener (onUIButtonByNameClick);
		TallenorSignals.DragGestureSignal.RemoveListener (onDragGestureHandler);
		TallenorSignals.RestaurantAddItemModeSignal.RemoveListener (AddItemModelHandler);
		TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
	}

	/// <summary>
	/// Sizes the model camera viewport to a 688×588 area centred in the canvas, expressed as a
	/// fraction of the canvas size; a 1376×1176 canvas gives a width and height of 0.5 at x = y =
	/// 0.25.
	/// </summary>
	void initCameraView ()
	{
		Vector2 F_TargetSize = new Vector2(688,588);
		RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		Vector2 F_ScreenSize = new Vector2(canvasRect.GetWidth(),canvasRect.GetHeight());
		float _normalX = F_TargetSize.x/F_ScreenSize.x;
		float _normalY = F_TargetSize.y/F_ScreenSize.y;
		Rect m_rect = new Rect(0,0,_normalX,_normalY);
		m_rect.x = (1 - m_rect.width) / 2;
		m_rect.y = (1 - m_rect.height) / 2;
		modelCamera.rect = m_rect;
	}
	
	void Start () {
		initCameraView ();
		UICamera = GameObject.Find ("Camera_UI").GetComponent<Camera>();

		// The drag step maps the right marker to progress 0 and the left marker to progress 1.
		KnifeScreenMinX = UICamera.WorldToScreenPoint(modelCamera.transform.parent.FindChild("left").transform.position).x;
		KnifeScreenMaxX = UICamera.WorldToScreenPoint(modelCamera.transform.parent.FindChild("right").transform.position).x;

		BowlModel.SetActive (false);

		cheeseAni.SetActive (false);
		cheeseModel.SetActive (false);
		cheesePeeler.SetActive (false);
		cheeseScale = cheeseModel.transform.localScale;

		SaladSauceModel.SetActive (false);

		KnifeModel.SetActive (true);
		crt_step = EggStep.Cut;

		// Plays the "enter" clip with cutIndex 0; every later clip is started by a swipe.
		StartCoroutine (StartCut ());
	}
	
	void ProcessSwipeGesture(SwipeGesture pGesture)
	{
		// Swipes count only in the cut step, only when no clip is playing, and only before the
		// last clip.
		if (crt_step != EggStep.Cut || isPlayAni || cutIndex >= CutAniNames.Length - 1)
			return;

		if (cutIndex < 3) {
			switch (pGesture.Direction) {
			case FingerGestures.SwipeDirection.Down:
			case FingerGestures.SwipeDirection.LowerRightDiagonal:
			case FingerGestures.SwipeDirection.LowerLeftDiagonal:
				cutIndex += 1;
				StartCoroutine (StartCut ());
				break;
			default:
				break;
			}
		} else {
			switch (pGesture.Direction) {
			case FingerGestures.SwipeDirection.Right:
				cutIndex += 1;
				StartCoroutine (StartCut ());
				break;
			default:
				
				break;
			}
		}
	}

	void onDragGestureHandler (DragGesture pDragGesture)
	{
		// In the cut step a drag start only dispatches a false tip at the two points where the
		// swipe direction changes; the cutting itself comes from swipes.
		if (crt_step == EggStep.Cut) {
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				//cutting start

				switch (cutIndex) {
				case 0:
					TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCutVertical, false);	
					break;
				case 3:
					TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCutHorizontal, false);	
					break;
				default:
					break;
				}

				break;
			default:
				break;
			}
		}else if (crt_step == EggStep.Drag) {
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladDragLeft, false);	
				Ray ray = modelCamera.ScreenPointToRay (pDragGesture.Position);
				Debug.DrawRay(ray.origin, ray.direction, Color.red);
				RaycastHit hit;
				// isCanDrag is set only when the ray hits the board, the knife or a lettuce piece;
				// a miss keeps the old value, which Ended resets to false.
				if (Physics.Raycast (ray, out hit)) {
					isCanDrag = hit.transform.name == "board" 
						|| hit.transform.name == "knife" 
						|| hit.transform.name.Contains("lettuce_piece");
				}
				break;
			case ContinuousGesturePhase.Updated:

				if(isCanDrag)
				{
					Vector3 pos = pDragGesture.Position;
					// Progress is 0 at the right marker and grows as the finger moves left; with
					// min 80, max 300 and x 190 it is (300-190)/220 = 0.5, and a finger right of
					// the max gives 0.
					float p = KnifeScreenMaxX > pos.x ? (KnifeScreenMaxX - pos.x )  / Mathf.Abs(KnifeScreenMaxX - KnifeScreenMinX) : 0;
					p = Mathf.Clamp01(p);
					// Progress only rises within a drag, so moving back right does not retract the
					// knife.
					if(playProgress < p)
					{
						playProgress = p;
						Vector3 knifePos = Vector3.Lerp(KnifeFromPos,KnifeEndPos,p);
						KnifeModel.transform.localPosition = knifePos;
					}
				}

				break;
			// Release snaps the knife back, and DragKnife checks after 0.7 s whether every piece
			// has fallen, so the player repeats drags until they have.
			case ContinuousGesturePhase.Ended:
				playProgress = 0;
				isCanDrag = false;
				KnifeModel.transform.localPosition = KnifeFromPos;
				StartCoroutine(DragKnife());
				break;
			default:
				break;
			}
		}else if (crt_step == EggStep.Cheese) {

			Animation cheeseAni1 = cheeseAni.GetComponent<Animation>();

			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:{

					soundManager.PlaySound(CustomSoundMapping.Map.ResCheese, SoundLayer.Main, true);
					TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCheeseLeftRight, false);	
					// Resumes the slicing clip from the saved progress, so each new drag continues
					// where the last one stopped.
					cheeseAni1["slicing_cheese02"].normalizedTime = playProgress;
					cheeseAni1.Play();
					
					Transform particle = cheeseModel.transform.FindChild("Particle_cheese").transform;
					particle.GetComponent<ParticleSystem>().Play();
				}

				break;
			case ContinuousGesturePhase.Updated:
				{
					Vector3 pos = cheeseModel.transform.localPosition;
					float factor = 0.3f;
					// The cheese moves opposite to the finger's x at 0.3 units per pixel, clamped
					// to [-8, 11].
					pos.x -= pDragGesture.DeltaMove.x * factor;
					pos.x = Mathf.Clamp(pos.x,-8,11);
					cheeseModel.transform.localPosition = pos;
					
					// Progress is read from the clip's normalizedTime, so it advances with the
					// time the clip plays rather than with the drag distance.
					playProgress = cheeseAni1["slicing_cheese02"].normalizedTime;
					Vector3 scale1 = new Vector3 (cheeseScale.x, cheeseScale.y, cheeseScale.z);
					// The z scale shrinks linearly to half; at progress 0.6, z is 0.7 of the
					// original.
					scale1.z = cheeseScale.z * (1 - 0.5f * playProgress);
					cheeseModel.transform.localScale = scale1;
					
					// Grating counts as done at 0.95, so the clip never needs to reach its very
					// end.
					if (playProgress >= 0.95f) {
						playProgress = 0;
						soundManager.StopSound(CustomSoundMapping.Map.ResCheese, SoundLayer.Main);
						FinishCheese();
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				soundManager.StopSound(CustomSoundMapping.Map.ResCheese, SoundLayer.Main);
				// Saves the clip position for the next drag's Started phase.
				playProgress = cheeseAni1["slicing_cheese02"].normalizedTime;
				cheeseAni1.Stop();
				Transform particle1 = cheeseModel.transform.FindChild("Particle_cheese").transform;
				particle1.GetComponent<ParticleSystem>().Stop();
				break;
			default:
				break;
			}
		} else if (crt_step == EggStep.SaladSauce) {
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				isCanDrag = true;
				TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladSauceLeft, false);	
				break;
			case ContinuousGesturePhase.Updated:
				if(isCanDrag)
				{
					// Once the sauce is full, further updates are ignored.
					if(playProgress >= 1.0f)
					{
						return;
					}

					// Progress is the straight-line distance from this drag's own start over 100
					// px, clamped to 1, so 40 px gives 0.4; because playProgress only rises, a
					// later drag adds progress only by going farther than the best earlier one.
					float base_distance = 100;
					float distance = Vector2.Distance(pDragGesture.Position, pDragGesture.StartPosition);
					float p = distance / base_distance;
					p = Mathf.Clamp(p, 0, 1f);
					if(playProgress < p)
					{
						playProgress = p;
						// The running coroutine reads playProgress itself, so only one is started
						// at a time.
						if(!isPlayAni)
						{
							StartCoroutine (PlaySaucePro ());
						}
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				isCanDrag = false;
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Both buttons end the game with the same salad id.
	/// </summary>
	void onUIButtonByNameClick (string btnName)
	{
		if (btnName.Equals ("RestaurantMiniGameClose")) {
			TallenorSignals.RestaurantFinishGameSignal.Dispatch (GameRestaurantItemId.Salad);
		} else if (btnName.Equals ("RestaurantGameButtonClick")) {
			// OK (shown once a topping is on): the salad is done.
			TallenorSignals.RestaurantFinishGameSignal.Dispatch (GameRestaurantItemId.Salad);
		}
	}

	/// <summary>
	/// Plays the current clip on the knife and vegetables where an Animation is present, plays a
	/// sound at 30% of the knife clip's length, and frees input after the full length.
	/// </summary>
	IEnumerator StartCut ()
	{
		isPlayAni = true;

		string aniName = CutAniNames[cutIndex];
		GameObject[] cuts = new GameObject[]{KnifeModel,VegetablesModel};
		foreach (GameObject go in cuts) {
			Animation ani = go.GetComponent<Animation>();
			if (ani != null) {
				ani.Play (aniName);
			}
		}

		// Timing uses the knife's clip, so the knife must carry an Animation containing every name
		// in CutAniNames.
		Animation ani1 = cuts[0].GetComponent<Animation>();
		
		yield return new WaitForSeconds ( ani1[aniName].clip.length * 0.3f);
		// The "enter" clip at index 0 plays without the cutting sound.
		if (cutIndex > 0) {
			soundManager.PlaySound (CustomSoundMapping.Map.ResCutVeg, SoundLayer.Main, false);
		}

		yield return new WaitForSeconds ( ani1[aniName].clip.length * 0.7f);
		//cut ani finish

		switch (cutIndex) {
		case 0:
			TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCutVertical, true);	
			break;
		case 3:
			TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCutHorizontal, true);	
			break;
		default:
			break;
		}

		isPlayAni = false;

		// After the "end" clip the cut step is over and the drag step begins.
		if (cutIndex >= CutAniNames.Length - 1) {
			crt_step = EggStep.Drag;
			StartCoroutine(StartDrag());
		}
	}

	IEnumerator StartDrag ()
	{
		playProgress = 0;
		const float time = 0.5f;

		// Collects the pieces before VegetablesModel is deactivated; each piece is taken by its
		// collider and moved to the board so it follows the board tween.
		Collider[] colliders = VegetablesModel.transform.GetComponentsInChildren<Collider> ();
		foreach (Collider m_collider in colliders) {
			m_collider.transform.SetParent(BoardModel.transform);
			veget_parts.Add(m_collider.gameObject);
		}
		VegetablesModel.SetActive (false);

		//boad ani
		LeanTween.scale (BoardModel, BoardModel.transform.localScale * 0.75f, time);
		LeanTween.rotateLocal (BoardModel.transform.parent.gameObject, new Vector3 (0, 0, -45), time);
		LeanTween.moveLocal (BoardModel.transform.parent.gameObject, new Vector3 (-0.13f, 0.118f, 0), time);

		BowlModel.SetActive (true);
		//bowl ani
		GameObject bowlParent = BowlModel.transform.parent.gameObject;
		bowlParent.transform.localPosition = new Vector3 (0, -100, 0);
		LeanTween.moveLocal (bowlParent, new Vector3 (0, -80, 0), time);
		LeanTween.scale (bowlParent, bowlParent.transform.localScale * 1.4f, time);

		yield return new WaitForSeconds (time);

		// Pieces start falling under gravity only after the tweens finish; reparenting them to the
		// bowl makes their local z comparable with BowlTop in DragKnife.
		foreach (GameObject part in veget_parts) {
			Collider m_collider = part.GetComponent<Collider> ();
			m_collider.enabled = true;
			m_collider.gameObject.transform.SetParent(BowlModel.transform);
			m_collider.GetComponent<Rigidbody>().useGravity = true;
		}
		

		// Puts the knife into its drag pose with its collider on so it can push pieces.
		KnifeModel.transform.localPosition = KnifeFromPos;
		KnifeModel.transform.localRotation = Quaternion.Euler(new Vector3(-44.5f,88f,91f));
		KnifeModel.transform.localScale = new Vector3 (0.7f, 1.6f, 1.5f);
		Collider KnifeCollider = KnifeModel.GetComponent<Collider> ();
		KnifeCollider.enabled = true;

		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladDragLeft, true);	
	}

	IEnumerator DragKnife ()
	{
		soundManager.PlaySound (CustomSoundMapping.Map.ResKnife, SoundLayer.Main, false);
		yield return new WaitForSeconds (0.7f);

		// A release that arrives after the step has changed does nothing.
		if (crt_step != EggStep.Drag)
			yield break;

		//check all veget on the bowl ?
		bool isAllDrop = true;
		Vector3 topPos = BowlModel.transform.FindChild("BowlTop").transform.localPosition;
		foreach (GameObject part in veget_parts) {
			// A single piece whose local z is above BowlTop's local z keeps the drag step going.
			if(part.transform.localPosition.z > topPos.z)
			{
				isAllDrop = false;
				break;
			}
		}

		if (isAllDrop) {
			StopCoroutine (DragKnife());
			crt_step = EggStep.Cheese;
			BoardModel.SetActive(false);
			KnifeModel.SetActive (false);
			// Each piece loses its physics, and a copy is placed 0.3 higher in local z under the
			// same parent. Destroy takes effect only after the current update, so the copy still
			// has a Rigidbody, which is removed separately.
			foreach (GameObject part in veget_parts) {
				Collider m_collider = part.GetComponent<Collider> ();
				m_collider.enabled = false;
				Destroy(m_collider.GetComponent<Rigidbody>());
				GameObject go = (GameObject)Instantiate(m_collider.gameObject, m_collider.transform.position, m_collider.transform.rotation); 
				go.transform.SetParent(m_collider.transform.parent);
				go.transform.localScale = m_collider.transform.localScale;
				Vector3 pos = go.transform.localPosition;
				pos.z += 0.3f;
				go.transform.localPosition = pos;
				Destroy(go.GetComponent<Rigidbody>());
			}

			StartCoroutine(StartCheese());
		}
	}

	private bool isCanDrag = false;
	private float playProgress = 0;

	/// <summary>
	/// Returns true only when the first object hit under the screen point has exactly the given
	/// name.
	/// </summary>
	bool check (Vector2 pScreenPos, string hitName)
	{
		Ray ray = modelCamera.ScreenPointToRay (pScreenPos);
		Debug.DrawRay (ray.origin, ray.direction * 30, Color.red);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			if (hit.transform.name == hitName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves the camera to the End pose over 0.5 s, then shows the cheese, the peeler and the
	/// animation object.
	/// </summary>
	IEnumerator StartCheese ()
	{

		float time = 0.5f;
		LeanTween.moveLocal (modelCamera.gameObject, modelCamEndPos, time);
		LeanTween.rotateLocal (modelCamera.gameObject, modelCamEndAngles, time);

		yield return new WaitForSeconds (time);

		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladCheeseLeftRight, true);	
		
		cheeseAni.SetActive (true);
		cheeseModel.SetActive (true);
		cheesePeeler.SetActive (true);
	}

	private Vector3 pos1;
	private Vector3 pos2;
	/// <summary>
	/// Called from the cheese drag at 0.95 progress; disabling the Animation component stops the
	/// clip from advancing further.
	/// </summary>
	void FinishCheese ()
	{
		crt_step = EggStep.SaladSauce;
		playProgress = 0;

		cheesePeeler.SetActive (false);
		cheeseModel.SetActive (false);
		cheeseAni.GetComponent<Animation> ().enabled = false;

		StartCoroutine (StartSalad ());
	}

	IEnumerator StartSalad ()
	{
		float time = 0.5f;
		GameObject bowlParent = BowlModel.transform.parent.gameObject;
		// Shifts the bowl 20 units right over 0.5 s before the sauce model appears.
		LeanTween.moveLocalX (bowlParent, bowlParent.transform.localPosition.x + 20, time);

		yield return new WaitForSeconds (time);

		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladSauceLeft, true);	

		SaladSauceModel.SetActive (true);
	}

	/// <summary>
	/// Jumps the sauce clip to 0.1 + 0.2 × progress and lets it play for two frames before stopping
	/// it, so the pose follows progress between 10% and 30% of the clip; progress 0.5 gives 0.2. At
	/// full progress the clip plays on, and after half its length decorating starts.
	/// </summary>
	IEnumerator PlaySaucePro ()
	{
		isPlayAni = true;

		Animation SaladSauceAni = SaladSauceModel.GetComponent<Animation> ();
		SaladSauceAni ["slicing_sauce"].normalizedTime = 0.1f + playProgress * 0.2f;
		SaladSauceAni.Play ();

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		if (playProgress < 1.0f) {
			SaladSauceAni.Stop ();
		} else {
			soundManager.PlaySound (CustomSoundMapping.Map.ResSalad, SoundLayer.Main, false);
			yield return new WaitForSeconds (SaladSauceAni.clip.length * 0.5f);

			// Rechecks progress after the wait before moving to decorating.
			if (playProgress >= 1.0f) {
				StartCoroutine (StartDecorate ());
			}
		}

		isPlayAni = false;
	}

	IEnumerator StartDecorate ()
	{
		crt_step = EggStep.Decorate;

		// The bowl collider is enabled so the raycast in AddItemModelHandler can hit it.
		MeshCollider m_collider = BowlModel.transform.FindChild ("bowl_collider").GetComponent<MeshCollider > ();
		m_collider.enabled = true;

		TallenorSignals.RestaurantGameShowDragItemSignal.Dispatch (0);

		yield return new WaitForEndOfFrame ();

		float time = 0.5f;
		LeanTween.moveLocal (modelCamera.gameObject, modelCamOverPos, time);
		LeanTween.rotateLocal (modelCamera.gameObject, modelCamOverAngles, time);
	
		yield return new WaitForSeconds (time);

		TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladDecorateLeftDown, true);
	}

	/// <summary>
	/// Takes the dragged item from gameData, parents it to bowl_ct and moves it and all its
	/// children onto bowl_ct's layer. If the drop ray hits bowl_collider, the item is placed on the
	/// surface, recorded and the OK button is shown; otherwise it is destroyed.
	/// </summary>
	void AddItemModelHandler(Vector3 pScreenPos)
	{
		if (gameData.curFeedDragModelItem != null) {
			GameObject bowl_ct = BowlModel.transform.FindChild("bowl_ct").gameObject;
			gameData.curFeedDragModelItem.transform.SetParent(bowl_ct.transform);
			Transform[] list = gameData.curFeedDragModelItem.GetComponentsInChildren<Transform>();
			for (int i = 0; i < list.Length; i++) {
				list[i].gameObject.layer = bowl_ct.layer;
			}
			
			gameData.curFeedDragModelItem.transform.localScale = Vector3.one;
			
			Ray ray = modelCamera.ScreenPointToRay(pScreenPos);
			Debug.DrawRay(ray.origin, ray.direction * 30, Color.red);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				if (hit.transform.name == "bowl_collider") {
					GameObject obj = gameData.curFeedDragModelItem;
					obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
					obj.transform.position = hit.point;
					obj.transform.localScale = Vector3.one * 2.0f;
					// Points the item's z axis along the surface normal at the hit point.
					obj.transform.forward = hit.normal;
					
					soundManager.PlaySound(CustomSoundMapping.Map.BuildingButtonClick , SoundLayer.Main, false);
					// Starts the item 0.1 higher in local z and eases it down over 0.35 s while
					// scaling it from 2 to 1.5, giving a drop-in effect.
					Vector3 localPos = obj.transform.localPosition;
					localPos.z += 0.1f;
					obj.transform.localPosition = localPos;
					LeanTween.moveLocalZ(obj, localPos.z - 0.1f, 0.35f).setEase(LeanTweenType.easeOutQuad);
					LeanTween.scale(obj, Vector3.one * 1.5f, 0.35f);
					// Each salad type is recorded once however many toppings are placed.
					if (!gameData.SaladTypeRecords.Contains(gameData.curFeedSaladType))
					{
						gameData.SaladTypeRecords.Add(gameData.curFeedSaladType);
					}
					
					// The list count suffix makes names unique in the order they are placed: the
					// first item gets "_0".
					gameData.curFeedDragModelItem.name += "_" + gameData.porridgeAddFoods.Count;
					gameData.porridgeAddFoods.Add(gameData.curFeedDragModelItem);
					
					gameData.curFeedDragModelItem = null;
					
					TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
				}
			}
			
			// The item is still set only when it was not placed on the bowl.
			if (gameData.curFeedDragModelItem != null) {
				Destroy(gameData.curFeedDragModelItem);
				gameData.curFeedDragModelItem = null;
			}
		}
	}


}
