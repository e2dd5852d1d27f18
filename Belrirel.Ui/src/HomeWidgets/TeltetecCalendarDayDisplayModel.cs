namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// One day of the quiz widget's week strip: its date and short label, whether it is today's
/// open slot, its completion and streak numbers, and the look its streak icon takes.
/// </summary>
public sealed record TeltetecCalendarDayDisplayModel(
    DateOnly Date,
    string Label,
    bool IsToday,
    bool IsCompleted,
    int StreakLength,
    int StartingStreakLength,
    int StartingStreakLengthWithThisTeltetec,
    bool IsStreakBreaker,
    bool IsStreakBreakRecoverable,
    DailyStreakKind Appearance);
