using UnityEngine;

/// <summary>
/// Device facts the records send.
/// </summary>
public static class mainscene
{
    public static string deviceModel = SystemInfo.deviceModel;
}
