using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterSpa()
    {
        SceneLoader.Scenes["Spa"] = () =>
        {
            Camera main, ui;
            GameObject canvas = FaceSceneRig("Canvas_Spa", 0.3f, new Vector3(0.026f, 1.1f, -0.67f), new Vector3(5f, 0f, 0f), out main, out ui);
            FaceSceneList(canvas, "Categories", "Gride_BigCategory");
            Child(canvas, "Spa_ToolsDragParent", typeof(Image)).GetComponent<Image>().enabled = false;
            // The plate with the drag tools of the spa (steam and perfume), on the board.
            GameObject plate = Child(Child(canvas, "board"), "SpaPlate", typeof(GameSpaPlateToolView));
            plate.transform.localPosition = new Vector3(250f, -200f, 0f);
            SpaTool(plate, "Tool_Steam", AssetCategoryType.Spa_Steam, new Vector3(0f, 0f, 0f));
            SpaTool(plate, "Tool_Perfume", AssetCategoryType.Spa_Perfume, new Vector3(150f, 0f, 0f));
            Scene("Spa", typeof(GameSpaSceneManager));

            // Treatment layers of the client's face: where each one sits on the face texture (u, v, radii).
            SpaMask("brush/cleanser_002", new Color(0.5f, 0.45f, 0.4f, 0.6f), new Rect(0.5f, 0.75f, 0.2f, 0.06f));
            SpaMask("brush/mask_004", new Color(0.7f, 0.6f, 0.55f, 0.4f), new Rect(0.5f, 0.5f, 0.3f, 0.35f));
            // The engine finds resources whatever their letter case: the nose strip is one picture.
            SpaMask("brush/noseStrip_001", new Color(0.2f, 0.15f, 0.1f, 0.8f), new Rect(0.5f, 0.5f, 0.05f, 0.05f));
            SpaMask("brush/nosestrip_001", new Color(0.2f, 0.15f, 0.1f, 0.8f), new Rect(0.5f, 0.5f, 0.05f, 0.05f));
            SpaMask("brush/steam_001", new Color(0.8f, 0.7f, 0.65f, 0.7f), new Rect(0.35f, 0.4f, 0.08f, 0.05f), new Rect(0.65f, 0.4f, 0.08f, 0.05f));
            SpaMask("brush/pouch_001", new Color(0.45f, 0.3f, 0.45f, 0.6f), new Rect(0.38f, 0.6f, 0.07f, 0.03f), new Rect(0.62f, 0.6f, 0.07f, 0.03f));
            SpaMask("brush/concealer", new Color(0.7f, 0.3f, 0.3f, 0.7f), new Rect(0.42f, 0.28f, 0.03f, 0.03f), new Rect(0.58f, 0.3f, 0.03f, 0.03f));
        };
        Prefab("UIPrefabs/Spa_Category_Button", typeof(Image), typeof(GameSpaCategoryView));
    }

    static void SpaTool(GameObject plate, string name, AssetCategoryType type, Vector3 pos)
    {
        GameObject tool = Child(plate, name, typeof(Image), typeof(CanvasGroup), typeof(GameSpaDragItemView));
        tool.transform.localPosition = pos;
        tool.GetComponent<GameSpaDragItemView>().targetCategoryType = type;
    }

    static void SpaMask(string path, Color color, params Rect[] spots)
    {
        const int size = 64;
        var tex = (Texture2D)Resources.Load(path, typeof(Texture));
        tex.Resize(size, size);
        var pixels = new Color[size * size];
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
                foreach (Rect s in spots)
                {
                    float du = ((x + 0.5f) / size - s.x) / s.width, dv = ((y + 0.5f) / size - s.y) / s.height;
                    if (du * du + dv * dv <= 1f) pixels[y * size + x] = color;
                }
        tex.SetPixels(pixels);
        tex.Apply();
    }
}
