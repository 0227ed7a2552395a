/*
 * Scrolls a texture vertically on one of two meshes at a time, switching to the other mesh each
 * time the offset wraps.
 */
using UnityEngine;

public class MapHauteUVAnimation : MonoBehaviour 
{
	public MeshRenderer MeshFirst;
	public MeshRenderer MeshSecond;
	public float speed=3;
	private float offsetY;
	private bool isPlayMeshFirst=true;

	void Start () {
	
	}
	

	void Update () {
		// One full cycle takes speed seconds; with speed 3 the offset rises by about 0.33 per
		// second.
		offsetY +=Time.deltaTime/speed;
		if(offsetY>1)
		{
			offsetY=0;
			isPlayMeshFirst=!isPlayMeshFirst;
		}
		if(offsetY<0)
		{
			offsetY=1;
			isPlayMeshFirst=!isPlayMeshFirst;
		}
		if(isPlayMeshFirst)
			MeshFirst.material.mainTextureOffset=new Vector2(0,offsetY);
		else
			MeshSecond.material.mainTextureOffset=new Vector2(0,offsetY);
	}
}
