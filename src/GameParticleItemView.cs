/*
 * Each frame, destroys its game object once the attached ParticleSystem is no longer alive, and
 * does nothing without one.
 */
using UnityEngine;

/// <summary> 
/// -------功能------- 
/// 生产的Item控制器，激活动画完成后删游戏节点 
/// -------功能------- 
/// </summary>
public class GameParticleItemView : MonoBehaviour
{
	void Update()
	{
		if (this.gameObject.GetComponent<ParticleSystem> () == null) 
		{
			return;
		}
		//当特效结束时，删除本身 
		if (!this.gameObject.GetComponent<ParticleSystem> ().IsAlive ())
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
