namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// States of the daily Teltetec streak; NotLoaded comes before any streak data is known.
/// </summary>
public enum DailyStreakKind
{
    NotLoaded,
    Active,
    Upcoming,
    Complete,
    Dormant,
    Broken,
    Recoverable
}
