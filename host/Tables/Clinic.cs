using UnityEngine;

public static partial class HostTables
{
    static void RegisterClinic()
    {
        SceneLoader.Scenes["Clinic"] = () => Scene("Clinic", typeof(ClinicSceneManager));
    }
}
