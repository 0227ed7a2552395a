/*
 * Works as a pair of toggle buttons, one with isNext set. Selecting one broadcasts
 * SalonNextPrevChangeSignal and, after 0.25 s, slides its selfGrid to x -198, while the other
 * button deselects and slides its grid back to 0. Each change blocks clicks on both buttons for
 * 0.4 s. The button without isNext selects itself in Start.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.EventSystems;

public class HairSalonNextPrevButtonView : GameView,IPointerClickHandler,IPointerDownHandler
{
	public GameObject ImgDefalut;
	public GameObject ImgSelect;
	public GameObject selfGrid;
	public bool isNext;
	private bool mIsSelect;
	private bool isCanClick = true;

	[Inject]
	public SoundManager soundManager {get; set;}

	protected override void OnRegister()
	{
		base.OnRegister ();
		TallenorSignals.SalonNextPrevChangeSignal.AddListener(otherSelectHandler);
	}

	protected override void OnUnRegister ()
	{
		base.OnUnRegister ();
		TallenorSignals.SalonNextPrevChangeSignal.RemoveListener(otherSelectHandler);
	}

	void Start()
	{
		isCanClick = true;
		if (!isNext) {
			OnPointerClick (null);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		soundManager.PlaySound (CustomSoundMapping.Map.BuildingButtonClick, SoundLayer.Main);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (mIsSelect || !isCanClick) {
			return;
		}
		mIsSelect = true;
		ImgSelect.SetActive(mIsSelect);
		ImgDefalut.SetActive(!mIsSelect);
		StartCoroutine (dispatch ());
	}

	IEnumerator dispatch()
	{
		TallenorSignals.SalonNextPrevChangeSignal.Dispatch (isNext);
		yield return new WaitForSeconds (0.25f);
		LeanTween.moveLocalX (selfGrid, -198, 0.2f);
	}

	private void otherSelectHandler(bool m_isNext)
	{
		isCanClick = false;
		StartCoroutine (Forbid ());
		// The sender also hears its own broadcast, so it gets the click lock too but keeps its
		// selection.
		if (isNext == m_isNext) {
			return;
		}
		mIsSelect = false;
		ImgSelect.SetActive(mIsSelect);
		ImgDefalut.SetActive(!mIsSelect);
		LeanTween.moveLocalX (selfGrid, 0, 0.2f);
	}

	IEnumerator Forbid()
	{
		yield return new WaitForSeconds (0.4f);
		isCanClick = true;
	}
}
