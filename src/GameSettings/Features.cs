/*
 * Exposes the features group of the shared settings as four read-only switches, each read from
 * _GameSettings.Data on every call.
 */
namespace GameSettings
{
    /// <summary>
    /// Switches for optional game features.
    /// </summary>
    public static class Features
    {
        private static _Features Data { get { return _GameSettings.Data.features; } }

        public static bool GhostBall { get { return Data.GhostBall; } }
        public static bool RunEndDoubler { get { return Data.RunEndDoubler; } }
        public static bool Subscription { get { return Data.Subscription; } }
        public static bool UnbiasedTime { get { return Data.UnbiasedTime; } }
    }
}
