/*
 * Runs the restaurant feeding scene: it builds the dressed character, loops an idle glance, and
 * moves a food catalog in and out. Picking a food on RestaurantStartMiniGameSignal hides the
 * catalog, takes the next eat type from a cyclic table and loads that food's two minigame popups.
 * RestaurantFinishGameSignal clears the popups, sets the eating pose and starts one eat coroutine,
 * which plays character and food animations, may save a photo, then shows the catalog and awards
 * stars. Awarded stars add up in crt_score, which ends the idle loop at 100. All signal handlers
 * are added in OnRegister and removed in OnUnRegister.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;

public class RestaurantSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Animator of the spawned character. InitCharacter gives it targetAnimatorController and
    /// PlayEnd clears it; the idle loop, the catalog mover and every eat coroutine read its state.
    /// </summary>
    Animator charaterAnimator = null;
    public RuntimeAnimatorController targetAnimatorController;
    private Transform mSceneRootTrans;
    private Transform mCharacterTrans;
    private GameCharacterController characterController;
    private bool isPlaingIdle ;
    private AudioSource audioSource;
    public GameObject catalogParent;
    public GameObject dialogGameParent;
    public GameObject dialogTopUIParent;
    public Animation OtamealAni;
    public Animation EggAni;
    public Animation SaladAni;
    public Animation BananaAni;
    public Animation BananaWholeAni;
    public GameObject btnBack;
    private int itemCompleteCount = 0;

    private Dictionary<GameRestaurantItemId, int> GameGenerateItemCount = new Dictionary<GameRestaurantItemId, int>();
    private Dictionary<GameRestaurantItemId, int> GameGenerateItemValue = new Dictionary<GameRestaurantItemId, int>();

    public Dictionary<GameRestaurantItemId, bool> ItemCompleteState = new Dictionary<GameRestaurantItemId, bool>();
 
    #region 感谢产品经理
    static Dictionary<string ,int> bla;

    /// <summary>
    /// Parallel nine-entry tables that share eatIndex: the type entry is cast to RestaurantEatType,
    /// and pose values 1 to 3 become Blend values 0, 0.5 and 1 in finishGameHandler.
    /// </summary>
    private int[] EAT_RANDOM_TYPE = new int[] { 1, 2, 1, 1, 2, 2, 1, 1, 2 };
    private int[] EAT_RANDOM_POSE = new int[] { 1, 2, 3, 2, 1, 3, 2, 3, 1 };
    /// <summary>
    /// Start replaces -1 with a random slot, and startMiniGameHandler advances it before each use,
    /// so the first game reads the slot after the random start.
    /// </summary>
    private int eatIndex = -1;
    #endregion

    /// <summary>
    /// Holds the global multitouch setting from before OnRegister switched it off, so OnUnRegister
    /// can put it back.
    /// </summary>
    private bool multiTouch;
    /// <summary>
    /// Private and never cleared in this class, so only the first SaveImage call per scene instance
    /// gets as far as saving a picture.
    /// </summary>
    private bool isRecordPhoto;
    /// <summary>
    /// Total of the stars awarded so far, each award being 25 or 35. Above 60 a photo is always
    /// taken; at 100 or more PlayIdle stops rescheduling itself.
    /// </summary>
    private int crt_score;

    public GameObject nextButton;
    public GameObject bubble;
    /// <summary>
    /// Target read by doMoveCatalog when the character next reaches Idle or look, so only the
    /// latest request counts.
    /// </summary>
    private bool isShowCatalog;

    protected override void Start()
    {
        base.Start();
        crt_score = 0;

        // Integer Random.Range excludes its upper bound, giving a slot from 0 to 8.
        eatIndex = Random.Range(0, EAT_RANDOM_TYPE.Length);

        StartCoroutine(InitCharacter());
        // Started by name so PlayEnd can stop it with StopCoroutine("PlayIdle").
        StartCoroutine("PlayIdle");
    }

    IEnumerator InitCharacter()
    {
        characterController = dressController.CreateMainCharacter(true);
        mCharacterTrans = dressController.mCharacterTrans;
        mCharacterTrans.localPosition = Vector3.zero;
        charaterAnimator = mCharacterTrans.GetComponent<Animator>();
        charaterAnimator.runtimeAnimatorController = targetAnimatorController;
        mSceneRootTrans = dressController.mCharacterRootTrans;
        mSceneRootTrans.position = Vector3.zero;
        // Checks once per frame until every cloth piece is ready; the morph signal below runs only
        // after that.
        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }
        gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
        // The root and character transforms are set to zero again after the morph dispatch, as
        // well as before the wait.
        mSceneRootTrans.position = Vector3.zero;
        mSceneRootTrans.localEulerAngles = Vector3.zero;
        mCharacterTrans.localPosition = Vector3.zero;
        mCharacterTrans.localEulerAngles = Vector3.zero;
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        multiTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;
        isPlaingIdle = true;
        gameData.CurSceneID = GameSceneID.Restaurant;
        TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
        // Zero scale keeps the next button hidden until NextButton tweens it up.
        nextButton.transform.localScale = Vector3.zero;
        bubble.SetActive(false);

        TallenorSignals.RestaurantStartMiniGameSignal.AddListener(startMiniGameHandler);
        TallenorSignals.RestaurantFinishGameSignal.AddListener(finishGameHandler);
        gameData.mPopupClosedSingnal.AddListener(changeNextButton);
        // Reuses an AudioSource already on the object and adds one only when none exists.
        audioSource = GetComponent<AudioSource>() == null ? gameObject.AddComponent<AudioSource>() : GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
		audioSource.spread = 0;
        // The egg model is the default plate; the banana and salad coroutines switch their own
        // model on and put back this same egg-only state when they end.
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
    }

    protected override void OnUnRegister()
    {
        Input.multiTouchEnabled = multiTouch;
  
        TallenorSignals.RestaurantStartMiniGameSignal.RemoveListener(startMiniGameHandler);
        TallenorSignals.RestaurantFinishGameSignal.RemoveListener(finishGameHandler);
        TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);

        gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);

        base.OnUnRegister();
    }

    protected override void PlayEnd(GameSceneID pSceneId)
    {
		base.PlayEnd(pSceneId);
        // The idle loop and the catalog moves are started by name, so these calls stop the running
        // ones before the animator controller and the catalog are cleared below.
        StopCoroutine("PlayIdle");
        StopCoroutine("doMoveCatalog");
        isPlaingIdle = false;

        if (nextButton != null)
        {
            LeanTween.cancel(nextButton);
        }
        LeanTween.cancel(catalogParent);
        catalogParent = null;

        mSceneRootTrans.localPosition = Vector3.zero;
        // With the controller cleared, the animator no longer drives the character once the scene
        // has ended.
        charaterAnimator.runtimeAnimatorController = null;
        targetAnimatorController = null;
    }

	//点击时调用
	protected override void OnButtonClickByName(string pName)
	{
		switch (pName) {
			case "RestaurantBackGame":
                // Abandons the open minigame: removes both popup layers, destroys the oatmeal
                // toppings and the juice props, clears the salad choices and brings the catalog
                // back.
                dialogGameParent.transform.RemoveAllChildren();
                dialogTopUIParent.transform.RemoveAllChildren();
                if (gameData.curFeedAddFoodParent != null)
                {
                    Destroy(gameData.curFeedAddFoodParent);
                    gameData.curFeedAddFoodParent = null;
                    for (int i = 0; i < gameData.porridgeAddFoods.Count; i++)
                    {
                        Destroy(gameData.porridgeAddFoods[i]);
                        // Entries are set to null but the list keeps its length.
                        gameData.porridgeAddFoods[i] = null;
                    }
                }
                Destroy(gameData.restaurantJuiceCup);
                Destroy(gameData.restaurantJuiceStraw);
                Destroy(gameData.restaurantJuiceFruit);
                Destroy(gameData.restaurantJuiceYinying);
                gameData.SaladTypeRecords.Clear();
                ShowOrHideCatalog(true);
                btnBack.SetActive(false);
				break;
			default:
				base.OnButtonClickByName (pName);
				break;
		}    
	}



    /// <summary>
    /// Plaies the idle.
    /// </summary>
    /// <returns>The idle.</returns>
    IEnumerator PlayIdle()
    {
        // Every 6 seconds the character plays "look" if it is in the eating standby clip. The
        // coroutine then restarts itself by name so that PlayEnd's stop by name ends the chain;
        // the chain also ends once crt_score reaches 100.
        yield return new WaitForSeconds(6);
        if (crt_score < 100)
        {
            if (charaterAnimator != null)
            {
                if (charaterAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "restaurant_eating_food_standby01")
                {
                    charaterAnimator.Play("look");
                }
            }
            StartCoroutine("PlayIdle");
        }
    }

    void startMiniGameHandler(GameRestaurantItemId itemId)
    {
        ShowOrHideCatalog(false);
        // Wraps around the table: for example, eatIndex 8 becomes 9 and then 0, so the type
        // becomes EAT_RANDOM_TYPE[0].
        eatIndex++;
        if (eatIndex >= EAT_RANDOM_TYPE.Length) 
        {
            eatIndex = 0;
        }
        gameData.curRestaurantEatType = (RestaurantEatType)EAT_RANDOM_TYPE[eatIndex];
        gameData.curRestaurrantItemId = itemId;
        btnBack.SetActive(true);

        // An item id with no branch here loads no popups, yet the catalog is already hidden and
        // the back button shown.
        if (itemId == GameRestaurantItemId.Oatmeal)
        {
            CreateUIPopup("Feed_Game_Oatmeal", dialogGameParent);
            CreateUIPopup("Feed_Game_Oatmeal_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.BoiledEgg)
        {
            CreateUIPopup("Feed_Game_Egg", dialogGameParent);
            CreateUIPopup("Feed_Game_Egg_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Salad)
        {
            CreateUIPopup("Feed_Game_Salad", dialogGameParent);
            CreateUIPopup("Feed_Game_Salad_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Banana)
        {
            CreateUIPopup("Feed_Game_Banana", dialogGameParent);
            CreateUIPopup("Feed_Game_Banana_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Juice)
        {
            CreateUIPopup("Feed_Game_Juice", dialogGameParent);
            CreateUIPopup("Feed_Game_Juice_TopUI", dialogTopUIParent);
        }
    }

    void finishGameHandler(GameRestaurantItemId itemId)
    {
        dialogGameParent.transform.RemoveAllChildren();
        dialogTopUIParent.transform.RemoveAllChildren();
        btnBack.SetActive(false);
        // Example: a pose entry of 3 gives (3 - 1) * 0.5 = 1.0, and an entry of 1 gives 0.
        float pose = (EAT_RANDOM_POSE[eatIndex] - 1) * (0.5f);
        charaterAnimator.SetFloat("Blend",pose);

        if (itemId == GameRestaurantItemId.Oatmeal)
        {
            StartCoroutine(EatOatmeal());
        }
        else if (itemId == GameRestaurantItemId.BoiledEgg)
        {
            StartCoroutine(EatEgg());
        }
        else if (itemId == GameRestaurantItemId.Juice)
        {
            StartCoroutine(EatJuice());
        }
        else if (itemId == GameRestaurantItemId.Salad)
        {
            StartCoroutine(EatSalad());
        }
        else if (itemId == GameRestaurantItemId.Banana)
        {
            // A banana has two endings: the Raw eat type plays the whole-banana model, and any
            // other type plays the egg/banana bowl.
            if (gameData.curRestaurantEatType == RestaurantEatType.Raw)
            {
                StartCoroutine(EatWholeBanana());
            }
            else
            {
                StartCoroutine(EatBanana());
            }
        }
    }

    IEnumerator EatOatmeal()
    {
        GameObject pFoodModel = OtamealAni.gameObject;
        if (gameData.curFeedAddFoodParent != null)
        {
            // Parents the toppings to the bowl's Dummy001 child, with a fixed offset, rotation and
            // half scale, so that they follow the bowl animation.
            Transform pTrans = pFoodModel.transform.FindChild("Dummy001");
            gameData.curFeedAddFoodParent.transform.SetParent(pTrans);
            gameData.curFeedAddFoodParent.transform.localPosition = new Vector3(0, 0, 0.03f);
            gameData.curFeedAddFoodParent.transform.localEulerAngles = new Vector3(0, -90, 90);
            gameData.curFeedAddFoodParent.transform.localScale = Vector3.one * 0.5f;
        }
        OtamealAni.playAutomatically = false;
        // Animation.Stop rewinds the clip; the coroutine then waits for the end of the frame
        // before both animations start together.
        OtamealAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatOatmeal");
        OtamealAni.Play();
        // A photo is taken about 70% of the time, and always once crt_score is over 60. Example:
        // 25 + 35 = 60 still leaves it to chance, while a third award makes the total at least 75.
        if (Random.value > 0.3f || crt_score > 60)
        {
            // Asks for the capture half-way through the food clip; SaveImage adds up to 0.25
            // seconds of jitter either way.
            StartCoroutine(SaveImage(OtamealAni.clip.length * 0.5f));
        }
        // The food clip's length sets when the meal ends; only after that are the toppings
        // destroyed and the stars awarded.
        yield return new WaitForSeconds(OtamealAni.clip.length);
        if (gameData.curFeedAddFoodParent != null)
        {
            Destroy(gameData.curFeedAddFoodParent);
            gameData.curFeedAddFoodParent = null;
            for (int i = 0; i < gameData.porridgeAddFoods.Count; i++)
            {
                Destroy(gameData.porridgeAddFoods[i]);
                gameData.porridgeAddFoods[i] = null;
            }
        }

        ShowOrHideCatalog(true);
        GenerateStar();
    }

    IEnumerator EatEgg()
    {
        EggAni.gameObject.SetActive(true);
        EggAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatEggBanana");
        EggAni.Play();
        if (Random.value > 0.3f || crt_score > 60)
        {
            StartCoroutine(SaveImage(EggAni.clip.length * 0.5f));
        }
        yield return new WaitForSeconds(EggAni.clip.length);
        ShowOrHideCatalog(true);
        GenerateStar();
    }

    IEnumerator EatJuice()
    {
        yield return new WaitForEndOfFrame();
        // The cup, straw, fruit and shadow objects come from gameData, and the cup's clip alone
        // sets both the photo time and the wait before all four are destroyed.
        Animation ani = gameData.restaurantJuiceCup.GetComponent<Animation>();
        ani.Play();
        gameData.restaurantJuiceStraw.GetComponent<Animation>().Play();
        gameData.restaurantJuiceFruit.GetComponent<Animation>().Play();
        gameData.restaurantJuiceYinying.GetComponent<Animation>().Play();
        charaterAnimator.Play("EatJuice");
        if (Random.value > 0.3f || crt_score > 60)
        {
            StartCoroutine(SaveImage(ani.clip.length * 0.5f));
        }
        yield return new WaitForSeconds(ani.clip.length);
        Destroy(gameData.restaurantJuiceCup);
        Destroy(gameData.restaurantJuiceStraw);
        Destroy(gameData.restaurantJuiceFruit);
        Destroy(gameData.restaurantJuiceYinying);
        ShowOrHideCatalog(true);
        GenerateStar();
    }

    IEnumerator EatBanana()
    {
        SaladAni.gameObject.SetActive(false);
        EggAni.gameObject.SetActive(false);
        // Only the banana bowl is shown while eating; after the clip the egg-only default is
        // restored.
        BananaAni.gameObject.SetActive(true);
        BananaAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatEggBanana");
        BananaAni.Play();
        if (Random.value > 0.3f || crt_score > 60)
        {
            StartCoroutine(SaveImage(BananaAni.clip.length * 0.5f));
        }
        yield return new WaitForSeconds(BananaAni.clip.length);
        ShowOrHideCatalog(true);
        GenerateStar();
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
    }

    IEnumerator EatWholeBanana()
    {
        // No model is switched on or off here, unlike EatBanana, so BananaWholeAni is expected to
        // be visible already.
        BananaWholeAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatWholeBanana");
        BananaWholeAni.Play();
        if (Random.value > 0.3f || crt_score > 60)
        {
            StartCoroutine(SaveImage(BananaWholeAni.clip.length * 0.5f));
        }
        yield return new WaitForSeconds(BananaWholeAni.clip.length);
        ShowOrHideCatalog(true);
        GenerateStar();
    }

    IEnumerator EatSalad()
    {
        SaladAni.gameObject.SetActive(true);
        EggAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
        SaladAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatSalad");
        SaladAni.Play();
        // Maps each salad topping to a bone of the salad model, and each bone is shown only if the
        // player chose that topping. A bone that cannot be found is skipped.
        Dictionary<SaladDecorateType, string> decorateBones = new Dictionary<SaladDecorateType, string>
        {
            {SaladDecorateType.Cucumber, "Bone001"},
            {SaladDecorateType.Onions, "Bone004"},
            {SaladDecorateType.Orange, "Bone003"},
            {SaladDecorateType.Tomato, "Bone002"},
        };
        foreach (SaladDecorateType type in decorateBones.Keys)
        {
            bool isContain = gameData.SaladTypeRecords.Contains(type);
            Transform trans = SaladAni.transform.FindChild(decorateBones[type]);
            if (trans != null)
            {
                trans.gameObject.SetActive(isContain);
            }
        }
        if (Random.value > 0.3f || crt_score > 60)
        {
            StartCoroutine(SaveImage(SaladAni.clip.length * 0.5f));
        }
        yield return new WaitForSeconds(SaladAni.clip.length);
        // The choices are cleared after the meal so that the next salad starts with no toppings.
        gameData.SaladTypeRecords.Clear();
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
        ShowOrHideCatalog(true);
        GenerateStar();
    }

    IEnumerator SaveImage(float time)
    {
        if (isRecordPhoto)
        {
            yield break;
        }
        isRecordPhoto = true;
        // Waits the requested time plus or minus up to 0.25 seconds, so a 2-second request saves
        // somewhere between 1.75 and 2.25 seconds.
        yield return new WaitForSeconds(time + Random.Range(-0.25f, 0.25f));
        mainController.SaveImageAndRecord();
    }

    void GenerateStar()
    {
        // The award is 35 on the scene's first entry and always for salad or banana, otherwise 25.
        // The current item id is reset to None after it has been read.
        bool first = recordStateModel.firstEnterScene(GameSceneID.Restaurant);
        first = first || gameData.curRestaurrantItemId == GameRestaurantItemId.Salad;
        first = first || gameData.curRestaurrantItemId == GameRestaurantItemId.Banana;
        gameData.curRestaurrantItemId = GameRestaurantItemId.None;
        int starCount = first ? 35 : 25;
        crt_score += starCount;
        TallenorSignals.GenerateStarSingal.Dispatch(5, starCount);
    }

    #region 盛
    void NextButton()
    {
        // Clears the first-entered record for this scene, then pops the button from zero to full
        // scale over one second. PingpongAnim then pulses it between 1 and 1.1 without end.
        recordStateModel.SetFirstEnteredScene(GameSceneID.Restaurant, false);
        nextButton.transform.localScale = Vector3.zero;

        ParticleSystem particle = nextButton.transform.GetComponentInChildren<ParticleSystem>();
        particle.Play();
        LeanTween.scale(nextButton, Vector3.one * 1, 1.0f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim).setOnCompleteParam(nextButton);
    }

    void PingpongAnim()
    {
        LeanTween.scale(nextButton, Vector3.one * 1.1f, 1.0f).setLoopPingPong();
    }

    IEnumerator ShowBubble()
    {
        // A cycle of about ten seconds: the bubble pops in for 1 second, pulses three times, hides
        // after 6 more seconds and restarts by name 3 seconds later, so changeNextButton can stop
        // it.
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, Vector3.one * 1, 1.0f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1.0f);
        LeanTween.scale(bubble, Vector3.one * 1.1f, 1.0f).setLoopPingPong().setRepeat(3);
        yield return new WaitForSeconds(6);
        bubble.SetActive(false);
        yield return new WaitForSeconds(3);
        StartCoroutine("ShowBubble");
    }

    void changeNextButton(string _str)
    {
        // Started afresh on every popup close; it runs by name, so the loop already running is
        // stopped first and repeated closes never overlap loops.
        StopCoroutine("ShowBubble");
        StartCoroutine("ShowBubble");
        // With the full version bought, only the bubble loop runs. Otherwise, when the stars are
        // at their maximum, UltimateDance is not owned and the guide is over, the bubble and the
        // next scene point to the Show scene and the bubble switches from its "self" child to its
        // "show" child.
        if (GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
        {
            return;
        }
        if (recordStateModel.currentStar == recordStateModel.maxStar && !mainController.IsPurchased (GameProductId.UltimateDance) && mainController.isGuideOver) {
            bubbleSceneId = GameSceneID.Show;
            nextSceneId = GameSceneID.Show;
            bubble.transform.FindChild ("self").gameObject.SetActive(false);
            bubble.transform.FindChild ("show").gameObject.SetActive(true);
        }
    }
	#endregion

    /// <summary>
    /// 弹出一个UIpopup prefab
    /// </summary>
    /// <param name="pPath">Prefab的路径</param>
    /// <param name="pParent">父物体</param>
    void CreateUIPopup(string pPath, GameObject pParent)
    {
        // A missing resource path makes this return without a popup.
        GameObject go = Resources.Load<GameObject>(pPath);
        if (go == null)
        {
            return;
        }

        string name = go.name;
        go = Instantiate<GameObject>(go);
        // Instantiate adds "(Clone)" to the name, so the prefab's own name is put back.
        go.name = name;
        go.transform.SetParent(pParent.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        // Zero offsets stretch the popup over its parent; the prefab root must have a
        // RectTransform.
        go.transform.GetComponent<RectTransform>().offsetMin = Vector3.zero;
        go.transform.GetComponent<RectTransform>().offsetMax = Vector3.zero;
    }

    void ShowOrHideCatalog(bool isShow)
    {
        isShowCatalog = isShow;
        // Started by name so that PlayEnd can stop it. Several calls can be pending at once, and
        // each reads whatever isShowCatalog holds when it runs.
        StartCoroutine("doMoveCatalog");
    }

    IEnumerator doMoveCatalog()
    {
        while (true)
        {
            float tarX;
            // Moves the catalog only while the character's base layer is in Idle or look, checking
            // once per frame until then. The catalog slides to x = 0 to show or x = 200 to hide,
            // over 0.2 seconds.
            AnimatorStateInfo asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            if (asi.IsName("Idle") || asi.IsName("look"))
            {
                tarX = isShowCatalog ? 0 : 200f;
                LeanTween.moveLocalX(catalogParent, tarX, 0.2f);
                break;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    protected override bool ProcessBackkeyEvent()
    {
        // While a minigame is open, the hardware back key sends the same button name as the
        // on-screen back button, and returning true consumes the key.
        if (btnBack.activeSelf)
        {
            TallenorSignals.tallenorUIButtonNameSignal.Dispatch("RestaurantBackGame");
            return true;
        }
        
        return base.ProcessBackkeyEvent();
    }
}
