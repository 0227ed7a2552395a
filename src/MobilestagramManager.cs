/*
 * Shows the phone-feed popup of posts held in StagramStateModel. When gamedata.ShowGetStarMobile
 * was set, a star effect plays first; the feed, mentor dialog and GiftPanel follow, and the popup
 * closes when giftGoldMoveFinishSignal fires. Otherwise the feed is built at once in Start. The
 * feed is a recycling list: only a few message items exist, kept sorted by ID descending. As the
 * grid scrolls by one slot, WrapContent destroys the item at one end and creates the next post at
 * the other. Deleting a post updates the model and rebuilds the visible items from the top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class MobilestagramManager : CommonPopupBase
{

    [UnityEngine.SerializeField] Scrollbar verticalbar;
    [UnityEngine.SerializeField] private GameObject stagramItemPrefab;
    [UnityEngine.SerializeField] private GameObject stagramSpericalItem;
    [UnityEngine.SerializeField] private GameObject itemGird;
    [UnityEngine.SerializeField] private GameObject postSomethingUI;
    [UnityEngine.SerializeField] private GameObject scrollPanelUI;
    [UnityEngine.SerializeField] private SecondSurePanelControl mSecondPanelControl;
    [UnityEngine.SerializeField] private ScrollRect mMainrect;
    [UnityEngine.SerializeField] private GameObject mGuideGameobject;
    [UnityEngine.SerializeField] private ScrollRect mScroll;
    [Inject]
    public StagramStateModel mStagramModel {get;set;}

    private List<StagramItemData> mItemDatas;
    private GameData mData ;
    private List<int> mDeletedList;

    /// <summary>
    /// Message items currently instantiated. They are kept sorted by ID descending, so index 0 is
    /// the highest ID.
    /// </summary>
    [UnityEngine.SerializeField] private List<StagramMessageItem> curShowItems;

    /// <summary>
    /// Number of items created at once. Start lowers it to 1 in star-effect mode.
    /// </summary>
    int OnePageMessageNum = 3;
    float GridHeight;
    /// <summary>
    /// Height of one post slot in local units. It sets the grid height, the recycling threshold and
    /// where recycled items are placed.
    /// </summary>
    float itemHeight = 619;
    /// <summary>
    /// Grid y position at the last recycle. WrapContent measures scrolling from it.
    /// </summary>
    float LastShowPos;
    /// <summary>
    /// Number of posts in the feed, decremented on each deletion.
    /// </summary>
    int AllPageCount;

    private CommonButtonBase mCurClickCCBtn;
    [Inject]
    public GameData gamedata {get;set;}

    [UnityEngine.SerializeField] private GameObject MainPanel;
    [UnityEngine.SerializeField] private GameObject GiftPanel;
    [UnityEngine.SerializeField] private GameFinishedStarView getStarEffect;
    [UnityEngine.SerializeField] private GameObject closeButton;
    [UnityEngine.SerializeField] private GameObject takePhotoButton;
    /// <summary>
    /// Copied from gamedata.ShowGetStarMobile in Start, which then clears that flag.
    /// </summary>
    private bool showgetStarEffect;
    [UnityEngine.SerializeField] private GameObject startAppearPostion;
    /// <summary>
    /// StartPos is where the panel grows from; EndPos is its laid-out position, captured in Show.
    /// </summary>
    Vector3 StartPos;
    Vector3 EndPos; 

    [Inject]
    public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal{get;set;}

    string popupName = "Fitstagram popup";

    [Inject]
    public GamePluginManager pluginManager {get;set;}

    [Inject]
    public TallenorDialogManager tallenorDialogManager {get;set;}

    [Inject]
    public  GameRecordStateModel recordStateModel{get;set;}
    
    protected override void Awake ()
    {
        // Both are hidden before base.Awake and stay hidden until Start or ShowMainPanel turns
        // them on.
        if(GiftPanel != null)
        {
            GiftPanel.SetActive(false);
        }

        if(getStarEffect != null)
        {
            getStarEffect.gameObject.SetActive(false);
        }

        base.Awake ();
     
    }

    protected override void OnRegister()
    {
        base.OnRegister ();
        gameData.ClickEnteySceneType = EnteySceneClickType.From_Map_Click;
        // The popup closes itself once the gift reward signals it has finished.
        giftGoldMoveFinishSignal.AddListener(ClosepopupWithEffect);
        gameData.mobilestagramPopupIsShow = true;
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        giftGoldMoveFinishSignal.RemoveListener(ClosepopupWithEffect);
        gameData.mobilestagramPopupIsShow = false;

        // From_Phone_Click, set by the Enter_Photo button, survives closing. Any other value is
        // reset to From_Other.
        if(gameData.ClickEnteySceneType != EnteySceneClickType.From_Phone_Click)
        {
            gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
        }
	}

    private void ClosepopupWithEffect ()
    {
        if(GiftPanel != null)
        {
            GiftPanel.SetActive(false);
        }

        if(getStarEffect != null)
        {
            getStarEffect.gameObject.SetActive(false);
        }

        // The gift panel and star effect are hidden first, then the popup closes immediately.
        HardClose();
    }

	protected override void Start () 
	{	
        StartPos = startAppearPostion.transform.localPosition;
        mDeletedList = new List<int>(); 
        curShowItems = new List<StagramMessageItem>();

        showgetStarEffect = gamedata.ShowGetStarMobile;
        // The flag is cleared right after it is read, so the star effect plays only for the
        // opening that asked for it.
        gamedata.ShowGetStarMobile = false;

        if(showgetStarEffect)
        {
            takePhotoButton.SetActive(false);
            getStarEffect.gameObject.SetActive(true);
            // In star mode the feed is not built here. InitUI runs later from ShowMainPanel, after
            // the star animation ends.
            getStarEffect.OnAnimPlayOver = showStagramPanel;
            OnePageMessageNum = 1;
        }
        else 
        {
            InitUI();
        }

        base.Start();
    }

    private void InitUI ()
    {
        mData = GameData.Instance;
        mData.mNeedShowStagram = false;
        mItemDatas = mStagramModel.GetItems();
        AllPageCount = mItemDatas.Count;
        // An empty feed shows the post-something view and the guide object instead of the scroll
        // list.
        if(mStagramModel.ItemsCount() <= 0 )
        {
            postSomethingUI.SetActive(true);
            scrollPanelUI.SetActive(false);
            mGuideGameobject.SetActive(true);
            return;
        }
        postSomethingUI.SetActive(false);
        scrollPanelUI.SetActive(true);
        mGuideGameobject.SetActive(false);
        mStagramModel.randomPeopleLikeNum();
        StartCoroutine(CreateMessageAsyn());//async creat stagram messageitem
        // Each scroll change gives WrapContent a chance to recycle an item.
        mScroll.onValueChanged.AddListener(
                delegate(Vector2 v)
                {
                    WrapContent();
                }
        );
    }

    #region draw
    protected override void OnShow()
    {
        base.OnShow();
    }

    /// <summary>
    /// One item is recycled when the grid has moved at least 629 units (one slot plus 10) from
    /// LastShowPos. LastShowPos then moves one 619 slot in that direction. A rise in y calls
    /// UpdateItemDown and a fall calls UpdateItemUp.
    /// </summary>
    void WrapContent()
    {
        float localPosY = itemGird.transform.localPosition.y;
        if(Mathf.Abs(localPosY - LastShowPos) >= itemHeight + 10)
        {
            if(curShowItems == null || curShowItems.Count <= 0)
            { 
                return;
            }
            if( localPosY > LastShowPos)
            {
                UpdateItemDown();
                LastShowPos += itemHeight ;
            }
            else
            {
                UpdateItemUp();
                LastShowPos -= itemHeight ;
            }
        }
    }

    /// <summary>
    /// With IDs 9, 8, 7 shown, the new ID is 9 - 3 = 6. It is placed 3 × 619 below item 9, one slot
    /// under item 7. Item 9 is destroyed, and after sorting the list is 8, 7, 6. An ID below 0
    /// leaves everything unchanged.
    /// </summary>
    void UpdateItemDown()//itemlist中最后一个的后一个 
    {
        int listCount =curShowItems.Count;
        int firstItemId = curShowItems[0].ID - listCount;
        if(firstItemId < 0)//不存在时
        {
            return;
        }
        Vector3 pNewPos = curShowItems[0].gameObject.transform.localPosition - Vector3.up * itemHeight * listCount;
        StagramMessageItem newitem = CreateStagramMessage(firstItemId);
        newitem.transform.localPosition = pNewPos;
        UnityEngine.Object.Destroy(curShowItems[0].gameObject);
        curShowItems.RemoveAt(0);
        curShowItems.Add(newitem);
        SortItemList();
    }

    /// <summary>
    /// With IDs 6, 5, 4 shown, the new ID is 4 + 3 = 7. It is placed 3 × 619 above item 4, one slot
    /// over item 6. Item 4 is destroyed and the list becomes 7, 6, 5. No item is made past
    /// AllPageCount - 1.
    /// </summary>
    void UpdateItemUp()//itemlist中第一个的前一个 
    {
        int listCount =curShowItems.Count;
        int lastItemId = curShowItems[listCount-1].ID + listCount;
        if(lastItemId > AllPageCount-1)//不存在时
        {
            return;
        }
        Vector3 pNewPos = curShowItems[listCount-1].gameObject.transform.localPosition + Vector3.up * itemHeight * listCount;
        StagramMessageItem newitem = CreateStagramMessage(lastItemId);
        newitem.transform.localPosition = pNewPos;
        UnityEngine.Object.Destroy(curShowItems[listCount-1].gameObject);
        curShowItems.RemoveAt(listCount-1);
        curShowItems.Add(newitem);
        SortItemList();
    }

    IEnumerator CreateMessageAsyn()
    {
        // With 10 posts the grid becomes 10 × 619 + 100 = 6290 high. After one frame it is placed
        // at (619 - 6290) / 2 = -2835.5, or at 0 for a single post. Items are then created from
        // the last index downward, one per frame, highest index first.
        int createnum = Mathf.Min(mItemDatas.Count, OnePageMessageNum);
        GridHeight = AllPageCount * itemHeight + 100;
        itemGird.GetComponent<RectTransform>().SetHeight(GridHeight);

        yield return new WaitForEndOfFrame();
        float startpos = (itemHeight - GridHeight)/2;
        if(AllPageCount <= 1)
        {
            startpos = 0;
        }
        LastShowPos = startpos + itemHeight ;
        itemGird.transform.localPosition = new Vector3(0,startpos, 0);
        //创建itemlist
        for (int i = mItemDatas.Count-1; i >= mItemDatas.Count-createnum; i--)
        {
            curShowItems.Add(CreateStagramMessage(i));
            yield return new WaitForEndOfFrame();
        }
        //关闭layoutgird以避免在删除或添加时自动调整布局
        itemGird.GetComponent<GridLayoutGroup>().enabled = false;

        yield return new WaitForEndOfFrame();

        // In star mode the close button and scrolling are turned off while the reward plays.
        if(showgetStarEffect)
        {
            closeButton.SetActive(false);
            scrollPanelUI.GetComponent<ScrollRect>().enabled = false;
        }

        SortItemList();
    }

    public override void OnDelayClose()
    {
        // Pending deletions are handed to the model before the base close runs.
        if(mDeletedList != null && mDeletedList.Count > 0)
        {
            mStagramModel.DeletedItemInfoByList(mDeletedList);
        }
        base.OnDelayClose();
    }

    /// <summary>
    /// Exchange sort by ID descending. The list never holds more than OnePageMessageNum items,
    /// because recycling replaces one item with one.
    /// </summary>
    private void SortItemList()
     {
        if(curShowItems == null || curShowItems.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < curShowItems.Count - 1; i++) 
        {   
            for (int j = i + 1; j < curShowItems.Count; j++) 
             {   
                if (curShowItems [i].ID < curShowItems [j].ID) 
                {
                    StagramMessageItem temp = curShowItems [i];
                    curShowItems [i] = curShowItems [j];
                    curShowItems [j] = temp;
                }
            }
        }
     }

    /// <summary>
    /// The laid-out position is saved as EndPos, then the panel is parked at StartPos with scale
    /// zero. In star mode 0 is returned and the panel stays hidden for ShowMainPanel. Otherwise it
    /// grows and moves back over 0.4 s, and that duration is returned.
    /// </summary>
    protected override float Show()
    {
        EndPos = MainPanel.transform.localPosition;
        MainPanel.transform.localPosition = StartPos;
        transform.localScale = Vector3.one;
        MainPanel.transform.localScale = Vector3.zero;

        if(showgetStarEffect)
        {
            return 0;
        }
        MainPanel.SetActive(true);

        LeanTween.scale(MainPanel, Vector3.one, 0.4f).setEase(LeanTweenType.easeInSine);
        LeanTween.moveLocal(MainPanel, EndPos, 0.4f).setEase(LeanTweenType.easeInSine);

        return 0.4f;
    }

    void showStagramPanel ()
    {
        pluginManager.SceneEntryRecord(popupName, false);
        pluginManager.StartSceneEntryFlurry(EnteySceneClickType.From_Other, false, popupName);
        pluginManager.ShowSceneStartDurationFlurry(popupName, false);

        // The first-time impression event is logged only while the guide is unfinished.
        if(!GameMainController.Instance.isGuideOver)
        {
            pluginManager.LogEvent("FirstTimeFlow_DU_Fitstagram_Impression");
        }

        StartCoroutine(ShowMainPanel());

    }

    IEnumerator ShowMainPanel ()
    {
        // This dialog's hide is awaited, so the feed appears only after the mentor has left.
        bool pNeedShowDialog = (recordStateModel.curGuideIndex == 1
            && gameData.CurSceneID == GameSceneID.Dress);

        if(pNeedShowDialog)
        {

            GameObject pDialogParent = tallenorDialogManager.mentorDialogLeft;

            yield return StartCoroutine(tallenorDialogManager.ShowDialogByMove(pDialogParent));
            tallenorDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_story_1_mentor_3"));
            yield return StartCoroutine(tallenorDialogManager.ShowAutoCloseDialog(pDialogParent, 8f, true));
            yield return StartCoroutine(tallenorDialogManager.HideDialogByMove(pDialogParent));
        }

        // The gift texture is saved once and cleared, so a later opening does not save it again.
        if(showgetStarEffect && gamedata.GiftShowTexture != null)
        {
            GameMainController.Instance.SaveImageByTexture(gamedata.GiftShowTexture);
            yield return new WaitForEndOfFrame();
            gameData.GiftShowTexture = null;         
            yield return new WaitForEndOfFrame();
        }

        MainPanel.SetActive(true);

        // In star mode this is where the feed is first built.
        InitUI();

        LeanTween.scale(MainPanel, Vector3.one, 0.4f).setEase(LeanTweenType.easeInSine);
        LeanTween.moveLocal(MainPanel, EndPos, 0.4f).setEase(LeanTweenType.easeInSine).onComplete = 
            delegate 
            {
                // GiftPanel appears only after the 0.4 s grow-in completes.
                GiftPanel.SetActive(true);
            };

    }

    protected override float Hide()
    {
        pluginManager.ShowSceneEndDurationFlurry(popupName, false);
        // The panel shrinks and returns to StartPos over 0.5 s, and that duration is returned.
        LeanTween.scale(MainPanel, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocal(MainPanel, StartPos, 0.5f).setEase(LeanTweenType.easeOutSine);
        return 0.5f;
    }
    #endregion

    #region 删除

    /// <summary>
    /// Null data yields null. Video posts use stagramSpericalItem and others use stagramItemPrefab.
    /// The object name and ID both equal the index into mItemDatas, which is how recycling finds
    /// neighbouring posts.
    /// </summary>
    private StagramMessageItem CreateStagramMessage(int Index)
    {
        StagramItemData itemdata = mItemDatas[Index];
        if(itemdata == null)
        {
            return null;
        }
        GameObject messageobj;
        if(itemdata.IsVideoStagram)
            {//胶片
                messageobj =  CommonKit.AddChild(itemGird, stagramSpericalItem); 
            }else
            {//image
                messageobj = CommonKit.AddChild(itemGird, stagramItemPrefab);

            }
        messageobj.name = Index.ToString();
        StagramMessageItem ScoreItem = messageobj.GetComponent<StagramMessageItem>();
        ScoreItem.ID = Index;
        int peopleLikeNum = itemdata.peopleLikeNum;
        itemdata.peopleLikeNum = peopleLikeNum;
        // The item's deletion callback and delete button both lead back to this popup.
        ScoreItem.OnDeletedCallBackOnce = OnItemDeleted;
        ScoreItem.deletedBtn.onClick = OnButtonClick;
        ScoreItem.ItemMessage = itemdata;
        return ScoreItem;
    }

    //删除Item
    void OnItemDeleted (int ID)
    {
        // The post is removed from the model by ID. Deleting the last post shows the empty view
        // with the guide hidden. Otherwise the count drops and the visible items are rebuilt.
        mStagramModel.DeletedRecordItemInfo(ID);
        if(AllPageCount <= 1)
        {
            postSomethingUI.SetActive(true);
            scrollPanelUI.SetActive(false);
            mGuideGameobject.SetActive(false);
        }else
        {
            AllPageCount--;
            ResPositionItems();
        }
    }

    //重新调整Item位置
    private void ResPositionItems()
    {
        // Every shown item is destroyed and the layout group turned back on, so CreateMessageAsyn
        // resizes the grid and starts again at the top.
        foreach (var item in curShowItems)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        curShowItems.Clear();
        itemGird.GetComponent<GridLayoutGroup>().enabled = true;//打开layoutgird调整布局
        StartCoroutine(CreateMessageAsyn());
    }

    /// <summary>
    /// Searches only the instantiated items, so posts not currently shown give null.
    /// </summary>
    private StagramMessageItem GetitemById(int ID)
    {
        for(int i = 0; i < curShowItems.Count; i++)
        {
            if(curShowItems[i].ID == ID)
            {
                return curShowItems[i];
            }
        }
        return null;
    }
    #endregion

    protected override void OnButtonClick(CommonButtonBase button)
    {
        // In star mode every button is ignored.
        if(showgetStarEffect)
        {
            return;
        }
       switch (button.ButtonName)
       {
            case ("Enter_Photo"):
                // The analytics event, entry type and scene change are stored in delayCallBack
                // before HardClose. The From_Phone_Click set here is what OnUnRegister keeps.
                delayCallBack = delegate
                {
                    pluginManager.LogEvent ("Fitstagram_Click_Photo", "Scene", pluginManager.GetFlurryStringBySceneId(GameSceneID.Map));
                    gamedata.ClickEnteySceneType = EnteySceneClickType.From_Phone_Click;
                    GameMainController.Instance.EnterScene(GameSceneID.Photo);
                };
                HardClose();//直接销毁关闭
                return;
            case("Deleted_Item"):
                mCurClickCCBtn = button;
                mSecondPanelControl.HidePanelCallBackOnce = OnSecondSureBtnCallback;
                mSecondPanelControl.ShowDelectPanel();
                // The back button is unsubscribed while the confirm panel is open.
                // OnSecondSureBtnCallback resubscribes whether or not deletion is confirmed.
                UnSubscribeFromBackButtonEvent();
                return;
            default:
            	base.OnButtonClick (button);
            	return;
       }
    }

    private void OnSecondSureBtnCallback (bool sure)
    {
        SubscribeToBackButtonEvent();
        if(!sure)
        {
            return;
        }
        if(mCurClickCCBtn == null)
        {
            return;
        }
        // The message item is the grandparent of the clicked delete button's transform.
        StagramMessageItem item = mCurClickCCBtn.transform.parent.parent.GetComponent<StagramMessageItem>();
        item.DeletedItem();
        mCurClickCCBtn = null;

    }

    //返回键实现
    public override bool OnBackButtonPress()
    {
        // In star mode the back press is consumed without closing.
        if(showgetStarEffect)
        {
            return true;
        }
        ClosePopupByCloseBtn = true;
        ClosePopup();
        return true;
        
    }
}
