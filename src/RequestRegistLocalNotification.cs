/*
 * Declares a static notification registration call whose body does nothing.
 */
using UnityEngine;

public class RequestRegistLocalNotification
{
    public static void RegistNotification()
    {
    }
}
