using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.UI;

/// <summary>
/// Tints all child images of a map scene; the lock colour is set up but every image is given the
/// normal colour.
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
        Color tarColor = normalColor;
        for (var i = 0; i < mImages.Length; i++)
        {
            mImages[i].color = tarColor;
        }
    }
}
