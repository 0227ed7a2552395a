/*
 * Result popup that lays out the shot photos, lets the player pick one, and then saves it or
 * restarts. Awake collects every child CSResultItem into a dictionary keyed by PhotoID and places
 * each one off-screen. It preselects cover 03. Start runs a staged entrance animation. Photo
 * clicks move the highlight between items. The Save button hands the selected photo's path to the
 * save signal and goes back to the map once saving reports it is done.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.signal.impl;
using TabTale;
using System.Collections.Generic;

public partial class CSResultPopup : CCPopupView
{

    /// <summary>
    /// Must hold all three cover IDs, because showAppear looks each one up directly.
    /// </summary>
    private Dictionary<CoverPhotoID, CSResultItem> m_PhotoViewDict;
    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }
    [Inject]
    public SaveImageOverSignal saveImageOverSignal { get; set; }
    private CSResultItem m_SelectedItem;
    [Inject]
    public CSRestartSingal m_RestartSingal { get; set; }
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameLoadLevelSignal loadLevelSignal { get; set; }
    public GameObject m_Character;
    public GameObject mPeopleTalk;
    public SceneNextButton mBtnOk;
    public GameObject mBtnSave;
    [SerializeField]
    SceneNextButton m_SceneNext;
    [SerializeField]
    GameObject m_BtnClose;
    [SerializeField]
    Transform m_Root_Low;
    [SerializeField]
    Transform m_Root_High;
    bool needEnterMap;
    protected override void Awake()
    {
        base.Awake();

        m_Character.transform.localScale = Vector3.zero;
        // Hides the character below its final spot so that showAppear can slide it up to 0.
        CCPosition.SetLocal_Y(m_Character.transform, -250);
        mPeopleTalk.transform.localScale = Vector3.zero;
        m_PhotoViewDict = new Dictionary<CoverPhotoID, CSResultItem>();
        CSResultItem[] items = GetComponentsInChildren<CSResultItem>();
        foreach (CSResultItem item in items)
        {
            item.onPhotoClick = OnPhotoClick;
            // Dictionary.Add throws if two child items share the same PhotoID.
            m_PhotoViewDict.Add(item.PhotoID, item);
            // Every item starts at local Y 768 and is slid down into place by showAppear.
            CCPosition.SetLocal_Y(item.transform, 768);
            Sprite _sprite = GameCoverShootSceneManager.Instance.GetPhotoSprite(item.PhotoID);
            item.SetSprite(_sprite);
            if (item.PhotoID == CoverPhotoID.CS_Cover_03)
            {
                m_SelectedItem = item;
                m_SelectedItem.SetSelected(true);
                // Items under m_Root_High are drawn as the enlarged, selected photo, and items
                // under m_Root_Low as the others. OnPhotoClick keeps this split.
                m_SelectedItem.transform.parent = m_Root_High;
                m_SelectedItem.transform.localScale = Vector3.one * 1.5f;
            }
        }
        mBtnOk.gameObject.SetActive(false);
        mBtnSave.SetActive(false);
        m_SceneNext.gameObject.SetActive(false);
        m_BtnClose.SetActive(false);
    }
    protected override void Start()
    {
        base.Start();
        StartCoroutine(showAppear());
    }
    protected override void AddListeners()
    {
        base.AddListeners();
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        // Removes the listener that the Save button added, so a save finishing after the popup is
        // gone does not call backtoMap.
        saveImageOverSignal.RemoveListener(backtoMap);
    }
    void backtoMap()
    {
        ClosePopup();
        loadLevelSignal.Dispatch(GameSceneID.Map);
    }
    protected override void PlayEnd()
    {
        base.PlayEnd();
        if (needEnterMap)
        {
        }
    }
    public UnityEngine.UI.Image dangban
    {
        get
        {
            // Searches the scene by name on every access, and throws if no active object called
            // "Image123" exists.
            return GameObject.Find("Image123").GetComponent<UnityEngine.UI.Image>();
        }
    }
    /// <summary>
    /// Timeline: covers 01, 02 and 03 start moving at 0, 0.2 and 0.4 s. The character appears at
    /// 1.2 s. The talk bubble and the OK button appear at 1.4 s. The particle loads and the overlay
    /// image turns off at 1.6 s.
    /// </summary>
    private IEnumerator showAppear()
    {
        dangban.enabled = true;
        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_01].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_02].gameObject, 100, 0.8f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_03].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.8f);
        m_Character.transform.localScale = Vector3.one;
        LeanTween.moveLocalY(m_Character, 0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.scale(mPeopleTalk, Vector3.one, 0.2f);
        mBtnOk.gameObject.SetActive(true);
        mBtnOk.Show();
        yield return new WaitForSeconds(0.2f);
        CCLoad.LoadGameObject("particle_getfree", mBtnOk.transform, true);
        dangban.enabled = false;
    }

    /// <summary>
    /// The old selection shrinks to 1.2 over 0.25 s and returns to the low root. The clicked item
    /// grows to 1.5 over 0.3 s and moves to the high root.
    /// </summary>
    void OnPhotoClick(CSResultItem item)
    {

        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.2f, 0.25f, LeanTweenType.linear);
        m_SelectedItem.SetSelected(false);
        m_SelectedItem.transform.SetParent(m_Root_Low);

        m_SelectedItem = item;
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.5f, 0.3f, LeanTweenType.linear);
        m_SelectedItem.SetSelected(true);
        m_SelectedItem.transform.SetParent(m_Root_High);
    }
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.CS_Result_OK:
                StartCoroutine(showSelectEffect());
                break;
            case GameButtonID.CS_Result_Save:
                needEnterMap = true;
                string _path = GameCoverShootSceneManager.Instance.GetPhotoPath(m_SelectedItem.PhotoID);
                // Subscribes before dispatching, so the completion signal cannot fire before
                // backtoMap is listening.
                saveImageOverSignal.AddListener(backtoMap);
                m_SavePhotoSingal.Dispatch(_path);
                // Throws if the character has no Animator component.
                dressController.mCharacterTrans.GetComponent<Animator>().SetBool("Loop", true);
                GameData.Instance.ClickEnteySceneType = EnteySceneClickType.From_Other;
                break;
            case GameButtonID.Scene_Next:
                break;
            case GameButtonID.Scene_Back:
                break;
            case GameButtonID.CS_Result_Close:
                // Closes the popup first, then dispatches the restart signal.
                ClosePopup();
                m_RestartSingal.Dispatch();
                break;
        }
    }
    public override bool OnBackButtonPress()
    {
        return base.OnBackButtonPress();
    }
}
