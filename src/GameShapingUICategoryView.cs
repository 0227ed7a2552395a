/*
 * Shaping category button in a single-choice group run through
 * gameData.curShapingCategorySelectSignal. That signal carries only a name, so every registered
 * shaping button reacts regardless of targetDanceStep. Pressing dispatches this button's name; the
 * matching button shows selectSprite and the others restore the sprite recorded at registration. A
 * TallenorSignals category selection also returns the button to its recorded sprite.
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
public class GameShapingUICategoryView : GameView , IPointerDownHandler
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

        gameData.curShapingCategorySelectSignal.AddListener(OnButtonSelectedEvent);

        TallenorSignals.UICategoryButtonSelectSignal.AddListener(CategoryButtonSelectEvent);

        targetImage = GetComponent<Image>();

        recordSprite = targetImage.sprite;
    }
     
    /// <summary>
    /// Raises the un register event.
    /// </summary>
    protected override void OnUnRegister()
    {
        gameData.curShapingCategorySelectSignal.RemoveListener(OnButtonSelectedEvent);

        TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(CategoryButtonSelectEvent);

        base.OnUnRegister();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The sound plays before the enable and selection checks, so disabled or already selected
        // buttons still make it.
        soundManager.PlaySound(CustomSoundMapping.Map.BuildingButtonClick, SoundLayer.Main, false);

        if (enableClick == false)
        {
            return;
        }

        if (isSelect == true)
        {
            return;
        }

        // The shared press signal carries only the name and goes out before the selection
        // broadcast.
        gameData.curDanceButtonUIPressSignal.Dispatch(selfName);

        gameData.curShapingCategorySelectSignal.Dispatch(selfName);
    }

    private void OnButtonSelectedEvent(string pTargetName)
    {
        // Empty names are ignored, leaving every button's state unchanged.
        if (string.IsNullOrEmpty(pTargetName) == true)
        {
            return;
        }

        isSelect = pTargetName == selfName;

        targetImage.sprite = (isSelect == true) ? selectSprite : recordSprite;

        // This is the only place targetDanceStep is used: selecting a button whose step is
        // PlayDance clears IsTeachStep.
        if (isSelect == true && targetDanceStep == DanceStep.PlayDance)
        {
            gameData.IsTeachStep = false;
        }
    }

    /// <summary>
    /// Any category selection from TallenorSignals clears this button, whatever data it carries.
    /// </summary>
    private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
    {
        // isSelect is also cleared, so the next press on this same button dispatches again.
        isSelect = false;
        targetImage.sprite = recordSprite;
    }
}
//---------------------------------------------------------------------
