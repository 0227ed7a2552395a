/*
 * Turns a UI image into a draggable makeup tool that paints onto a 3D character's face. Init,
 * fired by InitMakeupDragToolViewSignal, must run before any pointer event: it loads the chosen
 * asset, binds the makeup controller to the character's meshes once, and picks per-category
 * offsets, icon and paint texture. While dragging, the tool follows the finger, and a ray from an
 * offset point on the tool into the category's face collider sends the hit UV to the matching
 * paint kit. The flags once, playOne, paintWorked and fallStar carry state between the handlers.
 * On drag end, a stroke that hit awards stars and records the tool in gameData.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class GameMakeupDragToolView : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    #region PropertieNeedInject

    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public TallenorAssetData tallenorAssetData { get; set; }
    [Inject]
    public GameMakeupSetupSignal makeupSetupSignal { get; set; }
    [Inject]
    public GameMakeupController makeupController { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public SoundManager soundManager { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    #endregion

    #region ClassMember
    private Animator animator;
    /// <summary>
    /// Fetches the Animator from the character controller on first use and caches it, so
    /// dressController.mCharacterController must exist by the first access.
    /// </summary>
    private Animator MC {
        get {
            if (animator == null)
            {
                animator = dressController.mCharacterController.GetComponent<Animator>();
            }
            return animator;
        }
        set
        {
            animator = value;
        }
    }
    
    private AudioSource audioSource;
    
    private Image targetToolImage;
    
    /// <summary>
    /// Set by Init as soon as a head, eyeshadow or eyelash mesh is bound; it stops rebinding on
    /// later Init calls and makes OnUnRegister call makeupController.Clean.
    /// </summary>
    private bool initMakeupTargetCharacter;

    private CapsuleCollider roleCapsuleCollider;
    private Texture2D targetTexture;
    /// <summary>
    /// playOne lets only the first OnDrag of a drag play the face animation and show the tooltip;
    /// once lets only the first OnDrag after a pointer down spawn the gesture hint and play the
    /// pickup sound.
    /// </summary>
    private bool playOne = true;
    private bool once = true;
    private Camera uiCamera;
    private Vector3 startPos;
    public BoxCollider leftBox;
    public BoxCollider rightBox;
    private Transform eyelashTran;
    private Vector3 eyelashPos;
    /// <summary>
    /// curToolPosOffSet shifts the tool image away from the finger; curToolRayPos is the tool-local
    /// point the paint ray is cast from. Both are chosen per category in Init.
    /// </summary>
    private Vector3 curToolPosOffSet;
    private Vector3 curToolRayPos;
    private Vector3 tempPos;
    public Transform dragParentPosition;
    private Transform OrigParentPosition;
    private bool paintWorked;
    /// <summary>
    /// Asset ids that have already paid out stars, so StarScore rewards each asset once per
    /// registration.
    /// </summary>
    private List<string> fallName = new List<string>();
    private bool fallStar;
    private int goldScore = 25;
    private int goldCount = 3;
    /// <summary>
    /// Targets for the gesture hint, chosen per category in getEndPos.
    /// </summary>
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform pos4;
    private GameObject GestureGameObject;
    public GameObject GestureParent;
    /// <summary>
    /// imaPos is the world point where the drag began and where the gesture hint spawns.
    /// </summary>
    private Vector3 imaPos, endPos;
    private bool OneGesture;

    #endregion

    #region Method

    protected override void OnRegister()
    {
        base.OnRegister();
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }
        // The clip PlayEffectAudio plays while painting; if it is not found, the source keeps any
        // clip it already had.
        AudioClip clip = Resources.Load<AudioClip>("Sounds/8.01");
        if (clip!= null)
        {
            audioSource.clip = clip;
        }

        if (targetToolImage == null)
        {
            // The first child must carry the Image that shows the tool icon.
            targetToolImage = transform.GetChild(0).GetComponent<Image>();
        }

        // The resting position and parent are captured here so OnPointerUp and OnEndDrag can put
        // the tool back after OnDrag reparents it to dragParentPosition.
        startPos = transform.position;
        OrigParentPosition = transform.parent;
        // The camera is found among the parents; every screen/world conversion in the drag
        // handlers uses it.
        uiCamera = GetComponentInParent<Camera>();
        TallenorSignals.InitMakeupDragToolViewSignal.AddListener(Init);
        // The used-tools records start empty each time this view registers; OnEndDrag keeps the
        // two lists index-aligned.
        gameData.MakeupToolsRecordList = new List<AssetCategoryType>();
        gameData.MakeupToolsRecordNameList = new List<string>();

         // Every kit that exists is reset so no paint from an earlier session remains; for the
         // eyelash kit the character's eyelash paint is also reinitialised when the character is
         // present.
         if (makeupController.mMakeupKit!=null)
        {
           makeupController.mMakeupKit.Reset();
        }
        if (makeupController.mMainMakeupKit != null)
        {
            makeupController.mMainMakeupKit.Reset();
        }
        if (makeupController.mMakeupEyeShadowKit != null)
        {
            makeupController.mMakeupEyeShadowKit.Reset();
        }
        if (makeupController.mMakeupEyeLashKit != null)
        {
            makeupController.mMakeupEyeLashKit.Reset();
            if (dressController.mCharacterController != null)
            {
               dressController.mCharacterController.ForceInitEyelashPaint();
            }           
        }
        if (makeupController.mMakeupPaintingKit != null)
        {
            makeupController.mMakeupPaintingKit.Reset();
        }
        gameData.makeupClearItemFinihedSignal.AddListener(onClearItemFinishedEvent);
    }

    protected override void OnUnRegister()
    {
        targetTexture = null;
        gameData.makeupClearItemFinihedSignal.RemoveListener(onClearItemFinishedEvent);
        TallenorSignals.InitMakeupDragToolViewSignal.RemoveListener(Init);
        // Clean runs only if Init actually bound paint targets.
        makeupController.ClearMakeupData();
        if (initMakeupTargetCharacter)
        {
            makeupController.Clean();
        }
        if (tallenorAssetData != null)
        {
            tallenorAssetData.CleanAll();
        }
        fallName = null;
        base.OnUnRegister();
    }

    /// <summary>
    /// When eyelash is the current category and the signal carries true, the asset id is blanked,
    /// so a later Init with the same eyelash id is no longer skipped by Init's early return.
    /// </summary>
    void onClearItemFinishedEvent(bool pEffect)
    {
        if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyelash)
        {
            Debug.LogError("1111111");
            if (pEffect==true)
            {
                tallenorAssetData.targetAssetId = string.Empty;
            }
        }
    }
   
    public void Init(TallenorAssetData pTargetAssetData)
    {
       
          // Choosing the asset that is already loaded does nothing.
          if (pTargetAssetData.targetAssetId == tallenorAssetData.targetAssetId)
          {
              return;
          }
        // Needs a direct child named "eyelash" under the animator's object.
        eyelashTran = MC.transform.Find("eyelash").transform;
        eyelashPos = eyelashTran.position;
        // The old asset data is cleaned and replaced by a new object built from the incoming
        // holder, rather than keeping the sender's instance.
        tallenorAssetData.CleanAll();
        
        tallenorAssetData = new TallenorAssetData();
        tallenorAssetData.InitAssetData(pTargetAssetData.AssetsHolder);
 
        if (!initMakeupTargetCharacter)
        {
            // The character's scale is set to one while the targets are bound and restored from
            // tempScale afterwards.
            Vector3 tempScale = dressController.mCharacterTrans.localScale;
            dressController.mCharacterTrans.localScale = Vector3.one;
            SkinnedMeshRenderer[] skinInChilds = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();

            // Binding is by name substring: a "head" mesh becomes both the main makeup target and
            // the painting target on "_DetailTex2", and the eyelash target is bound only if none
            // is set yet.
            foreach (SkinnedMeshRenderer skin in skinInChilds)
            {
                if ((skin.transform).name.Contains("head"))
                {
                    initMakeupTargetCharacter = true;
                    makeupController.SetMakeupTarget(skin.transform);
                }
                if ((skin.transform).name.Contains("eyeshadow"))
                {
                    initMakeupTargetCharacter = true;
                   
                    makeupController.SetMakeupEyeShadowTarget(skin.transform);
                }
                if ((skin.gameObject).name.Contains("eyelash"))
                {
                    initMakeupTargetCharacter = true;
                   if (makeupController.MakeupEyeLashTarget==null)
                    {
                        makeupController.SetMakeupEyeLashTarget(skin.transform);
                    }
                   
                }
                if ((skin.gameObject).name.Contains("head"))
                {
                    initMakeupTargetCharacter = true;
                  
                    makeupController.SetMakeupPaintingTarget(skin.transform, "_DetailTex2");
                }
            }
            dressController.mCharacterTrans.localScale = tempScale;
            roleCapsuleCollider = dressController.mCharacterTrans.GetComponent<CapsuleCollider>(); //这里需要等角色加载结束后才能执行，否则取到的dressController.mCharacterTrans为null
        }

        // For example eyelash drags with the image 100 units left of the finger but casts its ray
        // from 50 units left.
        curToolRayPos = GetItemsRayPos(tallenorAssetData.targetCategoryType);
        curToolPosOffSet = GetItemsDragOffSet(tallenorAssetData.targetCategoryType);

        InitIcon();
        InitPaintTexture();
    }

    void InitIcon()
    {
        // Needs at least two image holders; the second one's texture becomes the icon.
        if (tallenorAssetData.AssetsHolder.imageHolderList.Count < 2)
        {
            return;
        }
        Sprite icon = new Sprite();
        Texture2D texture = Resources.Load(tallenorAssetData.AssetsHolder.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D;
        icon = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        targetToolImage.sprite = icon;
        targetToolImage.SetNativeSize();
        //cheek工具是长方形 竖着放方便点击
        if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Cheek)
        {
            targetToolImage.transform.localEulerAngles = Vector3.forward * 90.0f;
        }
        else
        {
            targetToolImage.transform.localEulerAngles = Vector3.zero;
        }
    }

    public void InitPaintTexture()
    {
        TallenorAssetData tempTallenorAssetData = tallenorAssetData;
        if (tempTallenorAssetData.targetAssetId != tallenorAssetData.targetAssetId)
        {
            return;
        }
        // With no material or no main texture, nothing is dispatched and targetTexture keeps its
        // earlier value.
        if (tempTallenorAssetData.AssetsHolder.materialHolderList == null || tempTallenorAssetData.AssetsHolder.materialHolderList.Count<1)
        {
            return;
        }
        // Only the first material's main texture is used as the paint texture.
        Material texture = Resources.Load(tempTallenorAssetData.AssetsHolder.materialHolderList[0].materialPath, typeof(Material)) as Material;
        Debug.LogWarning(tempTallenorAssetData.AssetsHolder.materialHolderList[0].materialPath);
        if (texture.mainTexture == null)
        {
            return;
        }
        targetTexture = (Texture2D)texture.mainTexture;
        makeupSetupSignal.Dispatch(tallenorAssetData.targetCategoryType, targetTexture);
    }
    #endregion
    #region EventHanndler
    public void OnPointerDown(PointerEventData eventData)
    {
        // The tool is tilted to 305 degrees while held; OnPointerUp returns it to -90, its resting
        // angle. Resetting once makes the next drag show the hint again.
        transform.localEulerAngles = Vector3.forward * 305f;
        dressController.mCharacterController.MakeCharacterFaceToCamera();
        once = true;
        gameData.curItemId = tallenorAssetData.targetAssetId;
        gameData.ShowOrDestroy.Dispatch(tallenorAssetData.targetCategoryType, false, true);
        
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // The position is restored here, but the parent is restored in OnEndDrag.
        transform.position = startPos;
        transform.localEulerAngles = Vector3.forward * -90.0f;
        TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
        gameData.ShowOrDestroy.Dispatch(tallenorAssetData.targetCategoryType, true, false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        
        paintWorked = false;
        playOne = true;
        fallStar = false;
        // Stored so createGesture can place the hint where the drag started.
        imaPos = uiCamera.ScreenToWorldPoint(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Runs on the first drag frame after a pointer down only.
        if (once==true)
        {
            once = false;
            createGesture();
            soundManager.PlaySound(new List<string>{"1.01"});
           
        }
        // The tool is placed at the finger, then moved by the offset taken in its own local space,
        // so rotation and scale apply; lipstick, with an offset of (-80,0,0), sits 80 local units
        // left of the finger along the tool's tilted axis.
        transform.SetParent(dragParentPosition);
        transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
        //让图片跟随手指, 加入根据不同的工具设定不同的偏移量 offSet
        transform.position = transform.TransformPoint(curToolPosOffSet);
        if (playOne == true)
        {
            switch (tallenorAssetData.targetCategoryType)
            {
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    MC.Play("face_blink1", 0, 0f);
                    break;
                default:
                    MC.Play("face_stay", 0, 0f);
                    break;
            }
            TallenorSignals.ShowOrHideToolTipSignal.Dispatch(tallenorAssetData.targetCategoryType, true);

        }
        playOne = false;
        // The tool-local ray origin is turned into a screen point through the UI camera, and
        // Camera.main turns that screen point into a ray into the 3D scene, bridging the two
        // cameras.
        Vector3 s = uiCamera.WorldToScreenPoint(transform.TransformPoint(curToolRayPos));
        // With no step data in any kit, the drag only moves the tool and nothing is painted.
        if (makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null && makeupController.mCurrEyeLashMakeupStepData == null && makeupController.mCurrPaintingMakeupStepData == null)
        {
            return;
        }
        switch (tallenorAssetData.targetCategoryType)
        {
            case AssetCategoryType.Makeup_Eyeline:
            case AssetCategoryType.Makeup_EyeShadow:
                // Eyeline and eyeshadow both paint through the eyeshadow kit on the eyeshadow
                // mesh; textureCoord is the UV of the hit, which Unity fills for MeshCollider
                // hits.
                Ray raye = Camera.main.ScreenPointToRay(s);
                MeshCollider eyeCollder = makeupController.MakeupEyeShadowTarget.GetComponent<MeshCollider>();
                RaycastHit hite;
                // A hit removes the hint, hides the tooltip, sets fallStar and paintWorked for
                // OnEndDrag, paints at the UV, plays the effect sound and adds the current
                // category name once.
                if (eyeCollder.Raycast(raye, out hite, Mathf.Infinity))
                {
                    if (GestureGameObject != null)
                    {
                        Destroy(GestureGameObject);
                    }
                    TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    this.fallStar = true;
                    gameData.curItemIdOld = tallenorAssetData.targetAssetId;
                    makeupController.mMakeupEyeShadowKit.Paint(hite.textureCoord);
                    this.paintWorked = true;

                    PlayEffectAudio();
                    if (!gameData.CategoryNameList.Contains(gameData.curCategoryName))
                    {
                        gameData.CategoryNameList.Add(gameData.curCategoryName);
                    }
                }
                else
                {
                    makeupController.mMakeupEyeShadowKit.PaintEnd();
                }
                break;
            case AssetCategoryType.Makeup_Eyelash:
                Ray raya = Camera.main.ScreenPointToRay(s);
                MeshCollider eyeLashCollder = makeupController.MakeupEyeLashTarget.GetComponent<MeshCollider>();
                // Both Back flags are set each frame and cleared only for the side whose box the
                // ray crosses.
                MC.SetBool("LeftBack", true);
                MC.SetBool("RightBack", true);
                RaycastHit hita;
                if (leftBox.Raycast(raya, out hita, Mathf.Infinity))
                {
                    eyelashTran.localPosition = new Vector3(-0.0149f, 0.0143f, 0.0325f);
                    // Entering a side box moves the eyelash to a fixed side-specific local
                    // position and starts that side's animation only if it is not already playing,
                    // so it does not restart every frame.
                    if (!MC.GetCurrentAnimatorStateInfo(0).IsName("face_eyeblack_left"))
                    {
                        MC.Play("face_eyeblack_left", 0, 0f);
                        TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    }
                    MC.SetBool("LeftBack", false);
                }
                if (rightBox.Raycast(raya, out hita, Mathf.Infinity))
                {
                    eyelashTran.localPosition = new Vector3(0.0150f, 0.0150f, 0.0350f);
                    if (!MC.GetCurrentAnimatorStateInfo(0).IsName("face_eyeblack_right"))
                    {
                        MC.Play("face_eyeblack_right", 0, 0f);
                        TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    }
                    MC.SetBool("RightBack", false);
                }
                // Painting depends only on the eyelash mesh hit, not on which side box was
                // crossed.
                if (eyeLashCollder.Raycast(raya, out hita, Mathf.Infinity))
                {
                    if (GestureGameObject != null)
                    {
                        Destroy(GestureGameObject);
                    }
                    this.fallStar = true;
                    gameData.curItemIdOld = tallenorAssetData.targetAssetId;
                    makeupController.mMakeupEyeLashKit.Paint(hita.textureCoord);
                    this.paintWorked = true;
                    PlayEffectAudio();
                    if (!gameData.CategoryNameList.Contains(gameData.curCategoryName))
                    {
                        gameData.CategoryNameList.Add(gameData.curCategoryName);
                    }
                }
                else
                {
                    makeupController.mMakeupEyeLashKit.PaintEnd();
                }
                break;
            case AssetCategoryType.Makeup_Painting:
                Ray rayt = Camera.main.ScreenPointToRay(s);
                MeshCollider paintingCollder = makeupController.MakeupPaintingTarget.GetComponent<MeshCollider>();
                RaycastHit hitt;
                if (paintingCollder.Raycast(rayt, out hitt, Mathf.Infinity))
                {
                    if (GestureGameObject != null)
                    {
                        Destroy(GestureGameObject);
                    }
                    TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    this.fallStar = true;
                    gameData.curItemIdOld = tallenorAssetData.targetAssetId;
                    makeupController.mMakeupPaintingKit.Paint(hitt.textureCoord);
                    this.paintWorked = true;
                    PlayEffectAudio();
                    if (!gameData.CategoryNameList.Contains(gameData.curCategoryName))
                    {
                        gameData.CategoryNameList.Add(gameData.curCategoryName);
                    }
                }
                else
                {
                    makeupController.mMakeupPaintingKit.PaintEnd();
                }
                break;
            // Covers lipstick, lipgloss, cheek and any other category, painting with the main kit
            // on MakeupTargetTrans.
            default:
                Ray ray = Camera.main.ScreenPointToRay(s);
                MeshCollider skinCollder = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
                RaycastHit hit;
                if (skinCollder.Raycast(ray, out hit, Mathf.Infinity))
                { 
                    if (GestureGameObject != null)
                    {
                        Destroy(GestureGameObject);
                    }
                    TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    this.fallStar = true;
                    gameData.curItemIdOld = tallenorAssetData.targetAssetId;
                    makeupController.mMakeupKit.Paint(hit.textureCoord);
                    this.paintWorked = true;
                    PlayEffectAudio();
                    if (!gameData.CategoryNameList.Contains(gameData.curCategoryName))
                    {
                        gameData.CategoryNameList.Add(gameData.curCategoryName);
                    }
                }
                else
                {
                    makeupController.mMakeupKit.PaintEnd();
                }
                break;
        }
       
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.SetParent(OrigParentPosition);
        playOne = true;
        if (GestureGameObject != null)
        {
            Destroy(GestureGameObject);
        }
        TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
        // Stars are awarded only if some frame of this drag hit the face; OnBeginDrag resets
        // fallStar.
        if (this.fallStar == true)
            StarScore();
        switch (tallenorAssetData.targetCategoryType)
        {
            case AssetCategoryType.Makeup_Eyeline:
            case AssetCategoryType.Makeup_EyeShadow:
                MC.Play("face_blink2", 0, 0f);
                break;
            default :
                MC.Play("Idle", 0, 0f);
                break;
        }
        if (paintWorked == true)
        {
            GameMainController.Instance.SetMakeupAchievements(tallenorAssetData.targetAssetId);
            // A category already recorded is removed from both lists at the same index before the
            // new asset is appended, so each category appears once and the latest is last; with
            // [Lipstick, Cheek] and [lip_2, cheek_1], painting lipstick lip_5 gives [Cheek,
            // Lipstick] and [cheek_1, lip_5].
            if (gameData.MakeupToolsRecordList.Contains(tallenorAssetData.targetCategoryType))
            {
                int index = gameData.MakeupToolsRecordList.IndexOf(tallenorAssetData.targetCategoryType);
                gameData.MakeupToolsRecordList.Remove(tallenorAssetData.targetCategoryType);
                gameData.MakeupToolsRecordNameList.RemoveAt(index);
            }
                gameData.MakeupToolsRecordNameList.Add(tallenorAssetData.targetAssetId);
                gameData.MakeupToolsRecordList.Add(tallenorAssetData.targetCategoryType);
            
            TallenorSignals.makeupCategoryOverSignal.Dispatch(tallenorAssetData.targetCategoryType, tallenorAssetData.targetAssetId);
        }
    }
    
    //显示手势Gesture
    private void createGesture()
    {
        // The hint prefab is spawned under GestureParent at the drag's start point, scaled to 0.8,
        // and told to animate toward the category's target.
        GameObject g = Resources.Load("UIPrefabs/Gesture", typeof(GameObject)) as GameObject;
        GestureGameObject = Instantiate(g);
        GestureGameObject.transform.SetParent(GestureParent.transform);
        GestureGameObject.transform.position = imaPos;
        GestureGameObject.transform.localScale = Vector3.one * 0.8f;
        getEndPos();
        GestureGameObject.GetComponent<GameMakeupGesture>().showGesture(endPos);
        
    }
    private void getEndPos()
    {
        // Categories not listed leave endPos unchanged, starting from zero.
        switch (tallenorAssetData.targetCategoryType)
        {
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
                // The asset with this id uses pos4 instead of pos3.
                if (tallenorAssetData.targetAssetId == "painting_001_1")
                {
                    endPos = pos4.position;
                }
                break;
        }

    }

    public void StarScore()
    {
        // Returns at once if this asset has already paid out.
        foreach (string  item in fallName)
        {
            if (item == tallenorAssetData.targetAssetId)
            {
                return;
            }
        }
        fallName.Add(tallenorAssetData.targetAssetId);

        // On the first makeup scene visit the score is 35; otherwise it is 25, raised to 35 for
        // lockDefault assets. goldCount is only ever set to 3 here, so each dispatch uses 3.
        int state = recordStateModel.makeupSceneTimes;
        switch (state)
        {
            case 1:
                
                goldScore = 35;
                if (tallenorAssetData.lockDefault)
                {
                    goldCount = 3;
                }
                break;
            default:
                goldScore = 25;
                if (tallenorAssetData.lockDefault)
                {
                    goldScore = 35;
                    goldCount = 3;
                }
                break;
        }
        TallenorSignals.GenerateStarSingal.Dispatch(goldCount, goldScore);
    }
    #endregion
    #region Method
    /// <summary>
    /// Offsets are in tool-local units; unlisted categories get zero.
    /// </summary>
    private Vector3 GetItemsDragOffSet(AssetCategoryType pTargetType)
    {
        Vector3 offSet = Vector3.zero;
        switch (pTargetType)
        {
            case AssetCategoryType.Makeup_EyeShadow:
            case AssetCategoryType.Makeup_Lipstick:
            case AssetCategoryType.Makeup_Lipgloss:
                offSet = Vector3.left * 80;
                break;
            case AssetCategoryType.Makeup_Eyelash:
            case AssetCategoryType.Makeup_Eyeline:
                offSet = Vector3.left * 100;
                break;
            case AssetCategoryType.Makeup_Cheek:
            case AssetCategoryType.Makeup_Painting:
                offSet = Vector3.left * 70;
                break;
        }
        return offSet;
    }
    /// <summary>
    /// These equal the drag offsets for every category except eyelash, which casts from 50 rather
    /// than 100.
    /// </summary>
    private Vector3 GetItemsRayPos(AssetCategoryType pTargetType)
    {
        Vector3 raycastHit = Vector3.zero;
        switch (pTargetType)
        {
            case AssetCategoryType.Makeup_EyeShadow:
            case AssetCategoryType.Makeup_Lipstick:
            case AssetCategoryType.Makeup_Lipgloss:
                raycastHit = Vector3.left * 80;
                break;
            case AssetCategoryType.Makeup_Eyelash:
                raycastHit = Vector3.left * 50;
                break;
            case AssetCategoryType.Makeup_Eyeline:
                raycastHit = Vector3.left * 100;
                break;
            case AssetCategoryType.Makeup_Cheek:
            case AssetCategoryType.Makeup_Painting:
                raycastHit = Vector3.left * 70;
                break;
        }
        return raycastHit;
    }
    private void PlayEffectAudio()
    {
        // No sound plays while the music layer is muted.
        if (audioSource == null || soundManager.IsLayerMuted(SoundLayer.Music))
        {
            return;
        }
        // A clip already playing is not restarted, so continuous painting plays it through rather
        // than retriggering each frame.
        if (audioSource.isPlaying)
        {
            return;
        }
        audioSource.Play();
    }
  
    #endregion
}
