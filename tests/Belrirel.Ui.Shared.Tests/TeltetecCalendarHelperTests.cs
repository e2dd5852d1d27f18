using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Shared.Teltetec;
using static Belrirel.Ui.Shared.Teltetec.DailyStreakKind;

namespace Belrirel.Ui.Shared.Tests;

public class TeltetecCalendarHelperTests
{
    [Fact]
    public void StreakBreaksOnlyOutsideTheRecoveryWindow()
    {
        var today = new DateOnly(2026, 3, 7);
        // Day offsets from today: played on the day (Complete), missed, played late.
        TeltetecUserCompletionInfo Day(int offset, bool done, bool onTime = true) =>
            new() { Date = today.AddDays(offset), IsCompleted = done, CountsTowardsStreak = done && onTime };
        var completions = new[]
        {
            Day(-6, true), Day(-5, false), Day(-4, true), Day(-3, true),
            Day(-2, false), Day(-1, true, onTime: false), Day(0, false), Day(1, false),
        };

        // The -2 miss falls on this date and stays recoverable (AtRisk). The -5 miss is earlier,
        // so it breaks the streak.
        var days = TeltetecCalendarHelper.CreateCalendarDays(completions, today, today.AddDays(-2));

        Assert.Equal([Complete, Broken, Complete, Complete, AtRisk, Recovered, Reminder, Unavailable], days.Select(d => d.DailyStreakKind));
        // Worked through: 1 at -6, reset to 0 at -5, then 1 and 2. It holds at 2 over the
        // recoverable miss, reaches 3 with the late play, and the future day has none.
        Assert.Equal([1, 0, 1, 2, 2, 3, 3, null], days.Select(d => d.StreakLength));
        // The total keeps the old 1 up to the break, then shows 3 on every day from -4 on, future
        // days included.
        Assert.Equal([1, 0, 3, 3, 3, 3, 3, 3], days.Select(d => d.TotalStreakLength));
        Assert.True(days[4].IsStreakBreakRecoverable);
    }
}
