using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    // Restaurant: the UI (catalog, target circle, top popups) sits on a canvas of 100 px a world unit,
    // seen by "Camera_UI" (also the main camera) in its plane; the mini-games' 3D popups sit at scale 1,
    // each with its model camera. On screen the catalog's foods are at x 912 (egg y 634, salad 504,
    // banana 374, oatmeal 244, juice 114), the table's circle at (465, 138), the juice's at (712, 138).
    static void RegisterRestaurant()
    {
        SceneLoader.Scenes["Restaurant"] = () =>
        {
            GameObject root = Scene("Restaurant", typeof(RestaurantSceneManager));
            var m = root.GetComponent<RestaurantSceneManager>();
            FoodCam(Child(root, "Camera_UI"), Vector3.zero, 3.84f).tag = "MainCamera";
            GameObject ui = FoodCanvas(Child(root, "Canvas", typeof(Canvas)), 0.01f);
            GameObject circle = Child(ui, "circle", typeof(Image)), hand = Child(ui, "hand", typeof(Image));
            circle.SetActive(false);
            hand.SetActive(false);
            GameObject shield = Child(ui, "Shield", typeof(Image));
            m.catalogParent = Child(ui, "catalogParent");
            GameRestaurantItemId[] foods = { GameRestaurantItemId.BoiledEgg, GameRestaurantItemId.Salad, GameRestaurantItemId.Banana,
                GameRestaurantItemId.Oatmeal, GameRestaurantItemId.Juice };
            for (int i = 0; i < foods.Length; i++)
            {
                var item = Child(m.catalogParent, foods[i].ToString(), typeof(RestaurantCagItemView)).GetComponent<RestaurantCagItemView>();
                item.transform.localPosition = new Vector3(400f, 250f - 130f * i, 0f);
                item.itemId = foods[i];
                item.RvItemID = foods[i] == GameRestaurantItemId.Salad ? RestaurantRVItemID.Salad
                    : foods[i] == GameRestaurantItemId.Banana ? RestaurantRVItemID.Banana : RestaurantRVItemID.None;
                item.circleTrans = circle.transform;
                item.handTrans = hand.transform;
                item.ShiledObj = shield;
            }
            m.dialogTopUIParent = Child(ui, "dialogTopUIParent");
            m.btnBack = Child(ui, "RestaurantBackGame", typeof(Image), typeof(TallenorUIButtonView));
            m.btnBack.SetActive(false);
            m.dialogGameParent = FoodCanvas(Child(root, "dialogGameParent", typeof(Canvas)), 1f);
            m.dialogGameParent.transform.localPosition = new Vector3(100f, 0f, 0f);
        };
        Resources.Prefabs["Feed_Game_Egg"] = go =>
        {
            var egg = go.AddComponent<RestMiniGameEgg>();
            egg.modelParent = FoodModelParent(go, new Vector3(0f, 1f, -10f), 2f);
            egg.egg1Model = FoodAnim(go, "egg1Model", "egg01");
            egg.egg2Model = FoodAnim(go, "egg2Model", "egg02");
            Child(go, "RestaurantGameEggCK", typeof(Image), typeof(TallenorUIButtonView));
        };
        Resources.Prefabs["Feed_Game_Salad"] = go =>
        {
            var salad = go.AddComponent<RestMiniGameSalad>();
            salad.modelParent = FoodModelParent(go, Vector3.zero, 0f);
            // Cut pieces (colliders with bodies) on the vegetables; board and bowl under parents the game tweens.
            salad.VegetablesModel = FoodPlaceholder(Child(go, "VegetablesModel"));
            for (int i = 0; i < 3; i++) Child(salad.VegetablesModel, "lettuce_piece" + i, typeof(BoxCollider), typeof(Rigidbody));
            salad.BoardModel = FoodPlaceholder(Child(Child(go, "board_root"), "board"));
            salad.BowlModel = FoodPlaceholder(Child(Child(go, "bowl_root"), "BowlModel"));
            // The bowl's hit box covers what the camera sees from above when decorating.
            GameObject bowlCollider = Child(salad.BowlModel, "bowl_collider", typeof(MeshCollider));
            bowlCollider.transform.localScale = new Vector3(600f, 20f, 600f);
            bowlCollider.GetComponent<MeshCollider>().enabled = false;
            salad.cheeseAni = FoodAnim(go, "cheeseAni", "slicing_cheese02");
            salad.SaladSauceModel = FoodAnim(go, "SaladSauceModel", "slicing_sauce");
        };
        Resources.Prefabs["Feed_Game_Banana"] = go => go.AddComponent<RestMiniGameBanana>().modelParent = FoodModelParent(go, Vector3.zero, 0f);
        foreach (string food in new[] { "Egg", "Salad", "Banana" })
            Resources.Prefabs["Feed_Game_" + food + "_TopUI"] = go =>
            {
                var top = go.AddComponent<RestMiniGameTopUI>();
                var tip = Child(go, "DownHandTip", typeof(Image), typeof(RestMiniGameEggDownHandView));
                tip.GetComponent<RestMiniGameEggDownHandView>().sprites = FoodSprites(4);
                tip.SetActive(false);
                top.DownHandTip = tip;
                top.BtnOK = Child(go, "RestaurantGameButtonClick", typeof(Image), typeof(TallenorUIButtonView));
                if (food != "Salad") return;
                // The salad's topping menu: one draggable topping of each kind.
                GameObject menu = Child(go, "SaladMenu");
                menu.SetActive(false);
                top.DragMenus = new[] { menu };
                foreach (SaladDecorateType t in new[] { SaladDecorateType.Orange, SaladDecorateType.Cucumber, SaladDecorateType.Onions, SaladDecorateType.Tomato })
                {
                    var item = Child(menu, t.ToString(), typeof(Image), typeof(RestMiniGameDragItemView)).GetComponent<RestMiniGameDragItemView>();
                    item.transform.localPosition = new Vector3(350f, 200f - 110f * (int)t, 0f);
                    item.type = t;
                }
            };
    }

    static GameObject FoodCanvas(GameObject go, float scale)
    {
        go.transform.localScale = Vector3.one * scale;
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return go;
    }

    // A camera at a local position: orthographic of the given half height, or perspective (size 0).
    static GameObject FoodCam(GameObject go, Vector3 localPos, float orthoSize)
    {
        var cam = go.AddComponent<Camera>();
        cam.orthographic = orthoSize > 0f;
        if (orthoSize > 0f) cam.orthographicSize = orthoSize;
        go.transform.localPosition = localPos;
        return go;
    }

    // The model parent of a mini-game popup: a placeholder holding the model camera.
    static GameObject FoodModelParent(GameObject popup, Vector3 camPos, float orthoSize)
    {
        GameObject model = FoodPlaceholder(Child(popup, "modelParent"));
        FoodCam(Child(model, "Camera"), camPos, orthoSize);
        return model;
    }

    static GameObject FoodPlaceholder(GameObject go)
    {
        go.IsPlaceholder = true;
        return go;
    }

    // A model whose Animation plays the named clip by default.
    static GameObject FoodAnim(GameObject parent, string name, string clip)
    {
        GameObject go = FoodPlaceholder(Child(parent, name, typeof(Animation)));
        go.GetComponent<Animation>().clip = new AnimationClip { name = clip };
        return go;
    }

    static Sprite[] FoodSprites(int n)
    {
        var s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = Resources.Load<Sprite>("sprite_" + i);
        return s;
    }
}
