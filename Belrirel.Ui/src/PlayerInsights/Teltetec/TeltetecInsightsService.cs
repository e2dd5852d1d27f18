/*
 * Answers insight queries about a player's daily results. It loads every completion record through
 * the manager, turns the records into per-day stats, and hands a first date and a day lookup to
 * the insights builder. Each public method calls LoadAsync again, so every query fetches the
 * records anew. A failed fetch is not thrown. Instead it yields a lookup where every day is
 * missed, plus an IsUnavailable flag that each method sets on the builder's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Ui.Features.Teltetec.Services;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;




public sealed class TeltetecInsightsService : ITeltetecInsightsService
{
    /// <summary>
    /// The maximum number of hands in a day, also used to scale a completion ratio into a hand
    /// count.
    /// </summary>
    private const int HandsPerTeltetec = 5;

    private readonly TeltetecManager _teltetecManager;

    public TeltetecInsightsService(TeltetecManager teltetecManager)
    {
        _teltetecManager = teltetecManager;
    }

    public async Task<TeltetecPerformanceSummary> GetPerformanceSummaryAsync(
        DateOnly start,
        DateOnly end,
        (DateOnly Start, DateOnly End)? previous,
        CancellationToken token = default)
    {
        var (firstDate, dayFor, unavailable) = await LoadAsync(token).ConfigureAwait(false);
        return TeltetecInsightsBuilder.CreateSummary(start, end, previous, firstDate, dayFor) with
        {
            IsUnavailable = unavailable
        };
    }

    public async Task<TeltetecHistory> GetHistoryAsync(
        DateOnly start,
        DateOnly end,
        int limit,
        CancellationToken token = default)
    {
        var (firstDate, dayFor, unavailable) = await LoadAsync(token).ConfigureAwait(false);
        return TeltetecInsightsBuilder.CreateHistory(start, end, limit, firstDate, dayFor) with
        {
            IsUnavailable = unavailable
        };
    }

    public async Task<TeltetecHistoryPage> GetHistoryPageAsync(
        DateOnly start,
        DateOnly end,
        (DateOnly Start, DateOnly End)? previous,
        TeltetecActivityInterval interval,
        int limit,
        CancellationToken token = default)
    {
        var (firstDate, dayFor, unavailable) = await LoadAsync(token).ConfigureAwait(false);
        var page = TeltetecInsightsBuilder.CreateHistoryPage(
            start,
            end,
            previous,
            interval,
            limit,
            firstDate,
            dayFor);

        // The builder is not given the failure flag, so it is set here on both the summary and the
        // history inside the page.
        return page with
        {
            Summary = page.Summary with { IsUnavailable = unavailable },
            History = page.History with { IsUnavailable = unavailable }
        };
    }





    private async Task<(DateOnly FirstDate, Func<DateOnly, TeltetecDayStat> DayFor, bool Unavailable)> LoadAsync(CancellationToken token)
    {
        // Today is taken in UTC, and records dated after it are dropped below.
        var today = DateOnly.FromDateTime(DateTime.UtcNow);
        var result = await _teltetecManager.GetCardles(null, null, null, true, token).ConfigureAwait(false);
        if (result.IsError)
        {
            // On error, today stands in as the first date and every day reads as missed.
            return (today, MissedDay, true);
        }

        var byDate = new Dictionary<DateOnly, TeltetecDayStat>();
        foreach (var item in result.Value.Items)
        {
            if (item.Date > today) continue;
            // If two records share a date, the later one in the list wins.
            byDate[item.Date] = ToDayStat(item);
        }

        var firstDate = byDate.Count > 0 ? byDate.Keys.Min() : today;
        return (firstDate, date => byDate.TryGetValue(date, out var stat) ? stat : MissedDay(date), false);
    }





    private static TeltetecDayStat ToDayStat(Belrirel.Api.Contracts.Teltetec.Models.TeltetecUserCompletionInfo item)
    {
        if (!item.IsCompleted)
        {
            return new TeltetecDayStat(item.Date, false, 0, 0, HandsPerTeltetec, item.TeltetecId, false, item.HasProgress);
        }

        // A null score counts as 0 and the ratio is held to 0..1; for example, 0.73 gives score 73
        // and hands Math.Round(3.65) = 4.
        var ratio = Math.Clamp(item.Score ?? 0d, 0d, 1d);
        var score = (int)Math.Round(ratio * 100d);
        var hands = (int)Math.Round(ratio * HandsPerTeltetec);
        // A day counts as a first try if it counts toward the streak or was completed on its own
        // date.
        var firstTry = item.CountsTowardsStreak || item.CompletedDate == item.Date;
        return new TeltetecDayStat(item.Date, true, score, hands, HandsPerTeltetec, item.TeltetecId, firstTry, false);
    }

    private static TeltetecDayStat MissedDay(DateOnly date) => new(date, false, 0, 0, HandsPerTeltetec, Guid.Empty, false, false);
}
