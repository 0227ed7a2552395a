/*
 * Registers the CoverShoot scene and the cover_start and cover_result popup prefabs. Each builds
 * children for the three photo ids 0 to 2 and fills serialized fields through GameHost.Set.
 * CCButtonChild makes buttons named after their GameButtonID, and CoverBlanks loads three numbered
 * assets.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterCoverShoot()
    {
        SceneLoader.Scenes["CoverShoot"] = () =>
        {
            var root = Scene("CoverShoot", typeof(GameCoverShootSceneManager));
            Child(root, "Image123", typeof(Image)); // the touch blocker the views find by name
            var camera = Child(root, "CoverCamera", typeof(CSCameraControl)).GetComponent<CSCameraControl>();
            // Full body, half body, head.
            GameHost.Set(camera, "m_CameraPos", new[] { new Vector3(0f, 1f, -3f), new Vector3(0f, 1.2f, -1.8f), new Vector3(0f, 1.5f, -1f) });
            var cover = Child(root, "CoverControl", typeof(CSCoverControl)).GetComponent<CSCoverControl>();
            // CoverBlanks turns "cover_0" into the assets cover_01, cover_02 and cover_03.
            GameHost.Set(cover, "m_PhotoCoverArray", CoverBlanks<Sprite>("cover_0"));
            GameHost.Set(cover, "m_PhotoBG", CoverBlanks<Texture2D>("cover_bg_0"));
            for (int i = 0; i < 3; i++)
                GameHost.Set(Child(root, "Photo_0" + (i + 1), typeof(Image), typeof(CoverShootPhotoView)).GetComponent<CoverShootPhotoView>(), "m_PhotoID", (CoverPhotoID)i);
            var shot = CCButtonChild(root, GameButtonID.Photo_Photoshot);
            // The manager stores the shot button's GameObject, not the CCButton component.
            GameHost.Set(root.GetComponent<GameCoverShootSceneManager>(), "m_ShotButton", shot.gameObject);
            CCButtonChild(root, GameButtonID.Next_Screen);
        };
        Resources.Prefabs["cover_start"] = root =>
        {
            root.AddComponent<CSStartPopup>();
            for (int i = 0; i < 3; i++)
                GameHost.Set(Child(root, "StartCover_0" + (i + 1), typeof(CSStartItem), typeof(ParticleSystem)).GetComponent<CSStartItem>(), "m_PhotoID", (CoverPhotoID)i);
        };
        Resources.Prefabs["cover_result"] = root =>
        {
            var popup = root.AddComponent<CSResultPopup>();
            for (int i = 0; i < 3; i++)
                GameHost.Set(Child(root, "ResultCover_0" + (i + 1), typeof(Image), typeof(CSResultItem)).GetComponent<CSResultItem>(), "m_PhotoID", (CoverPhotoID)i);
            // The cast holds because SceneNextButton was passed as the component type to add.
            popup.mBtnOk = (SceneNextButton)CCButtonChild(root, GameButtonID.CS_Result_OK, typeof(SceneNextButton));
            GameHost.Set(popup, "m_SceneNext", CCButtonChild(root, GameButtonID.Scene_Next, typeof(SceneNextButton)));
            popup.mBtnSave = CCButtonChild(root, GameButtonID.CS_Result_Save).gameObject;
            GameHost.Set(popup, "m_BtnClose", CCButtonChild(root, GameButtonID.CS_Result_Close).gameObject);
        };
    }

    /// <summary>A button of the cover-shoot UI kit, named after its id.</summary>
    static CCButton CCButtonChild(GameObject parent, GameButtonID id, System.Type view = null)
    {
        // The view type defaults to CCButton. Any other type passed here must derive from
        // CCButton, or the cast throws.
        var button = (CCButton)Child(parent, id.ToString(), view ?? typeof(CCButton)).GetComponent(view ?? typeof(CCButton));
        button.ButtonID = id;
        return button;
    }

    static T[] CoverBlanks<T>(string name) where T : Object
    {
        // The number is appended to the name string, giving suffixes 1, 2 and 3.
        return new[] { Resources.Load<T>(name + 1), Resources.Load<T>(name + 2), Resources.Load<T>(name + 3) };
    }
}
