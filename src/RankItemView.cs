/*
 * Drives one row of a rank list, showing a player's name and avatar, marking unseen videos and
 * reacting to clicks. OnRegister wires the row, video, avatar and name buttons, and OnUnRegister
 * undoes that wiring. A row becomes the player's own entry through isMy and setMyRank, or shows
 * another entry through SetVideoData. Video clicks dispatch the video's JSON for playback and log
 * an analytics event. On the player's own row, a name click opens an edit dialog whose confirm
 * button, reported through a named-button signal, applies the name captured from gameData's
 * name-change signal.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class RankItemView : GameView
{
    public Text mPlayerName;
    public Text mPlayerFans;
    public Text mPlayerShows;

    public GameObject videoButton;
    public Sprite mMyRankItemBG;
    Sprite mDefaultItemBG;
    bool isinit = false;
    public bool isMy = false;

    public int fansNum;

    public int rankValue;
    public GameObject avatarButton;
    UnityEngine.UI.Image avatarImage;
    public string selfName = string.Empty;
    string curCharacterNameString = string.Empty;

    [Inject]
    public GamePluginManager pluginManager { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GameLoadLevelSignal loadLevelSignal { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public IModalityManager modalityManager { get; set; }
    [Inject]
    public SoundManager soundManager { get; set; }


    Sprite recordAvatarSprite;
    RecordVideoData targetVideoData;
    int targetVideoIndex = 0;

    UnityEngine.UI.Image lineBgImage;

    protected override void OnRegister()
    {
        base.OnRegister();

        lineBgImage = GetComponent<Image>();
        lineBgImage.raycastTarget = false;

        // Both the whole row and the video button call onVideoButtonClick, so a click anywhere on
        // the row plays its video.
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(onVideoButtonClick);

        if (videoButton == null)
        {
            videoButton = transform.FindChild("Image_Video").gameObject;
        }

        UnityEngine.UI.Button btn = videoButton.GetComponent<UnityEngine.UI.Button>();
        if (btn == null)
            btn = videoButton.AddComponent<UnityEngine.UI.Button>();
        btn.transition = Selectable.Transition.None;
        btn.onClick.AddListener(onVideoButtonClick);

        if (avatarButton == null)
        {
            avatarButton = transform.FindChild("Image_Avatar_BG").gameObject;
            // Clearing raycastTarget on the avatar's inner image lets clicks reach the avatar
            // background's button.
            avatarButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        }

        btn = avatarButton.GetComponent<UnityEngine.UI.Button>();
        if (btn == null)
            btn = avatarButton.AddComponent<UnityEngine.UI.Button>();
        btn.transition = Selectable.Transition.None;
        btn.onClick.AddListener(onAvatarButtonClickEvent);

        btn = mPlayerName.GetComponent<UnityEngine.UI.Button>();
        if (btn == null)
            btn = mPlayerName.gameObject.AddComponent<UnityEngine.UI.Button>();
        btn.transition = Selectable.Transition.None;
        btn.onClick.AddListener(onPlayerNameClickEvent);

        // The avatar is the first child of the avatar button; later code swaps its sprite for the
        // loaded texture.
        avatarImage = avatarButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        recordAvatarSprite = avatarImage.sprite;

        gameData.characterNameChangeSingal.AddListener(ProcessCharacterNameChangeEvent);
    }

    protected override void OnUnRegister()
    {
        if (videoButton != null)
        {
            UnityEngine.UI.Button btn = videoButton.GetComponent<UnityEngine.UI.Button>();

            if(btn != null)
            {
                btn.onClick.RemoveListener(onVideoButtonClick);
            }
            
            videoButton = null;
        }

        if(avatarButton != null)
        {
            UnityEngine.UI.Button btn = avatarButton.GetComponent<UnityEngine.UI.Button>();

            if (btn != null)
            {
                btn.onClick.RemoveListener(onAvatarButtonClickEvent);
            }

            avatarButton = null;
        }

        if (mPlayerName != null)
        {
            UnityEngine.UI.Button btn = mPlayerName.gameObject.GetComponent<UnityEngine.UI.Button>();

            if (btn != null)
            {
                // The name Button is destroyed rather than just unhooked, because OnRegister may
                // have added it with AddComponent.
                Destroy(btn);
            }
        }

        recordAvatarSprite = null;
        avatarImage.sprite = null;
        avatarImage = null;

        gameData.characterNameChangeSingal.RemoveListener(ProcessCharacterNameChangeEvent);
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onNameButtonClickEvent);

        base.OnUnRegister();
    }

    /// <summary>
    /// Caches the row's starting background once, so ResetRankBG can restore it after setMyRank. If
    /// this never runs, ResetRankBG assigns a null sprite.
    /// </summary>
    public void initInfo()
    {
        if (isinit)
        {
            return;
        }
        isinit = true;
        mDefaultItemBG = GetComponent<UnityEngine.UI.Image>().sprite;
    }

    /// <summary>
    /// Turns the row into the player's own entry: avatar and name become clickable, the new-video
    /// marker is hidden and the avatar is loaded by coroutine from the persistent path. The result
    /// arrives in ProcessAvatarImageDownload.
    /// </summary>
    public void setMyRank()
    {
        avatarButton.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
        mPlayerName.GetComponent<UnityEngine.UI.Text>().raycastTarget = true;
        lineBgImage.raycastTarget = false;
        GetComponent<UnityEngine.UI.Image>().sprite = mMyRankItemBG;
        mPlayerName.text = "ME";
        SetNewVideoFlag(false);

        string texturePath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePathForSmall);
        StartCoroutine(pluginManager.ProcessDownloadImage(texturePath, ProcessAvatarImageDownload));
    }

    public void ResetRankBG()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = mDefaultItemBG;
        lineBgImage.raycastTarget = true;
        avatarButton.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        mPlayerName.GetComponent<UnityEngine.UI.Text>().raycastTarget = false;
    }

    /// <summary>
    /// Has no effect on the player's own row. Otherwise it fetches the entry at pIndex, shows its
    /// new flag and builds a centred sprite from the Resources texture named by avatarImage.
    /// </summary>
    public void SetVideoData(int pIndex)
    {
        if (isMy)
            return;

        targetVideoIndex = pIndex;
        targetVideoData = mainController.GetRecordVideoDataByIndex(pIndex);
        SetNewVideoFlag(targetVideoData.isNew);
        Texture2D iconTex = Resources.Load<Texture2D>(targetVideoData.avatarImage);
        avatarImage.sprite = Sprite.Create(iconTex, new Rect(0, 0, iconTex.width, iconTex.height), Vector3.one * 0.5f);
        avatarImage.SetNativeSize();
    }

    private void onVideoButtonClick()
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
        // For the own row, the video played is the last entry of ShowRecordList, or an empty
        // string when that list is empty.
        int lastShowOrder = recordStateModel.ShowRecordList.Count - 1;
        string pJsonData = (lastShowOrder < 0) ? string.Empty : recordStateModel.ShowRecordList[lastShowOrder];
        string jsonString = mainController.GetRecordVideoStringByIndex(targetVideoIndex);
        // Marks an unseen video as seen and writes its re-serialised JSON back into RankVideoList
        // at the same index, so the flag stays cleared in the stored data.
        if (!isMy && targetVideoData.isNew == true)
        {
            targetVideoData.isNew = false;
            recordStateModel.RankVideoList[targetVideoIndex] = LitJson.JsonMapper.ToJson(targetVideoData);
            recordStateModel.RankVideoList = recordStateModel.RankVideoList;
            SetNewVideoFlag(targetVideoData.isNew);
        }

        string jsonData = isMy ? pJsonData : jsonString;

        gameData.curVideoName = mPlayerName.text;
        gameData.playRecordVideoSignal.Dispatch(jsonData, false);

        string watchCountKey = "RankVideoWatchedNum";
        int watchCount = 1;
        // The watch counter starts at 1 on the first click and adds 1 on each later click; the
        // value after the update is what gets logged.
        if(!recordStateModel.HasKey(watchCountKey))
        {
            recordStateModel.SetData(watchCountKey, 1);
        }
        else
        {
            watchCount = recordStateModel.GetInt(watchCountKey) + 1;
            recordStateModel.SetData(watchCountKey, watchCount);
        }

        Dictionary<string, object> customParams = new Dictionary<string, object>();
        string pCharacter = isMy ? "You" : targetVideoData.showName;
        // The rank is clamped to 1..99 and split into leagues of 20. For example, rankValue 45
        // gives league 45/20+1 = 3 and position 45%20+1 = 6, so the label is "Name_3_6".
        int pLeague = Mathf.Clamp(rankValue, 1, 99) / 20 + 1;
        pCharacter = pCharacter + "_" + pLeague.ToString() + "_" + (rankValue % 20 + 1).ToString();
        customParams.Add("Character", pCharacter);
        customParams.Add("Player_League", pLeague);
        customParams.Add("Videos_per_User_Count", watchCount);
        pluginManager.LogEvent("Rank_Watch_Video_Clicked", customParams);

        // Subscribes to named-button events after each click. onNameButtonClickEvent removes this
        // listener only on "HomeEditNameOk" for the own row; otherwise it is removed in
        // OnUnRegister.
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onNameButtonClickEvent);
    }

    private void SetNewVideoFlag(bool pHaveNew)
    {
        // The new-video marker (the video button's first child) is always hidden on the player's
        // own row.
        pHaveNew = isMy ? false : pHaveNew;
        videoButton.transform.GetChild(0).gameObject.SetActive(pHaveNew);
    }

    private void onNameButtonClickEvent(string pName)
    {
        switch (pName)
        {
            case "VotingStartPlayButton":
                break;
            // Applies the pending name only if one was captured, then detaches and asks the rank
            // UI to refresh. Other rows ignore this button.
            case "HomeEditNameOk":
                if (isMy)
                {
                    if (!string.IsNullOrEmpty(curCharacterNameString))
                    {
                        gameData.curCharacterName = curCharacterNameString;
                        mPlayerName.text = gameData.curCharacterName;
                    }
                    TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onNameButtonClickEvent);
                    gameData.refreshRankUISignal.Dispatch();
                }
                break;
        }
    }

    /// <summary>
    /// Only the own avatar responds: it hides the enclosing rank panel and loads the Shaping scene.
    /// </summary>
    private void onAvatarButtonClickEvent()
    {
        if (!isMy)
            return;

        GetComponentInParent<RankPrefabView>().prefabViewDisAppear();
        loadLevelSignal.Dispatch(GameSceneID.Shaping);
    }

    private void ProcessAvatarImageDownload(Texture2D pTex)
    {
        // The download coroutine can finish after OnUnRegister has cleared avatarImage, so this
        // guard drops late results.
        if (avatarImage == null)
            return;

        avatarImage.sprite = Sprite.Create(pTex, new Rect(0, 0, pTex.width, pTex.height), Vector3.one * 0.5f);
        avatarImage.SetNativeSize();
        // After SetNativeSize, the avatar is forced to 50 units per side.
        avatarImage.GetComponent<RectTransform>().SetSize(Vector3.one * 50f);
    }

    private void onPlayerNameClickEvent()
    {
        if (!isMy)
            return;

        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onNameButtonClickEvent);

        // The listener is added before the edit dialog opens, so the dialog's confirm button is
        // caught by onNameButtonClickEvent.
        modalityManager.Add(new AppModalHandle("UIPrefabs/HomeEditNameUIPrefab", IModalMaskType.Masked), true, false);
    }

    private void ProcessCharacterNameChangeEvent(string pName)
    {
        if (!isMy)
            return;

        // The incoming name is held until the dialog is confirmed. The value saved under
        // characterNameKey is gameData.curCharacterName as it stands at this call, not pName.
        curCharacterNameString = pName;
        recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);
    }
}
