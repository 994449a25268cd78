namespace GameSettings
{
    public static class DestructionSettings
    {
        /// <summary>
        /// Below this speed a burning ball goes out and smashes nothing.
        /// </summary>
        public static float minimumBallVelocity { get { return _GameSettings.Data.destructionSettings.minimumBallVelocity; } }
    }
}
