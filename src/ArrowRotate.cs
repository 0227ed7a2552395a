using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replays a rotate-and-fade-in from fromAngel to toAngel, one pass per timeDuration, then hides
/// itself.
/// </summary>
public class ArrowRotate : MonoBehaviour {
	public UnityEngine.UI.Image targetImage;
	public Vector3 fromAngel = Vector3.zero;
	public Vector3 toAngel = Vector3.zero;
	public int moveNum = 3;
	public float timeDuration = 1f;
	public bool resetOnEnable = true;

	private float timeCount;
	private int curMoveNum;
	private bool changePos = true;
	public bool stopAfterADuration = false;

	void Update() {
		// moveNum below 1 means repeat forever; otherwise stop after moveNum counted passes, hiding
		// once the last pass has run its time.
		if (moveNum < 1 || curMoveNum < moveNum) {
			if (timeCount < Time.time) {
				timeCount = Time.time + timeDuration;
				transform.localEulerAngles = fromAngel;
				LeanTween.rotateLocal (gameObject, toAngel, timeDuration);

				Color color = targetImage.color;
				color.a = 0;
				targetImage.color = color;
				color.a = 1;
				LeanTween.color (targetImage.GetComponent<RectTransform> (), color, timeDuration).setOnComplete(StopEffect);

				// curMoveNum counts only every other pass, so moveNum 3 plays five passes before
				// hiding.
				if (changePos) {
					curMoveNum ++;
				}
				changePos = !changePos;
			}
		} else if (timeCount < Time.time) {
			gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Restarts the cycle from zero so the arrow plays again each time it is shown.
	/// </summary>
	void OnEnable()
	{
		if (!resetOnEnable) {
			return;
		}
			
		Color color = targetImage.color;
		color.a = 0;
		targetImage.color = color;

		transform.localEulerAngles = fromAngel;
		changePos = true;
		curMoveNum = 0;
		// Zero makes the next Update start a pass at once.
		timeCount = 0f;
		stopAfterADuration = false;
	}
	/// <summary>
	/// Runs at the end of each fade; hides only when stopAfterADuration was set after OnEnable
	/// cleared it.
	/// </summary>
	void StopEffect(){
		
		if (stopAfterADuration) {
			gameObject.SetActive(false);
		}
	}
}
