/*
 * Builds the spa scene's UI when it is loaded. RegisterSpa stores a builder under "Spa" in
 * SceneLoader.Scenes and registers the category button prefab at once. When the builder runs, it
 * sets up the face-scene canvas and cameras, hides the drag parent's image, and lays eight drag
 * tools on a plate under the board. Each tool is tied to one spa category through SpaTool.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterSpa()
    {
        // The lambda is only stored here, so none of the scene objects exist until the loader runs
        // it for "Spa".
        SceneLoader.Scenes["Spa"] = () =>
        {
            Camera main, ui;
            GameObject canvas = FaceSceneRig("Canvas_Spa", 0.3f, new Vector3(0.026f, 1.1f, -0.67f), new Vector3(5f, 0f, 0f), out main, out ui);
            FaceSceneList(canvas, "Categories", "Gride_BigCategory");
            // A disabled Image neither draws nor catches pointer raycasts.
            Child(canvas, "Spa_ToolsDragParent", typeof(Image)).GetComponent<Image>().enabled = false;
            // The plate with the spa's tools, one per treatment, on the board.
            GameObject plate = Child(Child(canvas, "board"), "SpaPlate", typeof(GameSpaPlateToolView));
            plate.transform.localPosition = new Vector3(250f, -200f, 0f);
            // Offsets are local to the plate on a 150-unit grid: the top row holds Mask, Pimple
            // and Nosestrip, the middle row Cleanser, Steam and Perfume, and the bottom row Pouch
            // and Concealer, leaving (150, -150) empty.
            SpaTool(plate, "Tool_Cleanser", AssetCategoryType.Spa_Cleanser, new Vector3(-150f, 0f, 0f));
            SpaTool(plate, "Tool_Mask", AssetCategoryType.Spa_Mask, new Vector3(-150f, 150f, 0f));
            SpaTool(plate, "Tool_Pimple", AssetCategoryType.Spa_Pimple, new Vector3(0f, 150f, 0f));
            SpaTool(plate, "Tool_Nosestrip", AssetCategoryType.Spa_Nosestrip, new Vector3(150f, 150f, 0f));
            SpaTool(plate, "Tool_Pouch", AssetCategoryType.Spa_Pouch, new Vector3(-150f, -150f, 0f));
            SpaTool(plate, "Tool_Concealer", AssetCategoryType.Spa_Concealer, new Vector3(0f, -150f, 0f));
            SpaTool(plate, "Tool_Steam", AssetCategoryType.Spa_Steam, new Vector3(0f, 0f, 0f));
            SpaTool(plate, "Tool_Perfume", AssetCategoryType.Spa_Perfume, new Vector3(150f, 0f, 0f));
            Scene("Spa", typeof(GameSpaSceneManager));

        };
        Prefab("UIPrefabs/Spa_Category_Button", typeof(Image), typeof(GameSpaCategoryView));
    }

    /// <summary>
    /// Creates one draggable tool under the plate and binds it to the category its drag applies to.
    /// </summary>
    static void SpaTool(GameObject plate, string name, AssetCategoryType type, Vector3 pos)
    {
        GameObject tool = Child(plate, name, typeof(Image), typeof(CanvasGroup), typeof(GameSpaDragItemView));
        tool.transform.localPosition = pos;
        tool.GetComponent<GameSpaDragItemView>().targetCategoryType = type;
    }
}
