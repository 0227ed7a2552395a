/*
 * Drives one spa category tab button. Its category data may come from injection or the init
 * signal, and both the select-by-data and select-by-name signals end in
 * CategoryButtonSelectByNameEvent. That method compares a name to its own category, swaps between
 * selectSprite and the starting sprite, and on becoming selected dispatches the signal that hides
 * the spa plate. A click turns the character to the camera and broadcasts its own data, so every
 * listening button, this one included, updates. It then plays a click sound and resets the face
 * and perfume animator state.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.EventSystems;
using strange;

public class GameSpaCategoryView : GameView,IPointerClickHandler {

    [Inject]
    public TallenorUICategoryData selfCategoryData { get; set;}

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    private Sprite recordSprite;
    private Image targetImage;
    private bool isSelect = false;
    public Sprite selectSprite;
    private Animator animator;
    /// <summary>
    /// Reads the Animator from dressController's current character on first use and keeps it, so
    /// later reads return the cached one even if mCurCharacterTrans changes.
    /// </summary>
    private Animator MC { get { if (animator == null) { animator = dressController.mCurCharacterTrans.GetComponent<Animator>(); } return animator; } set { animator = value; } }

    [Inject]
    public SoundManager soundManager { get; set; }

    protected override void OnRegister ()
	{
		base.OnRegister ();
      
        targetImage = transform.GetComponent<Image>();
        // The sprite present at registration is the unselected look that deselecting restores.
        recordSprite = targetImage.sprite;
        TallenorSignals.InitUICategoryButtonSignal.AddListener(GetCategoryData);
        TallenorSignals.UICategoryButtonSelectSignal.AddListener ( CategoryButtonSelctEvent);
		TallenorSignals.UICategoryButtonSelectByNameSignal.AddListener ( CategoryButtonSelectByNameEvent);
    }


	protected override void OnUnRegister ()
	{
		base.OnUnRegister ();
        TallenorSignals.UICategoryButtonSelectSignal.RemoveListener( CategoryButtonSelctEvent);
        TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);
        TallenorSignals.UICategoryButtonSelectByNameSignal.RemoveListener(CategoryButtonSelectByNameEvent);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        dressController.mCurCharacterController.MakeCharacterFaceToCamera(null, null);
        TallenorSignals.UICategoryButtonSelectSignal.Dispatch(selfCategoryData);
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);
        // Only when layer 0 is in face_blink1 does it jump to face_blink2; other states are left
        // playing.
        if (MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
            MC.GetComponent<Animator>().Play("face_blink2", 0);
        MC.SetBool("perfume", false);
    }

    public void OnClick()
	{
	}

    private void GetCategoryData(TallenorUICategoryData tempData)
    {
        if (tempData == null)
            return;
        selfCategoryData = tempData;
        // Unsubscribes after the first non-null data, so later init dispatches cannot overwrite
        // this button's category; a null payload keeps it listening.
        TallenorSignals.InitUICategoryButtonSignal.RemoveListener(GetCategoryData);
    }


	public  void CategoryButtonSelctEvent(TallenorUICategoryData tempData)
    {
        CategoryButtonSelectByNameEvent(tempData.categoryName);
    }

    void CategoryButtonSelectByNameEvent(string pTargetCategoryName)
    {
        // selfCategoryData must be non-null before any select signal arrives.
        bool pIsSelect = selfCategoryData.categoryName == pTargetCategoryName;
       
        // An unchanged state returns early: tapping the selected tab again gives pIsSelect true
        // with isSelect already true, so neither the sprite nor the plate signal repeats.
        if (isSelect == pIsSelect)
            return;
        isSelect = pIsSelect;
       
        targetImage.sprite = ( pIsSelect ? selectSprite : recordSprite);
        if (pIsSelect)
        {
            // Only the first entry of assetCategoryTypes is sent, so the data needs at least one.
            TallenorSignals.ShowOrHideSpaPlateSignal.Dispatch(false, selfCategoryData.assetCategoryTypes[0]);
        }
    }

}
