/*
 * Thumbnail button for one result photo that reports its click back to the popup through the
 * onPhotoClick delegate and shows or hides its selection highlight.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CSResultItem : CCButton
{
    [SerializeField]
    CoverPhotoID m_PhotoID;
    [SerializeField]
    GameObject m_Selected;
    /// <summary>
    /// Starts as a no-op so that a click with no subscriber does nothing instead of throwing.
    /// </summary>
    public System.Action<CSResultItem> onPhotoClick = t => { };
    public CoverPhotoID PhotoID
    {
        get
        {
            return m_PhotoID;
        }
    }
    public void SetSprite(Sprite _sprite)
    {
        // Needs an Image on the same object.
        Image image = GetComponent<Image>();
        image.sprite = _sprite;
    }
    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onPhotoClick(this);
    }
    public void SetSelected(bool enable)
    {
        m_Selected.SetActive(enable);
    }
}
