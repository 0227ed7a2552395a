using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

//---------------------------------------------------------------------
/// <summary>
/// Auto destroy  UI view.
/// </summary>
public class AutoDestoryUIView : GameView, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The target destory object.
    /// </summary>
    public GameObject targetDestoryObj;

    /// <summary>
    /// The record time.
    /// </summary>
    private float recordTime;

    /// <summary>
    /// The delay time.
    /// </summary>
    public float delayTime = 2.0f;

    /// <summary>
    /// The target move position.
    /// </summary>
    public Vector3 toPos = Vector3.zero;

    /// <summary>
    /// Slides targetDestoryObj to toPos and destroys it after delayTime seconds with no pointer
    /// over it; hovering pauses the timer.
    /// </summary>
    public bool afterMove = false;

    /// <summary>
    /// The target danceStep.
    /// </summary>
    public DanceStep targetDanceStep;
    /// <summary>
    /// The worked.
    /// </summary>
    private bool worked = false;
    [Inject]
    public GameData gameData { get; set; }

    /// <summary>
    /// Raises the register event.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        // Deadline in game time; the countdown starts again on each pointer exit.
        recordTime = Time.time + delayTime;
    }

    /// <summary>
    /// Raises the un register event.
    /// </summary>
    protected override void OnUnRegister()
    {
        targetDestoryObj = null;
        base.OnUnRegister();
    }

    private void Update()
    {
        if (worked == true)
        {
            return;
        }

        if (recordTime < Time.time)
        {
            // Set first so the slide and the dispatch happen only once per countdown.
            worked = true;
            // The slide takes 0.2 s with afterMove and 0.1 s without.
            float tTime = (afterMove == true) ? 0.2f : 0.1f;

            LeanTween.moveLocal(targetDestoryObj, toPos, tTime).setDestroyOnComplete(true);

            // "none" matches no button name, so every category button for this step shows as
            // unselected.
            gameData.curDanceCategorySelectSignal.Dispatch(targetDanceStep, "none");
        }
    }  

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering stops the countdown; if this comes after the slide began, the exit below would
        // start the slide again.
        worked = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        recordTime = Time.time + delayTime;
        worked = false;
    }
}
//---------------------------------------------------------------------
