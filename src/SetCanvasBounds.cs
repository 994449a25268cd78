using UnityEngine;

/// <summary>
/// Only answers IsIPhoneX: phones with the tall notched screen (aspect above 2:1, as the iPhone X's
/// 1125 x 2436) get the alternate camera points.
/// </summary>
public class SetCanvasBounds : MonoBehaviour
{
    public static bool IsIPhoneX()
    {
        return (float)Screen.height / Screen.width > 2.1f;
    }
}
