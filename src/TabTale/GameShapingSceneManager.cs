/*
 * Runs the character-shaping scene. On registration it places the main camera, subscribes handlers
 * to drag, category, face-item, skin, name, button-press and game-over signals, and starts a
 * coroutine that builds the main character, attaches the animator controller and morph controller,
 * and hides accessory, glasses and hair-decoration renderers. Category selections rebuild the item
 * grid under "Gride_CategoryItems", with one button per asset holder, and size the grid from the
 * item count. Face-item selections push morph values into the morph controller and record them in
 * gameData. Unregistration removes every listener it added, restores the character's scale, active
 * state and hidden renderers, and saves the name and face data to recordStateModel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System;

namespace TabTale
{
    /// <summary>
    /// Uses gameData, dressController, recordStateModel, mainController, modalityManager,
    /// pluginManager, tallenorAssetsManager and loadLevelSignal from GameSceneManagerBase;
    /// OnRegister and OnUnRegister bracket the scene's lifetime.
    /// </summary>
    public class GameShapingSceneManager : GameSceneManagerBase
    {
        /// <summary>
        /// Filters the big category list in InitHomeCategotiesUI down to the categories of this
        /// scene.
        /// </summary>
        private GameSceneID mCurSceneId = GameSceneID.Shaping;

        public RuntimeAnimatorController targetAnimController;
        private Animator characterAnimator;
        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;


        /// <summary>
        /// Captured in InitCharacter before the scene moves the character; the scale is written
        /// back in OnUnRegister.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;
        private Vector3 mOrignCharacteLocalRotate;

        private bool animChanged;
        private float animDuration;

        /// <summary>
        /// Whether the dress controller's character object was active before InitCharacter forced
        /// it on, so OnUnRegister can restore it.
        /// </summary>
        private bool characterActiveStatus;

        public UnityEngine.UI.Text characterNameText;

        public Camera avatarCamera;

        public GameObject designFaceTip;
        public GameObject editNameTip;
        public GameObject effectParticlePrefab;


        public GameObject nextButton;
        /// <summary>
        /// Time.time value after which Update may start another random idle variant.
        /// </summary>
        private float currentTime;
        private float animRandomIndex;
        /// <summary>
        /// Taken from mainController.IsUITouched when a drag starts, so a drag that began on UI
        /// never rotates the character; it is cleared when the drag ends.
        /// </summary>
        private bool isUGUITouched;

        /// <summary>
        /// Reused holder for the dress-up status of both the glasses and the hair-decoration
        /// categories while their renderers are toggled.
        /// </summary>
        private TallenorAssetData glass;

        public Transform colorUI;
        /// <summary>
        /// The second category of this scene, set at the end of InitHomeCategotiesUI and dispatched
        /// by InitCharacter once the clothes are ready, so it must be assigned before that
        /// dispatch.
        /// </summary>
        private TallenorUICategoryData bei;

        public Transform targetUICreateParentTrans;
        private GameObject targetItemsParent;
        private TallenorUICategoryData mCurCateforyData;

        /// <summary>
        /// Children of the grid at the start of CreateCategoryItems; their count later decides
        /// whether the rebuilt grid starts below its view.
        /// </summary>
        private List<Transform> oldItems;
        private RectTransform pRectTrans;


        /// <summary>
        /// While null, face-item and skin events are ignored.
        /// </summary>
        private GameMorphController morphController;

        private bool isEditName;
        /// <summary>
        /// Set on the first call to EndHomeScene so the map load is dispatched once.
        /// </summary>
        private bool isEndHomeScene;

        public UnityEngine.UI.RawImage targetImage;

        /// <summary>
        /// Latest name typed in the edit dialog; HomeEditNameOk commits it only when it is not
        /// empty.
        /// </summary>
        private string curCharacterNameString = string.Empty;

        #region Initialization

        protected override void OnRegister()
        {
            base.OnRegister();

            // Fixed camera pose: turned 180 degrees about Y to look back toward the origin, where
            // InitCharacter places the character, with a narrow 30 degree field of view.
            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = new Vector3(-0.08f, 1.125f, 0.6f);
            mMainCamera.transform.localEulerAngles = new Vector3(5.0f, 180, 0);
            mMainCamera.transform.localScale = Vector3.one;
            mMainCamera.fieldOfView = 30;

            // Each listener added here is removed in OnUnRegister; adding a handler means adding
            // its removal there too.
            TallenorSignals.DragGestureSignal.AddListener(ProcessDragGesture);
            gameData.curShapingCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
            gameData.curDesignFaceItemSelectSignal.AddListener(ProcessItemSelectEvent);
            gameData.ChangeSkinOtherSignal.AddListener(ProcessItemSkinOther);
            gameData.characterNameChangeSingal.AddListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.AddListener(ProcessDesignFaceUIItemPressEvent);

            TallenorSignals.UICategoryButtonSelectSignal.AddListener(ProcessCategorySelectEventNew);

            characterNameText.text = gameData.curCharacterName;

            // The part of InitCharacter before its first yield runs inside this call, so the
            // character transform, animator and morph controller exist once StartCoroutine
            // returns.
            StartCoroutine(InitCharacter());

            // GameIsOver also removes itself, so the next-button effect plays once per
            // registration.
            gameData.GameOver.AddListener(GameIsOver);

        }

        protected override void OnUnRegister()
        {
            // Must run before mCharacterTrans is cleared, because setGameActive walks that
            // transform's children to show the accessories again.
            setGameActive(true);
            mMainCamera = null;
            mCharacterTrans = null;

            if (characterAnimator != null)
            {
                // Detaches the shaping animator controller from the shared character.
                characterAnimator.runtimeAnimatorController = null;
            }
            targetAnimController = null;

            // Restores the scale captured in InitCharacter and the character's earlier active
            // state.
            if (dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }

            recordStateModel.SetFirstEnteredScene(GameSceneID.Shaping, false);

            TallenorSignals.DragGestureSignal.RemoveListener(ProcessDragGesture);
            gameData.curShapingCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
            gameData.curDesignFaceItemSelectSignal.RemoveListener(ProcessItemSelectEvent);
            gameData.ChangeSkinOtherSignal.RemoveListener(ProcessItemSkinOther);
            gameData.characterNameChangeSingal.RemoveListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.RemoveListener(ProcessDesignFaceUIItemPressEvent);

            TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(ProcessCategorySelectEventNew);

            gameData.GameOver.RemoveListener(GameIsOver);

            // save the name
            recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);

            recordStateModel.GetCharacterFaceRecordList = gameData.GetDesingFaceDataList();
            // should reset the glass visiable status
            glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses);
            // Re-enables the glasses and hair-decoration renderers that InitCharacter hid, and
            // ChangeHair(true) undoes the ChangeHair(false) made there.
            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = true;
                }
            }
            glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco);
            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = true;
                }
                dressController.mCharacterController.ChangeHair(true);
            }

            // Base unregistration runs last, after all scene state has been restored and saved.
            base.OnUnRegister();
        }
        #endregion

        #region Update
        /// <summary>
        /// Adds idle variety: when the Idle state is past 95% of its cycle and the cooldown has
        /// passed, the next allowed time is set 2 to 4 seconds ahead, and with a 50% chance a whole
        /// number 0 to 4 (the int overload excludes 5) is written to Blend and the blend tree
        /// restarts from its beginning.
        /// </summary>
        void Update()
        {
            if (characterAnimator == null)
            {
                return;
            }
            if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                if (characterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
                {
                    if (currentTime < Time.time)
                    {
                        currentTime = Time.time + UnityEngine.Random.Range(2.0f, 4.0f);
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            characterAnimator.SetFloat("Blend", UnityEngine.Random.Range(0, 5));
                            characterAnimator.Play("Blend Tree", 0, 0);
                        }
                    }
                }
            }

            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                return;
            }
        }

        /// <summary>
        /// Rotates the character about Y by half the horizontal drag delta and in the opposite
        /// direction, for example DeltaMove.x of 20 turns it by -10 degrees. Nothing turns while
        /// the drag began on UI or while the current character controller reports it is facing the
        /// camera.
        /// </summary>
        private void ProcessDragGesture(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    {
                        isUGUITouched = mainController.IsUITouched;
                        if (!isUGUITouched)
                        {

                        }
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    {
                        if (!isUGUITouched && !dressController.mCurCharacterController.IsFacingCamera)
                        {
                            mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                        }
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    {
                        isUGUITouched = false;
                    }
                    break;
            }
        }
        #endregion

        #region Event handle
        private IEnumerator InitCharacter()
        {
            // create the character setted by player
            characterController = dressController.CreateMainCharacter(true);
            // The original scale and rotation are read before the scene reset below changes
            // anything.
            mCharacterTrans = characterController.mCharacterTrans;
            mOrignCharacteLocalScale = mCharacterTrans.localScale;
            mOrignCharacteLocalRotate = mCharacterTrans.localEulerAngles;
            // reset the scene
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            // let character face to camera first
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            // add animator
            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            characterAnimator.runtimeAnimatorController = targetAnimController;
            // get morph controller component
            morphController = characterController.mCharacterTrans.GetComponent<GameMorphController>();

            // Hides the accessory children while shaping; OnUnRegister shows them again.
            setGameActive(false);

            // The category UI builds alongside the wait for clothes below.
            StartCoroutine(InitHomeCategotiesUI());

            // wait until all clothes is ready
            while (!characterController.IsAllClothReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // Records whether the character was active, then forces it on so it shows in this
            // scene.
            if (dressController.mCharacterTrans != null)
            {
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
            }

            // One more frame passes before the avatar camera is switched off.
            yield return new WaitForEndOfFrame();
            avatarCamera.gameObject.SetActive(false);

            // Selecting the second category through the same signal the category buttons use makes
            // CreateCategoryItems fill the grid.
            TallenorSignals.UICategoryButtonSelectSignal.Dispatch(bei);

            // set glass visiable is false
            if (dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses) != null)
            {
                glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses);
            }

            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = false;
                }
            }
            // set accessory visiable is false
            glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco);
            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = false;
                }
                // Pairs with hiding the hair decoration; OnUnRegister reverses it with
                // ChangeHair(true).
                dressController.mCharacterController.ChangeHair(false);
            }

            // Waits for the scene transition and a further 0.1 seconds before the coroutine ends.
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Shows or hides the direct children of the character whose names contain "accessories"
        /// (case-sensitive); deeper descendants are untouched, and mCharacterTrans must be set.
        /// </summary>
        private void setGameActive(bool IsShow)
        {
            foreach (Transform obj in mCharacterTrans)
            {
                if (obj.name.Contains("accessories"))
                    obj.gameObject.SetActive(IsShow);
            }
        }

        // init categories UI
        private IEnumerator InitHomeCategotiesUI()
        {
            // Needs at least two categories for this scene, since entries 0 and 1 are read. The
            // first is dispatched to build its buttons, then after one frame the eye-color panel
            // is created, then the second is dispatched and kept in bei.
            var pBigCategoryGroup = gameData.SceneUIBigCategoryGroup;
            if (pBigCategoryGroup.Count == 0)
            {
                yield break;
            }

            var pTargetSceneBigCategoryGroup = new List<TallenorUICategoryData>();
            foreach (var pData in pBigCategoryGroup)
            {
                if (pData.targetSceneId == mCurSceneId)
                {
                    pTargetSceneBigCategoryGroup.Add(pData);
                }
            }

            TallenorSignals.InitUICategoryButtonSignal.Dispatch(pTargetSceneBigCategoryGroup[0]);
            yield return new WaitForEndOfFrame();
            // The eye-color panel is loaded from Resources and placed under colorUI at unit scale
            // and zero local position.
            GameObject EyeColorUI = Resources.Load("UIPrefabs/Makeup_Eyecolor", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(EyeColorUI) as GameObject;
            go.transform.SetParent(colorUI);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            TallenorSignals.InitUICategoryButtonSignal.Dispatch(pTargetSceneBigCategoryGroup[1]);
            bei = pTargetSceneBigCategoryGroup[1];
        }

        private void GameIsOver()
        {

            // The next button pops from zero to full size with an elastic tween over one second,
            // with a particle effect at its position and on its layer, then keeps pulsing through
            // PingpongAnim.
            nextButton.transform.localScale = Vector3.zero;
            GameObject go = Instantiate(effectParticlePrefab) as GameObject;
            go.layer = nextButton.layer;
            go.transform.localScale = Vector3.one;
            go.transform.position = nextButton.transform.position;
            LeanTween.scale(nextButton, Vector3.one * 1, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);

            gameData.GameOver.RemoveListener(GameIsOver);
        }
        private void PingpongAnim()
        {
            // Loops the button scale between its current size and 1.1 every second.
            LeanTween.scale(nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
        }
        private void SceneTimesAdd()
        {

        }

        private void ProcessCategorySelectEvent(string pName)
        {
            // Null or empty category names are ignored.
            if (string.IsNullOrEmpty(pName))
            {
                return;
            }
            StartCoroutine(CreateItemsPrefab(pName));
        }

        private IEnumerator CreateItemsPrefab(string pName)
        {
            // Turns the character to face the camera each time a category is chosen.
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            // destroy last ui and items
            if (targetItemsParent != null)
            {
                // The previous grid slides 2000 units down over 0.2 seconds and is destroyed once
                // the wait matches the tween.
                GridLayoutGroup grideItem = targetItemsParent.GetComponentInChildren<GridLayoutGroup>();
                if (grideItem != null)
                {
                    LeanTween.moveLocalY(grideItem.gameObject, -2000, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                DestroyImmediate(targetItemsParent);
            }

            // Children left under "Gride_CategoryItems" are destroyed at once as well, so the two
            // grids never show together.
            List<Transform> oldItems = GameObject.Find("Gride_CategoryItems").transform.GetChildren().ToList();
            if (oldItems != null)
            {
                foreach (var oldTrans in oldItems)
                {
                    DestroyImmediate(oldTrans.gameObject);
                }
            }

            // A prefab path that does not load ends the coroutine without creating a grid.
            GameObject target = Resources.Load(pName, typeof(GameObject)) as GameObject;
            if (target == null)
            {
                yield break;
            }
            targetItemsParent = Instantiate(target) as GameObject;

            if (targetItemsParent == null)
            {
                Debug.LogError("Prefab is not exit ! path : " + pName);
                yield break;
            }

            targetItemsParent.transform.SetParent(targetUICreateParentTrans);
            // The new grid is placed 223.5 units left of its parent's origin.
            targetItemsParent.transform.localPosition = Vector3.left * 223.5f;
            targetItemsParent.transform.localScale = Vector3.one;

            GridLayoutGroup gride = targetItemsParent.GetComponentInChildren<GridLayoutGroup>();
            if (gride == null)
            {
                yield break;
            }
            // The grid starts at y -1200 inside its parent.
            Vector3 tempLocal = gride.transform.localPosition;
            tempLocal.y = -1200f;
            gride.transform.localPosition = tempLocal;
            int count = gride.transform.childCount;
            if (count > 0)
            {
                // Height covers every cell plus the gaps between them, for example 5 cells of 100
                // with spacing 10 give 5*100 + 4*10 = 540.
                float height = gride.cellSize.y * count + gride.spacing.y * (count - 1);
                gride.GetComponent<RectTransform>().SetHeight(height);
            }
            yield break;
        }

        private void ProcessCategorySelectEventNew(TallenorUICategoryData pCategoryData)
        {

            // Categories with no item prefab name produce no grid.
            if (string.IsNullOrEmpty(pCategoryData.itemPrefabName))
            {
                return;
            }

            StartCoroutine(CreateCategoryItems(pCategoryData));
        }
        private IEnumerator CreateCategoryItems(TallenorUICategoryData pCategoryData)
        {
            mCurCateforyData = pCategoryData;
            // update character
            OnDressupItemsCreateEvent(pCategoryData);

            // The grid is found by name, and its ScrollRect content is detached during the rebuild
            // and reattached at the end.
            GridLayoutGroup pGride = GameObject.Find("Gride_CategoryItems").GetComponent<GridLayoutGroup>();
            var pScrollRect = pGride.GetComponentInParent<ScrollRect>();
            pScrollRect.content = null;
            pRectTrans = pGride.GetComponent<RectTransform>();
            oldItems = pGride.transform.GetChildren().ToList();
            // Old buttons are moved into a temporary object at the grid's position, which slides
            // down 1.5 grid heights over 0.2 seconds and is destroyed after 0.2 seconds; a height
            // of 700 gives a target of -1050.
            if (oldItems.Count > 0)
            {
                var pGo = new GameObject("OldItems_" + oldItems.Count);
                pGo.transform.SetParent(this.pRectTrans.parent);
                pGo.layer = this.pRectTrans.gameObject.layer;
                pGo.transform.localPosition = this.pRectTrans.localPosition;
                for (int i = 0, length = oldItems.Count; i < length; ++i)
                {
                    oldItems[i].transform.SetParent(pGo.transform);
                }
                var pTargetPosY = -pRectTrans.GetHeight() * 1.5f;
                LeanTween.moveLocalY(pGo, pTargetPosY, 0.2f);
                GameObject.Destroy(pGo, 0.2f);
            }

            if (targetItemsParent != null)
            {
                GridLayoutGroup grideItem = targetItemsParent.GetComponentInChildren<GridLayoutGroup>();
                if (grideItem != null)
                {
                    LeanTween.moveLocalY(grideItem.gameObject, -2000, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                DestroyImmediate(targetItemsParent);
            }
            // reset the rect trans
            pRectTrans.SetHeight(0);

            // Parks the grid far below its view while new buttons are added.
            Vector3 vec = pGride.transform.localPosition;
            vec.y = -10000;
            pGride.transform.localPosition = vec;
            int totalCount = 0;

            AssetCategoryType[] assetTypeGroup = pCategoryData.assetCategoryTypes;

            // Per asset type, holders are gathered only for MakeUp scenes (sorted by index) or
            // Dance scenes (in config order), and only after the global config is loaded; other
            // scene ids add no buttons.
            for (int i = 0; i < assetTypeGroup.Length; ++i)
            {
                AssetCategoryType pType = assetTypeGroup[i];
                List<TallenorAssetsHolder> curAssetList = new List<TallenorAssetsHolder>();
                switch (pCategoryData.targetSceneId)
                {
                    case GameSceneID.MakeUp:
                        {
                            if (tallenorAssetsManager.GlobalConfigInit)
                            {
                                var pTargetHolder = tallenorAssetsManager.GetTargetCategoryHolder(pType);
                                if (pTargetHolder != null)
                                {
                                    curAssetList = pTargetHolder.assetsHolderList.OrderBy(item => item.index).ToList();
                                }
                            }
                        }
                        break;
                    case GameSceneID.Dance:
                        {
                            if (tallenorAssetsManager.GlobalConfigInit)
                            {
                                var pTargetHolder = tallenorAssetsManager.GetTargetCategoryHolder(pType);
                                if (pTargetHolder != null)
                                {
                                    curAssetList = pTargetHolder.assetsHolderList.ToList();
                                }
                            }
                        }
                        break;
                }

                GameObject target = Resources.Load(pCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;
                foreach (var pHolder in curAssetList)
                {
                    totalCount++;
                    // Each button is named after its holder id, its "changeImage" child is shrunk
                    // to 0.8, and its asset data is sent through InitUICategoryItemButtonSignal.
                    GameObject targetAssetBtn = Instantiate(target) as GameObject;
                    targetAssetBtn.transform.SetParent(pGride.transform);
                    targetAssetBtn.transform.localScale = Vector3.one;
                    targetAssetBtn.name = pHolder.id;
                    Transform big = targetAssetBtn.transform.FindChild("changeImage");
                    big.transform.localScale = Vector3.one * 0.8f;
                    TallenorAssetData pAssetData = new TallenorAssetData();
                    pAssetData.InitAssetData(pHolder);
                    TallenorSignals.InitUICategoryItemButtonSignal.Dispatch(pAssetData);
                }
            }

            // Cell size is zeroed and processNewCategoryItem cleared before the real layout is
            // applied below.
            pGride.cellSize = Vector2.zero;
            gameData.processNewCategoryItem = false;

            if (pScrollRect == null || pGride == null || pRectTrans == null)
            {
                yield break;
            }
            pGride.cellSize = pCategoryData.itemGrideCellVec;
            pGride.spacing = pCategoryData.itemGrideSpace;
            Vector3 temp = pGride.transform.localPosition;
            temp.x = pCategoryData.itemGrideX;
            pGride.transform.localPosition = temp;
            // Rows are rounded up; for example 10 items in 3 columns give 4 rows, and with cells
            // of 150 and spacing 20 the height is 4*150 + 3*20 + 20 = 680, so the 700 minimum
            // applies. Above 700 the grid takes its own height and starts 1.5 heights below its
            // view.
            var curLineCount = Mathf.CeilToInt(((float)totalCount / (float)pGride.constraintCount));
            var targetHeight = curLineCount * pGride.cellSize.y + (curLineCount - 1) * pGride.spacing.y + 20f;
            if (targetHeight > 700)
            {
                pRectTrans.SetHeight(targetHeight);
                var pTargetPos = pRectTrans.localPosition;
                pTargetPos.y = -pRectTrans.GetHeight() * 1.5f;
                pRectTrans.localPosition = pTargetPos;
            }
            else
            {
                pRectTrans.SetHeight(700);
            }

            // When old buttons existed, the new grid also starts 1.5 heights below.
            if (oldItems.Count > 0)
            {
                var pTargetPos = pRectTrans.localPosition;
                pTargetPos.y = -pRectTrans.GetHeight() * 1.5f;
                pRectTrans.localPosition = pTargetPos;
            }

            // Reattaching the content lets the ScrollRect drive the grid again.
            pScrollRect.content = pRectTrans;

            yield break;
        }

        private void OnDressupItemsCreateEvent(TallenorUICategoryData pTargetData)
        {
            // Turns the character to the camera when a category is built, if it has been created.
            if (characterController != null)
            {
                characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            }
        }

        private void ProcessItemSelectEvent(DesignFaceStep pStep, string pItemName, int pIndex)
        {
            // Applies the chosen shape to the face and records it in gameData, whose face data
            // list OnUnRegister saves.
            if (string.IsNullOrEmpty(pItemName) || morphController == null)
            {
                return;
            }
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            morphController.SetMorphValue(pStep, pIndex);
            gameData.AddDesignFaceData(pStep, pIndex);
            string pName = pStep.ToString();
            if (pStep == DesignFaceStep.Eye)
            {
                pName += "s";
            }
        }

        /// <summary>
        /// Applies a morph value like ProcessItemSelectEvent but records nothing in gameData.
        /// </summary>
        private void ProcessItemSkinOther(DesignFaceStep pStep, string pItemName, int pIndex)
        {
            if (string.IsNullOrEmpty(pItemName) || morphController == null)
            {
                return;
            }
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            morphController.SetMorphValue(pStep, pIndex);
        }

        #endregion

        #region User touch event handle

        protected override void OnButtonClickByName(string pName)
        {
            switch (pName)
            {
                case "HomeEditNameButton":
                    // Opens the name dialog masked and marks its tip as seen.
                    modalityManager.Add(new AppModalHandle("UIPrefabs/HomeEditNameUIPrefab", IModalMaskType.Masked), true);
                    recordStateModel.SetData("HomeEditNameTip", true);
                    break;
                case "HomeEditNameOk":
                    // An empty typed name keeps the current name; both OK and Close mark the first
                    // home visit as done.
                    if (!string.IsNullOrEmpty(curCharacterNameString))
                    {
                        gameData.curCharacterName = curCharacterNameString;
                        characterNameText.text = gameData.curCharacterName;
                    }
                    recordStateModel.SetData("FirstFlowEnteredHome", true);
                    break;
                case "HomeEditNameClose":
                    recordStateModel.SetData("FirstFlowEnteredHome", true);
                    break;
                case "NextButton":
                    EndHomeScene();
                    break;


                // Buttons not handled here go to the base class.
                default:
                    base.OnButtonClickByName(pName);
                    break;
            }
        }

        private void EndHomeScene()
        {
            // Repeated presses load the map once; both flags are saved first.
            if (!isEndHomeScene)
            {
                isEndHomeScene = true;
                recordStateModel.SetData("FirstFlowEnteredHome", true);
                recordStateModel.SetData("FansBar", true);
                loadLevelSignal.Dispatch(GameSceneID.Map);
            }
        }

        private void ProcessDesignFaceUIItemPressEvent(string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                return;
            }
            // A non-empty press marks the design-face tip as seen.
            recordStateModel.SetData("HomeDesignFaceTip", true);
        }

        private void ProcessCharacterNameChangeEvent(string pName)
        {
            // Only keeps the typed name; the value saved here is gameData.curCharacterName, which
            // this file updates only on HomeEditNameOk.
            curCharacterNameString = pName;
            recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);

        }
        #endregion

        #region Take Screen cature
        /// <summary>
        /// Resets the pose to Idle at zero rotation, enables the avatar camera for a frame, takes
        /// an 80 by 80 capture, clears pixel alpha wherever AvatarMask is fully transparent, saves
        /// the image, name and cloth record, then loads the map. The mask must have at least as
        /// many pixels as the capture.
        /// </summary>
        private IEnumerator TakeCharacterAvatarImage()
        {
            mCharacterTrans.localEulerAngles = Vector3.zero;
            characterAnimator.Play("Idle", 0, 0);

            yield return new WaitForEndOfFrame();
            avatarCamera.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();

            Texture2D pTex = pluginManager.TakeCameraScreenCapture(avatarCamera, 80, 80);
            Color[] pColors = pTex.GetPixels();
            Texture2D pMaskTex = Resources.Load("brush/AvatarMask", typeof(Texture)) as Texture2D;
            Color[] pMaskColors = pMaskTex.GetPixels();
            Texture2D pNewTex = new Texture2D(80, 80, TextureFormat.ARGB32, false);

            for (int i = 0; i < pColors.Length; ++i)
            {
                // Pixels outside the mask become transparent, so the avatar takes the mask's
                // shape.
                if (pMaskColors[i].a == 0)
                {
                    pColors[i].a = 0;
                }
            }
            pNewTex.SetPixels(pColors);
            pNewTex.Apply();
            pluginManager.SaveTextureToPersistentDataPath(pNewTex, pluginManager.characterAvatarImagePath);
            recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);
            dressController.SaveMainCharacterClothRecord();
            yield return new WaitForEndOfFrame();
            avatarCamera.gameObject.SetActive(false);
            // Clears the rank-popup icon flag before the map is loaded.
            if (gameData.isRankPopPlayerIconClick)
            {
                gameData.isRankPopPlayerIconClick = false;
            }
            loadLevelSignal.Dispatch(GameSceneID.Map);
        }
        private void ProcessImageDownloadFinished(Texture2D pTex)
        {
            // Shows a downloaded texture in targetImage.
            targetImage.texture = pTex;
        }

        #endregion
    }
}
