using UnityEngine;

public static partial class HostTables
{
    static void RegisterGym()
    {
        SceneLoader.Scenes["Gym"] = () => Scene("Gym", typeof(GYMSceneManager));
    }
}
