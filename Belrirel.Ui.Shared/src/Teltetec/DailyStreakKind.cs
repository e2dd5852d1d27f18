namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// How the player should read their current daily streak.
/// </summary>
public enum DailyStreakKind
{
    /// <summary>
    /// Zero value, so a default DailyStreakKind means the streak is not yet loaded.
    /// </summary>
    Unknown,
    Active,
    Upcoming,
    Complete,
    Dormant,
    Broken,
    /// <summary>
    /// A missed day that can still be played to save the streak.
    /// </summary>
    AtRisk,
    /// <summary>
    /// A missed day played afterwards; the streak runs on through it.
    /// </summary>
    Recovered,
    Cached,
    Free,
    Unavailable,
    /// <summary>
    /// Today, not yet played, with the streak still alive.
    /// </summary>
    Reminder
}
