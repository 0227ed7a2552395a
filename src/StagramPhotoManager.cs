/*
 * Runs a sticker editor over a screenshot. On Start it captures the main camera at a 4:3 ratio,
 * shows the result as the main photo, and wires each palette sticker so that dropping it parents
 * it to the photo and puts a fresh copy back in the palette. The selected sticker gets a border,
 * and dragging the border's handle scales and rotates the sticker around its screen position.
 * Saving hides the border, captures the photo area through the dialog camera, writes a PNG to the
 * persistent data folder, records it in the Stagram state model and dispatches the save signal;
 * the save-over signal closes the popup. Multi-touch is turned off while the popup listens and
 * restored afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using TabTale;

public class StagramPhotoManager : CommonPopupBase
{
    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public SaveImageSignal m_SavePhotoSingal { get; set; }

    [Inject]
    public SaveImageOverSignal saveImageOverSignal { get; set; }

    [Inject]
    public StagramStateModel m_StagramStateModel { get; set; }

    [Inject]
    public GameMainController gameMainController { get; set; }

    [Inject]
    public GameData mData { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    private UnityEngine.Camera m_MainCamera;
    private string m_PhotoName;
    private Image m_sticker;
    [SerializeField]
    private GameObject stickerParent;
    [SerializeField]
    private Image m_MainPhoto;
    [SerializeField]
    private Transform mDragPanel;
    [SerializeField]
    private GameObject mTipsPanel;
    [SerializeField]
    private GameObject mGuideSpin;
    [SerializeField]
    private GameObject mGuideZoom;
    private Texture2D m_ShotTexture;
    private string m_SavePath;
    /// <summary>
    /// Width-to-height ratio passed to the screenshot helper; 1.3333334 is 4:3.
    /// </summary>
    private float ratio;
    /// <summary>
    /// Screenshot pixels per UI unit of the main photo; for example, a 1024-pixel-wide shot in a
    /// 512-unit-wide image gives 2.
    /// </summary>
    private float imageScale;
    private string m_SaveImageName;
    /// <summary>
    /// When true, Start hooks each sticker's first drag to hide the tips panel and shows the tips
    /// after one second.
    /// </summary>
    bool mEnableGuide;
    private GameObject mPhotoRootPanel;
    private Mask mPhotoMask;
    private Texture2D mFinalTexture;
    [SerializeField]
    private GameObject mSelectBorder;
    [SerializeField]
    private BoaderDragControl mBoaderDragControl;
    private bool HaveShowTips;
    /// <summary>
    /// Set once the user has rotated or zoomed a sticker; OnStickerDragEnd then hides the matching
    /// guide.
    /// </summary>
    private bool isGuideSpin;
    private bool isGuideZoom;
    private GameObject _mcurSelectSticker;
    /// <summary>
    /// Camera that renders the dialog canvas, found by name in Start; it places the selected
    /// sticker on screen and makes the final capture.
    /// </summary>
    private Camera rendercamera;
    /// <summary>
    /// Palette page, kept in 0..maxPage; each page moves the palette 600 units in local Y.
    /// </summary>
    private int curTipPage;
    /// <summary>
    /// Multi-touch setting from before the popup turned it off, restored in RemoveListeners.
    /// </summary>
    private bool recordTouch;
    private bool isUGUITouched;
    private bool haveScale;
    private bool haveRote;
    private bool m_SavePhoto;
    private static Dictionary<string, int> bkk;
    private int maxPage = 2;

    [HideInInspector]
    public GameObject mCurSelectSticker
    {
        get
        {
            return _mcurSelectSticker;
        }
        set
        {
            _mcurSelectSticker = value;
            if (!HaveShowTips)
            {
                HaveShowTips = true;
                ShowTips();
            }
            if (value == null)
            {
                removeStickerBorder();
            }
            else
            {
                SetSlectBorderTran(value);
            }
        }
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        saveImageOverSignal.AddListener(ClosePopup);
        if (mBoaderDragControl != null)
        {
            // Dragging the border handle drives scaling and rotation of the selected sticker.
            mBoaderDragControl.OnDragMoveUpdate += ContrlSelectSticker;
            mBoaderDragControl.OnDrageEndCallBack += OnStickerDragEnd;
        }
        recordTouch = Input.multiTouchEnabled;
        // Only single touch is allowed while the editor is listening.
        Input.multiTouchEnabled = false;
    }

    private void OnStickerDragEnd()
    {
        if (isGuideSpin && mGuideSpin.activeSelf)
        {
            mGuideSpin.SetActive(false);
        }
        if (isGuideZoom && mGuideZoom.activeSelf)
        {
            mGuideZoom.SetActive(false);
        }
    }

    public void removeStickerBorder()
    {
        // The border goes back under the popup before it is hidden, so destroying the sticker it
        // sat on does not destroy the border with it.
        mSelectBorder.transform.SetParent(transform);
        mSelectBorder.SetActive(false);
    }

    public void ContrlSelectSticker(PointerEventData eventData, Vector2 startpos)
    {
        if (mCurSelectSticker != null)
        {
            // Two vectors are taken from the sticker's screen position to the pointer: one for now
            // and one for a drag step earlier.
            var curpos = rendercamera.WorldToScreenPoint(mCurSelectSticker.transform.position);
            Vector2 selfPos = eventData.position - new Vector2(curpos.x, curpos.y);
            var last = (selfPos - eventData.delta);
            var oldscale = mCurSelectSticker.transform.localScale.x;
            // Scale follows the change in distance from the sticker's centre; for example, a
            // pointer moving from 100 to 120 pixels away multiplies the scale by 1.2, and the
            // result is clamped to 0.5..3.
            var scalefator = selfPos.magnitude / last.magnitude;
            if (scalefator != 1)
            {
                isGuideZoom = true;
            }
            var tmpScale = scalefator * mCurSelectSticker.transform.localScale.x;
            tmpScale = Mathf.Clamp(tmpScale, 0.5f, 3f);
            mCurSelectSticker.transform.localScale = Vector3.one * tmpScale;

            // The angle between the two vectors comes from the dot product and is converted to
            // degrees; its sign comes from comparing their slopes, y/x.
            float dot = Vector2.Dot(selfPos.normalized, last.normalized);

            float acos = Mathf.Acos(dot);
            if (last.y / last.x > selfPos.y / selfPos.x)
            {
                acos = (-180f / Mathf.PI) * acos;
            }
            else
            {
                acos = (180f / Mathf.PI) * acos;
            }
            if (acos != 0)
            {
                isGuideSpin = true;
            }
            // Acos returns NaN if rounding pushes the dot product past 1 or -1, and this check is
            // placed to catch that before Rotate.
            if (!acos.IsNumber())
            {
                return;
            }
            var euler = new Vector3(0, 0, acos);
            mCurSelectSticker.transform.Rotate(euler);
        }
    }

    protected override void RemoveListeners()
    {
        saveImageOverSignal.RemoveListener(ClosePopup);
        if (m_ShotTexture != null)
        {
            m_ShotTexture = null;
        }
        if (mFinalTexture != null)
        {
            mFinalTexture = null;
        }
        // Restores the multi-touch setting saved in AddListeners and lifts the popup's touch
        // block.
        Input.multiTouchEnabled = recordTouch;
        SetTouchEable(true);
        Resources.UnloadUnusedAssets();
        base.RemoveListeners();
    }
    protected void ShowTips()
    {
    }

    protected override void Start()
    {
        base.Start();
        // The screenshot is taken first, from the main camera, before the palette and tips panel
        // are changed.
        CaptureScreenshot();
        mTipsPanel.SetActive(false);
        foreach (var child in stickerParent.transform.GetChildren())
        {
            if (child.GetComponent<CommonButtonBase>() != null)
            {
                continue;
            }

            // Children with a button are skipped; every other child must carry DragStickerItem,
            // and its end-of-drag callback places it on the photo.
            DragStickerItem pMoveVar = child.gameObject.GetComponent<DragStickerItem>();
            pMoveVar.endDragOnceCallBack = SetTickerParentAndGenerNewTicker;
            if (mEnableGuide)
            {
                pMoveVar.StartDragCallBack = StartDrag;
            }
            pMoveVar.mDragPanel = mDragPanel;
            pMoveVar.mPhotoManager = this;
        }
        // The photo's grandparent is the panel scaled for the final capture, and its parent holds
        // the mask that clips the stickers.
        mPhotoRootPanel = m_MainPhoto.transform.parent.parent.gameObject;
        mPhotoMask = m_MainPhoto.transform.parent.GetComponent<Mask>();
        if (mEnableGuide)
        {
            StartCoroutine(showGuide());
        }

        // The palette is placed at page 0's Y of -150 and the grid layout is turned off, so the
        // palette can then be moved freely and new copies placed by position.
        stickerParent.transform.localPosition = new Vector3(stickerParent.transform.localPosition.x, -150, stickerParent.transform.localPosition.z);
        stickerParent.GetComponent<GridLayoutGroup>().enabled = false;
        mSelectBorder.SetActive(false);
        // The border's top-left button is routed to OnButtonClick, where the button's name picks
        // the action.
        mSelectBorder.transform.FindChild("left_top_btn").GetComponent<CommonButtonBase>().onClick = OnButtonClick;
        mGuideSpin.SetActive(false);
        mGuideZoom.SetActive(false);
        var camobj = GameObject.Find("DialogCanvas Camera");
        if (camobj != null)
        {
            rendercamera = GameObject.Find("DialogCanvas Camera").GetComponent<Camera>();
        }
    }

    private IEnumerator showGuide()
    {
        yield return new WaitForSeconds(1);
        mTipsPanel.SetActive(mEnableGuide);
    }
    private void SetSlectBorderTran(GameObject go)
    {
        mSelectBorder.SetActive(true);
        mSelectBorder.transform.SetParent(go.transform);
        mSelectBorder.transform.localPosition = Vector3.zero;
        mSelectBorder.GetComponent<RectTransform>().SetSize(go.GetComponent<RectTransform>().GetSize());
        mSelectBorder.transform.localScale = Vector3.one * 1.1f;
        mSelectBorder.transform.localRotation = Quaternion.identity;
    }

    private void StartDrag()
    {
        if (mEnableGuide == true)
        {
            mEnableGuide = false;
            mTipsPanel.SetActive(false);
        }
    }

    private void CaptureScreenshot()
    {
        ratio = 1.3333334f;
        m_MainCamera = UnityEngine.Camera.main;
        m_ShotTexture = CommonKit.GetScreenShot(ratio, m_MainCamera);
        SetPhoto();
    }

    private void CaptureSceenOnUI()
    {
        // An override-sorting canvas is added if missing, so the photo panel gets its own sorting
        // during the capture; it is destroyed afterwards.
        var canvas = mPhotoRootPanel.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = mPhotoRootPanel.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        // With the mask off and the panel scaled by 1.48 and moved to the origin, the dialog
        // camera captures it at 4:3; scale, position and mask are then restored.
        mPhotoMask.enabled = false;
        var oldscale = mPhotoRootPanel.transform.localScale;
        mPhotoRootPanel.transform.localScale = Vector3.one * 1.48f;
        var oldpos = mPhotoRootPanel.transform.position;
        mPhotoRootPanel.transform.position = Vector3.zero;
        mFinalTexture = CommonKit.GetScreenShot(1.3333334f, rendercamera);
        Destroy(canvas);
        mPhotoRootPanel.transform.localScale = oldscale;
        mPhotoRootPanel.transform.position = oldpos;
        mPhotoMask.enabled = true;
    }

    private void FinishGuideTips(GameObject pObj)
    {
        if (!pObj.activeSelf) return;
        pObj.SetActive(false);
    }

    private void SetPhoto()
    {
        var sprite = CommonKit.TextureToSprite(m_ShotTexture);
        m_MainPhoto.sprite = sprite;
        imageScale = m_ShotTexture.width / m_MainPhoto.rectTransform.GetWidth();
    }

    protected override void OnButtonClick(CommonButtonBase button)
    {
        switch (button.ButtonName)
        {
            case "Save_Photo":
                // The flag is set before saving, so OnDelayClose later asks for the Stagram view.
                m_SavePhoto = true;
                SaveImageAndRecord();
                // SaveImageAndRecord has just set m_SavePath, so the signal carries the new file's
                // full path.
                m_SavePhotoSingal.Dispatch(m_SavePath);
                break;
            case "Arrow_Up":
                GridPrevClick();
                break;
            case "Arrow_Down":
                GridNextClick();
                break;
            case "Deleted_Sticker":
                DeletedStikcerCur();
                break;
            default:
                base.OnButtonClick(button);
                break;
        }
    }

    private void DeletedStikcerCur()
    {
        if (mCurSelectSticker == null) return;
        StartCoroutine(deletedAnim());
    }

    private IEnumerator deletedAnim()
    {
        // Touch is blocked and the border detached before the sticker shrinks. The wait uses real
        // time, matching the tween's ignored time scale, so it also ends while the game is paused.
        SetTouchEable(false);
        removeStickerBorder();
        LeanTween.scale(mCurSelectSticker, Vector3.zero, 0.3f).setIgnoreTimeScale(true);
        var startT = Time.realtimeSinceStartup;
        var durTime = startT + 0.3f;
        while (Time.realtimeSinceStartup < durTime)
        {
            yield return new WaitForEndOfFrame();
        }
        SetTouchEable(true);

        Destroy(mCurSelectSticker);
        // Assigning null afterwards hides the border through the property.
        mCurSelectSticker = null;
    }

    private void SendButtonFlurry(string value)
    {
    }

    public override bool OnBackButtonPress()
    {
        SendButtonFlurry("X_buton");
        return base.OnBackButtonPress();
    }

    private void GridNextClick()
    {
        if (stickerParent != null)
        {
            curTipPage++;
            curTipPage = Mathf.Clamp(curTipPage, 0, maxPage);
            // Page 0 sits at -150, page 1 at 450 and page 2 at 1050.
            var tarpos = -150 + curTipPage * 600;
            LeanTween.moveLocalY(stickerParent, tarpos, 0.3f).setIgnoreTimeScale(true);
            StartCoroutine(TouchEnable(0.3f));
        }
    }

    private void GridPrevClick()
    {
        if (stickerParent != null)
        {
            curTipPage--;
            curTipPage = Mathf.Clamp(curTipPage, 0, maxPage);
            var tarpos = -150 + curTipPage * 600;
            LeanTween.moveLocalY(stickerParent, tarpos, 0.3f).setIgnoreTimeScale(true);
            StartCoroutine(TouchEnable(0.3f));
        }
    }

    private IEnumerator TouchEnable(float tTime)
    {
        // The extra 0.05 seconds keeps input off until just after the 0.3-second tween.
        tTime += 0.05f;
        m_MainControl.SetTouchEnable(false);
        var startT = Time.realtimeSinceStartup;
        float pTimeDuration = startT + tTime;
        while (Time.realtimeSinceStartup < pTimeDuration)
        {
            yield return new WaitForEndOfFrame();
        }
        m_MainControl.SetTouchEnable(true);
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
        // Clearing the selection detaches the border from whichever sticker it is on.
        mCurSelectSticker = null;
        if (m_SavePhoto)
        {

        }
        else if (File.Exists(m_SavePath))
        {
            File.Delete(m_SavePath);
        }
    }

    protected void SaveImageAndRecord()
    {
        // Deselecting first hides the border, so it does not appear in the capture.
        mCurSelectSticker = null;
        CaptureSceenOnUI();

        byte[] pic = mFinalTexture.EncodeToPNG();
        string pUserName = string.Empty;

        // The name joins the user name, the word shot and the time from RecordCurTime, with a .png
        // extension.
        m_SaveImageName = string.Format("{0}_shot_{1}.png", pUserName, CommonKit.RecordCurTime());
        string savePath = Application.persistentDataPath + "/" + m_SaveImageName;

        File.WriteAllBytes(savePath, pic);
        m_SavePath = savePath;

        // The model receives the bare file name, while the signal gets the full path.
        m_StagramStateModel.AddItem(m_SaveImageName, false);
    }

    private void SetTickerParentAndGenerNewTicker(GameObject go, Vector3 pos)
    {
        // The dropped sticker becomes a child of the photo, so it is masked and captured with it,
        // and a copy takes its place in the palette.
        go.transform.SetParent(m_MainPhoto.gameObject.transform);

        GameObject child = CommonKit.AddChild(stickerParent, go);
        child.name = go.name;
        child.GetComponent<DragStickerItem>().endDragOnceCallBack = SetTickerParentAndGenerNewTicker;
        child.transform.position = pos;
        // The copy starts flat in Y and grows to full height over 0.3 seconds.
        child.transform.localScale = new Vector3(1, 0, 1);
        LeanTween.scaleY(child, 1, 0.3f).setIgnoreTimeScale(true);
        mCurSelectSticker = go;
    }

    /// <summary>
    /// Blends each sticker on the photo into m_ShotTexture, pixel by pixel.
    /// </summary>
    private void GenerStickerOnPhoto()
    {
        for (int j = 0; j < m_MainPhoto.transform.childCount; j++)
        {
            Texture2D tex = m_MainPhoto.transform.GetChild(j).GetComponent<Image>().sprite.texture;
            Texture2D tex1 = (Texture2D)Instantiate(tex);
            // A sticker's size in screenshot pixels is its texture size times imageScale times its
            // own scale.
            float realimageScale = imageScale * m_MainPhoto.transform.GetChild(j).localScale.x;
            // Resize only changes the dimensions; the pixels are refilled below by bilinear
            // sampling of the source texture.
            tex1.Resize((int)(tex1.width * realimageScale), (int)(tex1.height * realimageScale));
            Color[] tpxs = new Color[tex1.width * tex1.height];
            for (int y = 0; y < tex1.height; y++)
            {
                for (int x = 0; x < tex1.width; x++)
                {
                    // xFrac and yFrac run from 0 to 1 across the target, so x = 0 and x = width-1
                    // sample the source's left and right edges; a power of 1 leaves them
                    // unchanged.
                    float xFrac = x * 1.0F / (tex1.width - 1);
                    float yFrac = y * 1.0F / (tex1.height - 1);
                    float powX = Mathf.Pow(xFrac, 1);
                    float powY = Mathf.Pow(yFrac, 1);
                    tpxs[y * tex1.width + x] = tex.GetPixelBilinear(powX, powY);
                }
            }
            tex1.SetPixels(tpxs);
            tex1.Apply();
            // Local position is measured from the photo's centre, so half the shot is added and
            // half the sticker subtracted to get the sticker's bottom-left corner in pixels.
            int pictureX = (int)(m_MainPhoto.transform.GetChild(j).localPosition.x * imageScale + m_ShotTexture.width / 2 - tex1.width / 2);
            int pictureY = (int)(m_MainPhoto.transform.GetChild(j).localPosition.y * imageScale + m_ShotTexture.height / 2 - tex1.height / 2);
            int checkX;
            // The overlap is clipped to the shot. In a 1000-wide shot, a 200-wide sticker at x =
            // 900 keeps 100 columns, and at x = -50 it keeps 150 columns, starting at its own
            // column 50.
            if (pictureX > 0)
            {
                checkX = pictureX + tex1.width <= m_ShotTexture.width ? tex1.width : m_ShotTexture.width - pictureX;
            }
            else
            {
                checkX = tex1.width + pictureX;
            }
            int checkY;
            if (pictureY > 0)
            {
                checkY = pictureY + tex1.height <= m_ShotTexture.height ? tex1.height : m_ShotTexture.height - pictureY;
            }
            else
            {
                checkY = tex1.height + pictureY;
            }

            // The same clipped rectangle is read from the shot and from the sticker, offset into
            // the sticker where it sticks out to the left or below.
            Color[] mShotpixels = m_ShotTexture.GetPixels(Mathf.Max(pictureX, 0), Mathf.Max(pictureY, 0), checkX, checkY);
            Color[] mStickerpixels = tex1.GetPixels(Mathf.Max(-pictureX, 0), Mathf.Max(-pictureY, 0), checkX, checkY);
            for (int t = 0; t < mShotpixels.Length; t++)
            {
                // Source-over blend using the sticker's alpha; for example, alpha 0.25 takes a
                // quarter of the sticker colour and three quarters of the shot.
                float part1 = mStickerpixels[t].a;
                float part2 = 1 - part1;
                mShotpixels[t].r = mStickerpixels[t].r * part1 + mShotpixels[t].r * part2;
                mShotpixels[t].g = mStickerpixels[t].g * part1 + mShotpixels[t].g * part2;
                mShotpixels[t].b = mStickerpixels[t].b * part1 + mShotpixels[t].b * part2;

                mShotpixels[t].a = part1 + mShotpixels[t].a * part2;
            }
            m_ShotTexture.SetPixels(Mathf.Max(pictureX, 0), Mathf.Max(pictureY, 0), checkX, checkY, mShotpixels);
            tex1 = null;
        }

    }

    public override void OnDelayClose()
    {
        if (m_SavePhoto)
        {
            // After a save, closing marks the Stagram view to be shown and dispatches the
            // save-and-close signal.
            mData.mNeedShowStagram = true;
            mData.mSaveAndClosePhotoSignal.Dispatch();
        }
        base.OnDelayClose();
        gameMainController.SetTouchEnable(true);
    }

    protected override float Hide()
    {
        // Touch stays blocked while the popup hides and is re-enabled in OnDelayClose.
        gameMainController.SetTouchEnable(false);
        return base.Hide();
    }
    protected override void SetTouchEable(bool enable)
    {
        base.SetTouchEable(enable);
        // The popup's touch state is mirrored to the game controller.
        gameMainController.SetTouchEnable(enable);
    }
}
