/*
 * Handles the press, drag and release of one spa tool. OnPointerDown lifts the tool into a shared
 * drag parent, hides hideObjs, optionally swaps its sprite, scales and rotates it, and sets
 * startOperation. While that flag is set, Update runs the particle effect and advances or tests
 * according to targetCategoryType, and OnDrag only moves the tool. OnPointerUp undoes each visual
 * change, resets the bar and stops effects, then ProcessCategoryOver scores a finished category
 * and shows the plate or selects the next category. gameData.spaDropItemInUse is true only between
 * press and release.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;
using strange;

/// <summary>
/// Spa drag tool. While pressed it fills a progress bar. Perfume fills anywhere at 0.4/s. Steam
/// fills only while its ray hits the target mesh, at 0.3/s. When full it reports the category over.
/// The other treatments report it when let go with their ray point over the target mesh.
/// On release a finished category is scored and play moves on.
/// </summary>
public class GameSpaDragItemView : GameView,IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {


    public AssetCategoryType targetCategoryType;
    public GameObject[] hideObjs;

    [Inject]
    public GameMakeupController makeupController { get; set; }

    /// <summary>
    /// Together with recordPos, recordEurAngle, recordParentTrans and recordSprite, this is a
    /// snapshot from registration that the release path restores.
    /// </summary>
    private Vector3 recordScale;
    private Vector3 recordPos;
    public Vector3 changeScale = Vector3.one;
    public Vector3 toolPosOffSet;
    public Vector3 toolRayPos;
    private Vector3 recordEurAngle;
    public Vector3 changeAngle;
    private Image dragParentImage;
    private Transform recordParentTrans;
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameData gameData { get; set; }

    private Animator MC { get { if (animator == null) { animator = dressController.mCurCharacterTrans.GetComponent<Animator>(); } return animator; } set { animator = value; } }

    public Image processBarImage;
    public ParticleSystem targetParticleEffect;

    public float targetWorldPosZ;
    [Inject]
    public SoundManager soundManager { get; set; }
    private Camera uiCamera;

    //目标是否需要改变图片显示,改变脱散时的图片
    public bool useNewSprite;
    private Sprite recordSprite;
    public Sprite changeSprite;

    protected override void OnRegister ()
	{
		base.OnRegister ();

        recordScale = transform.localScale; 
		recordPos = transform.localPosition;
        recordEurAngle = transform.localEulerAngles;
        recordParentTrans = transform.parent;
		recordSprite = GetComponent<Image>().sprite;
		// Both named scene objects must exist when the view registers.
		dragParentImage = GameObject.Find ("Spa_ToolsDragParent").GetComponent<Image>();
		targetParticleEffect = GetComponentInChildren<ParticleSystem> ();

		board = GameObject.Find ("Canvas_Spa").transform.FindChild ("board").gameObject;;

		// A value of 0 deactivates the bar, so the tool starts with it hidden.
		SetProcessBarValue (0f);
	}
    protected override void OnUnRegister ()
	{
		dragParentImage = null;
		recordParentTrans = null;
		gameData.listNoseStripTrans.Remove (transform);
		base.OnUnRegister ();

	}

    private void Start()
    {
        // The first Camera on this object or a parent does every screen/world conversion in
        // Update, OnDrag and ChangeTransform.
        uiCamera = GetComponentInParent<Camera>();
    }

	private GameObject board;

	private bool justOne = false;
    private bool startOperation = false;
	/// <summary>
	/// Nothing in this class sets isCategoryFinished back to false, so each tool reports its
	/// category at most once while this view lives.
	/// </summary>
	bool isCategoryFinished = false;
	bool isOverTarget = false;
	void Update()
    {
        if (startOperation)
        {
        
			// Projects toolRayPos, given in the tool's local space, to the UI camera's screen
			// coordinates.
			Vector3 screenPoint = uiCamera.WorldToScreenPoint(transform.TransformPoint(toolRayPos));
            screenPoint += Vector3.forward * targetWorldPosZ;
			// The isPlaying check starts the particles and their sound once per press instead of
			// every frame.
			if (!targetParticleEffect.isPlaying) {
				targetParticleEffect.Play ();
				PlaySoundEffect (true);
			}


			switch (targetCategoryType)
			{
			case AssetCategoryType.Spa_Perfume:
				// Fill ends when the clamp pins the value at exactly 1. At 60 fps each frame adds
				// about 0.0067, so from 0.001 the bar fills in about 2.5 s and the next frame
				// takes the else branch.
				if ( GetProcessBarValue != 1 )
				{
					float pProcessValue =  GetProcessBarValue + Time.deltaTime*0.4f;
					
					pProcessValue = Mathf.Clamp(pProcessValue,0f,1f);
					SetProcessBarValue(pProcessValue);
				}else if (isCategoryFinished == false)
				{
					isCategoryFinished = true;
					// justOne is set on every press, so this runs at most once per press.
					if(justOne){
					StartCoroutine(playClose());
						justOne =false;
					}

					TallenorSignals.SpaCategoryOverSignal.Dispatch(targetCategoryType);
				}
				
				break;
			case AssetCategoryType.Spa_Steam:
					
					if ( GetProcessBarValue != 1 )
					{
						// The point used is 100 units up in the tool's local space, sent through
						// the UI camera and cast from the main camera. Steam only counts while
						// that point is over the target's MeshCollider.
						screenPoint =  new Vector3(0f,100f,0f);
						Ray ray = Camera.main.ScreenPointToRay (uiCamera.WorldToScreenPoint (transform.TransformPoint (screenPoint)));
						MeshCollider collider = makeupController.SpaTargetTrans.GetComponent<MeshCollider> ();
						RaycastHit hitorigin;
					if (collider.Raycast (ray, out hitorigin, Mathf.Infinity)) {
							// At 0.3 per second, steam needs about 3.3 s over the target; frames
							// off target keep the value without adding to it.
							float pProcessValue = GetProcessBarValue + Time.deltaTime * 0.3f;
							
							pProcessValue = Mathf.Clamp (pProcessValue, 0f, 1f);
							SetProcessBarValue (pProcessValue);
						}
					}
				else if (isCategoryFinished == false)
				{
					isCategoryFinished = true;
					TallenorSignals.SpaCategoryOverSignal.Dispatch(targetCategoryType);
				}
				
				break;
			default:
				RaycastHit hitTarget;
				// Other categories only record whether the ray point is over the target this
				// frame, and OnPointerUp acts on the last frame's result.
				isOverTarget = makeupController.SpaTargetTrans.GetComponent<MeshCollider> ().Raycast (Camera.main.ScreenPointToRay (screenPoint), out hitTarget, Mathf.Infinity);
				break;
			}
		}
	}


	IEnumerator playClose()
	{
		yield return new WaitForEndOfFrame ();
	}

    public void OnPointerDown(PointerEventData eventData)
    {

        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
        SetDragToolParent(true);
        HideTargetObjs(true);
        ChangeSprite(true);
        ChangeTransform(true, eventData.position);
        startOperation = true;
        gameData.spaDropItemInUse = true;
        // With raycasts off, the event system sees what lies under the dragged tool.
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        dressController.mCurCharacterController.MakeCharacterFaceToCamera(null, null);

        // Starting at 0.001 rather than 0 makes the bar visible, so GetProcessBarValue reads
        // fillAmount instead of returning 0.
        SetProcessBarValue(0.001f);

        justOne = true;


    }

    public void OnPointerUp(PointerEventData eventData)
	{
		gameData.spaDropItemInUse = false;
		// Drop-on-target categories report completion here; perfume and steam report it in Update.
		if (isOverTarget && !isCategoryFinished)
		{
			isCategoryFinished = true;
			TallenorSignals.SpaCategoryOverSignal.Dispatch(targetCategoryType);
		}
		isOverTarget = false;
		// The board is shown only for perfume, and only once gameData lists that category as over.
		if (gameData.listSpaOverCategory.Contains(targetCategoryType) && isCategoryFinished && targetCategoryType == AssetCategoryType.Spa_Perfume )
			board.SetActive (true);
		SetDragToolParent (false);
		HideTargetObjs (false);
		ChangeSprite (false);
		// On restore the position argument is ignored and the stored recordPos is applied.
		ChangeTransform (false, recordPos);
		GetComponent<CanvasGroup>().blocksRaycasts = true;


		startOperation = false;
		SetProcessBarValue (0f);
		targetParticleEffect.Stop ();

		PlaySoundEffect (false);
		if (MC.GetCurrentAnimatorStateInfo (0).IsName ("face_blink1"))
			MC.Play ("face_blink2", 0, 0);

		// Runs after the tool is back under its original parent, because StarScore is found
		// through GetComponentInParent.
		ProcessCategoryOver ();
	}
	private Animator animator;

    public void OnBeginDrag(PointerEventData eventData)
    {
        MC.Play("face_blink1", 0, 0f);
        MC.SetBool("perfume", false);
    }

    public void OnDrag(PointerEventData eventData)
	{
		transform.position = uiCamera.ScreenToWorldPoint( eventData.position);
		// Applies toolPosOffSet in the tool's own space, so the offset follows its current scale
		// and rotation.
		transform.position = transform.TransformPoint( toolPosOffSet);

    }

	public void OnEndDrag(PointerEventData eventData)
	{
		
	}

	void HideTargetObjs(bool pStatus)
	{
		for (int i = 0; i < hideObjs.Length; i++) {
			hideObjs[i].SetActive(!pStatus);
		}
	}

	void SetDragToolParent(bool pStatus)
	{
		dragParentImage.enabled = pStatus;
		Transform pParentTrans = pStatus ? dragParentImage.transform : recordParentTrans;
		transform.SetParent (pParentTrans);

	}

	void SetProcessBarValue(float pValue)
	{
		// Values of 0 or below hide the bar, and GetProcessBarValue then reads 0 whatever
		// fillAmount holds.
		processBarImage.gameObject.SetActive (pValue>0);
		processBarImage.fillAmount = pValue;
	}

	void ChangeSprite(bool pStatus)
	{
		if (!useNewSprite)
			return;
		GetComponent<Image> ().sprite = pStatus ? changeSprite : recordSprite;
		// Resizes the image to the new sprite's native size on both swap and restore.
		GetComponent<Image> ().SetNativeSize ();
	}

	void ChangeTransform(bool pStatus,Vector3 pPos)
	{
		transform.localScale = pStatus ? changeScale : recordScale;
		transform.localEulerAngles = pStatus ? changeAngle : recordEurAngle;
		if (pStatus) {
			transform.position = uiCamera.ScreenToWorldPoint(pPos);

			transform.position = transform.TransformPoint( toolPosOffSet);
		} else {
			transform.localPosition = recordPos;
		}
	}

	float GetProcessBarValue 
	{
		get
		{
			return  processBarImage.gameObject.activeSelf ? processBarImage.fillAmount : 0f;
		}
	}

	void ProcessCategoryOver()
	{
		// Needs both gameData's list to contain the category and this view's own finished flag.
		if (!gameData.listSpaOverCategory.Contains (targetCategoryType) || !isCategoryFinished)
			return;
		// Scores through the nearest GameSpaPlateToolView above the tool, passing 13 as the score
		// argument.
		transform.GetComponentInParent<GameSpaPlateToolView>().StarScore(targetCategoryType,13);
		if (targetCategoryType == AssetCategoryType.Spa_Perfume)
        {
            MC.SetBool("perfume", true);
            TallenorSignals.ShowOrHideSpaPlateSignal.Dispatch (true,targetCategoryType);
        }
        else
        {
            // Play moves on by selecting the next category by name, a signal GameSpaCategoryView
            // listens for.
            TallenorSignals.UICategoryButtonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(targetCategoryType));
        }

	}

	void PlaySoundEffect(bool pStatus)
	{
		// Checks the Music layer's mute before toggling the AudioSource on the particle object;
		// without one nothing plays.
		if (soundManager.IsLayerMuted (SoundLayer.Music))
			return;
		if (targetParticleEffect.GetComponent<AudioSource> () == null) 
			return;
		if (pStatus)
			targetParticleEffect.GetComponent<AudioSource> ().Play ();
		else
			targetParticleEffect.GetComponent<AudioSource> ().Stop ();
	}
}
