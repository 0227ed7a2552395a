/*
 * Serializable settings for one UI category: target scene, prefab names, asset types, item grid
 * layout with default spacing (0, 20) from Vector2.up*20, camera and character placement, and a
 * color flag.
 */
using UnityEngine;
using System;
using TabTale;

[Serializable]
public class TallenorUICategoryData{
	public GameSceneID targetSceneId;
	public string categoryName;
	public string categoryPrefabName;
	public string itemPrefabName;
	public AssetCategoryType[] assetCategoryTypes;
	public float itemGrideX;
	public Vector2 itemGrideCellVec;
	public Vector2 itemGrideSpace = Vector2.up*20;
	public Vector3 cameraPos;
	public float cameraView;
	public Vector3 characterPos;
	public bool canChangeColor;
}
