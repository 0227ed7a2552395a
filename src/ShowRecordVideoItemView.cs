using UnityEngine;
using UnityEngine.UI;
using TabTale;

/// <summary>
/// One saved show in the map's list of the player's shows (ShowRecordVideoUIPopupView). The item
/// just made takes the record index the popup dispatches right after parenting it, once; a tap
/// plays that record over the map, the way the leaderboard's own row plays one.
/// </summary>
public class ShowRecordVideoItemView:GameView {

	[Inject]
	public GameRecordStateModel recordStateModel{get;set;}
	[Inject]
	public GameData gameData{get;set;}

	private int recordIndex;

	protected override void OnRegister ()
	{
		base.OnRegister ();
		gameData.initRecordVideoItemSignal.AddOnce (InitVideoItem);
		GetComponent<Button>().onClick.AddListener(PlayRecordVideo);
	}

	void InitVideoItem(int pIndex)
	{
		recordIndex = pIndex;
	}

	void PlayRecordVideo()
	{
		gameData.playRecordVideoSignal.Dispatch(recordStateModel.ShowRecordList[recordIndex], false);
	}
}
