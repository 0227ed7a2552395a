/*
 * Dress-up category button, kept in step with every other category button through two global
 * signals. On register it stores its starting sprite and subscribes to both signals. A pointer
 * press always plays the click sound. It sets the dress controller's current category and
 * broadcasts this button's data, unless a new category item is being processed or this button is
 * already selected. Every button handles that broadcast and shows selectSprite if the category
 * name matches its own, or its stored sprite if not.
 */
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameDressupCategoryView : GameView, IPointerDownHandler
{
    [Inject]
    public TallenorUICategoryData selfCategoryData { get; set; }
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public SoundManager soundManager { get; set; }
    [Inject]
    public GameData gameData { get; set; }

    private Sprite recordSprite;
    public Sprite selectSprite;
    private Image targetImage;
    private bool isSelect;

    protected override void OnRegister()
    {
        base.OnRegister();
        targetImage = transform.GetComponent<Image>();
        recordSprite = targetImage.sprite;
        TallenorSignals.InitUICategoryButtonSignal.AddListener(InitCategoryButton);
        TallenorSignals.UICategoryButtonSelectSignal.AddListener(CategoryButtonSelectEvent);
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(CategoryButtonSelectEvent);
        TallenorSignals.InitUICategoryButtonSignal.RemoveListener(InitCategoryButton);
        base.OnUnRegister();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main);
        // The sound above plays even when this guard ignores the press.
        if (gameData.processNewCategoryItem || isSelect)
        {
            return;
        }
        dressController.currentCategory = selfCategoryData.categoryName;
        TallenorSignals.UICategoryButtonSelectSignal.Dispatch(selfCategoryData);
    }

    public void OnClick()
    {
        if (gameData.processNewCategoryItem || isSelect)
        {
            return;
        }
    }

    private void InitCategoryButton(TallenorUICategoryData pTargetData)
    {
        selfCategoryData = pTargetData;
        // Unsubscribes itself, so only the first init dispatch after register sets this button's
        // data.
        TallenorSignals.InitUICategoryButtonSignal.RemoveListener(InitCategoryButton);
    }

    private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
    {
        bool state = pTargetData.categoryName == selfCategoryData.categoryName;
        // Leaves the sprite alone when the selection state has not changed.
        if (state == isSelect)
        {
            return;
        }
        isSelect = state;
        targetImage.sprite = state ? selectSprite : recordSprite;
    }
}
