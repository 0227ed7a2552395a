using TabTale;
using UnityEngine.EventSystems;

/// <summary>
/// An item of a dance menu (the "UIPrefabs/Show_Items_*" prefabs): a tap selects it by its object
/// name for its step (curDanceItemSelectSignal), which the stage models and the effects listen to.
/// </summary>
public class DanceUIItemView : GameView, IPointerClickHandler
{
    public DanceStep targetDanceStep;

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    public void OnPointerClick(PointerEventData eventData)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
        gameData.curDanceItemSelectSignal.Dispatch(targetDanceStep, gameObject.name);
    }
}
