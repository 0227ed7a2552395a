// Stand-in for the Android runtime-permission bridge: off Android no permission is held and the OS never answers.
using System;
using UnityEngine;

public class AndroidPermissionsWrapper
{
    static AndroidPermissionsWrapper instance;

    public static AndroidPermissionsWrapper Instance
    {
        get { return instance ?? (instance = new AndroidPermissionsWrapper()); }
    }

    public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

    public bool CheckSelfPermission(string permission)
    {
        return false;
    }

    public bool ShouldShowRequestPermissionRationale(string permission)
    {
        return false;
    }

    // No system dialog exists here, so OnRequestPermissionsResultEvent is never raised.
    public void RequestPermissions(params string[] permissions)
    {
        Debug.Log("AndroidPermissionsWrapper: no permission dialog on this platform (" + string.Join(", ", permissions) + ")");
    }
}
