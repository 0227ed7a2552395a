/*
 * Next-scene button that pulses between scale 1 and 1.1 in 1 s ping-pong loops. Show pops it from
 * zero with easeOutBack and a particle effect before pulsing. A press stops the tween; a release
 * starts the pulse again.
 */
using UnityEngine;

public class SceneNextButton : CCButton {

	[SerializeField]
	private bool m_PlayPingpong;

	protected override void Start()
	{
		base.Start();
		if (m_PlayPingpong) {
			PlayPingpong();
		}
	}

    public void Show() {
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(PlayPingpong);
        CCLoad.LoadGameObject("particle_getfree", transform, true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

	public void PlayPingpong() {
		// The scale is reset to one and old tweens are cancelled, so each pulse starts from 1
		// rather than from a scale left by an earlier tween.
		transform.localScale = Vector3.one;
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong();
	}
	
	protected override void OnButtonPress(bool press) {
		base.OnButtonPress(press);
		LeanTween.cancel(gameObject);
        if (!press)
        {
            PlayPingpong();
        }
	}
	
}
