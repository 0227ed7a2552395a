using UnityEngine;

public static partial class HostTables
{
    static void RegisterShaping()
    {
        SceneLoader.Scenes["Shaping"] = () => Scene("Shaping", typeof(TabTale.GameShapingSceneManager));
    }
}
