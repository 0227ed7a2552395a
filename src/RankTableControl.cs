/*
 * Highlights one rank table among several. Each instance listens to a shared selection signal that
 * carries an index, and restyles itself as selected when that index equals its own tableIndex, or
 * unselected otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using strange.extensions.signal.impl;

public class RankTableControl : GameView
{
	#region Instance Members

	public int tableIndex;
	public Image tableBg;
	public Text tabletitle;
	/// <summary>
	/// Index 0 holds the unselected background and index 1 the selected one, so at least two
	/// sprites are needed.
	/// </summary>
	public Sprite[] tablebgs;
	public Image trophyIcon;
	Color defultcolor = Color.white;
	Color selectColor = new Color (1f, 250f / 255f, 88f / 255f, 1f);
	#endregion // Instance Members

	[Inject]
	public GameData gamedata{ get; set; }
	#region Overriden Members
	protected override void AddListeners ()
	{
		base.AddListeners();
		gamedata.rankTableSelectSignal.AddListener (selectTable);
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners();
		gamedata.rankTableSelectSignal.RemoveListener (selectTable);
	}

	#endregion // Overriden Members

	/// <summary>
	/// Runs in every listening instance on each dispatch: matches take sprite 1 and the select
	/// color, and the trophy is scaled to 1.1 and moved to local Y 3.1. Others revert to scale 1
	/// and Y 6.4, and SetNativeSize refits the image to its new sprite.
	/// </summary>
	void selectTable(int index){
		if (tableIndex == index) {
			tableBg.sprite = tablebgs [1];
			tabletitle.color = selectColor;
			tableBg.SetNativeSize ();
			LeanTween.scale (trophyIcon.gameObject,Vector3.one * 1.1f, 0.2f);
			LeanTween.moveLocalY (trophyIcon.gameObject, 3.1f, 0.2f);
		} else {
			tableBg.sprite = tablebgs [0];
			tabletitle.color = defultcolor;
			tableBg.SetNativeSize ();
			LeanTween.scale (trophyIcon.gameObject,Vector3.one, 0.2f);
			LeanTween.moveLocalY (trophyIcon.gameObject, 6.4f, 0.2f);
		}
	}
}
