namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// How the player should read their current daily streak.
/// </summary>
public enum DailyStreakKind
{
    /// <summary>
    /// Zero value, so a default DailyStreakKind means the streak is not yet loaded.
    /// </summary>
    NotLoaded,
    Active,
    Upcoming,
    Complete,
    Dormant,
    Broken,
    Recoverable
}
