/*
 * Registers builders for the reward popups and the phone's photo scene. The gift popup and the
 * phone's gift panel each get five flying stars from Stars. Every named button is made by Button,
 * which pairs a child object with a CommonButtonBase and its button name. The phone panel's two
 * message slots are filled with the object loaded as "StagramMessageItem", whose builder is
 * registered in the same method. The Photo scene builds a camera whose view matches screen pixels
 * and hands the parts of its sticker popup to StagramPhotoManager by member name.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    // The scene rewards (gift popup, the phone with its gift panel) and the phone's photo scene.
    static void RegisterRewards()
    {
        // This key builds the gift with isDanceGift set to false.
        Resources.Prefabs["Gift"] = root => Gift(root, false);
        Resources.Prefabs["Panel_mobile"] = Phone;
        Resources.Prefabs["StagramMessageItem"] = root =>
        {
            var item = root.AddComponent<StagramMessageItem>();
            item.deletedBtn = Button(Child(root, "Bottom"), "Deleted_Item");
        };
        SceneLoader.Scenes["Photo"] = Photo;
    }

    static void Gift(GameObject root, bool dance)
    {
        var gift = root.AddComponent<GameGiftView>();
        gift.isDanceGift = dance;
        Child(root, "GiftLighting");
        Child(root, "GiftLighting (1)", typeof(UIAutoRotate));
        gift.star = Stars(root);
    }

    // Five flying items per gift: each arrival refreshes the level bar.
    static GameObject[] Stars(GameObject parent)
    {
        var stars = new GameObject[5];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Child(parent, "star" + i, typeof(GameGoldMoveView1));
            stars[i].IsPlaceholder = true;
            // Arrivals are staggered 0.3 s apart: star 0 flies for 0.5 s, star 2 for 1.1 s and
            // star 4 for 1.7 s.
            stars[i].GetComponent<GameGoldMoveView1>().flyTime = 0.5f + 0.3f * i;
        }
        return stars;
    }

    static CommonButtonBase Button(GameObject parent, string name, string buttonName = null)
    {
        var button = Child(parent, name, typeof(CommonButtonBase)).GetComponent<CommonButtonBase>();
        // The button name falls back to the object's name. So Button(border, "left_top_btn",
        // "Deleted_Sticker") names the object left_top_btn but gives its button the name
        // Deleted_Sticker.
        GameHost.Set(button, "mButtonName", buttonName ?? name);
        return button;
    }

    static void Phone(GameObject root)
    {
        var phone = root.AddComponent<MobilestagramManager>();
        var gift = Child(root, "GiftPanel", typeof(MobileGiftPanelManager));
        // The gift panel gets its own five stars, parented under the panel rather than under the
        // phone root.
        gift.GetComponent<MobileGiftPanelManager>().star = Stars(gift);
        GameHost.Set(phone, "GiftPanel", gift);
        GameHost.Set(phone, "stagramItemPrefab", Resources.Load<GameObject>("StagramMessageItem"));
        GameHost.Set(phone, "stagramSpericalItem", Resources.Load<GameObject>("StagramMessageItem")); // a show's post: its film frame is art
        GameHost.Set(phone, "closeButton", Button(root, "Close").gameObject);
        GameHost.Set(phone, "takePhotoButton", Button(root, "Enter_Photo").gameObject);
        GameHost.Set(phone, "getStarEffect", Child(root, "StarEffect", typeof(GameFinishedStarView)).GetComponent<GameFinishedStarView>());
        var sure = Child(root, "SecondSurePanel", typeof(SecondSurePanelControl)).GetComponent<SecondSurePanelControl>();
        // The confirm panel's Yes and No buttons are created under the panel itself before the
        // panel is handed to the phone.
        GameHost.Set(sure, "mSureBtn", Button(sure.gameObject, "Yes"));
        GameHost.Set(sure, "mNotBtn", Button(sure.gameObject, "No"));
        GameHost.Set(phone, "mSecondPanelControl", sure);
    }

    // The photo scene: its sticker popup over the scene, Back/Next through the scene base.
    static void Photo()
    {
        var root = Scene("Photo", typeof(GameSceneManagerBase));
        // The popup canvas's camera: one world unit per screen pixel, like the screen-space stickers.
        var ui = Child(root, "DialogCanvas Camera", typeof(Camera)).GetComponent<Camera>();
        ui.orthographic = true;
        // Using half the screen height as the orthographic size makes one world unit equal one
        // pixel: on a 768-pixel-high screen the size is 384. Centring the camera at (width/2,
        // height/2) puts world (0,0) at the screen's bottom-left corner.
        ui.orthographicSize = Screen.height / 2f;
        ui.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10f);
        var popup = Child(root, "StagramPhoto", typeof(StagramPhotoManager));
        var manager = popup.GetComponent<StagramPhotoManager>();
        var photo = Child(Child(Child(popup, "PhotoRoot"), "PhotoMask", typeof(Mask)), "MainPhoto", typeof(Image));
        var strip = Child(popup, "Stickers");
        strip.IsPlaceholder = true;
        for (int i = 1; i <= 3; i++) Child(strip, "sticker" + i, typeof(Image), typeof(DragStickerItem));
        var border = Child(popup, "SelectBorder", typeof(Image));
        border.IsPlaceholder = true;
        Button(border, "left_top_btn", "Deleted_Sticker");
        var handle = Child(border, "right_bottom_btn", typeof(Image), typeof(BoaderDragControl));
        // These popup buttons keep their object names as their button names.
        foreach (string name in new[] { "Save_Photo", "Arrow_Up", "Arrow_Down", "Close" }) Button(popup, name);
        GameHost.Set(manager, "stickerParent", strip);
        GameHost.Set(manager, "m_MainPhoto", photo.GetComponent<Image>());
        GameHost.Set(manager, "mSelectBorder", border);
        GameHost.Set(manager, "mBoaderDragControl", handle.GetComponent<BoaderDragControl>());
    }
}
