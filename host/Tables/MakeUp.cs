using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterMakeUp()
    {
        SceneLoader.Scenes["MakeUp"] = () =>
        {
            Camera main, ui;
            GameObject canvas = FaceSceneRig("Canvas", 0.4f, new Vector3(-0.08f, 1.125f, 0.6f), new Vector3(0f, 180f, 0f), out main, out ui);
            FaceSceneList(canvas, "Categories", "Gride_BigCategory");
            GameObject items = FaceSceneList(canvas, "Items", "Gride_CategoryItems");
            items.GetComponent<GridLayoutGroup>().constraintCount = 3;
            items.transform.parent.localPosition = new Vector3(400f, 0f, 0f); // the item list's view, right of the face
            ((RectTransform)items.transform.parent).sizeDelta = new Vector2(200f, 700f);
            GameObject dragParent = Child(canvas, "DragParent"), gestureParent = Child(canvas, "GestureParent");
            // Hint targets on the face (eyes, lips, cheek, painting), as seen from the category view and zoomed in.
            Transform[] pos = UIPoints(canvas, "pos", new Vector2(-40f, 110f), new Vector2(-10f, -160f), new Vector2(-120f, -40f), new Vector2(-60f, 190f));
            Transform[] zoom = UIPoints(canvas, "zoomPos", new Vector2(-40f, 150f), new Vector2(-10f, -200f), new Vector2(-150f, -50f), new Vector2(-70f, 240f));

            var tool = Child(canvas, "DragToolButton", typeof(GameMakeupDragToolView)).GetComponent<GameMakeupDragToolView>();
            Child(tool.gameObject, "ToolImage", typeof(Image));
            tool.transform.localPosition = new Vector3(420f, -300f, 0f);
            tool.dragParentPosition = dragParent.transform;
            tool.GestureParent = gestureParent;
            tool.pos1 = pos[0]; tool.pos2 = pos[1]; tool.pos3 = pos[2]; tool.pos4 = pos[3];

            var manager = Scene("MakeUp", typeof(TabTale.GameMakeupSceneManager)).GetComponent<TabTale.GameMakeupSceneManager>();
            manager.itemsGrideUI = items;
            manager.uiCamera = ui;
            // Particle spots of the clear tool: eyes, cheek, lips, painting, second cheek.
            manager.tipTargets = new GameObject[5];
            Vector3[] spots = { new Vector3(0.035f, 1.55f, 0.11f), new Vector3(0.06f, 1.5f, 0.11f), new Vector3(0f, 1.46f, 0.11f), new Vector3(0f, 1.6f, 0.11f), new Vector3(-0.06f, 1.5f, 0.11f) };
            for (int i = 0; i < 5; i++) { manager.tipTargets[i] = Child(manager.gameObject, "tipTarget" + i); manager.tipTargets[i].transform.position = spots[i]; }
            manager.clearParticle = new[] { Child(canvas, "clearParticle0", typeof(ParticleSystem)).GetComponent<ParticleSystem>(),
                Child(canvas, "clearParticle1", typeof(ParticleSystem)).GetComponent<ParticleSystem>() };

            var hints = Child(manager.gameObject, "GestureManager", typeof(GestureManager)).GetComponent<GestureManager>();
            hints.pos1 = pos[0]; hints.pos2 = pos[1]; hints.pos3 = pos[2]; hints.pos4 = pos[3];
            hints.transArray = zoom;
            hints.TipPar = Child(canvas, "TipPar").transform;
            hints.gestureParent = gestureParent;
            hints.itemGride = items;
            hints.MainCamera = main;
        };
        Prefab("UIPrefabs/Makeup_Category_Button", typeof(Button), typeof(GameMakeupCategoryView), typeof(MakeupCategoryClick));
        Resources.Prefabs["UIPrefabs/Makeup_Painting_Item"] = root =>
            root.AddComponent<GameMakeupPaintingItemView>().mTargetImage = Child(root, "changeImage", typeof(Image)).GetComponent<Image>();
        Resources.Prefabs["UIPrefabs/Makeup_Click_Item"] = root =>
            root.AddComponent<GameMakeupClickItemView>().mTargetImage = Child(root, "changeImage", typeof(Image)).GetComponent<Image>();
        Resources.Prefabs["UIPrefabs/Makeup_Clear_Item_Prefab"] = root =>
        {
            var clear = Child(root, "changeImage", typeof(Image), typeof(GameMakeupClearItemView)).GetComponent<GameMakeupClearItemView>();
            clear.oldParent = root.transform;
            clear.curToolRayPos1 = Child(clear.gameObject, "tip").transform;
        };
        Prefab("UIPrefabs/ItemDragToolButton", typeof(Image));
        Prefab("UIPrefabs/Gesture", typeof(Image), typeof(GameMakeupGesture));
        Prefab("UIPrefabs/AniGesture", typeof(FeedTipHandView));
    }

    /// <summary>
    /// The camera rig of the face scenes: the main camera (local pose as the scene code sets it, on a
    /// stand raising it to the character's face) and the UI camera with its canvas, held in front of
    /// the main camera where one UI unit is one screen pixel, so UI objects show where they are tapped.
    /// </summary>
    static GameObject FaceSceneRig(string canvasName, float standHeight, Vector3 cameraPos, Vector3 cameraEuler, out Camera main, out Camera ui)
    {
        var stand = new GameObject("CameraStand");
        stand.transform.position = new Vector3(0f, standHeight, 0f);
        var cam = Child(stand, "Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.localPosition = cameraPos;
        cam.transform.localEulerAngles = cameraEuler;
        main = cam.GetComponent<Camera>();
        var uiCam = new GameObject("Camera_UI");
        uiCam.transform.position = cam.transform.TransformPoint(new Vector3(0f, 0f, Screen.height / 2f / Mathf.Tan(main.fieldOfView * Mathf.Deg2Rad / 2f)));
        uiCam.transform.rotation = cam.transform.rotation;
        ui = uiCam.AddComponent<Camera>();
        ui.orthographic = true;
        ui.orthographicSize = Screen.height / 2f;
        var canvas = Child(uiCam, canvasName, typeof(Canvas), typeof(CanvasScaler));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    /// <summary>A scroll list of the UI: the grid inside its scroll view.</summary>
    static GameObject FaceSceneList(GameObject canvas, string scrollName, string gridName)
    {
        return Child(Child(canvas, scrollName, typeof(ScrollRect)), gridName, typeof(GridLayoutGroup));
    }

    static Transform[] UIPoints(GameObject canvas, string name, params Vector2[] at)
    {
        var points = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            points[i] = Child(canvas, name + (i + 1)).transform;
            points[i].localPosition = at[i];
        }
        return points;
    }
}

/// <summary>The category button's click calls the view's OnClick (the missing prefab's button event).</summary>
public class MakeupCategoryClick : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(GetComponent<GameMakeupCategoryView>().OnClick);
    }
}
