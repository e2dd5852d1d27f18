/*
 * Builds a player's performance summary, activity chart buckets and paged day history for a date
 * window, fetching each day through a caller-supplied lookup and never reading days before the
 * earliest allowed date. Each builder calls the lookup on its own, so building a whole page asks
 * for the same dates several times. The summary averages played days only and compares them with
 * an optional prior window. Activity either returns raw days or groups them into calendar weeks or
 * quarters, and history walks backwards from the end date up to a limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

internal static class TeltetecInsightsBuilder
{
    private const int MaxWeeklyBuckets = 12;

    public static TeltetecPerformanceSummary CreateSummary(
        DateOnly start, DateOnly end, (DateOnly Start, DateOnly End)? previous, DateOnly earliest,
        Func<DateOnly, TeltetecDayStat> day)
    {
        var days = DaysIn(start, end, earliest, day);
        var played = days.Where(d => d.Played).ToList();
        // Unplayed days are left out of the mean, so they don't lower it, and a window with no
        // played days scores 0.
        var score = played.Count > 0 ? (int)Math.Round(played.Average(d => d.Score)) : 0;
        var best = played.Count > 0 ? played.Max(d => d.Score) : 0;

        double? trend = null;
        if (previous is { } prev)
        {
            var prior = DaysIn(prev.Start, prev.End, earliest, day).Where(d => d.Played).ToList();
            if (prior.Count > 0)
            {
                var priorAvg = prior.Average(d => d.Score);
                // The rounded current score is compared with the prior window's unrounded mean, so
                // a score of 60 against a prior mean of 50 gives 0.2. The trend stays null when
                // the prior window had no played days or averaged 0, which avoids dividing by
                // zero.
                if (priorAvg > 0) trend = (score - priorAvg) / priorAvg;
            }
        }

        return new TeltetecPerformanceSummary(score, trend, played.Count, days.Count, best, LongestStreak(days));
    }

    private static int LongestStreak(IReadOnlyList<TeltetecDayStat> days)
    {
        var longest = 0;
        var run = 0;
        foreach (var stat in days)
        {
            // Days arrive in ascending date order, and any day that doesn't count towards the
            // streak resets the run, so the flags true, true, false, true give 2.
            run = stat.CountsTowardsStreak ? run + 1 : 0;
            longest = Math.Max(longest, run);
        }

        return longest;
    }

    public static TeltetecHistory CreateHistory(
        DateOnly start, DateOnly end, int limit, DateOnly earliest, Func<DateOnly, TeltetecDayStat> day)
    {
        var floor = ClampStart(start, earliest);
        var stats = new List<TeltetecDayStat>();

        var cursor = end;
        // Walking backwards from the end puts the newest day first and stops at the limit or the
        // floor.
        while (cursor >= floor && stats.Count < limit)
        {
            stats.Add(day(cursor));
            cursor = cursor.AddDays(-1);
        }

        // True when the limit stopped the loop while days at or after the floor were still unread;
        // a limit of 0 gives an empty list with HasMore true whenever end is on or after the
        // floor.
        var hasMore = cursor >= floor;
        return new TeltetecHistory(stats, hasMore);
    }

    public static TeltetecActivity CreateActivity(
        DateOnly start, DateOnly end, TeltetecActivityInterval interval, DateOnly earliest, Func<DateOnly, TeltetecDayStat> day)
    {
        var days = DaysIn(ClampStart(start, earliest), end, earliest, day);

        IReadOnlyList<TeltetecActivityBucket> raw = interval switch
        {
            TeltetecActivityInterval.Weekly => BucketByWeek(days),
            TeltetecActivityInterval.Quarterly => BucketByQuarter(days),
            _ => Array.Empty<TeltetecActivityBucket>()
        };

        // Daily returns the raw days with no buckets, while weekly and quarterly return buckets
        // with an empty day list.
        var rawDays = interval == TeltetecActivityInterval.Daily ? days : new List<TeltetecDayStat>();
        return new TeltetecActivity(interval, rawDays, raw);
    }

    /// <summary>Builds the whole history page from one window -- the summary strip, the activity chart and the list
    /// can never disagree about which period they describe.</summary>
    public static TeltetecHistoryPage CreateHistoryPage(
        DateOnly start, DateOnly end, (DateOnly Start, DateOnly End)? previous, TeltetecActivityInterval interval,
        int limit, DateOnly earliest, Func<DateOnly, TeltetecDayStat> day)
        => new(
            CreateSummary(start, end, previous, earliest, day),
            CreateActivity(start, end, interval, earliest, day),
            CreateHistory(start, end, limit, earliest, day));

    private static List<TeltetecDayStat> DaysIn(
        DateOnly start, DateOnly end, DateOnly earliest, Func<DateOnly, TeltetecDayStat> day)
    {
        var floor = ClampStart(start, earliest);
        var stats = new List<TeltetecDayStat>();
        for (var cursor = floor; cursor <= end; cursor = cursor.AddDays(1))
            stats.Add(day(cursor));
        return stats;
    }

    private static DateOnly ClampStart(DateOnly start, DateOnly earliest) => start < earliest ? earliest : start;

    private static IReadOnlyList<TeltetecActivityBucket> BucketByWeek(IReadOnlyList<TeltetecDayStat> days)
    {
        // Group in memory by Monday so weeks are calendar-aligned rather than continuous runs.
        var ordered = days
            .GroupBy(d => MondayOf(d.Date))
            .OrderBy(g => g.Key)
            .ToList();

        // Only the most recent weeks are kept, and older ones are dropped before labelling.
        if (ordered.Count > MaxWeeklyBuckets) ordered = ordered.Skip(ordered.Count - MaxWeeklyBuckets).ToList();

        // Labels follow position after trimming, so W1 is the oldest week kept and not a calendar
        // week number.
        return ordered.Select((g, i) => BucketFor($"W{i + 1}", g)).ToList();
    }

    private static IReadOnlyList<TeltetecActivityBucket> BucketByQuarter(IReadOnlyList<TeltetecDayStat> days)
    {
        // Months map to quarter index 0 to 3, for example May gives (5 - 1) / 3 = 1, labelled Q2;
        // the sub-label is the year modulo 100, padded to two digits.
        return days
            .GroupBy(d => (d.Date.Year, Quarter: (d.Date.Month - 1) / 3))
            .OrderBy(g => g.Key.Year)
            .ThenBy(g => g.Key.Quarter)
            .Select(g => BucketFor($"Q{g.Key.Quarter + 1}", g, $"'{g.Key.Year % 100:D2}"))
            .ToList();
    }

    private static TeltetecActivityBucket BucketFor(string label, IEnumerable<TeltetecDayStat> group, string? subLabel = null)
    {
        var played = group.Where(d => d.Played).ToList();
        // A bucket with no played days is kept with played set to false and score 0, so the chart
        // has no gaps.
        return played.Count > 0
            ? new TeltetecActivityBucket(label, true, (int)Math.Round(played.Average(d => d.Score)), subLabel)
            : new TeltetecActivityBucket(label, false, 0, subLabel);
    }

    private static DateOnly MondayOf(DateOnly date)
    {
        // DayOfWeek counts Sunday as 0, so adding 6 modulo 7 maps Monday to 0 and Sunday to 6, and
        // a Sunday steps back six days.
        var offset = ((int)date.DayOfWeek + 6) % 7;
        return date.AddDays(-offset);
    }
}
