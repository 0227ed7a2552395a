using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterDressup()
    {
        SceneLoader.Scenes["Dressup"] = () =>
        {
            var root = Scene("Dressup", typeof(TabTale.GameDressupSceneManager));
            // Dress animations: IsDress -> "Blend Tree", IsWave -> "Wave", both back to Idle.
            var anim = new RuntimeAnimatorController();
            anim.onParameter["IsDress"] = "Blend Tree";
            anim.onParameter["IsWave"] = "Wave";
            anim.lengths["Blend Tree"] = 2f;
            anim.lengths["Wave"] = 2f;
            root.GetComponent<TabTale.GameDressupSceneManager>().targetAnimatorController = anim;
            // The camera stand lowers the code's camera poses so the view centre falls on the
            // character's collider (a box about its feet at the scene's scale 10).
            var cam = Child(Child(root, "CameraStand"), "Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.parent.localPosition = new Vector3(0f, -6f, 0f);
            Child(root, "Canvas_SceneBg_Texture");
            // The manager finds the category grid by this name and the items grid inside a scroll view.
            Child(root, "Gride - BigCategory", typeof(GridLayoutGroup));
            Child(Child(root, "ItemsScroll", typeof(ScrollRect)), "Gride_CategoryItems", typeof(GridLayoutGroup));
        };
        Prefab("UIPrefabs/Dressup_Category_Button", typeof(GameDressupCategoryView));
        Prefab("UIPrefabs/Dressup_Item_Button", typeof(GameDressupItemView));
    }
}
