/*
 * Displays one saved photo entry: the avatar, a time label, a like count and the photo itself,
 * read from the persistent data folder. Assigning ItemMessage fills the text at once and starts a
 * coroutine that loads the photo. Subclasses hook in through OnSetItemMessage and UpdateUV.
 * Textures made for the photo are destroyed when replaced and when the view unregisters.
 * DeletedItem shrinks the row vertically and then reports its ID once through
 * OnDeletedCallBackOnce.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TabTale;

public class StagramMessageItem : GameView
{
    protected StagramItemData itemMessage;
    /// <summary>
    /// Passed to OnDeletedCallBackOnce after the delete animation, so the owner can tell which row
    /// went away.
    /// </summary>
    public int ID;
    [SerializeField]
    private Image AvatarImage;
    public System.Action<int> OnDeletedCallBackOnce;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text peoplelikeText;
    [SerializeField]
    protected RawImage stagramMainImage;
    public CommonButtonBase deletedBtn;
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    private Coroutine loadImage;

    public StagramItemData ItemMessage
    {
        set
        {
            // The old photo texture is destroyed here when the new data points at a different
            // file; otherwise it stays until the new read replaces it.
            if (itemMessage != null && itemMessage.imageUrl != value.imageUrl &&
                stagramMainImage.texture != null)
            {
                Destroy(stagramMainImage.texture);
                Resources.UnloadUnusedAssets();
            }
            itemMessage = value;
            timeText.text = CommonKit.GetTimeTitle(itemMessage.time);
            string pMessageUnit = GameLocalization.Get("txt_mobile_likes");
            // Two spaces separate the count from the localized unit; for example, 12 gives "12  "
            // followed by the unit text.
            peoplelikeText.text = itemMessage.peopleLikeNum + "  " + pMessageUnit;
            // The text fields update at once; the photo appears when the asynchronous file read
            // finishes. A read still running for earlier data is stopped.
            if (loadImage != null)
                StopCoroutine(loadImage);
            loadImage = StartCoroutine(LoadImage(itemMessage.imageUrl));
            OnSetItemMessage();
        }
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        // The avatar load starts on registration, separately from the photo, and ends in
        // ProcessImageDownloadFinished.
        StartCoroutine(setPlayerIcon());
    }

    protected override void OnUnRegister()
    {
        if (stagramMainImage.texture != null)
        {
            Destroy(stagramMainImage.texture);
        }
        Resources.UnloadUnusedAssets();
        base.OnUnRegister();
    }

    protected virtual void OnSetItemMessage()
    {
    }

    private IEnumerator LoadImage(string imageName)
    {
        string path = CommonKit.AssetpersistentDataRootUrl +
                      imageName;
        WWW image = new WWW(path);

        yield return image;
        if (image.error == null)
        {
            // Each read of image.texture makes a new texture, so it is read once.
            Texture2D pTexture = image.texture;
            UpdateUV(pTexture);
            // The previous texture is destroyed before the new one is assigned, so repeated
            // assignments do not keep old textures alive.
            if (stagramMainImage.texture != null)
                Destroy(stagramMainImage.texture);
            stagramMainImage.texture = pTexture;
        }
        // Disposed on both the success and the error path once the read has finished.
        image.Dispose();
    }

    protected virtual void UpdateUV(Texture2D texture)
    {

    }

    private IEnumerator setPlayerIcon()
    {
        string pImagePath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePath);
        yield return StartCoroutine(pluginManager.ProcessDownloadImage(pImagePath, ProcessImageDownloadFinished));
    }

    private void ProcessImageDownloadFinished(Texture2D pTex)
    {
        if (pTex != null)
        {
            // The sprite covers the whole texture with its pivot at the bottom-left corner, and
            // the image is then sized to 80 by 80 units whatever the texture's size.
            AvatarImage.sprite = Sprite.Create(pTex, new Rect(0, 0, pTex.width, pTex.height), Vector2.zero);
            AvatarImage.GetComponent<RectTransform>().SetSize(new Vector2(80f, 80f));
        }
    }
    public void DeletedItem()
    {
        StartCoroutine(DeletedItemAnim());
    }

    private IEnumerator DeletedItemAnim()
    {
        // The delete button is disabled for the 0.3-second shrink so it cannot start a second
        // animation.
        deletedBtn.enabled = false;
        LeanTween.scaleY(gameObject, 0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        if (OnDeletedCallBackOnce != null)
        {
            // The callback is cleared after use, so the ID is reported once per assignment.
            OnDeletedCallBackOnce(ID);
            OnDeletedCallBackOnce = null;
        }
    }
}
