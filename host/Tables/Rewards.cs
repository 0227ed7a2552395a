using UnityEngine;

public static partial class HostTables
{
    static void RegisterRewards()
    {
    }
}
