/*
 * Builds the rate-us popup on top of RateusUIPopView's scale-in and scale-out animation. On
 * registration it subscribes to the shared button-id signal, plays a sound on toggle changes, and
 * sets the base close callback. Each recognized button plays a sound and starts the disappear
 * path. That path closes the modal once the animation ends and dispatches the close signal.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.Events;


using UnityEngine.UI;
/*#1016_task_002 - Show Rate Us
* Inherits RateusUIPopView for the shared appear/disappear handling.
* 
* setup pop view.
*/
public class RateusPopView : RateusUIPopView {

    #region Editor Exposed Members

    public Toggle NeverShowToggle;
    #endregion // Editor Exposed Members

    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public RateUsCloseSignal rateUsClose { get; set; }
    #region implemented abstract members of GameView

    protected  override void OnRegister ()
    {
        base.OnRegister ();

        //add button click listener. Handle button event.
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(processButtonClick); // Add listener for responding to button clicks.

		// The base class invokes this after the scale-out tween completes, or immediately when
		// there is no scale parent. Close-signal listeners therefore react only once the popup has
		// gone.
		this.OnRateUsClose = delegate()
		{

			rateUsClose.Dispatch ();
		};

        // The toggle's new value is not read here, and either value plays the click sound.
        this.NeverShowToggle.onValueChanged.AddListener(
            (bool a) => {
                soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
            });

    }

	
    protected  override void OnUnRegister ()
    {
        // Removing the listener before base cleanup stops this view from reacting to button ids
        // after it is unregistered.
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(processButtonClick); // Remove the button click listener.
        base.OnUnRegister ();
    }




    /// <summary>
    /// The three rate-us ids take the same path, and any other id falls through untouched, since
    /// the signal also carries ids meant for other views.
    /// </summary>
    void processButtonClick(TallenorUIButtonId pButtonID)
    {
        switch(pButtonID)
        {
            case TallenorUIButtonId.RateUs_Close:
                {
                    soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
                    CloseRateusPopup ();
                    break;
                }
            case TallenorUIButtonId.RateUs_Later:
                {
                    soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
                    CloseRateusPopup ();
                    break;
                }
            case TallenorUIButtonId.RateUs_RateNow:
                {
                    soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
                    CloseRateusPopup ();
                    break;
                }

            default:
                {
                    // Unhandled id.
                    break;
                }
        }
    }

    #endregion

	
	
    public void CloseRateusPopup ()
	{
		DisappearPopupView();
	}

} // class RateusPopView
