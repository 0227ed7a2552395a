/*
 * Drives the gym scene. It places the camera and dressed character and shows the grade picker. The
 * description panel's close button launches the rope stage and OnLoop, which spawns tap buttons
 * while gameData.isCanCreateGymBtn is true. Each hit from GymClickButtonSignal raises combo and
 * score and adds 1 to 3 to goldScore. Crossing 25, 50, 75 and 100 hands over to hula, bike, weight
 * and then StopGame, and each handover terminates the previous stage before launching the next.
 * Miss, perfect and score signals update three counters with LeanTween pulses, and at most one
 * screenshot is captured per scene for StopGame to save. PlayEnd restores multitouch and clears
 * the gym state on leaving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System;


public class GYMSceneManager : GameSceneManagerBase
{
    #region 图片区域
    GYMType crt_type;
    public RuntimeAnimatorController targetAnimatorController; //动画控制器
    Animator charaterAnimator;
    #endregion
    /// <summary>
    /// Parent under which AddChild places the spawned tap buttons.
    /// </summary>
    [SerializeField]
    private GameObject CombooButPanel;
    /// <summary>
    /// Each counter panel holds an icon child and a number child; InitCombooAndScore finds them by
    /// name.
    /// </summary>
    [SerializeField]
    private GameObject CombooPanel;
    [SerializeField]
    private GameObject ScorePanel;
    [SerializeField]
    private GameObject PerfectPanel;
    private GameObject CombooIcon;
    private GameObject ScoreIcon;
    private GameObject PerfectIcon;
    private Text CombooNum;
    private Text ScoreNum;
    private Text PerfectNum;

    public GameObject TopPanel;

    public GameObject nextButton;
    public GameObject bubble;

    /// <summary>
    /// The multitouch setting found on Start; PlayEnd restores it after the scene forces multitouch
    /// on.
    /// </summary>
    bool recordTouch = false;

    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(btnIdHandler);
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(btnNameHandler);
        TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);

        TallenorSignals.GymSelectGrade.AddListener(selectGradeHandler);
        TallenorSignals.GymMissSignal.AddListener(OnButtonMiss);
        TallenorSignals.GymClickButtonSignal.AddListener(OnButtonClick);
        TallenorSignals.GymClickPerfectSignal.AddListener(OnClickPerfect);
        TallenorSignals.GymShowSendScoreSignal.AddListener(OnbuttonEffectOver);
        this.gameData.mPopupClosedSingnal.AddListener(changeNextButton);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(btnIdHandler);
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(btnNameHandler);
        TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);

        TallenorSignals.GymSelectGrade.RemoveListener(selectGradeHandler);
        TallenorSignals.GymMissSignal.RemoveListener(OnButtonMiss);
        TallenorSignals.GymClickButtonSignal.RemoveListener(OnButtonClick);
        TallenorSignals.GymClickPerfectSignal.RemoveListener(OnClickPerfect);
        TallenorSignals.GymShowSendScoreSignal.RemoveListener(OnbuttonEffectOver);
        this.gameData.mPopupClosedSingnal.RemoveListener(changeNextButton);
    }

    protected override void Start()
    {
        base.Start();

        gameData.CurSceneID = GameSceneID.Gym;
        // Hidden at zero scale until NextButton grows it in.
        nextButton.transform.localScale = Vector3.zero;
        bubble.SetActive(false);
        // Grade None and spawning off until the player picks a grade and closes the description
        // panel.
        gameData.GymCrtGrade = GYMGrade.None;
        gameData.isCanCreateGymBtn = false;

        Camera cam = Camera.main;
        cam.transform.localPosition = new Vector3(1.5f, 4.5f, 1.37f);
        cam.transform.localEulerAngles = new Vector3(10, 180, 0);

        // All four stage components sit on this object; each handover destroys the one just
        // finished.
        ropeGame = GetComponent<GYMRopeGame>();
        hulaGame = GetComponent<GYMHulaGame>();
        bikeGame = GetComponent<GYMBikeGame>();
        weightGame = GetComponent<GYMWeightGame>();

        // Character setup spans several frames, so the stage animators are wired only at its end.
        StartCoroutine(InitCharacter());

        gameData.CombooNum = 0;
        gameData.ScoreNum = 0;
        gameData.PerfectNum = 0;

        InitCombooAndScore();

        recordTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = true;

        // selectGradeHandler, which listens on GymSelectGrade, reads the chosen grade from
        // gameData.GymCrtGrade.
        modalityManager.Add(new AppModalHandle("UIPrefabs/GYMSelectGradePrefab"), false, false);


    }

    /// <summary>
    /// Creates the dressed main character and swaps in the gym animator controller. It places the
    /// character at PLAYER_POS and waits until IsAllClothReady. Only then does it give its Animator
    /// to all four stages, whose LaunchGame and clips use it.
    /// </summary>
    protected IEnumerator InitCharacter()
    {
        GameCharacterController characterController = dressController.CreateMainCharacter(true);
        dressController.mCurCharacterController = characterController;
        charaterAnimator = characterController.GetComponent<Animator>();
        charaterAnimator.runtimeAnimatorController = targetAnimatorController;
        characterController.transform.localPosition = Vector3.zero;
        characterController.transform.localEulerAngles = Vector3.zero;
        characterController.transform.localScale = Vector3.one;
        characterController.transform.parent.localPosition = PLAYER_POS;

        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }

        characterController.transform.parent.localPosition = PLAYER_POS;

        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }

        ropeGame.charaterAnimator = charaterAnimator;
        hulaGame.charaterAnimator = charaterAnimator;
        bikeGame.charaterAnimator = charaterAnimator;
        weightGame.charaterAnimator = charaterAnimator;
    }

    /// <summary>
    /// Finds each panel's icon and number child by name, then writes the current counts without any
    /// tween.
    /// </summary>
    private void InitCombooAndScore()
    {
        if (CombooPanel != null)
        {
            CombooIcon = CombooPanel.transform.FindChild("Comboo_icon").gameObject;
            CombooNum = CombooPanel.transform.FindChild("Comboo_num").GetComponent<Text>();
        }

        if (ScorePanel != null)
        {
            ScoreIcon = ScorePanel.transform.FindChild("Score_icon").gameObject;
            ScoreNum = ScorePanel.transform.FindChild("Score_num").GetComponent<Text>();
        }

        if (PerfectPanel != null)
        {
            PerfectIcon = PerfectPanel.transform.FindChild("Perfect_icon").gameObject;
            PerfectNum = PerfectPanel.transform.FindChild("Perfect_num").GetComponent<Text>();
        }

        UpdateCombooAndScore();

    }

    private void UpdateCombooAndScore()
    {
        CombooNum.text = gameData.CombooNum.ToString();
        ScoreNum.text = gameData.ScoreNum.ToString();
        PerfectNum.text = gameData.PerfectNum.ToString();
    }




    #region 游戏逻辑
    /// <summary>
    /// Double-button threshold out of 0–99 draws and the gap between spawns; selectGradeHandler
    /// sets both per grade.
    /// </summary>
    int DoubleButtonRatio = 0;
    float delayTime = 0f;
    /// <summary>
    /// Workout progress: each hit adds dt, and crossing 25, 50, 75 or 100 switches stage.
    /// </summary>
    int goldScore = 0;

    GYMRopeGame ropeGame;
    GYMHulaGame hulaGame;
    GYMBikeGame bikeGame;
    GYMWeightGame weightGame;
    /// <summary>
    /// Set by SaveImage once a screenshot is scheduled; later SaveImage calls then do nothing.
    /// </summary>
    bool isRecordPhoto = false;

    /// <summary>
    /// Easy gives threshold 10 and a 1.2 s gap, Normal 30 and 1.0667 s, and Hard or any other grade
    /// 50 and 1.0333 s. The description panel opened next has the close button that btnNameHandler
    /// turns into the start of play.
    /// </summary>
    private void selectGradeHandler()
    {
        switch (gameData.GymCrtGrade)
        {
            case GYMGrade.Easy:
                DoubleButtonRatio = 10;
                delayTime = 1.2f;
                break;
            case GYMGrade.Normal:
                DoubleButtonRatio = 30;
                delayTime = 1.0667f;
                break;
            case GYMGrade.Hard:
            default:
                DoubleButtonRatio = 50;
                delayTime = 1.0333f;
                break;
        }

        modalityManager.Add(new AppModalHandle("UIPrefabs/GYMDescPanel", IModalMaskType.Masked), false, false);
    }

    /// <summary>
    /// While the current stage allows spawning, spawns one button and waits delayTime; otherwise
    /// polls each frame. Ends once isGameOver is set.
    /// </summary>
    IEnumerator OnLoop()
    {
        while (!isGameOver)
        {
            if (gameData.isCanCreateGymBtn)
            {
                ButtonType bt = RandomButton(gameData.GymCrtGrade);
                yield return new WaitForSeconds(delayTime);
            }
            else
                yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each handover terminates the old stage, waits, destroys its component and then launches the
    /// next stage. The wait gives the old stage's OverGame time to run; hula's OverGame takes 2.26
    /// s, matching StartBike's wait.
    /// </summary>
    IEnumerator StartHula()
    {
        crt_type = GYMType.Hula;
        ropeGame.TerminateGame();
        yield return new WaitForSeconds(.5f);
        Destroy(ropeGame);

        hulaGame.LaunchGame();

        // Random.value lies between 0 and 1, so about 70% of these calls schedule a screenshot.
        // SaveImage ignores the call if one is already recorded.
        if (UnityEngine.Random.value > 0.3f)
        {
            StartCoroutine(SaveImage(3.5f));
        }
    }
    IEnumerator StartBike()
    {
        crt_type = GYMType.Bike;
        hulaGame.TerminateGame();
        yield return new WaitForSeconds(2.26f);
        Destroy(hulaGame);

        bikeGame.LaunchGame();

        if (UnityEngine.Random.value > 0.3f)
        {
            StartCoroutine(SaveImage(2.5f));
        }
    }

    IEnumerator StartWeight()
    {
        crt_type = GYMType.Weight;
        bikeGame.TerminateGame();
        yield return new WaitForSeconds(2f);
        Destroy(bikeGame);

        weightGame.LaunchGame();

        // The last stage schedules a shot whenever none has been scheduled yet.
        if (!isRecordPhoto)
        {
            StartCoroutine(SaveImage(3f));
        }
    }

    /// <summary>
    /// Ends the run. isGameOver makes OnLoop leave its loop, and the weight stage is terminated.
    /// After a frame the captured screenshot is saved, and 2 s later the weight component is
    /// destroyed and the gym achievement recorded.
    /// </summary>
    IEnumerator StopGame()
    {
        isGameOver = true;
        StopCoroutine(OnLoop());
        weightGame.TerminateGame();

        yield return new WaitForEndOfFrame();

        mainController.SaveImageByTexture(m_ShotTexture);
        yield return new WaitForSeconds(2f);
        Destroy(weightGame);

        mainController.SetGymAchievements(1);
        // The workout's result (max combo, score, perfect count), once the reward popups have closed.
        while (modalityManager.IsModalPresent) yield return null;
        modalityManager.Add(new AppModalHandle("UIPrefabs/GYMResultPanel", IModalMaskType.Masked), false, false);
    }
    #endregion
    #region button
    /// <summary>
    /// rd is 0–99, so rd &lt;= DoubleButtonRatio gives a double on ratio+1 of 100 values: Easy 11%,
    /// Normal 31%, Hard 51%. freq, passed on as the button's animation speed, stays 0 for grade
    /// None.
    /// </summary>
    ButtonType RandomButton(GYMGrade grade)
    {
        float freq = 0f;
        ButtonType type = ButtonType.None;

        switch (grade)
        { 
            case GYMGrade.Easy:
                freq = 0.833f;
                break;
            case GYMGrade.Normal:
                freq = 0.94f;
                break;
            case GYMGrade.Hard:
                freq = 0.97f;
                break;
        }

        int rd = UnityEngine.Random.Range(0, 100);
        if (rd <= DoubleButtonRatio)
        {
            type = ButtonType.Double;
        }
        else
        {
            type = ButtonType.One;
        }

        GenerButton(type, freq);
        return type;
    }

    /// <summary>
    /// Instantiates the matching Resources prefab under CombooButPanel. It gives the prefab
    /// position data from gameData, ScoreIcon's world position and the speed. ButtonType.None
    /// spawns nothing.
    /// </summary>
    void GenerButton(ButtonType type, float speed)
    {
        switch (type)
        {
            case ButtonType.One:
                GameObject g1 = AddChild(CombooButPanel, Resources.Load("Catwalk_Button_One") as GameObject);
                DanceSceneButton b1 = g1.GetComponent<DanceSceneButton>();
                b1.SetButtonPosition(gameData.getDanceOneButtonData(), true, ScoreIcon.transform.position);
                b1.SetAnimSpeed(speed);
                break;
            case ButtonType.Double:
                GameObject g2 = AddChild(CombooButPanel, Resources.Load("Catwalk_Button_Double") as GameObject);
                DanceSceneDoubleButton b2 = g2.GetComponent<DanceSceneDoubleButton>();
                b2.setButtonPosition(gameData.getDanceTwoButtonData(), true, ScoreIcon.transform.position);
                b2.SetAnimSpeed(speed);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A miss zeroes the combo and shows it at once, with no pulse.
    /// </summary>
    void OnButtonMiss()
    {
        gameData.CombooNum = 0;
        UpdateCombooAndScore();
    }

    /// <summary>
    /// Raises combo, max combo and score, then restarts the combo pulse; stopping the old pulse
    /// keeps two tweens off the icon. dt is 3 on Easy, 2 or 3 on Normal, and 1 or 2 on Hard or
    /// other grades, since the int upper bound is excluded.
    /// </summary>
    void OnButtonClick(int score, Vector3 pos)
    {
        gameData.CombooNum++;
        if(gameData.MaxCombooNum < gameData.CombooNum)
        {
            gameData.MaxCombooNum = gameData.CombooNum;
        }
        gameData.ScoreNum += score;

        if (combooAnim != null)
        {
            StopCoroutine(combooAnim);
        }
        combooAnim = StartCoroutine(OnClickAction());

        int dt = 0;

        switch (gameData.GymCrtGrade)
        {
            case GYMGrade.Easy:
                dt = 3;
                break;
            case GYMGrade.Normal:
                dt = UnityEngine.Random.Range(2, 4);
                break;
            case GYMGrade.Hard:
            default:
                dt = UnityEngine.Random.Range(1, 3);
                break;
        }


        // A threshold fires only on the hit that moves goldScore from below it to at or above it.
        // From 24, a dt of 3 reaches 27 and starts StartHula. dt is at most 3, so one hit crosses
        // at most one threshold.
        if (goldScore < 25 && (goldScore + dt) >= 25)
        {
            StartCoroutine(StartHula());
        }
        if (goldScore < 50 && (goldScore + dt) >= 50)
        {
            StartCoroutine(StartBike());
        }
        if (goldScore < 75 && (goldScore + dt) >= 75)
        {
            StartCoroutine(StartWeight());
        }
        if (goldScore < 100 && (goldScore + dt) >= 100)
        {
            StartCoroutine(StopGame());
        }
        // Added only after the checks, which must compare the old value.
        goldScore += dt;
        TallenorSignals.GymGenerateStarSignal.Dispatch(dt, pos);
    }
#endregion
    Texture2D m_ShotTexture;

    /// <summary>
    /// Schedules at most one screenshot. The flag is set before the wait of time plus 0 to 0.5 s,
    /// so calls made during the wait also return at once.
    /// </summary>
    private IEnumerator SaveImage(float time)
    {
        if (isRecordPhoto)
        {
            yield break;
        }
        isRecordPhoto = true;
        yield return new WaitForSeconds(time + UnityEngine.Random.Range(0f, 0.5f));
        Camera m_MainCamera = Camera.main;
        // Captures Camera.main at a 4:3 aspect; StopGame saves it.
        m_ShotTexture = CommonKit.GetScreenShot(4f / 3f, m_MainCamera);

    }

    /// <summary>
    /// Handle to the running combo pulse. A new hit stops it, and OnClickAction clears it when
    /// done.
    /// </summary>
    Coroutine combooAnim;
/// <summary>
/// The count rises at once; its label updates when the 0.5 s pulse ends, and a new perfect restarts
/// the pulse.
/// </summary>
void OnClickPerfect()
    {
        gameData.PerfectNum++;

        if(PerfectAnim != null)
        {
            StopCoroutine(PerfectAnim);
        }

        PerfectAnim = StartCoroutine(playPerfectAnim());
    }

    Coroutine PerfectAnim = null;

    IEnumerator playPerfectAnim()
    {
        LeanTween.scale(PerfectIcon, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeInOutElastic);
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(PerfectIcon, Vector3.one * 1f, 0.2f).setEase(LeanTweenType.easeInOutElastic);
        yield return new WaitForSeconds(0.2f);

        PerfectNum.text = gameData.PerfectNum.ToString();
        PerfectAnim = null;
    }

    IEnumerator OnClickAction()
    {
        yield return new WaitForEndOfFrame();

        LeanTween.scale(CombooIcon, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeInOutElastic);
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(CombooIcon, Vector3.one * 1f, 0.2f).setEase(LeanTweenType.easeInOutElastic);
        yield return new WaitForSeconds(0.2f);

        // Reads the combo at the end of the pulse, so fast hits show only the latest value.
        CombooNum.text = gameData.CombooNum.ToString();
        combooAnim = null;
    }

    void OnbuttonEffectOver(int score)
    {
        if (score > 0)
        {
            StartCoroutine(ScoreAnim());
        }
    }

    /// <summary>
    /// Counts the label up from its current text to gameData.ScoreNum over 0.3 s while the icon
    /// swells and settles. int.Parse needs the label to hold just the number, as the writes in this
    /// class leave it.
    /// </summary>
    IEnumerator ScoreAnim()
    {
        int scoreFormNum = int.Parse(ScoreNum.text);
        LeanTween.scale(ScoreIcon, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeInOutElastic);

        LeanTween.value(ScoreNum.gameObject, (num) =>
         {
             ScoreNum.text = ((int)num).ToString();
         }, scoreFormNum, gameData.ScoreNum, 0.3f);
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(ScoreIcon, Vector3.one * 1f, 0.2f).setEase(LeanTweenType.easeInOutElastic);
    }

    #region ButtonName
    private void btnIdHandler(TallenorUIButtonId id)
    {
        if (id.Equals(TallenorUIButtonId.BackHome))
        {
            loadLevelSignal.Dispatch(GameSceneID.Map);
        }
    }

    /// <summary>
    /// isGameOver is true from Start until this runs and again after StopGame, so the close button
    /// starts play only while no run is going. It closes the popups, launches the rope stage and
    /// starts OnLoop.
    /// </summary>
    private void btnNameHandler(string btnName)
    {
        if (btnName.Equals("GymDescCloseButton") && isGameOver)
        {
            modalityManager.CloseAllModals();
            isGameOver = false;
            crt_type = GYMType.Rope;
            ropeGame.LaunchGame();

            if (UnityEngine.Random.value > 0.3f)
            {
                StartCoroutine(SaveImage(5f));
            }

            StartCoroutine(OnLoop());


        }

    }


    #endregion
/// <summary>
/// On leaving the scene it cancels the next-button and bubble tweens and drops the screenshot. It
/// marks the game over with spawning off and the grade reset. It moves the character's parent to
/// the origin with animator speed 1 and restores multitouch as recorded on Start.
/// </summary>
protected override void PlayEnd(GameSceneID pSceneId)
        {
            base.PlayEnd(pSceneId);

		    StopCoroutine(StartHula());
		    StopCoroutine(StartBike());
		    StopCoroutine(StartWeight());
		    StopCoroutine (StopGame ());

            if(nextButton != null)
            {
                LeanTween.cancel(nextButton);
            }

            if(bubble != null)
            {
                LeanTween.cancel(bubble);
            }
            m_ShotTexture = null;

		    isGameOver = true;
		    gameData.isCanCreateGymBtn = false;
		    gameData.GymCrtGrade = GYMGrade.None;

		    GameCharacterController characterController = dressController.CreateMainCharacter(true);
		    characterController.transform.parent.localPosition = Vector3.zero;
		    Animator charaterAnimator = characterController.GetComponent<Animator> ();
		    charaterAnimator.speed = 1f;

		    Input.multiTouchEnabled = recordTouch;
        
    }


	#region next

	/// <summary>
	/// Starts true so OnLoop cannot spawn and the close button can start the first run.
	/// </summary>
	private bool isGameOver = true;

    protected Vector3 PLAYER_POS = new Vector3(1.523f, 3.35f, -1.518f);
	

	/// <summary>
	/// Hides the top panel and grows the next button from its zero start scale over 1 s.
	/// PingpongAnim then pulses it to 1.1x with no end.
	/// </summary>
	private void NextButton()
	{
        TopPanel.SetActive(false);
        nextButton.SetActive (true);
		LeanTween.scale (nextButton, Vector3.one * 1f, 1f).setEase (LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
	}
	
	private void PingpongAnim()
	{
		LeanTween.scale (nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong ();
	}


	/// <summary>
	/// One cycle lasts 10 s: 1 s to grow, 6 s of pulsing and 3 s hidden. It then restarts itself by
	/// name, so StopCoroutine("ShowBubble") can stop the chain.
	/// </summary>
	private IEnumerator ShowBubble ()
	{
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1f);

        LeanTween.scale(bubble, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(3);
        yield return new WaitForSeconds(6f);

        bubble.SetActive(false);
        yield return new WaitForSeconds(3f);

        StartCoroutine("ShowBubble");
	}
	
	/// <summary>
	/// Every popup close starts the ShowBubble loop afresh; it runs by name, so the loop already
	/// running is stopped first and loops never stack up.
	/// </summary>
	private void changeNextButton(string _str)
	{
		StopCoroutine ("ShowBubble");
		StartCoroutine ("ShowBubble");

		// Owners of the full version keep the default bubble content and next scene.
		if(GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
		{
			return;
		}
		
		// With all stars collected, no UltimateDance purchase and the guide done, the next button
		// and bubble point to Show, and the bubble swaps its self child for its show child.
		if (recordStateModel.currentStar == recordStateModel.maxStar && !mainController.IsPurchased(GameProductId.UltimateDance) && mainController.isGuideOver)
		{
			nextSceneId = GameSceneID.Show;
			bubbleSceneId = GameSceneID.Show;
            bubble.transform.FindChild("self").gameObject.SetActive(false);
            bubble.transform.FindChild("show").gameObject.SetActive(true);
		}

	}

    #endregion
    /// <summary>
    /// Resets the local position, rotation and scale after parenting, so the instance sits at the
    /// parent's origin at unit scale. It also takes the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefabs)
    {
        var go = GameObject.Instantiate(prefabs) as GameObject;

        go.transform.SetParent(parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;

        return go;
    }
}
