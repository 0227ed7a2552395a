using UnityEngine;

public static partial class HostTables
{
    static void RegisterRestaurant()
    {
        SceneLoader.Scenes["Restaurant"] = () => Scene("Restaurant", typeof(RestaurantSceneManager));
    }
}
