/*
 * Category button for one DanceStep that belongs to a single-choice group run through
 * gameData.curDanceCategorySelectSignal. A click dispatches the step and this button's name. Every
 * registered button with the same step receives it; only the one whose name matches shows
 * selectSprite, and the others restore the sprite their Image had at registration.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

//---------------------------------------------------------------------
/// <summary>
/// Game view mouse down.
/// </summary>
public class DanceUICategoryView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private DanceStep targetDanceStep;

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    private Sprite recordSprite;

    public Sprite selectSprite;

    [SerializeField]
    private string selfName = string.Empty;

    public bool enableClick = true;

    private Image targetImage;

    private bool isSelect = false;

    protected override void OnRegister()
    {
        base.OnRegister();

        gameData.curDanceCategorySelectSignal.AddListener(OnButtonSelectedEvent);

        targetImage = GetComponent<Image>();

        // Captured once at registration and used as the unselected look.
        recordSprite = targetImage.sprite;
    }

    /// <summary>
    /// Raises the un register event.
    /// </summary>
    protected override void OnUnRegister()
    {
        gameData.curDanceCategorySelectSignal.RemoveListener(OnButtonSelectedEvent);

        base.OnUnRegister();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Reports every press, even when clicks are disabled or the button is already selected.
        gameData.curDanceButtonUIPressSignal.Dispatch(selfName);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enableClick == false)
        {
            return;
        }

        // The click sound still plays when this button is already selected; only the dispatch is
        // skipped.
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);

        if (isSelect == true)
        {
            return;
        }

        gameData.curDanceCategorySelectSignal.Dispatch(targetDanceStep, selfName);
    }

    private void OnButtonSelectedEvent(DanceStep pStep, string pTargetName)
    {
        // A dispatch with an empty name changes no button, so it can signal a step without
        // altering selection.
        if (pStep != targetDanceStep || string.IsNullOrEmpty(pTargetName) == true)
        {
            return;
        }

        isSelect = pTargetName == selfName;

        targetImage.sprite = (isSelect == true) ? selectSprite : recordSprite;

        // Selecting a PlayDance category ends the teach step.
        if (isSelect == true && targetDanceStep == DanceStep.PlayDance)
        {
            gameData.IsTeachStep = false;
        }
    }
}
//---------------------------------------------------------------------
