/*
 * Rebuilds the big-category button grid for one scene. It keeps the entries of gameData's category
 * list whose scene matches the injected id and destroys the buttons already in the grid. It then
 * instantiates and names one prefab per entry, sizes the grid and, in the MakeUp scene, selects
 * the first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.impl;
using TabTale;

public class CreateUICategoryCommand : Command
{
	#region Inject

	[Inject]
	public GameSceneID targetSceneId {get;set;}

	[Inject]
	public GameData gameData { get; set; }

	#endregion

	#region Event

	public override void Execute () 
	{
		List<TallenorUICategoryData> recordLstData = gameData.SceneUIBigCategoryGroup;

		List<TallenorUICategoryData> validLstData = new List<TallenorUICategoryData>();
		
		//檢查分類資料項目是否為空
		if(recordLstData.Count == 0)
		{
			// An empty list returns before the old buttons are destroyed, leaving the grid as it
			// was.
			return;
		}

		//檢查限制與分類要不要建立
		foreach(TallenorUICategoryData data in recordLstData)
		{
			if(data.targetSceneId == targetSceneId)//確認後購買內容是否和當前場景配對
			{
				validLstData.Add(data);
			}
		}

		GridLayoutGroup grideLayout_Category = GameObject.Find("Gride_BigCategory").GetComponent<GridLayoutGroup>();

		Button[] recordCategoryButtonGroup = grideLayout_Category.transform.GetComponentsInChildren<Button>();

		//檢查分類是不是被建立
		if(recordCategoryButtonGroup.Length != 0)
		{
			for(int i = 0 ; i < recordCategoryButtonGroup.Length ; i++)
			{
				// A button nested in a prefab is removed with its parent; one placed directly in
				// the grid is destroyed alone.
				if(recordCategoryButtonGroup[i].transform.parent != grideLayout_Category.transform)
				{
					GameObject.Destroy(recordCategoryButtonGroup[i].transform.parent.gameObject);
				}
				else
				{
					GameObject.Destroy(recordCategoryButtonGroup[i].gameObject);
				}
			}
		}

		//建立 scene View
		foreach(TallenorUICategoryData data in validLstData)
		{
			Object prefab = Resources.Load(data.categoryPrefabName , typeof(GameObject)) as GameObject;

			GameObject instance = Object.Instantiate(prefab) as GameObject;
			instance.transform.SetParent(grideLayout_Category.transform);
			// SetParent keeps world scale by default, so local scale is reset to one.
			instance.transform.localScale = Vector3.one;
			instance.name = data.categoryName;

			// GameMakeupCategoryView drops this listener after its first data, so buttons that
			// already have data ignore later dispatches.
			TallenorSignals.InitUICategoryButtonSignal.Dispatch(data);


		}
		
		RectTransform gridTran = grideLayout_Category.GetComponent<RectTransform>();
		// Six cells of 120 with spacing 10 give 720 + 50 = 770, which scrolls and puts the grid at
		// y = -1155; no entries give minus one spacing, which falls to the fixed 700.
		float value = validLstData.Count * grideLayout_Category.cellSize.y + ( (validLstData.Count - 1)) * grideLayout_Category.spacing.y;
		// Only taller than 700 scrolls, with the grid as the content; otherwise scrolling is
		// disabled by clearing the content and height is fixed at 700.
		if (value > 700)
		{
			grideLayout_Category.GetComponentInParent<ScrollRect>().content = gridTran;
			gridTran.SetHeight(value);
			Vector3 pos = Vector3.down * gridTran.GetHeight() * 1.5f;
			gridTran.localPosition = pos;
		}
		else
		{
			ScrollRect scroll = grideLayout_Category.GetComponentInParent<ScrollRect>();
			scroll.content = null;
			gridTran.SetHeight(700);
		}

		if(validLstData.Count > 0 && validLstData[0].itemPrefabName != null && targetSceneId == GameSceneID.MakeUp)//顯示第一個類型store items
		{
			TallenorSignals.UICategoryButtonSelectSignal.Dispatch(validLstData[0]);
		}

	}

	#endregion

}
