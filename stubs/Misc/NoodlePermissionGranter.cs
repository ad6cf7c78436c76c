// Stand-in of the Noodle Android permission plugin: the permission is granted at once.
using UnityEngine;

public class NoodlePermissionGranter
{
    public static void GrantPermission()
    {
        Engine.Print("Android: permission granted");
    }
}
