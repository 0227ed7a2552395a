/*
 * Base popup view that scales itself in when registered and out on request, optionally toggling a
 * gray background alongside. When the shrink finishes it invokes OnRateUsClose and then closes the
 * AppModalView on the same GameObject.
 */
using System;
using UnityEngine;
using TabTale;

/*#1016_task_002 - Show Rate Us
* Parent class, can be used anywhere.
*/
public class RateusUIPopView : GameView {
	
	#region Editor Exposed Members
	public GameObject uiScaleParent;
	public GameObject grayBgObj;
	#endregion // Editor Exposed Members

	public System.Action OnRateUsClose;
	/// <summary>
	/// When false, DisappearPopupView does nothing and the popup stays open.
	/// </summary>
	public bool handleDisappear = true;
	/// <summary>
	/// Passed to each tween so the animation still plays while the time scale is zero.
	/// </summary>
	public bool ignoreTimeScale = true;	// Pause game response.
	#region implemented abstract members of GameView
	
	protected override void OnRegister ()
	{
		base.OnRegister ();
		
		if(this.uiScaleParent == null)
		{
			// Apply default value.
			this.uiScaleParent = this.gameObject;
			
		} // if
		
		
		AppearSelfView();
		
	} // RegisterView
	
	
	
	protected override void OnUnRegister ()
	{
		// Frees assets left unreferenced once the popup is torn down.
		Resources.UnloadUnusedAssets ();
		
		base.OnUnRegister ();
		
	} // UnregisterView
	
	#endregion
	
	


	public void DisappearPopupView()
	{
		if (handleDisappear) { // true, add disappear action.
			DisappearSelfView ();
		}
	}
	
	private void AppearSelfView()
	{
		if(this.grayBgObj != null)
		{
			this.grayBgObj.SetActive(true);
		}
		
		if(this.uiScaleParent != null)
		{
			// Starting from zero lets easeOutBack overshoot slightly past full size before
			// settling at one over 0.3 seconds.
			this.uiScaleParent.transform.localScale = Vector3.zero;
			LeanTween.scale ( this.uiScaleParent, Vector3.one, 0.3f ).setIgnoreTimeScale (ignoreTimeScale) .setEase( LeanTweenType.easeOutBack );
			
		} // if
	} // AppearSelfView
	
	
	
	private void DisappearSelfView()
	{
		if(this.grayBgObj != null)
		{
			this.grayBgObj.SetActive(false);
		}
		
		if(this.uiScaleParent != null)
		{
			// The callback fires before Close, and an AppModalView must be present on this
			// GameObject or Close throws.
			LeanTween.scale ( this.uiScaleParent, Vector3.zero, 0.3f ).setIgnoreTimeScale (ignoreTimeScale).setEase( LeanTweenType.easeInBack ).setOnComplete( ()=>{
				if(this.OnRateUsClose != null){
					this.OnRateUsClose();
				}

				base.GetComponent<AppModalView>().Close();
			});
		}
		else
		{
			// Without a scale parent there is nothing to animate, so the same callback-then-close
			// steps run immediately.
			if (this.OnRateUsClose != null) {
				this.OnRateUsClose();
			}

			base.GetComponent<AppModalView>().Close();
			
		} // if
	} // DisappearSelfView
	
} // class RateusUIPopView
