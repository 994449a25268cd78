// Stand-in for the haptics plugin's Vibration: there is no motor here, so a vibration does nothing.
public static class Vibration
{
    public enum VibrationType { Light, Medium, Heavy }

    public static void Vibrate(VibrationType type) { }
}
