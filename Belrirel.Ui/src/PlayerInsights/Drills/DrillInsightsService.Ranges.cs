using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// The range, day and trend reads of <see cref="DrillInsightsService"/>, over the same local
/// drill history and with the same rules as the summary: first attempts only for accuracy and
/// best plays, each hand weighing equally for EV loss, end days capped at today.
/// </summary>
public sealed partial class DrillInsightsService
{
    public async Task<DrillInsightsRangeSummary> GetDrillSummaryAsync(DateOnly start, DateOnly end, CancellationToken token = default)
    {
        end = CapAtToday(end);
        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);

        List<DrillHandHistory> hands = await LoadHandsAsync(db, start, end, token).ConfigureAwait(false);
        double bestRate = await BestRateAsync(db, start, end, token).ConfigureAwait(false);

        return new DrillInsightsRangeSummary(
            DrillCount: hands.Count,
            BestPlayRate: bestRate,
            EvLossBb: hands.Count > 0 ? hands.Average(h => EvLoss(h.AvgEvDiff)) : 0);
    }

    public async Task<DrillDailyActivities> GetDailyStatsAsync(DateOnly start, DateOnly end, int limit, CancellationToken token = default)
    {
        end = CapAtToday(end);
        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);

        List<DrillHandHistory> hands = await LoadHandsAsync(db, start, end, token).ConfigureAwait(false);

        // Newest day first; only days with drills are listed.
        List<IGrouping<DateTime, DrillHandHistory>> byDay = hands
            .GroupBy(h => h.PlayedAt.Date)
            .OrderByDescending(g => g.Key)
            .ToList();

        List<DrillDayActivity> days = byDay
            .Take(Math.Max(0, limit))
            .Select(g =>
            {
                DayAggregate aggregate = new(g.Key, g.Count(), g.Average(h => EvLoss(h.AvgEvDiff)));
                return new DrillDayActivity(
                    DateOnly.FromDateTime(aggregate.Day),
                    aggregate.DrillCount,
                    BestShare(g.SelectMany(h => h.Decisions)),
                    aggregate.EvLossBb);
            })
            .ToList();

        return new DrillDailyActivities(days, HasMore: byDay.Count > days.Count);
    }

    public async Task<IReadOnlyList<DrillDayBestPlays>> GetBestPlaysByDayAsync(DateOnly start, DateOnly end, CancellationToken token = default)
    {
        end = CapAtToday(end);
        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);

        List<DrillHandHistory> hands = await LoadHandsAsync(db, start, end, token).ConfigureAwait(false);

        return hands
            .GroupBy(h => DateOnly.FromDateTime(h.PlayedAt))
            .OrderByDescending(g => g.Key)
            .Select(g => new DrillDayBestPlays(
                g.Key,
                g.SelectMany(h => h.Decisions).Count(d => d.IsFirstAttempt && IsBestPlay(d.ActionRating))))
            .ToList();
    }

    /// <summary>
    /// Daily buckets while the range has at most <see cref="MaxTrendLabels"/> days, weekly while
    /// it has at most that many weeks, monthly beyond. A bucket without first attempts has no
    /// accuracy. An open start (DateOnly.MinValue) begins at the first drill day.
    /// </summary>
    public async Task<DrillPerformanceTrend> GetPerformanceTrendAsync(DateOnly start, DateOnly end, CancellationToken token = default)
    {
        end = CapAtToday(end);
        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);

        List<DrillHandHistory> hands = await LoadHandsAsync(db, start, end, token).ConfigureAwait(false);
        if (start == DateOnly.MinValue)
        {
            start = hands.Count > 0 ? DateOnly.FromDateTime(hands.Min(h => h.PlayedAt)) : end;
        }

        List<DayAccuracy> days = hands
            .GroupBy(h => h.PlayedAt.Date)
            .Select(g =>
            {
                List<DrillHandDecision> firstAttempts = g.SelectMany(h => h.Decisions).Where(d => d.IsFirstAttempt).ToList();
                return new DayAccuracy(g.Key, firstAttempts.Count,
                    firstAttempts.Count > 0 ? firstAttempts.Average(d => (double)d.Accuracy) : 0);
            })
            .ToList();

        int dayCount = end.DayNumber - start.DayNumber + 1;
        TrendGranularity granularity = dayCount <= MaxTrendLabels ? TrendGranularity.Daily
            : (dayCount + 6) / 7 <= MaxTrendLabels ? TrendGranularity.Weekly
            : TrendGranularity.Monthly;
        bool multiYear = start.Year != end.Year;

        List<DrillPerformanceTrendPoint> points = [];
        DateOnly bucketStart = granularity == TrendGranularity.Monthly ? new DateOnly(start.Year, start.Month, 1) : start;
        while (bucketStart <= end)
        {
            DateOnly next = granularity switch
            {
                TrendGranularity.Daily => bucketStart.AddDays(1),
                TrendGranularity.Weekly => bucketStart.AddDays(7),
                _ => bucketStart.AddMonths(1)
            };

            List<DayAccuracy> inBucket = days
                .Where(d => DateOnly.FromDateTime(d.Day) >= bucketStart && DateOnly.FromDateTime(d.Day) < next)
                .ToList();
            int count = inBucket.Sum(d => d.Count);
            // Weighted by first attempts, so a busy day counts for more than a light one.
            double? accuracy = count > 0 ? inBucket.Sum(d => d.AvgAccuracy * d.Count) / count : null;

            points.Add(new DrillPerformanceTrendPoint(FormatTrendLabel(bucketStart, granularity, multiYear), accuracy));
            bucketStart = next;
        }

        return new DrillPerformanceTrend(granularity, points);
    }

    // First-attempt count, average accuracy and per-hand EV loss over [start, end].
    private static async Task<RangeAggregate> AggregateAsync(LocalDbContext db, DateOnly start, DateOnly end, CancellationToken token)
    {
        List<DrillHandHistory> hands = await LoadHandsAsync(db, start, end, token).ConfigureAwait(false);
        List<DrillHandDecision> firstAttempts = hands.SelectMany(h => h.Decisions).Where(d => d.IsFirstAttempt).ToList();

        return new RangeAggregate(
            firstAttempts.Count,
            firstAttempts.Count > 0 ? firstAttempts.Average(d => (double)d.Accuracy) : 0,
            hands.Count > 0 ? hands.Average(h => EvLoss(h.AvgEvDiff)) : 0);
    }

    // Non-deleted hands played on [start, end] with their decisions; DateOnly.MinValue as start
    // means no lower bound, as in BestRateAsync.
    private static Task<List<DrillHandHistory>> LoadHandsAsync(LocalDbContext db, DateOnly start, DateOnly end, CancellationToken token)
    {
        DateTime endExclusive = end.ToDateTime(TimeOnly.MinValue).AddDays(1);
        IQueryable<DrillHandHistory> q = db.DrillHandHistories
            .AsNoTracking()
            .Where(h => !h.IsDeleted && h.PlayedAt < endExclusive);

        if (start != DateOnly.MinValue)
        {
            DateTime lower = start.ToDateTime(TimeOnly.MinValue);
            q = q.Where(h => h.PlayedAt >= lower);
        }

        return q.Include(h => h.Decisions).ToListAsync(token);
    }

    private static DateOnly CapAtToday(DateOnly end)
    {
        DateOnly today = DateOnly.FromDateTime(DateTime.UtcNow);
        return end > today ? today : end;
    }

    // Share (0..1) of first attempts rated a best play, 0 without first attempts.
    private static double BestShare(IEnumerable<DrillHandDecision> decisions)
    {
        List<DrillHandDecision> firstAttempts = decisions.Where(d => d.IsFirstAttempt).ToList();
        return firstAttempts.Count > 0 ? (double)firstAttempts.Count(d => IsBestPlay(d.ActionRating)) / firstAttempts.Count : 0;
    }

    private static bool IsBestPlay(DecisionRating rating)
        => rating is DecisionRating.Brilliant or DecisionRating.Best or DecisionRating.Excellent;
}
