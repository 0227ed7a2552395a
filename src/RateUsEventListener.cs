/*
 * Editor-wired button handlers for the rate-us popup: close, later and rate-now each play the same
 * sound and dispatch the rate-us close signal, so listeners cannot tell the three buttons apart.
 */
using System.Collections.Generic;
using TabTale;

/*#1016_task_002 - Show Rate Us.
 * 
 * ScriptName: RateUsEventListener
 * Handle button event, from editor.
 */

public class RateUsEventListener : GameView
{

    [Inject]
    public RateUsCloseSignal rateUsClose { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

	protected override void Awake ()
	{
		base.Awake ();
	}

	
	public void RateUsClose()
	{
        soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
		rateUsClose.Dispatch();
	}
	
	
	public void RateUsLater()
	{
        soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
        rateUsClose.Dispatch();
	}
	
	
	public void RateUsNow()
	{
        soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
        rateUsClose.Dispatch();
	}	
}
