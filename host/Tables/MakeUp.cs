using UnityEngine;

public static partial class HostTables
{
    static void RegisterMakeUp()
    {
        SceneLoader.Scenes["MakeUp"] = () => Scene("MakeUp", typeof(TabTale.GameMakeupSceneManager));
    }
}
