using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Data;
using Belrirel.Ui.Shared;
using Microsoft.EntityFrameworkCore;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Non-user DEBUG/TEST service that bulk generates realistic looking drill hand history
/// rows into the local SQLite <c>DrillHandHistories</c> table so the history list and
/// drills scoreboard can be exercised against a large volume of data.
/// <para>
/// Owns its own <see cref="IDbContextFactory{TContext}"/> handles (never piggybacks on an
/// EF change tracker) and inserts in batches, reporting progress back to the caller so a
/// long running seed can show live feedback and be cancelled.
/// </para>
/// </summary>
public sealed class DrillHistorySeedService : IDrillHistorySeedService
{
    private const int HistoryDays = 180;
    private const int BatchSize = 1000;

    private static readonly string[] _actions =
        ["Raise 2.5bb", "Raise 7.5bb", "Call", "Fold", "Check", "Bet 33%", "Bet 75%", "All-in"];

    private static readonly AbsolutePosition[] _positions =
        [AbsolutePosition.BTN, AbsolutePosition.SB, AbsolutePosition.BB, AbsolutePosition.CO, AbsolutePosition.HJ];

    private static readonly char[] _ranks = ['A', 'K', 'Q', 'J', 'T', '9', '8', '7', '6', '5', '4', '3', '2'];
    private static readonly char[] _suits = ['s', 'h', 'd', 'c'];

    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory;

    public DrillHistorySeedService(IDbContextFactory<LocalDbContext> dbContextFactory)
    {
        _dbContextFactory = dbContextFactory;
    }

    public bool CanSeed => !GlobalValues.IsProductionDatabaseInUse;

    /// <summary>
    /// Generates <paramref name="handCount"/> hand history rows spanning the trailing
    /// <c>HistoryDays</c>, grouped into sessions of 2-5 hands, with roughly a quarter of
    /// the days left without any hand history at all. Reports the running count of
    /// persisted rows through <paramref name="progress"/> after each completed batch.
    /// </summary>
    public async Task<int> SeedAsync(
        int handCount,
        IProgress<int>? progress = null,
        CancellationToken token = default)
    {
        // The production guard runs before the count check, so a production database throws even
        // when handCount is zero or negative.
        EnsureNonProduction();
        if (handCount <= 0) return 0;

        var rng = new Random();
        var today = DateTime.UtcNow.Date;

        // Some days (by design ~25 percent) have no activity at all, so the generated
        // data does not cover every single one of the HistoryDays.
        const double participationChance = 0.25;
        // Offset 0 is today, so active days fall within the last 180 UTC dates; about 135 of them
        // survive the roll on average.
        var activeDays = Enumerable.Range(0, HistoryDays)
            .Where(_ => rng.NextDouble() >= participationChance)
            .Select(offset => today.AddDays(-offset))
            .ToList();

        // When nothing survived the roll, today is used so there is at least one active day.
        if (activeDays.Count == 0) activeDays.Add(today);

        int created = 0;
        var batch = new List<DrillHandHistory>(BatchSize);

        while (created < handCount)
        {
            token.ThrowIfCancellationRequested();

            var sessionDay = activeDays[rng.Next(activeDays.Count)];
            var sessionId = Guid.NewGuid();
            var simLibraryId = Guid.NewGuid();
            var pokerSimId = Guid.NewGuid();
            // The hour is 8-22 and the minute 0-59, so sessions start between 08:00 and 22:59 on
            // the chosen UTC day.
            var sessionStart = sessionDay + new TimeSpan(rng.Next(8, 23), rng.Next(0, 60), 0);

            var sessionHands = rng.Next(2, 6); // 2-5 hands in a single session.
            // Checking created here as well stops mid-session, so exactly handCount rows are
            // generated even when the last session is cut short.
            for (int h = 0; h < sessionHands && created < handCount; h++)
            {
                // Each hand's offset is its index times a fresh 30-179 second roll, so hand 0
                // always sits at sessionStart and hand 2 with a roll of 90 lands 180 seconds after
                // it.
                var playedAt = sessionStart + TimeSpan.FromSeconds(h * rng.Next(30, 180));
                batch.Add(CreateRandomHand(rng, sessionId, simLibraryId, pokerSimId, playedAt));
                created++;

                if (batch.Count >= BatchSize)
                {
                    await PersistBatchAsync(batch, token).ConfigureAwait(false);
                    batch.Clear();
                    // Progress is reported only after the batch is saved, so the number always
                    // counts persisted rows.
                    progress?.Report(created);
                }
            }
        }

        if (batch.Count > 0)
        {
            await PersistBatchAsync(batch, token).ConfigureAwait(false);
            progress?.Report(created);
        }

        return created;
    }

    private void EnsureNonProduction()
    {
        if (!CanSeed)
        {
            throw new InvalidOperationException(
                "Drill-history seeding is only available on a non-production local database.");
        }
    }

    private async Task PersistBatchAsync(IReadOnlyList<DrillHandHistory> hands, CancellationToken token)
    {
        // A new context per batch keeps the change tracker from growing across the whole seed;
        // only this batch's entities are tracked and saved.
        await using var db = await _dbContextFactory.CreateDbContextAsync(token).ConfigureAwait(false);
        db.DrillHandHistories.AddRange(hands);
        await db.SaveChangesAsync(token).ConfigureAwait(false);
    }

    private static DrillHandHistory CreateRandomHand(
        Random rng,
        Guid sessionId,
        Guid simLibraryId,
        Guid pokerSimId,
        DateTime playedAt)
    {
        // Hero and board cards come from one shuffled deck through a shared cursor, so no card
        // repeats within a hand; at most 7 of the 52 are used.
        var deck = ShuffledDeck(rng);
        int cursor = 0;

        var heroCards = new List<string> { deck[cursor++], deck[cursor++] };

        // Each street is equally likely, and the board size follows from it: 0, 3, 4 or 5 cards.
        var street = rng.Next(4) switch
        {
            0 => Street.Preflop,
            1 => Street.Flop,
            2 => Street.Turn,
            _ => Street.River,
        };

        int boardCount = street switch
        {
            Street.Preflop => 0,
            Street.Flop => 3,
            Street.Turn => 4,
            _ => 5,
        };

        var board = new List<string>(boardCount);
        for (int b = 0; b < boardCount; b++) board.Add(deck[cursor++]);

        var handId = Guid.NewGuid();
        // Decision count is 1-3 and never zero, which keeps the averages below from dividing by
        // zero and decisions[^1] valid.
        int decisionCount = rng.Next(1, 4);
        decimal sumAccuracy = 0, sumEv = 0;

        var decisions = new List<DrillHandDecision>(decisionCount);
        for (int d = 0; d < decisionCount; d++)
        {
            var (rating, accuracy, evDiff) = RandomDecisionOutcome(rng);
            sumAccuracy += accuracy;
            sumEv += evDiff;

            decisions.Add(new DrillHandDecision
            {
                Id = Guid.NewGuid(),
                DrillHandHistoryId = handId,
                NodeId = string.Empty,
                HeroAction = _actions[rng.Next(_actions.Length)],
                SolverAction = _actions[rng.Next(_actions.Length)],
                EvDiffBb = evDiff,
                Accuracy = accuracy,
                ActionRating = rating,
                Rng = rng.Next(0, 100),
                IsIncorrect = rating is DecisionRating.Inaccuracy or DecisionRating.Mistake or DecisionRating.Blunder,
                IsFirstAttempt = true,
                PotSizeBb = (float)Math.Round(rng.NextDouble() * 40 + 2, 1),
                SolverFrequency = (float)Math.Round(rng.NextDouble(), 2),
                BoardSnapshot = board,
                DecisionOrder = d,
            });
        }

        // For accuracies 1.0, 0.92 and 0.40 the average is about 0.7733, giving a HandScore of
        // 77.3.
        var avgAccuracy = sumAccuracy / decisionCount;
        var avgEvDiff = sumEv / decisionCount;

        return new DrillHandHistory
        {
            Id = handId,
            SessionId = sessionId,
            SimLibraryId = simLibraryId,
            PokerSimId = pokerSimId,
            DrillType = DrillType.QuickPlay,
            StartingNodeId = "root",
            EndingNodeId = decisions[^1].NodeId,
            HeroPosition = _positions[rng.Next(_positions.Length)],
            HeroCards = heroCards,
            Board = board,
            VillainCards = null,
            AvgAccuracy = avgAccuracy,
            AvgEvDiff = avgEvDiff,
            HandScore = Math.Round(avgAccuracy * 100m, 1),
            IsIncorrect = decisions.Any(d => d.IsIncorrect),
            Street = street,
            PlayedAt = playedAt,
            IsSynced = false,
            IsDeleted = false,
            Decisions = decisions,
        };
    }

    private static (DecisionRating rating, decimal accuracy, decimal evDiff) RandomDecisionOutcome(Random rng)
    {
        var roll = rng.NextDouble();
        // The cumulative thresholds give Best 55 percent, Excellent 25 percent, Inaccuracy 13
        // percent and Blunder 7 percent of decisions.
        if (roll < 0.55) return (DecisionRating.Best, 1.0m, 0m);
        if (roll < 0.80) return (DecisionRating.Excellent, Round2(0.85 + rng.NextDouble() * 0.15), Round2(rng.NextDouble() * 0.25));
        if (roll < 0.93) return (DecisionRating.Inaccuracy, Round2(0.60 + rng.NextDouble() * 0.20), Round2(0.20 + rng.NextDouble() * 0.60));
        return (DecisionRating.Blunder, Round2(rng.NextDouble() * 0.40), Round2(0.50 + rng.NextDouble() * 1.50));
    }

    private static decimal Round2(double value) => (decimal)Math.Round(value, 2);

    private static List<string> ShuffledDeck(Random rng)
    {
        var deck = new List<string>(52);
        foreach (var rank in _ranks)
        {
            foreach (var suit in _suits)
            {
                deck.Add($"{rank}{suit}");
            }
        }

        for (int i = deck.Count - 1; i > 0; i--)
        {
            // j is drawn from 0 to i inclusive, which is what makes this Fisher-Yates shuffle
            // uniform.
            int j = rng.Next(i + 1);
            (deck[i], deck[j]) = (deck[j], deck[i]);
        }

        return deck;
    }
}
