using UnityEngine;

public static partial class HostTables
{
    static void RegisterSpa()
    {
        SceneLoader.Scenes["Spa"] = () => Scene("Spa", typeof(GameSpaSceneManager));
    }
}
