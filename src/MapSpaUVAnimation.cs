/*
 * Scrolls a mesh's texture sideways every frame and wraps the offset between 0 and 1; with the
 * default negative speed it moves toward 0 and then jumps back to 1.
 */
using UnityEngine;

public class MapSpaUVAnimation : MonoBehaviour 
{
	public MeshRenderer spaMeshRenderer;
	public float speed=-5;
	private float offsetX;

	void Start () {
	
	}
	

	void Update () {
		offsetX +=Time.deltaTime/speed;
		if(offsetX>1)
			offsetX=0;
		if(offsetX<0)
			offsetX=1;
		spaMeshRenderer.material.mainTextureOffset=new Vector2(offsetX,0);
	}
}
