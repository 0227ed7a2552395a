using UnityEngine;

public static partial class HostTables
{
    static void RegisterDressup()
    {
        SceneLoader.Scenes["Dressup"] = () => Scene("Dressup", typeof(TabTale.GameDressupSceneManager));
    }
}
