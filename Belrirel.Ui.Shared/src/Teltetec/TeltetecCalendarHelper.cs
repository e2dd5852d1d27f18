using Avalonia.Media;
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// Builds the Teltetec calendar: one day per published Teltetec, the months it spans, and each
/// day's streak reading.
/// </summary>
public static class TeltetecCalendarHelper
{
    /// <summary>
    /// The streak tier colour: 0 grey, 1–6 silver, 7–13 green, 14–29 purple, 30 and above gold.
    /// </summary>
    public static Color GetStreakColor(int streakLength) => streakLength switch
    {
        0 => Color.Parse("#5A5A77"),
        <= 6 => Color.Parse("#8D8DA8"),
        <= 13 => Color.Parse("#56AE45"),
        <= 29 => Color.Parse("#9C67B3"),
        _ => Color.Parse("#EB9C00"),
    };

    /// <summary>
    /// One day per completion, in date order; days after today can't be selected yet.
    /// </summary>
    public static List<CalendarDayInfo> CreateCalendarDays(
        IReadOnlyList<TeltetecUserCompletionInfo> completions, DateOnly today, DateOnly earliestRecoverable)
    {
        var days = completions
            .OrderBy(c => c.Date)
            .Select(c => new CalendarDayInfo(c.Date, c.IsCompleted, c.Date <= today, c.Date <= today, c.Score)
            {
                CompletedDate = c.CompletedDate,
                CountsTowardsStreak = c.CountsTowardsStreak,
            })
            .ToList();
        ApplyStreakKinds(days, today, earliestRecoverable);
        return days;
    }

    /// <summary>
    /// The first day of each month from min's month to max's month.
    /// </summary>
    public static List<DateOnly> BuildAvailableMonths(DateOnly min, DateOnly max)
    {
        var months = new List<DateOnly>();
        for (var month = new DateOnly(min.Year, min.Month, 1); month <= max; month = month.AddMonths(1))
            months.Add(month);
        return months;
    }

    /// <summary>
    /// Every date of each month, from the 1st: the calendar's own day where there is one, else an
    /// unavailable placeholder.
    /// </summary>
    public static Dictionary<DateOnly, List<CalendarDayInfo>> BuildMonthBuckets(
        IReadOnlyList<CalendarDayInfo> days, IReadOnlyList<DateOnly> months)
    {
        var byDate = days.ToDictionary(d => d.Date);
        return months.ToDictionary(
            month => month,
            month => Enumerable.Range(0, DateTime.DaysInMonth(month.Year, month.Month))
                .Select(i => month.AddDays(i))
                .Select(date => byDate.GetValueOrDefault(date) ?? new CalendarDayInfo(date, false, false, false, null))
                .ToList());
    }

    /// <summary>
    /// Walks the days in date order. A day played on its own date adds to the streak (Complete); a
    /// missed day still inside the recovery window holds it (AtRisk), and one played later there
    /// adds to it (Recovered); any other missed day breaks it (Broken). Today, not yet played, holds
    /// it (Reminder); later days are Unavailable. TotalStreakLength is the length the day's run
    /// reaches (0 on a broken day).
    /// </summary>
    public static void ApplyStreakKinds(IReadOnlyList<CalendarDayInfo> days, DateOnly today, DateOnly? earliestRecoverable)
    {
        var streak = 0;
        var run = new List<CalendarDayInfo>();
        foreach (var day in days)
        {
            var recoverable = day.Date < today && earliestRecoverable is { } floor && day.Date >= floor;
            var counts = day.IsCompleted && (day.CountsTowardsStreak || recoverable);
            day.StartingStreakLength = streak;
            day.IsStreakBreak = day.Date < today && !counts;
            day.IsStreakBreakRecoverable = day.IsStreakBreak && recoverable;
            day.DailyStreakKind = day.Date > today ? DailyStreakKind.Unavailable
                : counts ? (day.CountsTowardsStreak ? DailyStreakKind.Complete : DailyStreakKind.Recovered)
                : day.Date == today ? DailyStreakKind.Reminder
                : recoverable ? DailyStreakKind.AtRisk
                : DailyStreakKind.Broken;

            if (day.DailyStreakKind == DailyStreakKind.Broken)
            {
                EndRun(run, streak);
                streak = 0;
                day.TotalStreakLength = 0;
            }
            else
            {
                if (counts)
                    streak++;
                run.Add(day);
            }

            day.StreakLength = day.Date > today ? null : streak;
        }

        EndRun(run, streak);
    }

    private static void EndRun(List<CalendarDayInfo> run, int length)
    {
        foreach (var day in run)
            day.TotalStreakLength = length;
        run.Clear();
    }
}
