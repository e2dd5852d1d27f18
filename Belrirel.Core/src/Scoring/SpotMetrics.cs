using Poker.Enums;
using Poker.HandEvaluation;

namespace Belrirel.Core.Scoring;

/// <summary>
/// Canonical metrics for one completed spot decision.
/// Immutable record — all fields are init-only.
/// </summary>
public record SpotDecisionMetrics
{
    public required Street Street { get; init; }

    public required float PotSizeBb { get; init; }

    public required double? Accuracy { get; init; }

    public required int? RandomNumber { get; init; }

    public required decimal EvDiffBb { get; init; }

    public required float SolverFrequency { get; init; }

    public required float HandStackSizeBb { get; init; }

    public required float DecisionStackSizeBb { get; init; }

    public required bool IsMainAction { get; init; }

    public required bool IsRngAction { get; init; }

    public required bool IsMajorityAction { get; init; }

    public required bool IsMinorityAction { get; init; }

    public required int ActionCount { get; init; }

    public required bool HasMajorityAction { get; init; }

    public required bool HasMinorityAction { get; init; }

    public required TimeSpan TimeToDecision { get; init; }

    public required ActionType ChosenActionType { get; init; }

    public required MadeHandValue? HeroMadeHandValue { get; init; }

    public required DrawHandValue? HeroDrawHandValue { get; init; }

    public required int NonLosingOptionCount { get; init; }

    /// <summary>
    /// EV diff between best and second-best option in bb.
    /// 0 when only one option exists.
    /// Always non-negative.
    /// </summary>
    public required decimal BestVsSecondBestEvDiffBb { get; init; }
}

/// <summary>
/// Pure helpers for computing metric values from domain data.
/// All methods are deterministic and side-effect-free.
/// These are the single source of truth enforcing the helper contract.
/// </summary>
public static class SpotMetricsHelpers
{
    /// <summary>
    /// Given a hero hand string (2 cards, e.g. "AsKd") and board cards (3-5 cards),
    /// returns the made hand and draw hand classifications using BoardEvaluator.
    /// Returns nulls when the board has fewer than 3 cards or the hand is empty.
    /// </summary>
    public static (MadeHandValue? MadeHand, DrawHandValue? DrawHand) EvaluateHeroHandClasses(
        string heroHand,
        IReadOnlyList<string> boardCards)
    {
        // Preflop spots (fewer than 3 board cards) get no hand classes.
        if (boardCards.Count < 3 || string.IsNullOrEmpty(heroHand))
            return (null, null);

        var boardStr = string.Concat(boardCards);
        var handValues = BoardEvaluator.GetHandValues(boardStr);

        // The lookup uses the exact hand string, so heroHand must match the evaluator's key
        // format. Made and draw values can each be null on their own.
        MadeHandValue? made = handValues.MadeHandValues.TryGetValue(heroHand, out var m) ? m : null;
        DrawHandValue? draw = handValues.DrawHandValues.TryGetValue(heroHand, out var d) ? d : null;

        return (made, draw);
    }

    /// <summary>
    /// Given a list of EVs in bb for the recorded options,
    /// returns the count of options with no loss vs the best option,
    /// and the difference between best and second-best in bb.
    /// </summary>
    public static (int NonLosingCount, decimal BestVsSecondBestDiff) SummarizeOptionEvs(
        IReadOnlyList<float> optionEvsBb)
    {
        // A NaN or infinite EV gives the same (0, 0) result as an empty list.
        if (optionEvsBb.Count == 0 || !optionEvsBb.All(float.IsFinite))
            return (0, 0.0m);

        var bestEv = optionEvsBb.Max();
        var tolerance = 0.0001f;

        // Options within 0.0001 bb of the best count as non-losing. The best option always counts,
        // so a valid list gives at least 1.
        var nonLosing = optionEvsBb.Count(ev => bestEv - ev <= tolerance);

        var diff = 0.0m;
        if (optionEvsBb.Count >= 2)
        {
            var sorted = optionEvsBb.OrderByDescending(e => e).ToList();
            // Sorting means the top two equal EVs give a difference of zero, so the result is
            // never negative. For EVs {2.5, 1.0, 2.5} the count is 2 and the difference is 0; for
            // {3.0, 1.25} it is 1 and 1.75.
            var computed = sorted[0] - sorted[1];
            if (computed > 0)
                diff = (decimal)computed;
        }

        return (nonLosing, diff);
    }
}
