/*
 * Runs the makeup scene. On register it spawns the main character with a replacement animator,
 * hides its accessory children, and subscribes to UI, gesture, popup and clear signals;
 * OnUnRegister removes those listeners again. Selecting a category rebuilds the item grid in a
 * coroutine, with one button per configured asset plus a clear button, and then sizes the scroll
 * content. Drags rotate the character unless UI or an item touch owns the gesture, and Update now
 * and then plays an idle animation. The gift signal reveals a pulsing next button and a repeating
 * bubble, and the clear-finished signal moves particles to face anchors projected into UI space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using strange.extensions.signal.impl;

namespace TabTale {
	/// <summary>
	/// gameData, dressController, mainController, tallenorAssetsManager, recordStateModel,
	/// soundManager, nextButton's scene target nextSceneId and curAssetCategory's consumers are
	/// reached without null checks, so the base class must have them set before OnRegister runs.
	/// </summary>
	public class GameMakeupSceneManager : GameSceneManagerBase {
        public GameSceneID mSceneId = GameSceneID.MakeUp;

        /// <summary>
        /// OnRegister dispatches this with the MakeUp id so the category bar is built for this
        /// scene.
        /// </summary>
        [Inject]
        public CreateUICategorySignal createUICategorySignal { get; set; }
        
        /// <summary>
        /// InitCHaracter puts this controller on the character's Animator, so it must define the
        /// Blink, Blend and ToTree parameters that Update, wait and OnUnRegister set.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;
        //状态控制
        private Animator characterAnimator;
        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        private SkinnedMeshRenderer[] mSkinnedMeshRenders;
        private Vector3 mOrignCharacteLocalScale;
        private Vector3 mOrignCharacteLocalRotate;
        //生成物品的个数
        Dictionary<AssetCategoryType, int> GameGenerateItemCount = new Dictionary<AssetCategoryType, int>();
        Dictionary<AssetCategoryType, int> GameGenerateItemValue = new Dictionary<AssetCategoryType, int>();
        //是否完成物品
        public Dictionary<AssetCategoryType, bool> ItemCompleteState = new Dictionary<AssetCategoryType, bool>();
        //完成得分
        int[] starVale = { 35, 13, 10, 5 };
        int[] RVstarVale = { 35, 25, 20, 18 };

        int recordAnimIndex = 0;
        bool animChanged = false;
        float animDuration;
        bool characterActiveStatus = false;
        Transform hairDecoTrans;
        bool eventDouble = false;

        public GameObject itemsGrideUI;


        /// <summary>
        /// Replaced by a new object for every item button built, so after CreateItems it holds the
        /// last asset of the grid; ProcessDragGesture reads its targetCategoryType, and it stays
        /// null until a category with at least one item has been built.
        /// </summary>
        TallenorAssetData pAssetData;

        //清楚粒子
        public GameObject[] tipTargets;
        /// <summary>
        /// playPar moves one particle system per position GetTargetPos returns, and that can be
        /// two, so at least two entries are needed.
        /// </summary>
        public ParticleSystem[] clearParticle;
        /// <summary>
        /// Turns the screen points of face anchors back into world positions on the UI plane, where
        /// the clear particles play.
        /// </summary>
        public Camera uiCamera;
        private Transform pNewBoneTrans;
        private TallenorUICategoryData mCurCateforyData;
        /// <summary>
        /// Only one clear button is kept; each pass of the category loop in CreateItems destroys
        /// the previous one before making a new one.
        /// </summary>
        GameObject clearObj;

        /// <summary>
        /// The character is created before any listener is added, so handlers that touch
        /// mCharacterTrans or characterAnimator always find them set.
        /// </summary>
        protected override void OnRegister() {
			base.OnRegister ();
            gameData.CategoryNameList = new List<string>();
            gameData.listMakupUsedItems = new List<string>();
            Input.multiTouchEnabled = false;
            gameData.CurSceneID = GameSceneID.MakeUp;
            mMainCamera = Camera.main;

            InitCHaracter();

            // The next button stays at zero scale until the gift signal runs NextButton.
            nextButton.transform.localScale = Vector3.zero;
            gameData.mPopupClosedSingnal.AddListener(changeNextButton);
            //改变部位
            TallenorSignals.UICategoryButtonSelectSignal.AddListener(ProcessCategorySelectEvent);
            // The selection listener is added before this dispatch, so a selection raised while
            // the categories are built is already handled.
            createUICategorySignal.Dispatch(GameSceneID.MakeUp);
            //拖拽
            TallenorSignals.DragGestureSignal.AddListener(ProcessDragGesture);
            TallenorSignals.DownEventSignal.AddListener(downEvent);
            TallenorSignals.UpEventSignal.AddListener(upEvent);
            TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
            gameData.isTouched.AddListener(getBool);

            TallenorSignals.makeupCategoryOverSignal.AddListener(CategoryOverEvent);
            gameData.makeupClearItemFinihedSignal.AddListener(playPar);
        }

        /// <summary>
        /// Reverses OnRegister: multi-touch comes back, the accessories hidden in InitCHaracter are
        /// shown again, and Blink is cleared. CategoryNameList is nulled but listMakupUsedItems is
        /// kept.
        /// </summary>
        protected override void OnUnRegister() {
            base.OnUnRegister();
            Input.multiTouchEnabled = true;
            setGameActive(true);
            gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);
            TallenorSignals.makeupCategoryOverSignal.RemoveListener(CategoryOverEvent);
            TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(ProcessCategorySelectEvent);
			TallenorSignals.DragGestureSignal.RemoveListener(ProcessDragGesture);
            TallenorSignals.DownEventSignal.RemoveListener(downEvent);
            TallenorSignals.UpEventSignal.RemoveListener(upEvent);
            TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);
            gameData.makeupClearItemFinihedSignal.RemoveListener(playPar);
            characterAnimator.SetBool("Blink", false);
            gameData.isTouched.RemoveListener(getBool);
            gameData.CategoryNameList = null;
        }

        /// <summary>
        /// Places the character at the local origin turned -7.5 degrees about Y, then hides its
        /// accessories for the makeup view.
        /// </summary>
        void InitCHaracter() {
            characterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = characterController.mCharacterTrans;
            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            characterAnimator.runtimeAnimatorController = targetAnimController;
            mCharacterTrans.localPosition = Vector3.zero;
            mCharacterTrans.localEulerAngles = new Vector3(0, -7.5f, 0);
            setGameActive(false);
        }

        /// <summary>
        /// Iterating a Transform visits only its direct children, so accessories nested deeper are
        /// not toggled; the name match is a case-sensitive substring test.
        /// </summary>
        void setGameActive(bool IsShow) {
            foreach (Transform item in mCharacterTrans) {
                if (item.name.Contains("accessories")) {
                    item.gameObject.SetActive(IsShow);
                }
            }
        }

        /// <summary>
        /// Every reported id is appended, repeats included; the category argument is not used.
        /// </summary>
        void CategoryOverEvent(AssetCategoryType pTargetCategory, string pId) {
            gameData.listMakupUsedItems.Add(pId);
        }

        /// <summary>
        /// A category with no item prefab name leaves the current grid untouched.
        /// </summary>
        private void ProcessCategorySelectEvent(TallenorUICategoryData pCategoryData) {

            if (string.IsNullOrEmpty(pCategoryData.itemPrefabName)) return;
            StartCoroutine(CreateItems(pCategoryData));
        }

        /// <summary>
        /// Old buttons move to a throwaway parent that slides down and is destroyed, new buttons
        /// are built while the grid sits far off screen, and then the grid is sized, placed and
        /// handed back to the ScrollRect.
        /// </summary>
        IEnumerator CreateItems(TallenorUICategoryData pCategoryData) {
            this.mCurCateforyData = pCategoryData;
            GridLayoutGroup pGride = GameObject.Find("Gride_CategoryItems").GetComponent<GridLayoutGroup>();
            ScrollRect pScrollRect = pGride.GetComponentInParent<ScrollRect>();
            // Detaching the content stops the ScrollRect from moving the grid while it is moved
            // and resized below.
            pScrollRect.content = null;
            RectTransform pRectTrans = pGride.GetComponent<RectTransform>();
            List<Transform> pOldChilds = pGride.transform.GetChildren().ToList();
            if (pOldChilds.Count != 0) {
                GameObject pOldParent = new GameObject("oldParent" + pOldChilds.Count);
                pOldParent.transform.SetParent(pRectTrans.parent);
                pOldParent.layer = pRectTrans.gameObject.layer;
                pOldParent.transform.localPosition = pRectTrans.localPosition;
                for (int i = 0; i < pOldChilds.Count; i++) {
                    pOldChilds[i].transform.SetParent(pOldParent.transform);
                }
                // The old set slides to 1.5 grid heights below its start over 0.2 seconds, the
                // same time as the Destroy delay; for a 700 high grid it ends at y -1050.
                float oldHeight = -pRectTrans.GetHeight() * 1.5f;
                LeanTween.moveLocalY(pOldParent, oldHeight, 0.2f);
                Destroy(pOldParent, 0.2f);
            }
            // Collapsing the height and parking the grid at y -10000 keeps the new buttons out of
            // view while they are added.
            pRectTrans.SetHeight(0);
            Vector3 pPos = pGride.transform.localPosition;
            pPos.y = -10000;
            pGride.transform.localPosition = pPos;
            int pCount = 0;
            AssetCategoryType[] categroyList = pCategoryData.assetCategoryTypes;
            for (int i = 0; i < categroyList.Length; i++) {
                AssetCategoryType pTargetCategory = categroyList[i];
                List<TallenorAssetsHolder> tallenorAssetsHolder = new List<TallenorAssetsHolder>();
                // In the MakeUp scene every holder of the category is used; in other scenes only
                // holders whose scene string equals the scene id name. Both sort by index. If the
                // config is not ready or the category has no holder, the list stays empty and only
                // the clear button is built.
                switch (pCategoryData.targetSceneId) {
                    case GameSceneID.MakeUp:
                        if (tallenorAssetsManager.GlobalConfigInit) {
                            TallenorDressCategoryConfigHolder pCategoryConfig = tallenorAssetsManager.GetTargetCategoryHolder(pTargetCategory);
                            if (pCategoryConfig != null)
                                tallenorAssetsHolder = pCategoryConfig.assetsHolderList.OrderBy(item => item.index).ToList();
                        }
                        break;
                    default:
                        if (tallenorAssetsManager.GlobalConfigInit) {
                            TallenorDressCategoryConfigHolder pCategoryConfig = tallenorAssetsManager.GetTargetCategoryHolder(pTargetCategory);
                            if (pCategoryConfig != null)
                                tallenorAssetsHolder = pCategoryConfig.assetsHolderList.Where(item => item.scene == pCategoryData.targetSceneId.ToString()).OrderBy(item => item.index).ToList();
                        }
                        break;
                }
                GameObject pOriginPrefab = Resources.Load(pCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;

                foreach (TallenorAssetsHolder item in tallenorAssetsHolder) {
                    // Counts item buttons over all categories; the clear button is not counted,
                    // and the count drives the grid height below.
                    pCount++;
                    GameObject pItemButton = Instantiate(pOriginPrefab);
                    pItemButton.transform.SetParent(pGride.transform);
                    pItemButton.transform.localScale = Vector3.one;
                    pItemButton.name = item.id;
                    //口红粉中间的棉棒需要单独处理
                    if (item.id.Contains("eyeshadow")) {
                        GameObject pCottonFab = Instantiate(Resources.Load("UIPrefabs/ItemDragToolButton", typeof(GameObject))) as GameObject;
                        pCottonFab.transform.SetParent(pItemButton.transform.FindChild("changeImage"));
                        pCottonFab.transform.localScale = Vector3.one;
                        var cottonTex = Resources.Load(item.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D;
                        var cottonIma = pCottonFab.GetComponentInChildren<Image>();
                        // The sprite covers the whole texture with its pivot at the bottom-left
                        // corner.
                        cottonIma.sprite = Sprite.Create(cottonTex, new Rect(0, 0, cottonTex.width, cottonTex.height), Vector2.zero);
                        cottonIma.SetNativeSize();
                        pCottonFab.transform.localRotation = Quaternion.Euler(0, 0, -40);
                        pCottonFab.transform.localPosition = Vector3.zero;
                    }

                    //脸蛋棉需要单独处理
                    if (item.id.Contains("cheek")) {
                        GameObject pCottonFab = Instantiate(Resources.Load("UIPrefabs/ItemDragToolButton", typeof(GameObject))) as GameObject;
                        pCottonFab.transform.SetParent(pItemButton.transform.FindChild("changeImage"));
                        pCottonFab.transform.localScale = Vector3.one;
                        var cottonTex = Resources.Load(item.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D;
                        var cottonIma = pCottonFab.GetComponentInChildren<Image>();
                        cottonIma.sprite = Sprite.Create(cottonTex, new Rect(0, 0, cottonTex.width, cottonTex.height), Vector2.zero);
                        cottonIma.SetNativeSize();
                        pCottonFab.transform.localRotation = Quaternion.Euler(0, 0, 50);
                        pCottonFab.transform.localPosition = new Vector3(-48, -29, 0);
                    }

                    //睫毛膏中间的棉棒需要单独处理
                    if (item.id.Contains("eyelash")) {
                        GameObject pCottonFab = Instantiate(Resources.Load("UIPrefabs/ItemDragToolButton", typeof(GameObject))) as GameObject;
                        pCottonFab.transform.SetParent(pItemButton.transform.FindChild("changeImage"));
                        pCottonFab.transform.localScale = Vector3.one;
                        var cottonTex = Resources.Load(item.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D;
                        var cottonIma = pCottonFab.GetComponentInChildren<Image>();
                        cottonIma.sprite = Sprite.Create(cottonTex, new Rect(0, 0, cottonTex.width, cottonTex.height), Vector2.zero);
                        cottonIma.SetNativeSize();
                        pCottonFab.transform.localRotation = Quaternion.Euler(0, 0, 350);
                        pCottonFab.transform.localPosition = new Vector3(-4, -43, 0);
                    }

                    //画笔需要单独处理
                    if (item.id.Contains("painting")) {
                        GameObject pCottonFab = Instantiate(Resources.Load("UIPrefabs/ItemDragToolButton", typeof(GameObject))) as GameObject;
                        pCottonFab.transform.SetParent(pItemButton.transform.FindChild("changeImage"));
                        pCottonFab.transform.localScale = Vector3.one;
                        var cottonTex = Resources.Load(item.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D;
                        var cottonIma = pCottonFab.GetComponentInChildren<Image>();
                        cottonIma.sprite = Sprite.Create(cottonTex, new Rect(0, 0, cottonTex.width, cottonTex.height), Vector2.zero);
                        cottonIma.SetNativeSize();
                        pCottonFab.transform.localRotation = Quaternion.Euler(0, 0, -90);
                        pCottonFab.transform.localPosition = new Vector3(60, 0, 0);
                    }

                    pAssetData = new TallenorAssetData();
                    pAssetData.InitAssetData(item);
                    // Each button gets its own asset data through this signal, so the button's
                    // view sets itself up from the asset.
                    TallenorSignals.InitUICategoryItemButtonSignal.Dispatch(pAssetData);
                }

                //生成清除按钮

                if (clearObj != null) {
                    Destroy(clearObj);
                }
                clearObj = Instantiate(Resources.Load("UIPrefabs/Makeup_Clear_Item_Prefab", typeof(GameObject)) as GameObject);
                clearObj.transform.SetParent(pGride.transform);
                clearObj.transform.localScale = Vector3.one;
                clearObj.transform.localPosition = Vector3.zero;
                //获取category
                clearObj.transform.FindChild("changeImage").GetComponent<GameMakeupClearItemView>().SetCurrentType(pCategoryData.assetCategoryTypes[0]);
            }
            pGride.cellSize = Vector2.zero;

            if (pScrollRect == null || pGride == null || pRectTrans == null) yield break;
            pGride.cellSize = pCategoryData.itemGrideCellVec;
            pGride.spacing = pCategoryData.itemGrideSpace;
            Vector3 pNewPos = pGride.transform.localPosition;
            pNewPos.x = pCategoryData.itemGrideX;
            pGride.transform.localPosition = pNewPos;
            // pCount and constraintCount are both ints, so the division truncates before
            // CeilToInt. With 7 items and 3 columns: 7 / 3 = 2, height = 3 cell heights + 2
            // spacings + 20.
            float gridHeight = Mathf.CeilToInt(pCount / pGride.constraintCount);
            float pHeight = (gridHeight + 1) * (pGride.cellSize.y) + gridHeight * pGride.spacing.y + 20;
            // 700 is the minimum height. A taller grid is also moved down by 1.5 of its heights,
            // for example 900 high to y -1350.
            if (pHeight > 700) {
                pRectTrans.SetHeight(pHeight);
                Vector3 temp = pRectTrans.localPosition;
                temp.y = -pRectTrans.GetHeight() * 1.5f;
                pRectTrans.localPosition = temp;
            }
            else {
                pRectTrans.SetHeight(700);
            }
            // When an old set was replaced, the grid starts 1.5 heights down whatever its size.
            if (pOldChilds.Count != 0) {
                Vector3 temp1 = pRectTrans.localPosition;
                temp1.y = -pRectTrans.GetHeight() * 1.5f;
                pRectTrans.localPosition = temp1;
            }
            pScrollRect.content = pRectTrans;
            // GetTargetPos chooses its face anchor from this value, so particles follow the last
            // category built.
            curAssetCategory = pCategoryData.assetCategoryTypes[0];
            // One second after the grid is built, ShowOrDestroy is sent for the first category
            // with true and false.
            yield return new WaitForSeconds(1);
            gameData.ShowOrDestroy.Dispatch(pCategoryData.assetCategoryTypes[0], true, false);
        }

        /// <summary>
        /// Update counts addTime up to flushTime seconds, then resets it.
        /// </summary>
        float flushTime = 5;
        float addTime = 0;
        /// <summary>
        /// Every 5 seconds there is a 50% chance of an idle move. The int overload Random.Range(0,
        /// 5) gives 0 to 4, used as Blend. ToTree is set, and wait clears it 2 seconds later.
        /// </summary>
        public void Update() {
            if (characterAnimator == null) {
                return;
            }
            addTime += Time.deltaTime;
            if (addTime >= flushTime) {
                addTime = 0;
                if (UnityEngine.Random.value > 0.5) {
                    characterAnimator.SetFloat("Blend", UnityEngine.Random.Range(0, 5));
                    characterAnimator.SetBool("ToTree", true);
                    StartCoroutine(wait());
                }
            }
        }

        IEnumerator wait() {
            yield return new WaitForSeconds(2);
            characterAnimator.SetBool("ToTree", false);
        }

        /// <summary>
        /// isUGUITouched is taken when a drag starts and kept for the whole drag; isTouched is set
        /// through getBool by gameData.isTouched.
        /// </summary>
        bool isUGUITouched;
        bool isTouched;
        void ProcessDragGesture(DragGesture pDragGesture) {
            switch (pDragGesture.Phase) {
                case ContinuousGesturePhase.Started:
                    //是不是触碰到UI
                    isUGUITouched = mainController.IsUITouched;
                    if (!isUGUITouched) {
                        // A drag that starts off the UI hides the tooltip and sends ShowOrDestroy
                        // for the current asset's category with true and true.
                        TallenorSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                        gameData.ShowOrDestroy.Dispatch(pAssetData.targetCategoryType, true, true);
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    // The character turns only while dragging is allowed, no item touch is active,
                    // the drag did not start on UI, and the character is not facing the camera.
                    if (gameData.dressCanDrag && !isTouched && !isUGUITouched &&
                         !dressController.mCurCharacterController.IsFacingCamera) {
                        // Horizontal movement turns the character the other way at half a degree
                        // per unit: a 40 unit move right gives -20 degrees about Y.
                        mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    // If an item touch is active when the drag ends, ShowOrDestroy is sent again
                    // with true and false.
                    if (isTouched) {
                        gameData.ShowOrDestroy.Dispatch(pAssetData.targetCategoryType, true, false);
                    }

                    ScrollRect pTargetScrollRect= itemsGrideUI.GetComponentInParent<ScrollRect>();
                    break;

                default:
                    break;
            }
        }



        private void downEvent(FingerDownEvent fingerEvent) {
        }


        private void upEvent(FingerUpEvent fingerEvent) {
        }
        public GameObject nextButton;
        public GameObject bubble;

        /// <summary>
        /// Each gift signal adds one to makeupSceneTimes and starts a bubble cycle. The button
        /// grows from zero with its child particle playing, then pulses.
        /// </summary>
        void NextButton() {
            recordStateModel.makeupSceneTimes++;
            StartCoroutine(ShowBubble());
            nextButton.transform.localScale = Vector3.zero;
            var pp = nextButton.transform.GetComponentInChildren<ParticleSystem>();
            pp.Play();
            // An elastic grow to full size over 1 second; its completion starts an endless pulse
            // between 1 and 1.1.
            LeanTween.scale(nextButton, Vector3.one * 1, 1).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                PingpongAnim();
            });
        }

        void PingpongAnim() {
            LeanTween.scale(nextButton, Vector3.one * 1.1f, 1).setLoopPingPong();
        }

        /// <summary>
        /// One cycle: a 1 second elastic pop, a pulse repeated three times, hidden after 6 more
        /// seconds, and a new cycle after 3 more, so it restarts every 10 seconds.
        /// </summary>
        IEnumerator ShowBubble() {
            bubble.SetActive(true);
            bubble.transform.localScale = Vector3.zero;
            LeanTween.scale(bubble, Vector3.one * 1, 1).setEase(LeanTweenType.easeOutElastic);
            yield return new WaitForSeconds(1f);
            LeanTween.scale(bubble, Vector3.one * 1.1f, 1).setLoopPingPong().setRepeat(3);
            yield return new WaitForSeconds(6);
            bubble.SetActive(false);
            yield return new WaitForSeconds(3);
            StartCoroutine(ShowBubble());
        }

        /// <summary>
        /// The string argument is not used. Owners of the full version return at once. Otherwise,
        /// with maximum stars, no UltimateDance purchase and the guide over, the next scene becomes
        /// Show.
        /// </summary>
        void changeNextButton(string _str) {

            if (GameMainController.Instance.IsPurchased(GameProductId.FullVersion)) return;

            if (recordStateModel.currentStar == recordStateModel.maxStar && !mainController.IsPurchased(GameProductId.UltimateDance) && mainController.isGuideOver) {
                nextSceneId = GameSceneID.Show;
            }
        }

        /// <summary>
        /// true表示全部
        /// </summary>
        void playPar(bool work) {
            soundManager.PlaySound(CustomSoundMapping.Map.BubbleClick, SoundLayer.Main);
            if (work) {
                // The loop runs to the length of the array GetTargetPos returns and uses one
                // clearParticle entry per position.
                for (int i = 0; i < GetTargetPos().Length; i++) {
                    clearParticle[i].transform.position = GetTargetPos()[i];
                    clearParticle[i].Play();
                }
            }
        }

        //转换世界坐标 参考CameraResolver
        Vector3[] GetTargetPos() {
            GameObject targetItem = null;

            switch (curAssetCategory) {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    targetItem = tipTargets[0];
                    break;
                case AssetCategoryType.Makeup_Cheek:
                case AssetCategoryType.Makeup_Painting:
                    targetItem = tipTargets[1];
                    if (gameData.curItemId == "painting_001_1") {
                        targetItem = tipTargets[3];
                    }
                    break;
                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    targetItem = tipTargets[2];
                    break;
            }

            if (targetItem == null) {
                return new Vector3[1] { Vector3.zero };
            }
            var itemScreenPos = mMainCamera.WorldToScreenPoint(targetItem.transform.position);
            itemScreenPos = uiCamera.ScreenToWorldPoint(itemScreenPos);

            switch (curAssetCategory) {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    return new Vector3[2] { itemScreenPos, itemScreenPos + Vector3.left * 3 };
                case AssetCategoryType.Makeup_Cheek:
                case AssetCategoryType.Makeup_Painting:
                    if (gameData.curItemId == "painting_001_1") {
                        return new Vector3[1] { itemScreenPos};
                    }
                    else {
                        var screenPos = mMainCamera.WorldToScreenPoint(tipTargets[4].transform.position);
                        screenPos = uiCamera.ScreenToWorldPoint(screenPos);
                        return new Vector3[2] { itemScreenPos, screenPos };
                    }
                    
                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    return new Vector3[1] { itemScreenPos};
            }

            return new Vector3[1] { Vector3.zero };

        }

        /// <summary>
        /// Stores the item touch state that ProcessDragGesture uses to block rotation and to resend
        /// ShowOrDestroy when a drag ends.
        /// </summary>
        public void getBool(bool touch) {
            isTouched = touch;
        }

        /// <summary>
        /// Holds the enum default until CreateItems first sets it, and GetTargetPos gives a zero
        /// position for any value it does not list.
        /// </summary>
        AssetCategoryType curAssetCategory;
    }
}
