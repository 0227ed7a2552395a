using UnityEngine;

public static partial class HostTables
{
    static void RegisterCoverShoot()
    {
        SceneLoader.Scenes["CoverShoot"] = () => Scene("CoverShoot", typeof(GameCoverShootSceneManager));
    }
}
