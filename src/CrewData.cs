/*
 * Wraps one crew character GameObject and lazily looks up its parent transform and its Animator
 * and controller components, caching each one. Every getter returns null while mainObject is null.
 * Otherwise it fetches the component on first use and returns the cached reference after that.
 */
using UnityEngine;

public class CrewData {
	private GameObject gameObject;

	private Transform _gameobjectRoot;

	private Animator _animator;

	private GameCharacterController _characterControl;

	private GameAnimtorController _animatorControl;

	private GamePlayerShadowController _shadowControl;

	private CrewRandomWarmUpAnim _crewRanomAnim;

	/// <summary>
	/// Assigning a new object does not clear the cached lookups, so any getter that has already
	/// cached a value keeps returning it.
	/// </summary>
	public GameObject mainObject {
		get{ return gameObject;}
		set{ gameObject = value;}
	}

	public Transform gameobjectRoot {
		get{ 
			if (gameObject == null)
				return null;
			// While the cached value stays null, for example when the object has no parent or
			// lacks the component, the lookup is repeated on every call.
			if (_gameobjectRoot == null)
				_gameobjectRoot = gameObject.transform.parent;
			return _gameobjectRoot;
		}
	}

	public Animator animator {
		get{ 
			if (gameObject == null)
				return null;
			if(_animator == null)
				_animator = gameObject.GetComponent<Animator>();
			return _animator;
		}
	}

	public GameCharacterController characterControl {
		get{ 
			if (gameObject == null)
				return null;
			if(_characterControl == null)
				_characterControl = gameObject.GetComponent<GameCharacterController>();
			return _characterControl;
		}
	}

	public GameAnimtorController animatorControl {
		get {
			if (gameObject == null)
				return null;
			if(_animatorControl == null)
			{
				_animatorControl = gameObject.GetComponent<GameAnimtorController>();
			}
			return _animatorControl;
		}
	}

	public GamePlayerShadowController shadowControl{
		get{
			if (gameObject == null)
				return null;
			if(_shadowControl == null)
			{
				_shadowControl = gameObject.GetComponent<GamePlayerShadowController>();
			}
			return _shadowControl;
		}
	}

	public CrewRandomWarmUpAnim CrewRanomAnim
	{
		get {
			if (gameObject == null)
				return null;
			if(_crewRanomAnim == null)
			{
				_crewRanomAnim = gameObject.GetComponent<CrewRandomWarmUpAnim>();
			}
			return _crewRanomAnim;
		}
	}
}
