using System;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Button of the cover-shoot UI kit: a tap calls onClick and the OnButtonClick(CCButton) of the
/// CCPopupView it sits in; press and release go to OnButtonPress.
/// </summary>
public class CCButton : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    GameButtonID m_ButtonID;

    public GameButtonID ButtonID { get { return m_ButtonID; } set { m_ButtonID = value; } }
    public Action<CCButton> onClick { get; set; }

    public void OnPointerClick(PointerEventData eventData) { OnButtonClick(); }
    public void OnPointerDown(PointerEventData eventData) { OnButtonPress(true); }
    public void OnPointerUp(PointerEventData eventData) { OnButtonPress(false); }

    protected virtual void OnButtonClick()
    {
        if (onClick != null) onClick(this);
        CCPopupView popup = GetComponentInParent<CCPopupView>();
        if (popup != null) popup.ButtonClicked(this);
    }

    protected virtual void OnButtonPress(bool press) { }
}
