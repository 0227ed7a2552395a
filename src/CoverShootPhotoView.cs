/*
 * One photo slot in the cover-shoot scene, driven by the scene manager. TakeShoot captures a
 * screenshot 580 wide and shows it as the slot's sprite. It also writes the image as a PNG into
 * the temporary cache and keeps that path in SavePath. It then flies the photo from the screen
 * centre into the slot and marks the slot selected. The cover-show signal is dispatched with true
 * before the capture and with false after it. The view owns the captured texture and frees it on a
 * retake or when disabled.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class CoverShootPhotoView : TabTale.GameView {
	
	#region InjectObject
	
	[Inject]
	public GameMainController m_MainControl{get;set;}
	[Inject]
	public SaveImageSignal m_SavePhotoSingal{get;set;}
	[Inject]
	public CSCoverShowSingal m_CoverShowSingal{get;set;}
	
	#endregion
	
	[SerializeField]
	private CoverPhotoID m_PhotoID;
	[SerializeField]
	private GameObject m_Selected;
	[SerializeField]
	private Image m_Photo;
	
	/// <summary>
	/// Owned by this view: destroyed before a retake and in OnDisable.
	/// </summary>
	private Texture2D m_ShotTexture;
	/// <summary>
	/// Filled by CaptureScreenshot; the scene manager may reset it to empty after a save signal
	/// that carries the same path.
	/// </summary>
	private string m_SavePath;

	public Image Photo {
		get { return m_Photo; }
	}
	
	public string SavePath {
		get { return m_SavePath; }
		set { m_SavePath = value; }
	}
	
	public CoverPhotoID PhotoID {
		get { return m_PhotoID; }
	}

	#region MonoBehaviour Method
	
	protected override void Start() {
		base.Start();
	}
	
	/// <summary>
	/// The capture runs at once; the caller yielding on this resumes only after DelayMove's roughly
	/// 1.1 s animation.
	/// </summary>
	public IEnumerator TakeShoot() {
		CaptureScreenshot();
		yield return StartCoroutine(DelayMove());
	}
	
	private void CaptureScreenshot() {
		m_CoverShowSingal.Dispatch(true);
		// A retake in the same slot frees the last shot's texture and sprite first.
		if (m_ShotTexture != null) {
			Destroy(m_Photo.sprite);
			Destroy(m_ShotTexture);
		}
		// The texture is built 580 wide, and the PNG written below comes from the same texture.
		m_ShotTexture = CCLoad.GetScreenShotWithWidth(580);
		m_Photo.sprite = CCTool.TextureToSprite(m_ShotTexture);
		byte[] bytes = m_ShotTexture.EncodeToPNG();
		string path = string.Format("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime());
		File.WriteAllBytes(path, bytes);
		m_SavePath = path;
		bytes = null;
		m_CoverShowSingal.Dispatch(false);
	}


	public UnityEngine.UI.Image dangban
	{
		get { return GameObject.Find("Image123").GetComponent<UnityEngine.UI.Image>(); }
	}



	/// <summary>
	/// Timeline: place at the screen centre at scale 1.5; grow to 2 over 0.3 s; shrink back to 1.5
	/// over 0.3 s. Then, over 0.5 s, move to local (0, 3.6, 0) and shrink to 0.5 while rotating Z
	/// to 180 and then to 360 in two 0.25 s steps. The waits total 1.1 s.
	/// </summary>
	private IEnumerator DelayMove() {
		dangban.enabled = true;
		// Integer halves of the screen size, e.g. 1024x768 gives (512, 384), with z 0 from the
		// Vector2 conversion.
		m_Photo.transform.position = GameMainController.UICamera.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
		m_Photo.transform.localScale = Vector3.one * 1.5f;
		m_Photo.gameObject.SetActive(true);
		LeanTween.scale(m_Photo.gameObject, Vector3.one * 2f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		LeanTween.scale(m_Photo.gameObject, Vector3.one * 1.5f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		LeanTween.moveLocal(m_Photo.gameObject, new Vector3(0.0f, 3.6f, 0), 0.5f);
		LeanTween.scale(m_Photo.gameObject, Vector3.one * 0.5f, 0.5f);
		LeanTween.rotateZ(m_Photo.gameObject, 180, 0.25f);
		yield return new WaitForSeconds(0.25f);
		LeanTween.rotateZ(m_Photo.gameObject, 360, 0.25f);
		yield return new WaitForSeconds(0.25f);
		dangban.enabled = false;
		SetSelectedEnable(true);
	}
	
	/// <summary>
	/// Shows the selected marker and hides this view's own Image, or the reverse when enable is
	/// false.
	/// </summary>
	public void SetSelectedEnable(bool enable) {
		m_Selected.SetActive(enable);
		transform.GetComponent<Image>().enabled = !enable;
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		// set empty sprite
		m_Photo.sprite = null;
		if (m_ShotTexture != null) {
			Destroy(m_ShotTexture);
			m_ShotTexture = null;
		}
	}
	
	#endregion
}
