using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.PlayerInsights.Drills;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Builds the detail for a drill session — the same <see cref="DrillInsightsDayDetail"/> the player
/// insights screen renders, for every hand in the session (closed hands plus the live one).
/// </summary>
public static class DrillSessionDetailFactory
{
    public static DrillInsightsDayDetail Create(
        IReadOnlyList<DrillGameHistory> hands,
        DrillGameHistory? liveHand,
        string scenario,
        DateTime startedAtUtc,
        bool revealsLiveSpot = true)
    {
        // The session summary covers closed hands only; the live hand is added to the hand list
        // alone. The first figure is the share of Brilliant or Best actions, e.g. 6 of 8 gives
        // 0.75.
        var actions = hands.SelectMany(h => h.HeroActions).ToList();
        var day = new DrillInsightsDaySummary(
            actions.Count > 0 ? actions.Count(d => d.DecisionRating is DecisionRating.Brilliant or DecisionRating.Best) / (double)actions.Count : 0,
            hands.Count,
            hands.Count > 0 ? hands.Average(h => EvLoss(h.AvgEvDiff)) : 0);

        var handStats = hands.Select(h => BuildHand(h, h.HeroActions, h.EndingNodeId)).ToList();

        if (liveHand != null)
        {
            // Unless the live spot may be revealed, the live hand's trailing actions at its current
            // node are left out.
            var actionsList = revealsLiveSpot
                ? liveHand.HeroActions
                : WithoutTrailingSpot(liveHand.HeroActions);
            // A live hand with no decisions left after the filter is not listed at all.
            if (actionsList.Count > 0)
                // The live hand is listed first.
                handStats.Insert(0, BuildHand(liveHand, actionsList, actionsList[^1].NodeId));
        }

        // The invariant culture keeps the AM/PM marker and the round-trip ("O") timestamp the same
        // on every machine.
        string runInLocalTime = startedAtUtc.ToLocalTime().ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
        string startedAtIso = startedAtUtc.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
        return new DrillInsightsDayDetail(
            day,
            [new DrillInsightsSessionStat(runInLocalTime, scenario, handStats, startedAtIso)]);
    }

    /// <summary>A live hand's decisions minus its trailing spot (see <see cref="Create"/>).</summary>
    private static IReadOnlyList<DrillHeroAction> WithoutTrailingSpot(IReadOnlyList<DrillHeroAction> actions)
    {
        if (actions.Count == 0)
            return actions;

        // Walks back over the consecutive run of actions at the last node. For example, nodes A,
        // B, B keep only A.
        string spotNodeId = actions[^1].NodeId;
        int start = actions.Count;
        while (start > 0 && actions[start - 1].NodeId == spotNodeId)
            start--;

        return actions.Take(start).ToList();
    }

    /// <summary>
    /// The hand's EV loss sums first attempts only, so retries at a spot do not add to it. With no
    /// actions, NodeId is null.
    /// </summary>
    private static DrillInsightsHandStat BuildHand(
        DrillGameHistory hand, IReadOnlyList<DrillHeroAction> actions, string? endingNodeId)
    {
        var last = actions.Count > 0 ? actions[^1] : null;
        return new DrillInsightsHandStat
        {
            HoleCards = string.Concat(hand.HeroCards),
            BoardCards = string.Concat(hand.Board),
            EvLossBb = actions.Where(a => a.IsFirstAttempt).Sum(a => EvLoss(a.EvDiff)),
            PokerSimId = hand.PokerSimId,
            NodeId = last?.NodeId,
            FullLineNodeId = string.IsNullOrEmpty(endingNodeId) ? last?.NodeId : endingNodeId,
            HeroPosition = hand.HeroPosition,
            Decisions = actions.Select(a => BuildDecision(hand, a, endingNodeId)).ToList(),
        };
    }

    /// <summary>
    /// Unlike the hand row, a decision gets no fallback to its own node when the ending node is
    /// missing.
    /// </summary>
    private static DrillInsightsDecisionStat BuildDecision(DrillGameHistory hand, DrillHeroAction action, string? endingNodeId) => new()
    {
        HoleCards = string.Concat(hand.HeroCards),
        BoardCards = string.Concat(action.BoardSnapshot),
        HeroAction = action.HeroAction,
        SolverAction = action.SolverAction,
        EvLossBb = EvLoss(action.EvDiff),
        Rating = action.DecisionRating,
        PotSizeBb = action.DecisionMetrics?.PotSizeBb ?? 0f,
        Accuracy = (double)action.Accuracy,
        IsFirstAttempt = action.IsFirstAttempt,
        IsIncorrect = action.IsIncorrect,
        PokerSimId = hand.PokerSimId,
        NodeId = action.NodeId,
        FullLineNodeId = string.IsNullOrEmpty(endingNodeId) ? null : endingNodeId,
        HeroPosition = hand.HeroPosition,
        SolverBar = SolverBarFactory.Create(action.Strategy, action.ChosenOption?.NodeId),
    };

    /// <summary>
    /// Only positive differences count as loss. For example, -0.4 becomes 0 and 1.2 stays 1.2, so
    /// gains never offset losses in sums or averages.
    /// </summary>
    private static double EvLoss(decimal evDiff) => Math.Max(0, (double)evDiff);
}
