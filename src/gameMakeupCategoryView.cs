/*
 * Category button that tracks whether it is the selected category. It takes its data from the
 * first InitUICategoryButtonSignal and shows selectSprite or its original sprite as
 * UICategoryButtonSelectSignal picks a category by name. It reverts when gameData's
 * shaping-category signal fires. Clicking an unselected button broadcasts its own data, which
 * selects it through its own listener.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class GameMakeupCategoryView : GameView
{
	#region Inject

	[Inject]
	public TallenorUICategoryData selfCategoryData{get;set;}

	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public SoundManager soundManager { get; set; }
	[Inject]
	public GamePlayerDressController dressController { get; set; }
    #endregion

    #region Private

    private Sprite recordSprite;
    public Sprite selectSprite;	

	private Image targetImage;

	private bool isSelect = false;


    #endregion


    #region Event

    protected override void OnRegister () 
	{
		base.OnRegister();		

		targetImage = transform.GetComponent<Image>();

		//獲取此類型按鈕的圖層
		recordSprite = targetImage.sprite;
		TallenorSignals.InitUICategoryButtonSignal.AddListener(GetCategoryData);
		TallenorSignals.UICategoryButtonSelectSignal.AddListener(CategoryButtonSelectEvent);
		gameData.curShapingCategorySelectSignal.AddListener(ShapingUISelectEvent);

	}

	protected override void OnUnRegister () 
	{
		base.OnUnRegister();

		TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);
		TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(CategoryButtonSelectEvent);
		gameData.curShapingCategorySelectSignal.RemoveListener(ShapingUISelectEvent);
	}

	public void OnClick()
	{
		// The click sound plays even when the button is already selected; only the rest is
		// skipped.
		soundManager.PlaySound(CustomSoundMapping.Map.BuildingButtonClick, SoundLayer.Main);
		if(isSelect)
		{
			return;
		}

		dressController.mCurCharacterController.MakeCharacterFaceToCamera();
	
		TallenorSignals.UICategoryButtonSelectSignal.Dispatch(selfCategoryData);

		if (selfCategoryData.targetSceneId == GameSceneID.MakeUp)
		{
            // In the MakeUp scene, the main camera eases to a fixed local position over 0.3
            // seconds.
            LeanTween.moveLocal(Camera.main.gameObject ,new Vector3(-0.08f, 1.125f, 0.6f), 0.3f).setEase(LeanTweenType.easeOutQuad);
        }
	}

	#endregion


    #region PrivateMethod

    private void GetCategoryData(TallenorUICategoryData pTargetData)
	{
		selfCategoryData = pTargetData;

		// Unsubscribing after the first data keeps later dispatches meant for other buttons from
		// overwriting it.
		TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);
	}



	private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
	{
		//確認此按鈕是否與信號中的名稱一致
		bool _newIsSelect = (pTargetData.categoryName == selfCategoryData.categoryName);
		
		//不發生改變
		if(_newIsSelect == isSelect)
		{
			return;
		}

		isSelect = _newIsSelect;

		//換圖
		targetImage.sprite = _newIsSelect ? selectSprite : recordSprite;

        if (isSelect)
        {
            // Only selection writes curCategoryName; deselection leaves the last name in place.
            gameData.curCategoryName = selfCategoryData.categoryName;
        }
	}

	private void ShapingUISelectEvent(string name)
	{
		// Deselects regardless of the name passed, and leaves curCategoryName unchanged.
		isSelect = false;
		targetImage.sprite = recordSprite;
	}
	
	#endregion
}
