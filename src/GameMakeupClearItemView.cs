/*
 * Drives a draggable tool that wipes one category of makeup off the character's face. Pressing it
 * turns the character to the camera, moves the main camera in and dispatches ShowOrDestroy.
 * Beginning a drag reparents the tool under the canvas's DragParent, plays a face animation and
 * spawns a gesture hint that slides toward a face anchor. Each OnDrag moves the tool under the
 * pointer and casts a ray from the main camera through the screen position of curToolRayPos1. The
 * first hit on the collider for the current category resets that makeup layer and dispatches
 * makeupClearItemFinihedSignal. The wan flag then blocks further clears until the next press.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameMakeupClearItemView: TabTale.GameView,UnityEngine.EventSystems.IDragHandler,
UnityEngine.EventSystems.IBeginDragHandler,UnityEngine.EventSystems.IEndDragHandler,UnityEngine.EventSystems.IPointerDownHandler,UnityEngine.EventSystems.IPointerUpHandler
{
	
	/// <summary>
	/// Found by name in OnRegister and used for every screen-to-world conversion of the tool and
	/// its tip.
	/// </summary>
	private Camera uiCamera;
	/// <summary>
	/// Tip of the tool; its screen position, not the pointer's, decides what the ray hits.
	/// </summary>
	public Transform curToolRayPos1;
	

	private Transform dragParent;
	/// <summary>
	/// The tool snaps back here at local position zero when released (OnPointerUp and OnEndDrag).
	/// </summary>
	public Transform oldParent;
	
	Vector3 curToolRayPos = Vector3.right*80;
	
	[Inject]
	public GameData gameData{get;set;}
	
	[Inject ]
	public GameMakeupController makeupController{ set; get; }
	[Inject]
	public GamePlayerDressController dressController { get; set; }
	

	[Inject ]
	public TabTale.SoundManager soundManager{ set; get; }


	public GameObject particlePrefab;
	private Animator animator;
	
	/// <summary>
	/// Set by SetCurrentType; chooses the face animation, the hint anchor, the makeup kit, the
	/// canvas layer and the collider names that count as a hit.
	/// </summary>
	private AssetCategoryType assetCategoryTypeNew;
	private Vector3 startPos;
	SkinnedMeshRenderer targetMeshRender;
	
	public Transform curToolPosOffSet;
	
	/// <summary>
	/// Fetches the character's Animator on first use and caches it; assigning null makes the next
	/// read fetch it again.
	/// </summary>
	private Animator MC
	{
		get
		{
			if (animator == null)
			{
				animator = dressController.mCharacterController.GetComponent<Animator>();
			}
			return animator;
		}
		set
		{
			animator=value;
		}
	}

	public void SetCurrentType(AssetCategoryType assetCategoryType)
	{
		assetCategoryTypeNew = assetCategoryType;
	}
	/// <summary>
	/// Holds gameData.curItemId for the length of a drag so that OnEndDrag can put it back.
	/// </summary>
	string ID;
	/// <summary>
	/// GameObject.Find only returns active objects, so Camera_UI and pos1 to pos4 must exist and be
	/// active when the view registers, or these lines throw.
	/// </summary>
	protected override void  OnRegister ()
	{
		uiCamera = GameObject.Find ("Camera_UI").GetComponent<Camera>();
		pos1 = GameObject.Find ("pos1").transform;
		pos2 = GameObject.Find ("pos2").transform;
		pos3 = GameObject.Find ("pos3").transform;
		pos4 = GameObject.Find ("pos4").transform;
	}
	
	
	
	protected override void  OnUnRegister ()
	{
		
	}

	private void RemovePaintingImage()
	{
		SkinnedMeshRenderer[] skinnedMeshRenderers = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(var smr in skinnedMeshRenderers)
		{
			if(smr.material.HasProperty("_DetailTex3"))
			{
				targetMeshRender = smr;
				break;
			}
		}
		Texture texDetailTex3 = targetMeshRender.material.GetTexture("_DetailTex3");
		targetMeshRender.material.SetTexture("_DetailTex3",null);
		if(texDetailTex3 != null)
			Resources.UnloadAsset(texDetailTex3);
	}

	
	/// <summary>
	/// Latch set after a successful clear; OnDrag stops raycasting once it is true, and each new
	/// press resets it.
	/// </summary>
	bool wan = false;
	/// <summary>
	/// The event system sends pointer-down before begin-drag, so dragParent and imaPos are ready by
	/// the time OnBeginDrag and createGesture use them.
	/// </summary>
	public void OnPointerDown( UnityEngine.EventSystems.PointerEventData eventData )
    {
		dressController.mCharacterController.MakeCharacterFaceToCamera();
		GameObject Canvas = GameObject.Find("Canvas").gameObject;
		GameObject DragParent = Canvas.transform.FindChild("DragParent").gameObject;
		dragParent = DragParent.transform;


		// Tweens the main camera's local position over 0.3 seconds with an ease-out curve.
		LeanTween.moveLocal(Camera.main.gameObject,new Vector3(-0.057f,1.08f,0.5f), 0.3f).setEase(_type:LeanTweenType.easeOutQuad);

		wan = false;

		gameData.ShowOrDestroy.Dispatch (assetCategoryTypeNew,false,true);
		// The gesture hint starts from this world position.
		imaPos = this.transform.position;
	}

	/// <summary>
	/// Also covers a press that never turns into a drag; the ShowOrDestroy flags here are the
	/// reverse of those sent on press.
	/// </summary>
	public void OnPointerUp( UnityEngine.EventSystems.PointerEventData eventData )
	{
		this.transform.SetParent(oldParent);
		this.transform.localPosition = Vector3.zero;
		gameData.ShowOrDestroy.Dispatch (assetCategoryTypeNew,true,false);
	}
	
	/// <summary>
	/// Swaps curItemId to curItemIdOld before createGesture runs, so the painting check in
	/// getEndPos sees the old id.
	/// </summary>
	public void OnBeginDrag( UnityEngine.EventSystems.PointerEventData eventData )
	{
		ID = gameData.curItemId;
		gameData.curItemId = gameData.curItemIdOld;
		this.transform.SetParent (dragParent);
		switch (assetCategoryTypeNew) 
		{
		case AssetCategoryType.Makeup_Eyeline:
		case AssetCategoryType.Makeup_EyeShadow:
			// Restarts the state from its beginning on layer 0 (normalized time 0).
			MC.Play ("face_blink1", 0,0);
			break;
		default:
			MC.Play ("face_stay", 0,0);
			break;
		}


		createGesture ();
		TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,true);
	}

	GameObject GestureGameObject;
	GameObject GestureParent;
	Vector3 imaPos;
	Vector3 endPos;
	bool OneGesture;

	Transform pos1;
	Transform pos2;
	Transform pos3;
	Transform pos4;

	/// <summary>
	/// Loads the Gesture prefab from Resources on every drag start. It is placed at imaPos at scale
	/// 0.8 under the GestureParent of the first GameMakeupDragToolView found, then animated toward
	/// endPos. The hint is destroyed on a clear or at drag end.
	/// </summary>
	void createGesture()
	{

		getEndPos ();
		GestureParent = GameObject.FindObjectOfType<GameMakeupDragToolView>().GestureParent;

		GameObject gestureGameObject = Resources.Load ("UIPrefabs/Gesture", typeof(GameObject)) as GameObject;
		GestureGameObject = Instantiate (gestureGameObject)as GameObject;
		GestureGameObject.transform.SetParent (GestureParent.transform);
		GestureGameObject.transform.position = imaPos;
		GestureGameObject.transform.localScale = Vector3.one*0.8f;
		GestureGameObject.GetComponent<GameMakeupGesture> ().showGesture (endPos);

	}

	/// <summary>
	/// Eyelash, eyeline and eye shadow aim at pos1, and lip items at pos2. Cheek and painting aim
	/// at pos3 unless curItemId is "painting_001_1", which uses pos4. That id test runs for cheek
	/// too. Other categories keep the previous endPos, which starts as Vector3.zero.
	/// </summary>
	void getEndPos()
	{
		switch (assetCategoryTypeNew) {
		case AssetCategoryType.Makeup_Eyelash:
		case AssetCategoryType.Makeup_Eyeline:
		case AssetCategoryType.Makeup_EyeShadow:
			endPos = pos1.position;
			break;
		case AssetCategoryType.Makeup_Lipstick:
		case AssetCategoryType.Makeup_Lipgloss:
			endPos = pos2.position;
			break;
		case AssetCategoryType.Makeup_Cheek:
		case AssetCategoryType.Makeup_Painting:
			endPos = pos3.position;
			if(gameData.curItemId=="painting_001_1"){endPos = pos4.position;}
			break;
		
		}
	}

	public void OnDrag( UnityEngine.EventSystems.PointerEventData eventData )
	{
		
		
		// Applies a fixed pixel offset (x −52, y +24) to the pointer; the Vector2 becomes a
		// Vector3 with z 0 before conversion.
		this.transform.position = uiCamera.ScreenToWorldPoint(eventData.position + new Vector2(-52f,24f));
		Vector3 screenPoint = uiCamera.WorldToScreenPoint(curToolRayPos1.transform.position);
		// With no makeup step of any kind active, the tool only follows the pointer.
		if (makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null
		    && makeupController.mCurrEyeLashMakeupStepData == null && makeupController.mCurrPaintingMakeupStepData == null) 
		{
			
			return;
		}
		
		Ray ray = Camera.main.ScreenPointToRay (screenPoint);
		
		if (wan) 
		{
			return;
		}
		// In most cases the canvas layer is selected on any hit, before the collider name is
		// checked. HavePaint is read before ResetCurrentLayer, so the signal reports whether
		// anything was there to clear.
		switch (assetCategoryTypeNew) 
		{
		case AssetCategoryType.Makeup_Eyeline:
			RaycastHit hitEyeLine;
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				
				// Eyeline uses layer 4 of the eye-shadow kit; eye shadow uses layer 3 of the same
				// kit.
				makeupController.mMakeupEyeShadowKit.SetCurrentCanvasLayer(4);
				if (hitEyeLine.transform.name == "EyeLeft" || hitEyeLine.transform.name == "EyeRight")
				{
					bool bRet = makeupController.mMakeupEyeShadowKit.HavePaint;
					makeupController.mMakeupEyeShadowKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					if(GestureGameObject != null){Destroy (GestureGameObject);}

					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_EyeShadow:
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				
				makeupController.mMakeupEyeShadowKit.SetCurrentCanvasLayer(3);
				if (hitEyeLine.transform.name == "EyeLeft" || hitEyeLine.transform.name == "EyeRight")
				{
					bool bRet = makeupController.mMakeupEyeShadowKit.HavePaint;
					makeupController.mMakeupEyeShadowKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		// Eyelash selects no canvas layer and also has the character controller reinitialise its
		// eyelash paint after the reset.
		case AssetCategoryType.Makeup_Eyelash:
			
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				if (hitEyeLine.transform.name == "EyeLeft" || hitEyeLine.transform.name == "EyeRight")
				{
					bool bRet = makeupController.mMakeupEyeLashKit.HavePaint;
					makeupController.mMakeupEyeLashKit.ResetCurrentLayer();
					dressController.mCharacterController.ForceInitEyelashPaint();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		// Painting selects no canvas layer and clears the painting kit's current layer.
		case AssetCategoryType.Makeup_Painting:
			
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				
				// Painting is cleared by hitting the eyes or, like the cheek its hint points to, the Chun box.
				if (hitEyeLine.transform.name == "EyeLeft" || hitEyeLine.transform.name == "EyeRight" || hitEyeLine.transform.name == "Chun")
				{
					bool bRet = makeupController.mMakeupPaintingKit.HavePaint;
					makeupController.mMakeupPaintingKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		// Cheek uses layer 2 and lipgloss and lipstick both use layer 1 of mMakeupKit; all three
		// clear only on a hit named "Chun".
		case AssetCategoryType.Makeup_Cheek:
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				
				makeupController.mMakeupKit.SetCurrentCanvasLayer(2);
				if (hitEyeLine.transform.name == "Chun")
				{
					bool bRet = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Lipgloss:
			
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				
				makeupController.mMakeupKit.SetCurrentCanvasLayer(1);
				if (hitEyeLine.transform.name == "Chun")
				{
					bool bRet = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Lipstick:
			
			if (Physics.Raycast (ray, out hitEyeLine)) 
			{
				makeupController.mMakeupKit.SetCurrentCanvasLayer(1);
				if (hitEyeLine.transform.name == "Chun")
				{
					bool bRet = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					soundManager.PlaySound (new List<string>(){ "1.16" }, TabTale.SoundLayer.Main,false);
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(bRet);
					
					if(GestureGameObject != null){Destroy (GestureGameObject);}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns the tool and plays the closing face animation, blink for eye categories and Idle
	/// otherwise. Then removes any remaining hint, restores the saved item id and hides the
	/// tooltip.
	/// </summary>
	public void OnEndDrag( UnityEngine.EventSystems.PointerEventData eventData )
	{
		this.transform.SetParent (oldParent);
		this.transform.localPosition = Vector3.zero;


		switch (assetCategoryTypeNew) 
		{
		case AssetCategoryType.Makeup_Eyeline:
		case AssetCategoryType.Makeup_EyeShadow:
			MC.Play ("face_blink2", 0,0);
			break;
		default:
			MC.Play ("Idle", 0,0);
			break;
		}

	
		if(GestureGameObject != null){Destroy (GestureGameObject);}
		gameData.curItemId = ID;
		TallenorSignals.ShowOrHideToolTipSignal.Dispatch(assetCategoryTypeNew,false);
	}



}
