/// <summary>
/// A/B test groups. The player's cohort comes from the publisher SDK; a player is in one cohort,
/// or in none (null).
/// </summary>
public static class SplitTestManager
{
    public static string GetPlayerCohort()
    {
        return VoodooSauce.GetPlayerCohort();
    }

    public static bool IsInCohort(string cohort)
    {
        return GetPlayerCohort() == cohort;
    }
}
