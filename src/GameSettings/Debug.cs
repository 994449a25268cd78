namespace GameSettings
{
    /// <summary>
    /// Debug switches: the flat-colour camera view, no ads, no prompts.
    /// </summary>
    public static class Debug
    {
        private static _Debug Data { get { return _GameSettings.Data.debug; } }

        public static bool CustomUI { get { return Data.CustomUI; } }
        public static bool DisableAds { get { return Data.DisableAds; } }
        public static bool DisableUI { get { return Data.DisableUI; } }
    }
}
