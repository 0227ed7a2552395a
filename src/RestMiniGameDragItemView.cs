/*
 * Lets the player drag an unlocked item from a list onto the restaurant scene. A pointer down
 * claims gameData.restaurantCurDragItem if no item holds it, and begin drag and drag act only for
 * the holder, swapping the icon for a follower image that tracks the pointer. End drag releases
 * the claim, returns the follower, creates the shared model once, records this item's type and
 * dispatches the follower's screen position. A locked item calls doClickRv on press instead, and
 * each handler returns early while gameData.isJuiceCanDrag is false.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.EventSystems;

public class RestMiniGameDragItemView : RestaurantRVItemView,
IBeginDragHandler, IDragHandler,IEndDragHandler,IPointerDownHandler, IPointerUpHandler
{
	public Image selfImg;
	public Image tarImg;
	public GameObject MoveParent;
	public GameObject PerfabsObj;
	/// <summary>
	/// Places the follower 40 units left of and 40 above the pointer, in its local space.
	/// </summary>
	private Vector3 offset=new Vector3(-40,40,0);
	private Camera UICamera;
	public SaladDecorateType type;
	protected override void OnRegister()
	{
		base.OnRegister();
		// Found by name once; used to convert between screen and world points while dragging.
		UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
	}
	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!gameData.isJuiceCanDrag) {
			return;
		}

		soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

        if (!mUnlockSatus)
        {
            //点击未解锁的按钮
            doClickRv();
            return;
        }

        // Only a free claim is taken, so a second finger on another item cannot start a second
        // drag.
        if(gameData.restaurantCurDragItem==null){
			gameData.restaurantCurDragItem=this.gameObject;
			TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.SaladDecorateLeftDown, false);
			TallenorSignals.RestaurantCommonTip.Dispatch (RestaurantTipType.JuiceDrag, false);
			selfImg.transform.localScale=Vector3.one*1.1f;
	
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!gameData.isJuiceCanDrag) {
			return;
		}

        if (!mUnlockSatus)
        {
            return;
        }

        selfImg.transform.localScale=Vector3.one;
		// Only the owner gives the drag up, so another finger's release leaves it to the owner.
		if(gameData.restaurantCurDragItem==this.gameObject){
			gameData.restaurantCurDragItem=null;
		}

	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!gameData.isJuiceCanDrag) {
			return;
		}

        if (!mUnlockSatus)
        {
            return;
        }

        if (gameData.restaurantCurDragItem!=this.gameObject)
	    {
	        return;
	    }
		gameData.isJuiceMoving = true;
        tarImg.enabled=true;
        selfImg.enabled=!tarImg.enabled;

        if(MoveParent!=null){
			// Moves the follower under MoveParent while dragging; it is put back under this item's
			// parent on end drag.
			tarImg.transform.SetParent(MoveParent.transform);
		}

		TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch (false);
    }

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!gameData.isJuiceCanDrag) {
			return;
		}

        if (!mUnlockSatus)
        {
            return;
        }

        // Runs when this item holds the claim or none does.
        if (gameData.restaurantCurDragItem!=this.gameObject && gameData.restaurantCurDragItem!=null)
	    {
	        return;
	    }
        tarImg.enabled=false;
        selfImg.enabled=!tarImg.enabled;

        // Resets the icon scale and releases the claim; the event data is not read there.
        OnPointerUp(null);

        tarImg.transform.SetParent(transform.parent);

		//创建水果模型
		if(gameData.curFeedDragModelItem == null){
			gameData.curFeedDragModelItem=GameObject.Instantiate(PerfabsObj);
			gameData.curFeedDragModelItem.name=PerfabsObj.name;
		}
		gameData.curFeedSaladType=type;
		Vector3 tarScreenPos = UICamera.WorldToScreenPoint (tarImg.transform.position);
		TallenorSignals.RestaurantAddItemModeSignal.Dispatch (tarScreenPos);
    }

	public void OnDrag(PointerEventData eventData)
	{
		if (!gameData.isJuiceCanDrag) {
			return;
		}

        if (!mUnlockSatus)
        {
            return;
        }

        if (gameData.restaurantCurDragItem!=this.gameObject)
	    {
	        return;
	    }
		// Converts the pointer to world space, then adds the offset in local space.
		tarImg.transform.position = UICamera.ScreenToWorldPoint((Vector3)(eventData.position));
		tarImg.transform.localPosition = tarImg.transform.localPosition+offset;
    }
}
