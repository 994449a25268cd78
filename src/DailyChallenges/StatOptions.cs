namespace DailyChallenges
{
    /// <summary>
    /// The stats play reports to DailyChallengeManager.UpdateStat. A challenge's statType must
    /// equal one of these names exactly.
    /// </summary>
    public enum StatOptions
    {
        PerfectHit,
        MetersTraveled,
        GemPickup
    }
}
