/*
 * While random warm-ups are enabled and the Animator idles on layer 0, waits a random 0 to 7
 * seconds and then fires one of three warm-up variants.
 */
using UnityEngine;

public class CrewRandomWarmUpAnim : MonoBehaviour {
	
	private Animator characterAnim;

	/// <summary>
	/// Turning this off restarts Idle on layer 0 from its beginning and clears any pending WarmUp
	/// trigger.
	/// </summary>
	public bool CanRanodm{
		get {return _canRandom ;}
		set {
			_canRandom = value;
			if(!_canRandom)
			{
				characterAnim.Play("Idle",0,0.0f);
				characterAnim.ResetTrigger("WarmUp");
			}
		}
	}

	private bool _canRandom = false;

	private float randomTime;

	private float randomInterval;

	// Use this for initialization
	void Awake () {
		characterAnim = this.GetComponent<Animator>();

		randomInterval = UnityEngine.Random.Range(0.0f,7.0f);
	}
	
	// Update is called once per frame
	void Update () {
		if(!_canRandom)
			return;
		if(characterAnim == null)
			return;
		// The timer advances only while in Idle, so time spent inside a warm-up does not count
		// toward the next one.
		if(characterAnim.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
			if(randomTime < randomInterval)
			{
				randomTime = randomTime + Time.deltaTime;
				if(randomTime >= randomInterval )
				{
					ShowWarmAim();
				}
			}
		}
	}

	void ShowWarmAim()
	{
		// Integer Random.Range excludes its upper bound, so WarmRandom receives 0, 1 or 2.
		int index = UnityEngine.Random.Range(0,3);
		characterAnim.SetFloat("WarmRandom",(float)index);
		characterAnim.SetTrigger("WarmUp");
		randomInterval = UnityEngine.Random.Range(0.0f,7.0f);
		randomTime = 0.0f;

	}
}
