/*
 * Button view that grows while pressed, plays sounds and raises onClick and onPress to listeners.
 * Pointer-down plays a fixed sound and then runs OnButtonPress(true). Pointer-up runs
 * OnButtonPress(false), and a click calls onClick. Subclasses can override OnButtonPress and
 * OnButtonClick.
 */
using System;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

public class CommonButtonBase : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private Vector3 defaultScale;

    [SerializeField]
    private string mButtonName;
    public string ButtonName { get { return mButtonName; } }
    public Action<CommonButtonBase> onClick;

    public Action<CommonButtonBase,bool> onPress;

    [SerializeField]
    private bool PressAnimation=true;
    [SerializeField]
    private string soundName="1.01";

    [Inject]
    public SoundManager soundManager { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // The scale at wake is the base that press scaling multiplies, so the button returns to it
        // instead of compounding the growth.
        defaultScale = transform.localScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnButtonClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        soundManager.PlaySound(new List<string>(){ "1.01" });
        OnButtonPress(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnButtonPress(false);
    }

    protected virtual void OnButtonPress(bool press)
    {
        // onPress is raised even when PressAnimation is off; only the scaling and the soundName
        // sound are skipped.
        if (onPress != null) onPress(this, press);
        if (!PressAnimation)
            return;
        // Example: a defaultScale of (2,2,2) becomes (2.2,2.2,2.2) on press and goes back to
        // (2,2,2) on release.
        float scale = press ? 1.1f : 1f;
        if(press)
            soundManager.PlaySound(new List<string>(){ soundName });
        transform.localScale = defaultScale * scale;
    }

    protected virtual void OnButtonClick()
    {
        if (onClick != null) onClick(this);
    }
}
