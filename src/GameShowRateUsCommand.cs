/*
 * Shows the rate-us popup through the modality manager only when the service's NeverShow flag is
 * off and the record state allows rating; otherwise it dispatches the close signal at once, so
 * listeners continue as if the popup were dismissed.
 */
using UnityEngine.Events;
using TabTale;

public class GameShowRateUsCommand : strange.extensions.command.impl.Command
{
	[Inject]
	public IModalityManager modalityManager { get; set; }
	[Inject]
	public IRateUsService rateUsService { get; set; }
	[Inject]
	public RateUsCloseSignal rateUsClosesignal  { get; set; }
	[Inject]
	public GameRecordStateModel recordStateModel { get; set; }

	string mTargetPrefabName = "Commons/RateUsPrefab";

	#region implemented abstract members of Command

	public override void Execute ()
	{
		// The cast needs the injected service to be a RateUsService, because any other
		// implementation throws InvalidCastException here.
		var real_rateUsService = ((RateUsService)rateUsService);

		if (real_rateUsService.NeverShow == false && recordStateModel.getCanRateus() == true) {

			modalityManager.Add (new AppModalHandle(mTargetPrefabName, IModalMaskType.NonMasked), true,false);

		} else {

			rateUsClosesignal.Dispatch ();

		}


	}

	#endregion
}
