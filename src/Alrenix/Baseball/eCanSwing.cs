namespace Alrenix.Baseball
{
    /// <summary>
    /// Reasons a swing is blocked, one bit each. CharacterManager only swings while no bit is set.
    /// </summary>
    [System.Flags]
    public enum eCanSwing
    {
        None = 0,
        NoIsSwinging = 1 << 0,
        NoGameInProgress = 1 << 1,
        NoCharacterMenu = 1 << 2,
        NoUpgradeMenu = 1 << 3,
        NoIAPMenu = 1 << 4,
        NoChallengeMenu = 1 << 5,
        NoUIBlock = 1 << 6,
        NoSettingsMenu = 1 << 7
    }
}
