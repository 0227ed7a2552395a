/*
 * Rotates its transform each frame about every enabled local axis at speed degrees per second; the
 * default 2 takes 180 s per turn.
 */
using UnityEngine;

public class GameCharacterRotate : MonoBehaviour {
	public bool m_Rotate_X;

	public bool m_Rotate_Y;

	public bool m_Rotate_Z;

	public float speed = 2;

	void Update () {

		if(m_Rotate_X)
		{
			this.transform.Rotate(new Vector3(speed*Time.deltaTime,0,0));
		}
		if(m_Rotate_Y)
		{
			this.transform.Rotate(new Vector3(0,speed*Time.deltaTime,0));
		}
		if(m_Rotate_Z)
		{
			this.transform.Rotate(new Vector3(0,0,speed*Time.deltaTime));
		}
	}
}
