using System;
using UnityEngine;
using TabTale;

/// <summary>
/// The scene table and the prefab table: what the missing scenes and prefabs held of src/'s
/// code. Every other object, field and art asset is a blank placeholder (engine stand-in); a
/// prefab path outside the table names nothing and loads as null.
/// </summary>
public static partial class HostTables
{
    /// <summary>Prefabs the game loads that hold none of src/'s code (art, effects, models, popups).</summary>
    static readonly string[] BlankPrefabs = {
        "MapStar", "Cube", "particle_getfree", "Particle_heart_start", "towel/models/hospitalgown",
        "Commons/UI Scene Transition", "UIPrefabs/Water", "UIPrefabs/Shaping_Item_Button",
        "Show/bg_01", "Show/bg_02", "Show/bg_03", "Show/ShowRecordVideoEmtyPrefab",
        "SceneLockMaskPerfab",
        "ClinicResultPanel", "UIPrefabs/DebugWatchRvPopup",
        "Feed_Game_Oatmeal", "Feed_Game_Oatmeal_TopUI", "Feed_Game_Juice", "Feed_Game_Juice_TopUI",
    };

    public static void Register()
    {
        SceneLoader.Scenes["Boot"] = Boot;
        foreach (string path in BlankPrefabs) Prefab(path);
        RegisterGlobal();
        RegisterRewards();
        RegisterMap();
        RegisterDressup();
        RegisterShaping();
        RegisterMakeUp();
        RegisterSpa();
        RegisterHairSalon();
        RegisterClinic();
        RegisterRestaurant();
        RegisterGym();
        RegisterCoverShoot();
        RegisterShow();
    }

    /// <summary>A scene's row: its root object with the scene's manager and views.</summary>
    static GameObject Scene(string name, params Type[] views)
    {
        var root = new GameObject(name);
        foreach (Type view in views) root.AddComponent(view);
        return root;
    }

    /// <summary>A child object of a row, holding the views the scene held there.</summary>
    static GameObject Child(GameObject parent, string name, params Type[] views)
    {
        GameObject go = Scene(name, views);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A prefab's row: the root template gets the views the code expects on it.</summary>
    static void Prefab(string path, params Type[] views)
    {
        Resources.Prefabs[path] = root => { foreach (Type view in views) root.AddComponent(view); };
    }

    static void Boot()
    {
        var root = Scene("GameRoot", typeof(GameContextView), typeof(SoundManager), typeof(GameMainController),
            typeof(GamePluginManager), typeof(TallenorDialogManager), typeof(GamePlayerDressController));
        var mask = new GameObject("ScreenMask").AddComponent<ScreenMaskControl>();
        mask.transform.SetParent(root.transform, false);
        GameHost.Set(root.GetComponent<GameMainController>(), "m_ScreenMask", mask);
    }
}
