// Stand-in for the haptics plugin's Vibration: there is no motor here, so each vibration is recorded
// in Vibration.Vibrations.
using System.Collections.Generic;

public static class Vibration
{
    public enum VibrationType { Light, Medium, Heavy }

    public static readonly List<VibrationType> Vibrations = new List<VibrationType>();

    public static void Vibrate(VibrationType type)
    {
        Vibrations.Add(type);
    }
}
