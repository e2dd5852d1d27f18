using System.Globalization;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Data;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Computes Drill Insights summaries from the local drill history
/// (<see cref="DrillHandHistory"/> rows).
/// </summary>
public sealed partial class DrillInsightsService : IDrillInsightsService
{
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;

    // Soft cap on how many labelled buckets a trend chart renders.
    private const int MaxTrendLabels = 8;

    public DrillInsightsService(IDbContextFactory<LocalDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public async Task<DrillInsightsPerformanceSummary> GetPerformanceSummaryAsync(
        DateOnly start, DateOnly end, (DateOnly Start, DateOnly End)? previous,
        CancellationToken token = default)
    {
        DateOnly today = DateOnly.FromDateTime(DateTime.UtcNow);
        if (end > today) end = today; // cap range in current UTC day

        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);
        RangeAggregate current = await AggregateAsync(db, start, end, token).ConfigureAwait(false);

        // Best Rate is over FIRST-attempt decisions, matching AvgAccuracy's scope.
        double bestRate = await BestRateAsync(db, start, end, token).ConfigureAwait(false);

        // TrendDelta stays null unless both ranges have entries, so an empty period is never
        // reported as a change.
        double? trendDelta = null;
        if (previous is { } prev)
        {
            RangeAggregate prior = await AggregateAsync(db, prev.Start, prev.End, token).ConfigureAwait(false);
            if (current.Count > 0 && prior.Count > 0)
                trendDelta = current.AvgAccuracy - prior.AvgAccuracy;
        }

        // Streak is computed over all non-deleted history, regardless of the selected range.
        List<DateTime> days = await db.DrillHandHistories
            .AsNoTracking()
            .Where(h => !h.IsDeleted)
            .Select(h => h.PlayedAt.Date)
            .Distinct()
            .ToListAsync(token)
            .ConfigureAwait(false);

        // Math.Round rounds halves to even, so 0.625 gives 62, not 63. TrendDelta stays on the
        // 0..1 scale of AvgAccuracy, not in percent points.
        return new DrillInsightsPerformanceSummary(
            Score: (int)Math.Round(current.AvgAccuracy * 100),
            TrendDelta: trendDelta,
            DrillCount: current.Count,
            BestPlayRate: bestRate,
            EvLossBb: current.AvgEvLoss,
            StreakDays: CountStreak(days.Select(DateOnly.FromDateTime), today));
    }

    // Share (0..1) of first-attempt decisions within [start, end] rated a best play,
    // or 0 when the range has no first-attempt decisions.
    private static async Task<double> BestRateAsync(LocalDbContext db, DateOnly start, DateOnly end, CancellationToken token)
    {
        // DateOnly.MinValue as start means no lower bound, so the filter is left off.
        DateTime? tierStart = start == DateOnly.MinValue
            ? null
            : start.ToDateTime(TimeOnly.MinValue);

        // The end bound is exclusive at the next midnight, so every hand on the end day counts.
        // The caller caps end at today, so AddDays cannot run past DateOnly.MaxValue.
        DateTime endExclusive = end.ToDateTime(TimeOnly.MinValue).AddDays(1);
        IQueryable<DrillHandHistory> q = db.DrillHandHistories
            .AsNoTracking()
            .Where(h => !h.IsDeleted && h.PlayedAt < endExclusive);

        if (tierStart is { } lower)
            q = q.Where(h => h.PlayedAt >= lower);

        // This query is not run here. Each CountAsync below sends it to the database separately.
        IQueryable<DrillHandDecision> firstAttempts = q.SelectMany(h => h.Decisions).Where(d => d.IsFirstAttempt);

        int total = await firstAttempts.CountAsync(token).ConfigureAwait(false);
        // Returning early avoids a division by zero, so an empty range reports 0 rather than no
        // value.
        if (total == 0)
            return 0;

        int best = await firstAttempts
            .CountAsync(d => d.ActionRating == DecisionRating.Brilliant || d.ActionRating == DecisionRating.Best || d.ActionRating == DecisionRating.Excellent, token)
            .ConfigureAwait(false);

        // For example, 18 best of 24 first attempts gives 0.75.
        return (double)best / total;
    }

    // Whole calendar months between a `from` date and a `to` date (e.g. Jan 2026 -> Mar 2026 = 2).
    private static int MonthsBetween(DateOnly from, DateOnly to)
    {
        return (to.Year - from.Year) * 12 + (to.Month - from.Month);
    }

    private static string FormatTrendLabel(DateOnly bucketStart, TrendGranularity granularity, bool multiYear)
    {
        return granularity == TrendGranularity.Monthly
            ? bucketStart.ToString(multiYear ? "MMM yy" : "MMM", CultureInfo.InvariantCulture)
            : bucketStart.ToString("MMM d", CultureInfo.InvariantCulture);
    }

    // Loads one day's drill hands with their decisions and summarises them, grouping the hands
    // into sessions.
    public async Task<DrillInsightsDayDetail> GetDayDetailAsync(DateOnly date, CancellationToken token = default)
    {
        DateTime lower = date.ToDateTime(TimeOnly.MinValue);
        // The range is half-open, so a hand played exactly at midnight belongs to the next day.
        DateTime upper = lower.AddDays(1);

        await using LocalDbContext db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);

        // Ordering by PlayedAt matters because GroupBy keeps source order. Each session's hands
        // stay in play order, and hands[0] in BuildSession is its earliest hand.
        List<DrillHandHistory> hands = await db.DrillHandHistories
            .AsNoTracking()
            .Where(h => !h.IsDeleted && h.PlayedAt >= lower && h.PlayedAt < upper)
            .Include(h => h.Decisions)
            .OrderBy(h => h.PlayedAt)
            .ToListAsync(token)
            .ConfigureAwait(false);

        List<DrillHandDecision> firstAttempts = hands
            .SelectMany(h => h.Decisions)
            .Where(d => d.IsFirstAttempt)
            .ToList();

        // Retries are left out, so only a first answer counts towards accuracy.
        double accuracy = firstAttempts.Count > 0
            ? (double)firstAttempts.Count(d => IsBestPlay(d.ActionRating)) / firstAttempts.Count
            : 0;

        // Each hand weighs equally, however many decisions it has. The guard is needed because
        // Average throws on an empty sequence.
        double avgEvLoss = hands.Count > 0
            ? hands.Average(h => EvLoss(h.AvgEvDiff))
            : 0;

        DrillInsightsDaySummary daySummary = new(
            BestPlayRate: accuracy,
            DrillCount: hands.Count,
            EvLossBb: avgEvLoss);

        // A single EF query returns multiple hands per session; group them into one
        // DrillInsightsSessionStat per SessionId.
        List<DrillInsightsSessionStat> sessions = hands
            .GroupBy(h => h.SessionId)
            .OrderBy(g => g.Min(h => h.PlayedAt))
            .Select(g => BuildSession(g.ToList()))
            .ToList();

        return new DrillInsightsDayDetail(daySummary, sessions);
    }

    private static DrillInsightsSessionStat BuildSession(IReadOnlyList<DrillHandHistory> hands)
    {
        // The time is shown in local time, for example "3:05 PM".
        DateTime sessionStart = hands.Min(h => h.PlayedAt).ToLocalTime();
        string time = sessionStart.ToString("h:mm tt", CultureInfo.InvariantCulture);
        string scenario = DescribeScenario(hands[0]);
        List<DrillInsightsHandStat> handStats = hands.Select(BuildHand).ToList();

        // ChartKey identifies the session (shared SessionId), falling back to
        // the hand id only if SessionId is unset.
        return new DrillInsightsSessionStat(time, scenario, handStats, DescribeSessionKey(hands));
    }

    /// <summary>
    /// GroupBy puts every hand without a SessionId into one group, so that group's key comes from
    /// its earliest hand.
    /// </summary>
    private static string DescribeSessionKey(IReadOnlyList<DrillHandHistory> hands)
        => hands[0].SessionId?.ToString() ?? $"hand:{hands[0].Id}";

    private static DrillInsightsHandStat BuildHand(DrillHandHistory hand)
    {
        List<DrillHandDecision> decisions = hand.Decisions.OrderBy(d => d.DecisionOrder).ToList();
        DrillHandDecision? lastDecision = decisions.LastOrDefault();
        // EvLossBb sums first attempts only, while Decisions lists retries too. FullLineNodeId
        // falls back to the last decision's node here, but BuildDecision leaves it null.
        DrillInsightsHandStat handStat = new()
        {
            HoleCards = string.Concat(hand.HeroCards),
            BoardCards = string.Concat(hand.Board),
            EvLossBb = decisions.Where(d => d.IsFirstAttempt).Sum(d => EvLoss(d.EvDiffBb)),
            PokerSimId = hand.PokerSimId,
            NodeId = lastDecision?.NodeId,
            FullLineNodeId = string.IsNullOrEmpty(hand.EndingNodeId) ? lastDecision?.NodeId : hand.EndingNodeId,
            HeroPosition = hand.HeroPosition,
            Decisions = decisions.Select(d => BuildDecision(hand, d)).ToList()
        };
        return handStat;
    }

    private static DrillInsightsDecisionStat BuildDecision(DrillHandHistory hand, DrillHandDecision decision)
    {
        // BoardCards is the board at this decision, not the hand's final board.
        return new DrillInsightsDecisionStat
        {
            HoleCards = string.Concat(hand.HeroCards),
            BoardCards = string.Concat(decision.BoardSnapshot),
            HeroAction = decision.HeroAction,
            SolverAction = decision.SolverAction,
            EvLossBb = EvLoss(decision.EvDiffBb),
            Rating = decision.ActionRating,
            PotSizeBb = decision.PotSizeBb,
            Accuracy = (double)decision.Accuracy,
            IsFirstAttempt = decision.IsFirstAttempt,
            IsIncorrect = decision.IsIncorrect,
            PokerSimId = hand.PokerSimId,
            NodeId = decision.NodeId,
            FullLineNodeId = string.IsNullOrEmpty(hand.EndingNodeId) ? null : hand.EndingNodeId,
            HeroPosition = hand.HeroPosition
        };
    }

    // e.g. "BTN · Flop" - the hero position and the street the scenario stands on.
    private static string DescribeScenario(DrillHandHistory hand) => $"{hand.HeroPosition} · {hand.Street}";

    // EV difference as a non-negative loss; negative values clamp to 0.
    private static double EvLoss(decimal avgEvDiff) => Math.Max(0, (double)avgEvDiff);

    // Counts the consecutive days with drills, ending today.
    private static int CountStreak(IEnumerable<DateOnly> activeDays, DateOnly today)
    {
        // The set removes duplicate days and makes each lookup cheap.
        HashSet<DateOnly> days = activeDays.ToHashSet();
        int streak = 0;
        // The streak stops at the first day without drills, so no drill today gives 0 even if
        // yesterday had one. For example, drills today, yesterday and three days ago give 2.
        for (DateOnly day = today; days.Contains(day); day = day.AddDays(-1))
            streak++;
        return streak;
    }

    // One day's drill count and EV loss.
    private sealed record DayAggregate(DateTime Day, int DrillCount, double EvLossBb);

    // One day's first-attempt count and accuracy.
    private sealed record DayAccuracy(DateTime Day, int Count, double AvgAccuracy);

    // First-attempt count, accuracy and average EV loss over a date range.
    private sealed record RangeAggregate(int Count, double AvgAccuracy, double AvgEvLoss);
}
