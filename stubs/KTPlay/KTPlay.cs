// Stand-in for the KTPlay community SDK: it is not enabled here, and Show only says so.
using UnityEngine;

public static class KTPlay
{
    public static bool IsEnabled() => false;

    public static void Show()
    {
        Debug.Log("KTPlay is not enabled; nothing to show.");
    }
}
