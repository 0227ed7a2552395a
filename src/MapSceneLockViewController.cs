using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.UI;

/// <summary>
/// Tints all child images of a map scene: grey while the scene is locked, else the normal colour.
/// </summary>
public class MapSceneLockViewController : TabTale.GameView{
	public GameSceneID mSceneId;
	
	UnityEngine.UI.Image[] mImages;
	private Color normalColor = Color.white;
	private Color lockColor = new Color(171/255f,171/255f,171/255f,1);
	[Inject]
	public GameMainController mainController { get; set; }

	protected override void OnRegister()
	{
		base.OnRegister();
        // Child images are gathered once at register time; images added later are not tinted.
        mImages = GetComponentsInChildren<Image>();

        setSceneLocked();
	}
	
	protected override void OnUnRegister()
	{
		base.OnUnRegister();
	}

	void setSceneLocked()
	{
        Color tarColor = mainController.GetSceneIsLocked(mSceneId) ? lockColor : normalColor;
        for (var i = 0; i < mImages.Length; i++)
        {
            mImages[i].color = tarColor;
        }
    }
}
