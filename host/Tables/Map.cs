using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public static partial class HostTables
{
    // The map's venue buildings: button id, target scene and the building's place on the map
    // (the opposite of the zoom offset GetUiInfoBySceneId centres it with, at zoom 1.5).
    static readonly (TallenorUIButtonId id, GameSceneID scene, float x, float y)[] MapVenues = {
        (TallenorUIButtonId.Map_Dressup, GameSceneID.Dress, -491f, -127f),
        (TallenorUIButtonId.Map_Photo, GameSceneID.Photo, 220f, 128f),
        (TallenorUIButtonId.Map_Resturant, GameSceneID.Restaurant, -109f, -31f),
        (TallenorUIButtonId.Map_HairSalon, GameSceneID.HairSalon, 218f, -119f),
        (TallenorUIButtonId.Map_GYM, GameSceneID.Gym, 788f, 130f),
        (TallenorUIButtonId.Map_Makup, GameSceneID.MakeUp, 484f, 53f),
        (TallenorUIButtonId.Map_Spa, GameSceneID.Spa, 776f, -130f),
        (TallenorUIButtonId.Map_Show, GameSceneID.Show, -439f, 130f),
        (TallenorUIButtonId.Map_Role, GameSceneID.Shaping, 0f, 250f),
        (TallenorUIButtonId.Map_Clinic, GameSceneID.Clinic, -782f, 102f),
        (TallenorUIButtonId.Map_CoverShot, GameSceneID.CoverShoot, 0f, -250f),
    };

    static void RegisterMap()
    {
        SceneLoader.Scenes["Map"] = () =>
        {
            // The map's canvas: 100 canvas units to one world unit.
            var map = Scene("Map", typeof(GameMapSceneManager), typeof(MapRunningView));
            map.transform.localScale = Vector3.one * 0.01f;
            // Drag bounds: soft edge 400 and hard edge 600 canvas units either side.
            Child(map, "TopLeft");
            Child(map, "TopImgLeft").transform.localPosition = new Vector3(-400f, 0f, 0f);
            Child(map, "TopImgMaxLeft").transform.localPosition = new Vector3(-600f, 0f, 0f);
            var buildings = Child(map, "mapBuildingParent");
            foreach (var v in MapVenues)
            {
                var button = Child(buildings, v.id.ToString(), typeof(Image), typeof(MapLevelButtonView)).GetComponent<MapLevelButtonView>();
                button.selfButtonId = v.id;
                button.tarSceneID = v.scene;
                button.transform.localPosition = new Vector3(v.x, v.y, 0f);
            }
            foreach (GameSceneID locked in new[] { GameSceneID.Spa, GameSceneID.Clinic, GameSceneID.CoverShoot })
                Child(buildings, locked + "_Sign", typeof(Image), typeof(MapSceneLockViewController)).GetComponent<MapSceneLockViewController>().mSceneId = locked;
            // The tutorial's highlight holds the button the player taps.
            Child(Child(map, "focusUIParent"), "FocusButton", typeof(Image), typeof(Button));

            // Ambient views.
            Child(map, "Fountain", typeof(MapHauteUVAnimation));
            Child(map, "SpaWater", typeof(MapSpaUVAnimation));
            var sprite = Child(map, "Flag", typeof(Image), typeof(MapSpriteView)).GetComponent<MapSpriteView>();
            sprite.spriteList = new List<Sprite> { Resources.Load<Sprite>("map_flag_1"), Resources.Load<Sprite>("map_flag_2") };
            sprite.framesPerSecond = 4;
            Child(map, "Windmill", typeof(GameCharacterRotate)).GetComponent<GameCharacterRotate>().m_Rotate_Z = true;
            Child(map, "Arrow", typeof(ArrowRotate));
            var pulse = Child(map, "PhoneBadge", typeof(GameLeanTweenScaleView));
            pulse.IsPlaceholder = true;
            var scale = pulse.GetComponent<GameLeanTweenScaleView>();
            scale.initScale = Vector3.one; scale.targetScale = Vector3.one * 1.1f; scale.time = 0.5f;
            scale.isLoop = scale.isPingPong = true;
            Child(map, "DragArea", typeof(MapDragPinchView));
            var timer = Child(map, "DailyTimer", typeof(MapDailyTimer)).GetComponent<MapDailyTimer>();
            timer.timeUIText = Child(timer.gameObject, "TimeText", typeof(Text)).GetComponent<Text>();
            timer.hideTrans = new[] { Child(timer.gameObject, "DailyBadge").transform };
            Child(map, "GameCenter", typeof(GameCenterView));
            // The list of the player's shows.
            ShowButton(map, "MyDances", () => GameMainController.Instance.ShowPopup("Show/ShowRecordVideoUIPopup", TabTale.IModalMaskType.NonMasked));
        };

        // The leaderboard popup: its camera, 20 rows of a league page, the spare row for the
        // rank-up animation and the five league tabs.
        Resources.Prefabs["RankBackground"] = root =>
        {
            root.AddComponent<Camera>();
            var view = root.AddComponent<RankPrefabView>();
            var ui = Child(root, "uiParent");
            var scroll = Child(ui, "rankPar", typeof(ScrollRect));
            view.scrollRolerTrans = Child(scroll, "scrollRolerTrans").transform;
            view.rankGride = Child(scroll, "rankGride");
            view.rankLines = new GameObject[20];
            for (int i = 0; i < 20; i++)
            {
                view.rankLines[i] = RankLine(view.rankGride, "RankLine" + i);
                view.rankLines[i].transform.localPosition = new Vector3(0f, 653f - i * 68.5f, 0f);
            }
            view.tempRankListLine = RankLine(ui, "tempRankListLine");
            Child(ui, "CloseButton", typeof(Image), typeof(Button), typeof(RankCloseButton));
            for (int i = 0; i < 5; i++)
            {
                var table = Child(ui, "table" + i, typeof(RankTableControl)).GetComponent<RankTableControl>();
                table.tableIndex = i;
                table.tablebgs = new[] { Resources.Load<Sprite>("rank_table_bg"), Resources.Load<Sprite>("rank_table_bg_select") };
            }
        };
    }

    // A leaderboard row: name, fans and shows texts (blank), the video button with its "new"
    // flag and the avatar button with its image.
    static GameObject RankLine(GameObject parent, string name)
    {
        var line = Child(parent, name, typeof(Image), typeof(Button), typeof(RankItemView));
        var item = line.GetComponent<RankItemView>();
        item.videoButton = Child(line, "Image_Video", typeof(Image));
        Child(item.videoButton, "New");
        item.avatarButton = Child(line, "Image_Avatar_BG", typeof(Image));
        Child(item.avatarButton, "Avatar", typeof(Image));
        return line;
    }
}

/// <summary>The leaderboard's close button calls the view (the missing prefab's button event).</summary>
public class RankCloseButton : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(GetComponentInParent<RankPrefabView>().prefabViewDisAppear);
    }
}
