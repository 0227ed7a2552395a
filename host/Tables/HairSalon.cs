using UnityEngine;

public static partial class HostTables
{
    static void RegisterHairSalon()
    {
        SceneLoader.Scenes["HairSalon"] = () => Scene("HairSalon", typeof(HairSalonSceneManager));
    }
}
