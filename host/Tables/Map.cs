using UnityEngine;

public static partial class HostTables
{
    static void RegisterMap()
    {
        SceneLoader.Scenes["Map"] = () => Scene("Map", typeof(GameMapSceneManager));
    }
}
