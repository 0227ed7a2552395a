using System;
using UnityEngine;
using TabTale;

/// <summary>
/// The scene table and the prefab table: what the missing scenes and prefabs held of src/'s
/// code. Every other object, field and asset is a blank placeholder (engine stand-in).
/// </summary>
public static class HostTables
{
    public static void Register()
    {
        SceneLoader.Scenes["Boot"] = Boot;
        SceneLoader.Scenes["Map"] = () => Scene("Map", typeof(GameMapSceneManager));
    }

    static GameObject Scene(string name, params Type[] views)
    {
        var root = new GameObject(name);
        foreach (Type view in views) root.AddComponent(view);
        return root;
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
