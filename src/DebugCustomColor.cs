using UnityEngine;

/// <summary>
/// The flat background colour of the debug camera view (CameraInstance.SetDebugToggle).
/// </summary>
public class DebugCustomColor : MonoBehaviour
{
    public static DebugCustomColor Instance;
    public Color c = Color.gray;

    private void Awake()
    {
        Instance = this;
    }
}
