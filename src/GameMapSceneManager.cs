/*
 * Runs the map hub scene. On register it sets the star target from the number of completed shows,
 * hooks the input signals and starts building the character, whose portrait is rendered on black
 * and on white to cut out a transparent image saved to disk. In Start the map strip slides in,
 * stars earned in other scenes fly to the counter, and then the guide step or story due for the
 * save's progress plays. playStatus, isCanDrag and hasDialog are the shared gates: button-id
 * clicks and drags pass only in Play, and an open dialog blocks the back key and the rate-us
 * request. A venue click zooms the map onto that venue before dispatching the scene load, and
 * horizontal drags move the map with rubber-band resistance past an inner range and coast after
 * release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using System;
using System.IO;

public class GameMapSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// TopLeft, TopImgLeft and TopImgMaxLeft are read only for their world x in Start. Their gaps
    /// from TopLeft give leftDis, the half-width of the free drag range, and leftMaxDis, the hard
    /// limit.
    /// </summary>
    public Transform TopLeft;
    public Transform TopImgLeft;
    public Transform TopImgMaxLeft;
    public Text LVText;
    public Text txtStar;
    public Image proStar;
    public Image iconStar;
    public Text txtFans;
    public Image cupImage;
    /// <summary>
    /// Only Play lets button-id clicks and drags through. The guide drops it to None while it takes
    /// over the screen, and a loading scene switch sets Finish so no second click gets through
    /// during the zoom.
    /// </summary>
    private PlayStatus playStatus = PlayStatus.None;
    public GameObject mapBuildingParent;
    private static Dictionary<string, int> bkb;
    /// <summary>
    /// Horizontal world distances measured in Start. The map may rest anywhere in recordPos.x ±
    /// leftDis and can be dragged, against growing resistance, out to recordPos.x ± leftMaxDis.
    /// </summary>
    private float leftDis = 0;
    private float leftMaxDis = 0;
    /// <summary>
    /// World position of the map at entry, read before the intro slide shifts it; it is the centre
    /// of both drag ranges.
    /// </summary>
    private Vector3 recordPos = Vector3.zero;
    /// <summary>
    /// Local position and scale the map zooms to before a scene switch, filled by
    /// SetTranstionPosAndScale from targetSceneId.
    /// </summary>
    private Vector3 targetUIPos = Vector3.zero;
    private Vector3 targetUIScale = Vector3.one;
    private GameSceneID targetSceneId = GameSceneID.CoverPage;
    /// <summary>
    /// Cleared while a guide step or story plays, and set once the intro slide ends.
    /// </summary>
    private bool isCanDrag = false;
    private Transform mCharacterTrans;
    private Animator characterAnimator;

    public RuntimeAnimatorController targetAnimController;

    /// <summary>
    /// The multitouch setting found on entry, restored in OnUnRegister.
    /// </summary>
    bool recordTouch;
    bool isRateusShowing;
    [Inject]
    public GameShowRateUsSignal showRateUsSignal { get; set; }
    [Inject]
    public RateUsCloseSignal rateUsCloseSignal { get; set; }
    /// <summary>
    /// Mirrors whether the map buttons were last enabled, so a drag walks the button list only on
    /// its first update.
    /// </summary>
    private bool buttonState = true;
    private float idleTime = 0f;
    private float animDuration = 0.0f;
    /// <summary>
    /// Copied to gameData.ClickEnteySceneType just before a scene load, so the next scene can read
    /// how it was entered.
    /// </summary>
    private EnteySceneClickType entrySceneType = EnteySceneClickType.StartScene;

    public GameObject shieldUI;
    public GameObject focusUIParent;
    public GameObject handTipParent;
    public GameObject duBuilding;
    public GameObject duHandPoint;
    public GameObject showBuilding;
    public GameObject showHandPoint;
    public GameObject muTipHand;

    private GameCharacterController characterController
    {
        get;
        set;
    }
    /// <summary>
    /// Multitouch is turned off for the whole stay on the map. Each of the five listeners added
    /// here has a matching removal in OnUnRegister.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();

        gameData.CurSceneID = GameSceneID.Map;
        recordTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;

        TallenorSignals.tallenorUIButtonIdSignal.AddListener(onUIButtonByIdClick);
        TallenorSignals.DragGestureSignal.AddListener(onDragGestureHandler);
        TallenorSignals.refreshButtonRvSignal.AddListener(onRefreshRvHandler);
        TallenorSignals.refreshRankStatusSignal.AddListener(SetAvatarStatus);
        gameData.playRecordVideoSignal.AddListener(PlayRecordVideo);

        // The star target grows with completed shows: 0 gives 1, 1 gives 2, and any other count
        // gives 3.
        switch (recordStateModel.ShowCompleteTimes)
        {
            case 0:
                recordStateModel.maxStar = 1;
                break;
            case 1:
                recordStateModel.maxStar = 2;
                break;
            default:
                recordStateModel.maxStar = 3;
                break;
        }

        shieldUI.SetActive(false);
        focusUIParent.transform.localScale = Vector3.zero;
        handTipParent.SetActive(false);
        muTipHand.SetActive(false);

        // InitCharacter runs across frames, so SetAvatarStatus and the guide check below finish
        // before the character is ready.
        StartCoroutine(InitCharacter());
        SetAvatarStatus();

        // During guide step 1 the current star count is raised to the target before GetStarMove
        // shows it.
        if (!mainController.isGuideOver && recordStateModel.curGuideIndex == 1 && recordStateModel.currentStar != recordStateModel.maxStar)
        {
            recordStateModel.currentStar = recordStateModel.maxStar;
        }
    }

    /// <summary>
    /// Undoes OnRegister: the same five listeners are removed and multitouch gets its entry value
    /// back. The avatar camera is destroyed and gameData's avatar sprite is cleared, so other
    /// scenes no longer see this map's portrait.
    /// </summary>
    protected override void OnUnRegister()
    {
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(onUIButtonByIdClick);
        TallenorSignals.DragGestureSignal.RemoveListener(onDragGestureHandler);
        TallenorSignals.refreshButtonRvSignal.RemoveListener(onRefreshRvHandler);
        TallenorSignals.refreshRankStatusSignal.RemoveListener(SetAvatarStatus);
        gameData.playRecordVideoSignal.RemoveListener(PlayRecordVideo);
        dressController.ShowOrHideCharacters(true);
        Input.multiTouchEnabled = recordTouch;
		
        GameObject.Destroy(avatarCamera.gameObject);
        if (gameData.avatarImage != null)
        {
            gameData.avatarImage = null;
        }

        base.OnUnRegister();
    }

    /// <summary>
    /// Builds the main character, resets its transform and swaps in targetAnimController. It then
    /// polls each frame until IsAllClothReady, so the portrait is not taken half-dressed. After the
    /// capture it loads the saved round portrait back from the persistent path, and
    /// ProcessAvatarImageDownload puts it on avatarImage.
    /// </summary>
    IEnumerator InitCharacter()
    {
        characterController = dressController.CreateMainCharacter(true);
        mCharacterTrans = dressController.mCharacterTrans;
        mCharacterTrans.localScale = Vector3.one;
        mCharacterTrans.localPosition = Vector3.zero;
        mCharacterTrans.localEulerAngles = Vector3.zero;
        characterAnimator = mCharacterTrans.GetComponent<Animator>();

        characterAnimator.runtimeAnimatorController = targetAnimController;

        while (!characterController.IsAllClothReady)
        {
                yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(TakeCharacterAvatarImage());
        // The displayed portrait is read back from the file written during the capture, not taken
        // from the captured texture.
        string pImageName = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePath);
        yield return StartCoroutine(pluginManager.ProcessDownloadImage(pImageName, ProcessAvatarImageDownload));
    }

    /// <summary>
    /// Besides the base handling, resets the dialog manager's timer, which the guide's waits poll,
    /// and disposes the MapRunningView on this object.
    /// </summary>
    protected override void PlayEnd(GameSceneID pSceneId)
    {
        base.PlayEnd(pSceneId);
        tallenorDialogManager.timeCount = 0f;

        gameObject.GetComponent<MapRunningView>().Dispose();
        mapBuildingParent = null;
        TopLeft = null;
        TopImgLeft = null;
    }

    /// <summary>
    /// Only these two names are handled; any other name is ignored. Each case logs its analytics
    /// event before opening the view.
    /// </summary>
    protected override void OnButtonClickByName(string name)
    {
        switch (name)
        {
            case "RankButton":
                pluginManager.LogEvent("Leaderboard_Click_Open");
                ShowRankPrefabs();
                break;
            case "Phone":
                pluginManager.LogEvent("Fitstagram_Click_Open", "Status", "No_Message");
                ShowPhone();
                break;
        }
    }

    /// <summary>
    /// leftDis and leftMaxDis must be measured before InitMapScene starts, because that coroutine
    /// runs up to its first yield at once and shifts the map by leftDis.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        leftDis = Mathf.Abs(TopImgLeft.position.x - TopLeft.position.x);
        leftMaxDis = Mathf.Abs(TopImgMaxLeft.position.x - TopLeft.position.x);

        StartCoroutine(InitMapScene());
        StartCoroutine(GetStarMove());
    }

    /// <summary>
    /// Also bound to refreshRankStatusSignal, so it reruns whenever the rank is refreshed.
    /// </summary>
    void SetAvatarStatus()
    {
        txtFans.text = recordStateModel.fansValue.ToString();
        // A negative rank counts as 99. Every 20 ranks form one tier: rankId is 5 for ranks 0–19,
        // down to 1 for 80 and over, and rankLv is the place inside the tier, 1 to 20. For rank
        // 25, rankId is 5 − 1 = 4 and rankLv is 6, shown as 6th. For 99, rankId is 1 and rankLv is
        // 20, shown as 20th.
        int rankNum = recordStateModel.rankValue >= 0 ? recordStateModel.rankValue : 99;
        int rankId = Mathf.Clamp(5 - (rankNum / 20), 1, 5);
        int rankLv = (rankNum % 20) + 1;
        Debug.LogWarning(rankNum + "-----------" + recordStateModel.rankValue + "------" + rankLv);
        string rankLvE = string.Empty;
        // rankLv never passes 20, so only 1 to 3 need their own suffix; 11 to 13 fall into the
        // default and get th.
        switch (rankLv)
        {
            case 1:
                rankLvE = "1st";
                break;
            case 2:
                rankLvE = "2nd";
                break;
            case 3:
                rankLvE = "3rd";
                break;
            default:
                rankLvE = rankLv.ToString() + "th";
                break;
        }

        LVText.text = rankLvE;

        // The tier picks one of five cup sprites from Resources, ico_prize_01 to ico_prize_05.
        string imageName = "ico_prize_0" + rankId.ToString();
        cupImage.sprite = Resources.Load<Sprite>(imageName);
        cupImage.SetNativeSize();
    }

    /// <summary>
    /// Runs once per entry and orders the start of play. It hides the map leftDis to the left,
    /// waits for the scene transition, and slides the map 2·leftDis to the right over 2.5 s while
    /// touch is off. It then opens pending views, sets Play, runs the guide or story check and may
    /// ask for a rating. With recordPos.x 0 and leftDis 3, the map goes from −3 to +3, the right
    /// edge of the free drag range.
    /// </summary>
    IEnumerator InitMapScene()
    {
        mainController.SetTouchEnable(false);
        recordPos = mapBuildingParent.transform.position;
        mapBuildingParent.transform.position = new Vector3(recordPos.x - leftDis, 0f, 0f);
        while (!mainController.SceneTranstionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        LeanTween.moveX(mapBuildingParent.gameObject, recordPos.x + leftDis, 2.5f).setEase(LeanTweenType.easeOutQuad);
        // The wait matches the tween's length, so touch comes back only after the slide ends.
        yield return new WaitForSeconds(2.5f);
        mainController.SetTouchEnable(true);
        if (gameData.mNeedShowStagram) ShowPhone(); // a photo just saved: the feed opens on it
        if (mainController.IsRankUp())
        {
            ShowRankPrefabs();
        }
        // Play must be set before ProcessCheckStory, because guide steps dispatch button ids that
        // onUIButtonByIdClick drops in any other state.
        playStatus = PlayStatus.Play;
        isCanDrag = true;
        ProcessCheckStory();
        // The first return from a scene once the guide is over (the main flow's end) asks for a
        // rating, once per install; the command decides whether the popup shows.
        if (!hasDialog && mainController.isGuideOver && gameData.lastSceneId != GameSceneID.CoverPage
            && !recordStateModel.firstMainEndRateUsUsed)
        {
            // ProcessCheckStory has just run, and every guide step and story it can start sets
            // hasDialog before its first yield, so no rating is asked on an entry where one
            // begins. The flag is set before dispatching, so the chance is used up even if the
            // popup never shows.
            recordStateModel.firstMainEndRateUsUsed = true;
            isRateusShowing = true;
            // AddOnce clears the flag on the first close and then drops the listener.
            rateUsCloseSignal.AddOnce(() => isRateusShowing = false);
            showRateUsSignal.Dispatch();
        }
    }

    /// <summary>
    /// Updates the star counter after the scene transition; it is also rerun on
    /// refreshButtonRvSignal. A purchase of UltimateDance or FullVersion fills the stars. When
    /// other scenes left ids in GetStarSceneIDs, the counter first shows gameData.originStar, the
    /// earlier count. One star per id then flies from that venue's button to the star icon, and the
    /// counter jumps to the new value. The ids are cleared afterwards, so a rerun shows no flight
    /// again.
    /// </summary>
    IEnumerator GetStarMove()
    {
        while (!mainController.SceneTranstionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        bool isUnlockShow = mainController.IsPurchased(GameProductId.UltimateDance) || mainController.IsPurchased(GameProductId.FullVersion);
        if (isUnlockShow)
        {
            recordStateModel.currentStar = recordStateModel.maxStar;
        }

        // With nothing earned elsewhere, the counter is set at once and originStar follows the
        // present count.
        if (gameData.GetStarSceneIDs.Count == 0)
        {
            txtStar.text = recordStateModel.currentStar.ToString() + " / " + recordStateModel.maxStar.ToString();
            proStar.fillAmount = (float)recordStateModel.currentStar / (float)recordStateModel.maxStar;
            gameData.originStar = recordStateModel.currentStar;
            yield return new WaitForEndOfFrame();
        }
        else
        {
            // −1 marks originStar as never set, so the present count is used as the starting
            // value.
            if (gameData.originStar == -1)
            {
                gameData.originStar = recordStateModel.currentStar;
            }
            
            txtStar.text = gameData.originStar.ToString() + " / " + recordStateModel.maxStar.ToString();
            proStar.fillAmount = (float)gameData.originStar / (float)recordStateModel.maxStar;
            foreach(var sceneID in gameData.GetStarSceneIDs )
            {
                Vector3 fromPos = GetMapUIPos(sceneID);
                // The target is the icon's world position turned into the map's local space, since
                // the star is parented under the map.
                Vector3 tarPos = mapBuildingParent.transform.InverseTransformPoint(iconStar.transform.position);
                GameObject star = Instantiate(Resources.Load("MapStar", typeof(GameObject))) as GameObject;
                star.transform.SetParent(mapBuildingParent.transform);
                star.transform.localRotation = Quaternion.identity;
                star.transform.localScale = Vector3.one;
                star.transform.localPosition = fromPos;
                star.layer = mapBuildingParent.layer;
                LeanTween.moveLocal(star, tarPos, 1.5f);
                // The shrink runs slightly longer than the 1.5 s move and destroys the star when
                // done, so the star disappears just after reaching the icon.
                LeanTween.scale(star, Vector3.one * 0.5f, 1.52f).setDestroyOnComplete(true);
            }
   
            yield return new WaitForSeconds(1.5f);
            // The new count becomes the starting value for the next entry's flight.
            gameData.originStar = recordStateModel.currentStar;
            // Ping-pongs the icon to 1.3 times its scale and back, repeated twice.
            LeanTween.scale(iconStar.gameObject, iconStar.transform.localScale * 1.3f, 0.2f).setLoopPingPong().setRepeat(2);
           
            gameData.GetStarSceneIDs.Clear();
            txtStar.text = recordStateModel.currentStar.ToString() + " / " + recordStateModel.maxStar.ToString();
            proStar.fillAmount = (float)recordStateModel.currentStar / (float)recordStateModel.maxStar;
            ParticleSystem ps = proStar.transform.parent.GetComponentInChildren<ParticleSystem>();
            ps.Play();
            soundManager.PlaySound(CustomSoundMapping.Map.StarFlyToMapButton, TabTale.SoundLayer.Main);
            yield return new WaitForSeconds(0.5f);
        }
        // Progress is logged in a form such as 2_of_3. The lock or unlock event is skipped during
        // the guide and when coming back from the show scene.
        pluginManager.LogEvent("Main_Scene_Unlock_Progress", "Progress", recordStateModel.currentStar.ToString() + "_of_" + recordStateModel.maxStar.ToString());
        if (mainController.isGuideOver && gameData.lastSceneId != GameSceneID.Show)
        {
            string pEventName = (recordStateModel.currentStar >= recordStateModel.maxStar || mainController.IsPurchased(GameProductId.UltimateDance)) ? "Main_Scene_Unlocked" : "Main_Scene_Lock";
            pluginManager.LogEvent(pEventName);
        }
    }

    /// <summary>
    /// Finds the first active level button under the map whose tarSceneID matches and returns its
    /// local position. With no match it returns Vector3.one, so the star starts next to the map's
    /// origin.
    /// </summary>
    Vector3 GetMapUIPos(GameSceneID sceneID)
    {
        MapLevelButtonView[] buttonViews = mapBuildingParent.GetComponentsInChildren<MapLevelButtonView>();
        foreach(var button in buttonViews)
        {
            if (button.tarSceneID == sceneID)
            {
                return button.transform.localPosition;
            }
        }
        return Vector3.one;
    }

    /// <summary>
    /// Bound to refreshButtonRvSignal in OnRegister. Each signal reruns the whole star update, and
    /// stars fly again only if new ids were added since the last run.
    /// </summary>
    void onRefreshRvHandler()
    {
        StartCoroutine(GetStarMove());
    }

    /// <summary>
    /// Keyboard keys act directly on the state: D reruns the star update, O sets guide index 10 and
    /// returns to the cover page, and R fills the stars.
    /// </summary>
    void Update()
    {
        if ( Input.GetKeyDown(KeyCode.D) )
        {
            StartCoroutine(GetStarMove());
        }
        
        if (Input.GetKeyDown(KeyCode.O))
        {
            recordStateModel.curGuideIndex = 10;
            loadLevelSignal.Dispatch(GameSceneID.CoverPage);
            tallenorDialogManager.InitDialogUIs();
      
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            recordStateModel.currentStar = recordStateModel.maxStar;
        }

        // In Play, idleTime is kept one second ahead of the clock.
        switch (playStatus)
        {
            case PlayStatus.Play:
                {
                    if (idleTime < Time.time)
                    {
                        idleTime = Time.time + 1f;
                    }
                } break;
        }
    }

    /// <summary>
    /// Every venue button follows the same order: set the entry type and target, fill the zoom
    /// target from it, then start SwitchToNewScene. The cover page loads at once without a zoom,
    /// and the store opens as a modal over the map.
    /// </summary>
    void onUIButtonByIdClick(TallenorUIButtonId pId)
    {
        if (playStatus != PlayStatus.Play)
        {
            return;
        }
        switch (pId)
        {
            case TallenorUIButtonId.PrivacyPolicy:
                pluginManager.ShowPrivacyPolicyPage();
                break;
            case TallenorUIButtonId.Map_CoverPage:
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                loadLevelSignal.Dispatch(GameSceneID.CoverPage);
                break;
            case TallenorUIButtonId.Map_Dressup:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Dress;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Photo:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Photo;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Resturant:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Restaurant;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_HairSalon:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.HairSalon;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_GYM:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Gym;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Makup:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.MakeUp;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Spa:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Spa;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Show:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Show;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Role:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Shaping;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Clinic:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.Clinic;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
            case TallenorUIButtonId.Map_Store:
                modalityManager.Add(new AppModalHandle("NormalStorePrefab", TabTale.IModalMaskType.NonMasked), true, false);
                break;
            case TallenorUIButtonId.Map_CoverShot:
                entrySceneType = EnteySceneClickType.From_Map_Click;
                targetSceneId = GameSceneID.CoverShoot;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                break;
        }
    }

    public void ShowPhone()
    {
        mainController.ShowPopup("Panel_mobile", TabTale.IModalMaskType.NonMasked);
    }

    /// <summary>
    /// Reads targetSceneId, so that field must be set first. It fills targetUIPos and targetUIScale
    /// from the pair GetUiInfoBySceneId returns.
    /// </summary>
    void SetTranstionPosAndScale()
    {
        Vector3[] targetInfo = GetUiInfoBySceneId(targetSceneId);
        targetUIPos = targetInfo[0];
        targetUIScale = targetInfo[1];
    }

    /// <summary>
    /// Returns a pair: index 0 is the local position the map moves to and index 1 is its scale. The
    /// nine venues listed each have a fixed position and a zoom of 1.5. Any other id, such as
    /// Shaping or CoverShoot, keeps the map's present position at scale 1, so nothing zooms.
    /// </summary>
    Vector3[] GetUiInfoBySceneId(GameSceneID sceneId)
    {
        Vector3 newPos, newScale;
        switch (sceneId)
        {
            case GameSceneID.Clinic:
                newPos = new Vector3(1173.4f, -152.4f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Dress:
                newPos = new Vector3(737f, 191f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Restaurant:
                newPos = new Vector3(162.8f, 47f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Show:
                newPos = new Vector3(659.14f, -195.7f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.HairSalon:
                newPos = new Vector3(-327f, 178f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Photo:
                newPos = new Vector3(-330.7f, -192f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.MakeUp:
                newPos = new Vector3(-726f, -80f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Spa:
                newPos = new Vector3(-1163.5f, 194.3f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            case GameSceneID.Gym:
                newPos = new Vector3(-1181.8f, -194.3f, 0f);
                newScale = Vector3.one * 1.5f;
                break;
            default:
                newPos = mapBuildingParent.transform.localPosition;
                newScale = Vector3.one;
                break;
        }
        return new Vector3[] { newPos, newScale };
    }

    /// <summary>
    /// Only the ten ids in this test load a scene. Any other target (among the clicked ones, only
    /// Photo) zooms onto its venue, holds for 0.8 s and zooms back out without leaving the map. A
    /// loading target sets Finish so input stops, turns off the EventSystem during the zoom, and
    /// waits 1 s for the 0.8 s tweens. It then hands over the entry type and dispatches the load.
    /// </summary>
    IEnumerator SwitchToNewScene()
    {
        if (targetSceneId != GameSceneID.Gym && targetSceneId != GameSceneID.MakeUp && targetSceneId != GameSceneID.Show && targetSceneId != GameSceneID.Shaping && targetSceneId != GameSceneID.Spa 
            && targetSceneId != GameSceneID.HairSalon && targetSceneId != GameSceneID.Clinic && targetSceneId != GameSceneID.Restaurant && targetSceneId != GameSceneID.Dress && targetSceneId != GameSceneID.CoverShoot)
        {
            muTipHand.SetActive(false);
            Vector3 oldLocalPos = mapBuildingParent.transform.localPosition;
            LeanTween.scale(mapBuildingParent, targetUIScale, 0.8f).setEase(LeanTweenType.easeOutQuad);
            // The way back is chained on completion: 0.8 s in, a 0.8 s delay, then 0.8 s back to
            // the old position at scale 1.
            LeanTween.moveLocal(mapBuildingParent, targetUIPos, 0.8f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> { LeanTween.delayedCall(0.8f, () => { LeanTween.moveLocal(mapBuildingParent, oldLocalPos, 0.8f).setEase(LeanTweenType.easeOutQuad);LeanTween.scale(mapBuildingParent, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutQuad); }); });
            yield return new WaitForEndOfFrame();
        }
        else
        {
            playStatus = PlayStatus.Finish;
            if (EventSystem.current != null)
            {
                EventSystem.current.enabled = false;
            }
            // Shaping and CoverShoot get the map's own position from GetUiInfoBySceneId, so the
            // zoom is skipped and the load follows at once.
            if (!mapBuildingParent.transform.localPosition.Equals(targetUIPos))
            {
                LeanTween.scale(mapBuildingParent, targetUIScale, 0.8f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.moveLocal(mapBuildingParent, targetUIPos, 0.8f).setEase(LeanTweenType.easeOutQuad);
                yield return new WaitForSeconds(1.0f);
            }
            // Input comes back before the load, but playStatus stays Finish, so buttons and drags
            // on this map stay off.
            if (EventSystem.current != null)
            {
                EventSystem.current.enabled = true;
            }
           
            gameData.ClickEnteySceneType = entrySceneType;
            loadLevelSignal.Dispatch(targetSceneId);
        }
    }


    /// <summary>
    /// Drags pass only when isCanDrag is set and the scene is in Play. The first update turns the
    /// map buttons off, each update moves the map by the horizontal delta, and the finish starts a
    /// coast with the last delta.
    /// </summary>
    void onDragGestureHandler(DragGesture pDragGesture)
    {
        if (!isCanDrag || playStatus != PlayStatus.Play)
        {
            return;
        }
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                {

                }
                break;
            case ContinuousGesturePhase.Updated:
                {
                    if (buttonState)
                    {
                        SetButtonState(false);
                    }
                    UpdateBuildPos(pDragGesture.DeltaMove.x);
                }
                break;
            case ContinuousGesturePhase.Finished:
                {
                    StartCoroutine(endInertia(pDragGesture.DeltaMove.x));
                }
                break;
        }
    }

    /// <summary>
    /// Moves the map by disx × deltaTime × a pull of 0.6. Past the free range, the pull shrinks
    /// with the overshoot: with leftDis 100 and leftMaxDis 300, an overshoot of 50 gives 0.6 × (1 −
    /// 50/200) = 0.45, and an overshoot of 200 gives 0. The result is then clamped to recordPos.x ±
    /// leftMaxDis.
    /// </summary>
    void UpdateBuildPos(float disx)
    {
        isCanDrag = false;
        float posX = mapBuildingParent.transform.position.x;
        float liftRate = 0.6f;
        if (posX > (recordPos.x + leftDis) || posX < (recordPos.x - leftDis))
        {
            float movePos = 0f;
            if (posX > (recordPos.x + leftDis))
            {
                movePos = (posX - (recordPos.x + leftDis));
            }
            else
            {
                movePos = ((recordPos.x - leftDis) - posX);
            }
            float maxLine = (leftMaxDis - leftDis);
            liftRate = liftRate * (1f - (movePos / maxLine));
        }

        posX = mapBuildingParent.transform.position.x + disx * Time.deltaTime * liftRate;
        posX = Mathf.Clamp(posX, recordPos.x - leftMaxDis, recordPos.x + leftMaxDis);
        mapBuildingParent.transform.position = new Vector3(posX, mapBuildingParent.transform.position.y, mapBuildingParent.transform.position.z);

        isCanDrag = true;
    }

    /// <summary>
    /// Coasts for up to 20 frames with a step that falls linearly from 19/20 of the release delta
    /// down to 0. It stops early once the map touches or passes an edge of the free range. A map
    /// left beyond that range springs back to the nearest edge in 0.2 s.
    /// </summary>
    IEnumerator endInertia(float disx)
    {
        int frames = 20;
        while(frames > 0)
        {
            frames--;
            // With a release delta of 40, the steps are 38, 36 and so on down to 0, each then
            // scaled by deltaTime and the pull.
            UpdateBuildPos(disx * frames / 20);
            float mLerpPosX = mapBuildingParent.transform.position.x;

            if ((mLerpPosX <= recordPos.x - leftDis || mLerpPosX >= recordPos.x + leftDis))
            {
                break;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }

        float mLerpPosXx = mapBuildingParent.transform.position.x;
        if (mLerpPosXx < recordPos.x - leftDis)
        {
            LeanTween.moveX(mapBuildingParent, recordPos.x - leftDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
        else if (mLerpPosXx > recordPos.x + leftDis)
        {
            LeanTween.moveX(mapBuildingParent, recordPos.x + leftDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
        // Map buttons, turned off by the drag's first step, come back once the drag has coasted
        // out, so the finger's release over a venue doesn't open it.
        SetButtonState(true);
    }

    /// <summary>
    /// Searches from the map's parent, so buttons beside the map are switched too.
    /// GetComponentsInChildren without includeInactive skips inactive objects, which keep their old
    /// state.
    /// </summary>
    void SetButtonState(bool State)
    {
        buttonState = State;
        MapLevelButtonView[] buttonViews = mapBuildingParent.transform.parent.GetComponentsInChildren<MapLevelButtonView>();
        foreach(var view in buttonViews)
        {
            view.enableButton = State;
        }
    }

    #region 添加故事新手流程
    /// <summary>
    /// True while a guide step or story holds the screen. It makes the back key do nothing and
    /// stops the rate-us request.
    /// </summary>
    bool hasDialog = false;

    /// <summary>
    /// After the guide, stories depend on completed shows: the second story at 2 and the fifth at
    /// 5, each only once thanks to a saved key. Any other count, such as 6 or more, plays a short
    /// story each time the show scene flags a completion. During the guide, the step comes from
    /// curGuideIndex, and index 3 or higher starts nothing.
    /// </summary>
    void ProcessCheckStory()
    {
        if (mainController.isGuideOver) {
            switch (recordStateModel.ShowCompleteTimes)
            {
                case 0:
                case 1:
                    break;
                case 2:
                    if (!recordStateModel.HasKey("RecordSecondStory"))
                    {
                        // The key is saved before the story starts, so leaving mid-story does not
                        // replay it.
                        recordStateModel.SetData("RecordSecondStory", 1);
                        StartCoroutine(StartSecondStory());
                    }
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    if (!recordStateModel.HasKey("RecordFifthStory"))
                    {
                        recordStateModel.SetData("RecordFifthStory", 1);
                        StartCoroutine(StartFifthStory());
                    }
                    break;
                default:
                    if (gameData.showSceneComplete)
                    {
                        gameData.showSceneComplete = false;
                        StartCoroutine(StartSixAndMoreStory());
                    }
                    break;
            }
        }
        else {
            // The first completed show ends guide step 1.
            if (recordStateModel.curGuideIndex == 1 && recordStateModel.ShowCompleteTimes > 0)
                recordStateModel.curGuideIndex = 2;
            switch (recordStateModel.curGuideIndex)
            {
                case 0:
                    StartCoroutine(StartFlowFirstStep());
                    break;
                case 1:
                    StartCoroutine(StartFlowSecondStep());
                    break;
                case 2:
                    StartCoroutine(StartFlowThirdStep());
                    break;
            }
        }
    }

    /// <summary>
    /// Guide step 0: with the shield up and drag off, the mentor speaks two lines through
    /// ShowAutoCloseDialog with 8 s each. Then a focus ring and a hand point at the dress-up venue.
    /// Once that button is pressed, the step dispatches Map_Dressup itself, which passes
    /// onUIButtonByIdClick because InitMapScene set Play.
    /// </summary>
    IEnumerator StartFlowFirstStep()
    {
        shieldUI.SetActive(true);
        isCanDrag = false;
        hasDialog = true;
        GameObject pDialogParent = tallenorDialogManager.mentorDialogLeft;
        yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
        tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_1_mentor_1"));
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, 8f, true));
        pluginManager.LogEvent("FirstTimeFlow_DU_Invite");
        tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_1_mentor_2"));
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, 8f, true));
        // Hiding is started but not awaited, so the focus ring appears while the dialog leaves.
        StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));
        shieldUI.SetActive(false);
        focusUIParent.transform.localScale = Vector3.one * 2;
        focusUIParent.transform.position = duBuilding.transform.position;
        handTipParent.SetActive(true);
        handTipParent.transform.position = duHandPoint.transform.position;
        yield return StartCoroutine(ProcessGuideButtonEvent());
        focusUIParent.transform.localScale = Vector3.zero;
        handTipParent.SetActive(false);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Map_Dressup);
        hasDialog = false;
    }

    /// <summary>
    /// Guide step 1 points at the show venue. playStatus is None while the dialog opens and is back
    /// to Play before the wait, so the final Map_Show dispatch gets through.
    /// </summary>
    IEnumerator StartFlowSecondStep()
    {
        playStatus = PlayStatus.None;
        hasDialog = true;
        isCanDrag = false;
        var pDialogParent = tallenorDialogManager.mentorDialogLeft;
        yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
        focusUIParent.transform.localScale = Vector3.one * 2.5f;
        focusUIParent.transform.position = showBuilding.transform.position;
        handTipParent.SetActive(true);
        handTipParent.transform.position = showHandPoint.transform.position;
        pluginManager.LogEvent("FirstTimeFlow_DU_Aerobic_Party_Invite");
        tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_1_mentor_5"));
        yield return StartCoroutine(tallenorDialogManager.ShowDialogTxtByScale(pDialogParent));
        playStatus = PlayStatus.Play;
        yield return StartCoroutine(ProcessGuideButtonEvent());
        focusUIParent.transform.localScale = Vector3.zero;
        handTipParent.SetActive(false);
        yield return StartCoroutine(tallenorDialogManager.HideDialogTxtByScale(pDialogParent));
        StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Map_Show);
        hasDialog = false;
    }

    /// <summary>
    /// Guide step 2 waits while curMapPopupStatus is 1, slides the map to a fixed local x, and
    /// shows the hand tip with the mentor's line. It then hands control back and sets curGuideIndex
    /// to 3, which ends the guide steps. Notification registration waits until the dialog manager's
    /// timer has run down to zero.
    /// </summary>
    IEnumerator StartFlowThirdStep()
    {
        isCanDrag = false;
        hasDialog = true;
        yield return new WaitForEndOfFrame();
        while (gameData.curMapPopupStatus == 1)
        {
            yield return new WaitForEndOfFrame();
        }
        playStatus = PlayStatus.None;
        pluginManager.LogEvent("FirstTimeFlow_DU_Get_Ready_for_Next_Class");
        LeanTween.moveLocalX(mapBuildingParent, -518f, 0.8f).setEase(LeanTweenType.easeOutQuad);
        // The hand tip stays up after this step; OnRegister hides it on every map entry.
        muTipHand.SetActive(true);
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.mentorDialogLeft, 8f, GameLocalization.Get("txt_story_1_mentor_7"), true));
        yield return new WaitForSeconds(0.5f);
        playStatus = PlayStatus.Play;
        isCanDrag = true;
        recordStateModel.curGuideIndex = 3;
        hasDialog = false;
        yield return new WaitForSeconds(0.3f);
        while (tallenorDialogManager.timeCount > 0f)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        pluginManager.RegistNotification();
    }

    //Show全星后触发的剧情
    IEnumerator StartSecondStory()
    {
        // The player's line auto-closes first; the mentor's line is then shown with float.MaxValue
        // as its time. The handler is added with AddOnce before showing. A true result starts the
        // Gym switch with From_Phone_Click, while this coroutine goes on to hide the dialog and
        // release the shield.
        isCanDrag = false;
        hasDialog = true;
        yield return new WaitForEndOfFrame();
        while (gameData.curMapPopupStatus == 1)
        {
            yield return new WaitForEndOfFrame();
        }
        //故事对白模式下的公共配置
        shieldUI.SetActive(true);
        pluginManager.LogEvent("Story_2_Impression");
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.playerDialogRight, 8f, GameLocalization.Get("txt_story_2_student_1"), true));
        GameObject pDialogParent = tallenorDialogManager.mentorDialogLeft;
        yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
        tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_2_mentor_2"));
        tallenorDialogManager.EnableOkButton(pDialogParent, true);
        Action<bool> pClickAction = (f) => {
            if (f)
            {
                entrySceneType = EnteySceneClickType.From_Phone_Click;
                targetSceneId = GameSceneID.Gym;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                pluginManager.LogEvent("Story_2_Go_to_Gym_Clicked");
            }
        };
        tallenorDialogManager.buttonClickedSignal.AddOnce(pClickAction);
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, float.MaxValue, true));
        tallenorDialogManager.EnableOkButton(pDialogParent, false);
        StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));
        shieldUI.SetActive(false);
        isCanDrag = true;
        hasDialog = false;
    }

    //Dress全星后触发的剧情
    IEnumerator StartThirdStory()
    {
        yield break;
    }

    //CoverShot全星后出现的剧情
    IEnumerator StartForthStory()
    {
        yield break;
    }

    //Restaurant全星后出现的剧情
    IEnumerator StartFifthStory()
    {
        // Same shape as the second story, but the OK result leads to the make-up venue.
        isCanDrag = false;
        hasDialog = true;
        yield return new WaitForEndOfFrame();
        while (gameData.curMapPopupStatus == 1)
        {
            yield return new WaitForEndOfFrame();
        }
        shieldUI.SetActive(true);
        GameObject pDialogParent = tallenorDialogManager.mentorDialogLeft;
        yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
        pluginManager.LogEvent("Story_5_Impression");
        tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_5_menter_1"));
        tallenorDialogManager.EnableOkButton(pDialogParent, true);
        Action<bool> pClickAction = (f) => {
            if (f)
            {
                entrySceneType = EnteySceneClickType.From_Phone_Click;
                targetSceneId = GameSceneID.MakeUp;
                SetTranstionPosAndScale();
                StartCoroutine(SwitchToNewScene());
                pluginManager.LogEvent("Story_5_Go_to_MU_Clicked");
            }
        };
        tallenorDialogManager.buttonClickedSignal.AddOnce(pClickAction);
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, float.MaxValue, true));
        tallenorDialogManager.EnableOkButton(pDialogParent, false);
        StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));
        shieldUI.SetActive(false);
        isCanDrag = true;
        hasDialog = false;
    }

    IEnumerator StartSixAndMoreStory()
    {

        // Runs after each completed show from the sixth on: a single mentor line with the shield
        // up.
        isCanDrag = false;
        hasDialog = true;
        yield return new WaitForEndOfFrame();
        while (gameData.curMapPopupStatus == 1)
        {
            yield return new WaitForEndOfFrame();
        }
        shieldUI.SetActive(true);
        pluginManager.LogEvent("Story_6_Impression");
        yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.mentorDialogRight, 8f, GameLocalization.Get("txt_story_6_menter_1"), true));
        shieldUI.SetActive(false);
        isCanDrag = true;
        hasDialog = false;
    }

    /// <summary>
    /// Waits for the focused button. timeCount is pushed to Time.time + float.MaxValue so the loop
    /// cannot end on time, and the click listener sets it to 0. RemoveAllListeners afterwards
    /// clears every listener added from script on that button, not only this one.
    /// </summary>
    IEnumerator ProcessGuideButtonEvent()
    {
        Button pButton = focusUIParent.GetComponentInChildren<Button>();
        tallenorDialogManager.timeCount = Time.time + float.MaxValue;
        pButton.onClick.AddListener(() =>
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick);
            tallenorDialogManager.timeCount = 0f;
        });
        while (tallenorDialogManager.timeCount > Time.time)
        {
            yield return new WaitForEndOfFrame();
        }
        pButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Returns true in both cases; with a dialog up, the back key is consumed and does nothing.
    /// </summary>
    protected override bool ProcessBackkeyEvent()
    {
        if (hasDialog)
        {
            return true;
        }
        loadLevelSignal.Dispatch(GameSceneID.CoverPage);
        return true;
    }
    #endregion

    public Image avatarImage;
    public Camera avatarCamera;
    /// <summary>
    /// Display size of the portrait on the map.
    /// </summary>
    Vector2 avatarImageSize = new Vector2(80f, 80f);
    bool processTakeImage = true;

    /// <summary>
    /// Builds a sprite over the whole downloaded texture with a centre pivot, forces it to 80×80,
    /// and shares it through gameData.avatarImage until OnUnRegister clears it. Does nothing if
    /// avatarImage is unassigned.
    /// </summary>
    void ProcessAvatarImageDownload(Texture2D pTex)
    {
        if (avatarImage == null)
        {
            return;
        }
        avatarImage.sprite = Sprite.Create(pTex, new Rect(0f, 0f, pTex.width, pTex.height), Vector3.one * 0.5f);
        avatarImage.SetNativeSize();
        avatarImage.GetComponent<RectTransform>().SetSize(avatarImageSize);
        gameData.avatarImage = avatarImage.sprite;
    }

    /// <summary>
    /// Turns the character to face forward, places the avatar camera at a fixed offset on it facing
    /// back at it, and waits a frame so the pose renders. A 180×180 capture is saved once as is and
    /// once cut to a circle of radius 90. A separate 80×80 capture is cut to radius 40 and saved.
    /// Then the pose and the camera are put back.
    /// </summary>
    IEnumerator TakeCharacterAvatarImage()
    {
        Vector3 pRecordAngle = mCharacterTrans.localEulerAngles;
        mCharacterTrans.localEulerAngles = Vector3.zero;
        yield return new WaitForEndOfFrame();
        avatarCamera.gameObject.SetActive(true);

        avatarCamera.transform.SetParent(mCharacterTrans);
        avatarCamera.transform.localPosition = new Vector3(0f, 1.049f, 0.626f);
        avatarCamera.transform.localEulerAngles = new Vector3(0f, -180f, 0f);
        yield return new WaitForEndOfFrame();
        Texture2D pTex = CaptureAlphaScreenBySize(avatarCamera, new Rect(0f, 0f, 180f, 180f));

        pluginManager.SaveTextureToPersistentDataPath(pTex, pluginManager.characterAvatarImagePathForBig);
        for (int i = 0; i < pTex.width; i++)
        {
            for (int j = 0; j < pTex.height; j++)
            {
                // Pixels whose squared distance from the centre exceeds the squared radius become
                // transparent. (0,0) lies 90² + 90² = 16200 > 8100 away and is cleared; (90,0)
                // lies exactly 8100 away and stays.
                if (Vector2.SqrMagnitude(new Vector2(pTex.width * 0.5f, pTex.height * 0.5f) - new Vector2(i, j)) > 90 * 90)
                {
                    Color pColor = pTex.GetPixel(i, j);
                    pColor.a = 0f;
                    pTex.SetPixel(i, j, pColor);
                }
            }
        }
        pluginManager.SaveTextureToPersistentDataPath(pTex, pluginManager.characterAvatarImagePath);

        Texture2D pSmallTex = CaptureAlphaScreenBySize(avatarCamera, new Rect(0f, 0f, 80f, 80f));
        for (int i = 0; i < pSmallTex.width; i++)
        {
            for (int j = 0; j < pSmallTex.height; j++)
            {
                if (Vector2.SqrMagnitude(new Vector2(pSmallTex.width * 0.5f, pSmallTex.height * 0.5f) - new Vector2(i, j)) > 40 * 40)
                {
                    Color pColor = pSmallTex.GetPixel(i, j);
                    pColor.a = 0f;
                    pSmallTex.SetPixel(i, j, pColor);
                }
            }
        }
        pluginManager.SaveTextureToPersistentDataPath(pSmallTex, pluginManager.characterAvatarImagePathForSmall);
        // Both captures live on only in their files.
        Destroy(pTex);
        Destroy(pSmallTex);

        yield return new WaitForEndOfFrame();
        mCharacterTrans.localEulerAngles = pRecordAngle;
        avatarCamera.gameObject.SetActive(false);
        processTakeImage = false;
    }

    /// <summary>
    /// Renders the camera twice, on black and then on white, and turns the difference into a
    /// per-pixel alpha. The white-pass texture is rewritten in place and returned, and the black
    /// one is destroyed. The caller owns the result.
    /// </summary>
    private Texture2D CaptureAlphaScreenBySize(Camera pCamera, Rect pRect)
    {
        Texture2D pTextureBack = CaptureScreenBySize(pCamera, pRect, Color.black);
        Texture2D pTextureWhile = CaptureScreenBySize(pCamera, pRect, Color.white);
        for (int i = 0; i < pTextureWhile.width; i++)
        {
            for (int j = 0; j < pTextureWhile.height; j++)
            {
                Color pColorWhenBlack = pTextureBack.GetPixel(i, j);
                Color pColorWhenWhite = pTextureWhile.GetPixel(i, j);
                // Pixels read as exactly Color.clear on black keep their white-pass colour.
                if (pColorWhenBlack != Color.clear)
                {
                    pTextureWhile.SetPixel(i, j, getColor(pColorWhenBlack, pColorWhenWhite));
                }
            }
        }
        pTextureWhile.Apply();

        Texture2D pResultTexture = pTextureWhile;
        DestroyImmediate(pTextureBack);
        return pResultTexture;
    }


    /// <summary>
    /// Forces a solid background of the given colour and renders into a temporary render texture of
    /// the rect's size (24-bit depth, 4× antialiasing). It copies the rect into a new ARGB32
    /// texture. ReadPixels reads from RenderTexture.active, so that is set after rendering and
    /// cleared afterwards. The camera is left with Depth clear flags.
    /// </summary>
    Texture2D CaptureScreenBySize(Camera pCamera, Rect pRect, Color pCameraBGColor)
    {
        CameraClearFlags pRecordFlags = pCamera.clearFlags;
        pCamera.clearFlags = CameraClearFlags.SolidColor;

        Texture2D pNewTexture = new Texture2D((int)pRect.width, (int)pRect.height, TextureFormat.ARGB32, false);

        RenderTexture pRenderTexture = new RenderTexture((int)pRect.width, (int)pRect.height, 24);
        pRenderTexture.antiAliasing = 4;
        pCamera.backgroundColor = pCameraBGColor;
        pCamera.targetTexture = pRenderTexture;
        pCamera.Render();
        RenderTexture.active = pRenderTexture;
        pNewTexture.ReadPixels(pRect, 0, 0);
        pCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(pRenderTexture);
        pRenderTexture.Release();
        pRenderTexture = null;
        pNewTexture.Apply();
        pCamera.clearFlags = CameraClearFlags.Depth;
        return pNewTexture;
    }

    /// <summary>
    /// Rebuilds the straight colour by dividing the on-black colour by the recovered alpha. For
    /// example, red 0.3 over alpha 0.5 gives 0.6. An alpha of 0 (the background alone, black on
    /// black and white on white) gives a clear pixel.
    /// </summary>
    static Color getColor(Color pColorWhenBlack, Color pColorWhenWhite)
    {

        float pAlpha = getAlpha(pColorWhenBlack.r, pColorWhenWhite.r);
        if (pAlpha <= 0f)
            return Color.clear;
        return new Color(pColorWhenBlack.r / pAlpha, pColorWhenBlack.g / pAlpha, pColorWhenBlack.b / pAlpha, pAlpha);
    }

    /// <summary>
    /// Uses one channel. A surface of colour c at alpha a over background b shows a·c + (1 − a)·b,
    /// so the white pass minus the black pass equals 1 − a. Black 0.3 and white 0.8 give 1 + 0.3 −
    /// 0.8 = 0.5.
    /// </summary>
    static float getAlpha(float pColorWhenZero, float pColorWhenOne)
    {
        return 1f + pColorWhenZero - pColorWhenOne;
    }

    string rankPrefabName = "RankBackground";

    /// <summary>
    /// Loads the rank prefab from Resources and instantiates it with no parent; if the load fails,
    /// nothing happens.
    /// </summary>
    void ShowRankPrefabs()
    {
        GameObject obj = Resources.Load<GameObject>(rankPrefabName);
        if (obj != null)
        {
            obj = Instantiate<GameObject>(obj);
        }
    }

    /// <summary>
    /// A show picked in the map's popups plays on the show's stage loaded over the map, so the
    /// popup stays open under it (RankPrefabView leaves the back key to the player meanwhile); the
    /// player's "VideoBack" at its end returns to the popup. An empty record (no show yet) plays nothing.
    /// </summary>
    void PlayRecordVideo(string pJson, bool pValue)
    {
        if (string.IsNullOrEmpty(pJson))
            return;
        // curRecordVideoData and isPlayingRecord are set before the load, so the show scene can
        // read them. The additive load keeps the map scene loaded underneath.
        gameData.curRecordVideoData = LitJson.JsonMapper.ToObject<RecordVideoData>(pJson);
        gameData.isPlayingRecord = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameSceneID.Show.GetSceneName(), UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    enum PlayStatus
    {
        None,
        Play,
        ShowPopup,
        Finish,
    }
}
