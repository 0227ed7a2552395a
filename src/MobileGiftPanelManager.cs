/*
 * Plays the reward sequence after a scene is completed. Star objects fly out, and each one that
 * lands adds that star's share of a random fan gain to the displayed count. OnRegister adds the
 * whole gain to recordStateModel.fansValue at once, but recordFans starts from the old value and
 * gains one share per oneMoveFinishSignal. The model is therefore ahead of the label until the
 * last star lands. CheckIsUpdate moves the model to the level given by the ScoreList thresholds.
 * Five seconds after opening, plus any mentor dialog, OpenGift dispatches levelUpSignal if a level
 * was gained, then giftGoldMoveFinishSignal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using strange.extensions.signal.impl;

public class MobileGiftPanelManager : GameView,IBackButtonListener
{
    /// <summary>
    /// Fan thresholds per level, filled in Start. CheckIsUpdate uses the index of the first
    /// threshold above the fan count as the level.
    /// </summary>
    private ArrayList ScoreList = new ArrayList();
    private ArrayList HeartScoreList = new ArrayList();
    public GameObject[] star;
    public Image LVPower;
    public Text LVText;
    public Image playerIcon;
    /// <summary>
    /// Set by CheckIsUpdate and read by SendSignal to decide whether levelUpSignal is dispatched.
    /// </summary>
    private bool isLevelUp = false;
    private bool isFirstClick = false;
    /// <summary>
    /// Fan count shown in LVText. It starts at the value from before the gift and rises by one
    /// share for each star that lands.
    /// </summary>
    private int recordFans;
    private int lastLevelPoint;
    private int curLevelPoint;
    private int curLevel;
    private float needTime;
    public bool isDanceGift = false;
    public GameObject mapStar;
    public GameObject starPar;
    private bool isAddValue;
    /// <summary>
    /// Sum of all shares in perTimeFansNum, added to the model in a single step during OnRegister.
    /// </summary>
    private int getFansNum;

    /// <summary>
    /// One share per star, taken from the front by ProcessIncrease.
    /// </summary>
    private List<int> perTimeFansNum;

    [Inject]
    public SoundManager soundManager {get;set;}

    [Inject]
    public IBackButtonService backButtonService { get;set;}

    [Inject]
    public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal{get;set;}

    [Inject]
    public GiftOneGoldMoveFinishSignal oneMoveFinishSignal{get;set;}

    [Inject]
    public GameData gameData {get;set;}

    [Inject]
    public GameRecordStateModel recordStateModel{get;set;}

    [Inject]
    public LevelUpSignal levelUpSignal{get;set;}
    
    [Inject]
    public GamePluginManager pluginManager {get;set;}

    [Inject]
    public TallenorDialogManager tallenorDialogManager {get;set;}

    protected override void OnRegister()
    {
        base.OnRegister();
        oneMoveFinishSignal.AddListener(ProcessIncrease);
        SubscribeToBackButtonEvent();
        // recordFans must be read before the gain is added below, so the label starts from the old
        // count.
        recordFans = recordStateModel.fansValue;
        InitFansNum();
        recordStateModel.fansValue+=getFansNum;
        lastLevelPoint = recordStateModel.lastLevelPoint;
        curLevelPoint = recordStateModel.currentLevelPoint;

    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so each star's share is 1 or 2.
    /// With five stars the total lies between 5 and 10.
    /// </summary>
    private void InitFansNum()
    {
        perTimeFansNum = new List<int>();
        for (int i = 0; i < star.Length; i++)
        {
            int tempvalue = UnityEngine.Random.Range(1,3);
            perTimeFansNum.Add(tempvalue);
            getFansNum+=tempvalue;
        }
    }

    protected override void OnUnRegister ()
    {
        LVText = null;
        LVPower = null;
        ScoreList = null;
        oneMoveFinishSignal.RemoveListener(ProcessIncrease); 
        UnSubscribeFromBackButtonEvent();
        // After the listeners are released, unused assets are unloaded and a garbage collection is
        // forced.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        base.OnUnRegister ();
    }
    void Start () 
    {
        AddScoreList();
        foreach (var item in star) {
            // The move views stay disabled until OpenGift enables them, so no star moves and no
            // share is consumed before the opening sound.
            item.GetComponent<GameGoldMoveView1>().enabled = false;
        }
        UpdateTitle();
        curLevel = recordStateModel.levelValue;
        StartCoroutine(setPlayerIcon());
        StartCoroutine(OpenGift());
    }

    private void UpdateTitle ()
    {
        // fillAmount is reset to 0 on every call, and the label shows the current recordFans.
        LVPower.fillAmount = 0;
        LVText.text = recordFans.ToString ();
    }

    private IEnumerator setPlayerIcon ()
    {
        string pImagePath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePath);
        yield return StartCoroutine(pluginManager.ProcessDownloadImage(pImagePath, ProcessImageDownloadFinished));
    }

    /// <summary>
    /// A null texture leaves the icon unchanged. Otherwise the whole texture becomes the sprite and
    /// the icon is sized to 80 by 80.
    /// </summary>
    void ProcessImageDownloadFinished(Texture2D pTex)
    {
        if(pTex != null)
        {
            playerIcon.sprite =  UnityEngine.Sprite.Create(pTex, new UnityEngine.Rect(0, 0, pTex.width, pTex.height), Vector2.zero);
            playerIcon.gameObject.GetComponent<RectTransform>().SetSize(new Vector2(80,80));
        }
    }

    IEnumerator OpenGift ()
    {
        string pEventName = "Scene_Complete_" + pluginManager.GetFlurryStringBySceneId(gameData.CurSceneID);

        pluginManager.LogEvent(pEventName);

        // The star is granted only the first time a scene id is completed, and currentStar never
        // exceeds maxStar.
        if (!gameData.GetStarSceneIDs.Contains(gameData.CurSceneID))
        {
            gameData.GetStarSceneIDs.Add(gameData.CurSceneID);
            // The scene's star counts toward the Map's bar, up to its maximum.
            if (recordStateModel.currentStar < recordStateModel.maxStar)
                recordStateModel.currentStar++;
        }

        // Evaluated before the waits, so the dialog depends on the guide step at the moment the
        // gift opens.
        bool pNeedShowDialog = (recordStateModel.curGuideIndex == 1
            && gameData.CurSceneID == GameSceneID.Dress);

        int pCount = 0;

        foreach (var temp in star)
        {
            temp.GetComponent<GameGoldMoveView1>().enabled = true;
        }

        soundManager.PlaySound(CustomSoundMapping.Map.OpenGift,SoundLayer.Main,false);
        yield return new WaitForSeconds (0.5f);
        starPar.SetActive(true);

        // SendSignal runs after this fixed total of 5 seconds plus any dialog, not when the last
        // star lands.
        yield return new WaitForSeconds (4.5f);

        if(pNeedShowDialog)
        {
            GameObject pDialogParent = tallenorDialogManager.mentorDialogRight;

            yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
            tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_1_mentor_4"));
            yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, 8f, true));
            // The hide is started but not awaited, so SendSignal follows at once.
            StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));

        }

        SendSignal();
    }

    void SendSignal ()
    {
        if (isLevelUp)
        {
            // The level-up is dispatched before giftGoldMoveFinishSignal.
            levelUpSignal.Dispatch (); 

        }
        giftGoldMoveFinishSignal.Dispatch();
    }
    void AddScoreList ()
    {
        ScoreList.Add (0);
        ScoreList.Add (380);
        ScoreList.Add (2400);
        ScoreList.Add (5150);
        ScoreList.Add (7000);
        ScoreList.Add (8850);
        ScoreList.Add (10700);
        ScoreList.Add (12550);
        ScoreList.Add (14400);
        ScoreList.Add (16350);
        ScoreList.Add (20250);
        ScoreList.Add (24150);
        ScoreList.Add (28050);
        ScoreList.Add (31950);
        ScoreList.Add (38100);
        ScoreList.Add (48350);
    }

    void ProcessIncrease()
    {
        // Landings after all shares are used up change nothing.
        if(perTimeFansNum == null || perTimeFansNum.Count <= 0)
        {
            return;
        }
        int addValue = perTimeFansNum[0];
        perTimeFansNum.RemoveAt(0);
        recordFans+=addValue;
        float percent =(recordStateModel.fansValue - recordStateModel.lastLevelPoint) * 1f/(recordStateModel.currentLevelPoint - recordStateModel.lastLevelPoint);
        if(percent >= 1)
        {
            percent = 1;
        }

        UpdateTitle();
        // At level 16 the label is updated but no further level check runs.
        if(recordStateModel.levelValue == 16)
        {
            return;
        }
        // The model already holds the whole gain, so the first landing settles the new level.
        // Later landings find fansValue below the new currentLevelPoint and leave the level
        // unchanged.
        CheckIsUpdate();        
        UpdateTitle();
    }
    
    /// <summary>
    /// Example: fansValue 385 and currentLevelPoint 380. At i = 0 and i = 1, 385 is not below 0 or
    /// 380. At i = 2 it is below 2400, so lastLevelPoint becomes 380, currentLevelPoint 2400 and
    /// levelValue 2.
    /// </summary>
    void CheckIsUpdate()
    {
        if(recordStateModel.fansValue >= recordStateModel.currentLevelPoint)
        {
            for (int i = 0; i < ScoreList.Count; i++) {
                
                if(recordStateModel.fansValue < (int)ScoreList[i])
                {
                    recordStateModel.lastLevelPoint = (int)ScoreList[i - 1];
                    recordStateModel.currentLevelPoint = (int)ScoreList[i];
                    recordStateModel.lastLevel = recordStateModel.levelValue;
                    recordStateModel.levelValue = i;
                    isLevelUp = true;
                    return;
                }
                // From 48350 fans (past the last threshold) the level is pinned to 16 with goal
                // 49350. The level-16 check keeps this from being applied again.
                if(recordStateModel.fansValue >= 48350)
                {
                    if(recordStateModel.levelValue == 16)
                    {
                        return;
                    }
                    recordStateModel.lastLevelPoint = (int)ScoreList[ScoreList.Count - 1];
                    recordStateModel.currentLevelPoint = 49350;
                    recordStateModel.lastLevel = recordStateModel.levelValue;
                    recordStateModel.levelValue = 16;
                    isLevelUp = true;
                }
            }
            recordStateModel.lastLevel = recordStateModel.levelValue;
        }
    }


    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    /// <summary>
    /// A back press is answered with false, and the panel does nothing else.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        return false;
    }
    
}
