/*
 * Turns one hero decision and the option the hero picked into a metrics record, then lets
 * DecisionRater turn that record into a rating. BuildMetrics measures the chosen option against
 * every option of the decision: its EV gap to the best option, its solver frequency, and whether
 * it is the most frequent, majority, minority or RNG-correct play. It also adds hand strength on
 * the board and a summary of the option EVs. TotalPotBb works separately and sums a pot in big
 * blinds from a node id and the hand's blinds, antes and straddle.
 */
using System;
using System.Linq;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Core.Scoring;
using Belrirel.Core.Solving;
using Poker.Enums;
using Poker.Extensions;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// Builds <see cref="SpotDecisionMetrics"/> from a Teltetec context and delegates scoring to
/// <see cref="DecisionRater"/>.
/// </summary>
public static class TeltetecRater
{
    public static RngDecisionRating Rate(
        TeltetecHeroDecision decision,
        TeltetecActionOption chosenOption,
        TeltetecRatingContext context)
    {
        var metrics = BuildMetrics(decision, chosenOption, context);
        return DecisionRater.Rate(metrics);
    }

    private static SpotDecisionMetrics BuildMetrics(
        TeltetecHeroDecision decision,
        TeltetecActionOption chosenOption,
        TeltetecRatingContext context)
    {
        var options = decision.ActionOptions;
        // The position of the chosen option in this list is what the majority and minority checks
        // compare against.
        var chosenOptionIndex = options.IndexOf(chosenOption);
        var allEvs = options.Select(o => o.Ev).ToList();
        var allFreqs = options.Select(o => BelrirelSolver.FrequencyToDecimal(o.Frequency)).ToList();

        var bestEv = allEvs.Max();
        // The gap is floored at zero and is zero when the chosen option is the best one; e.g. best
        // EV 1.5 and chosen EV 1.2 give 0.3.
        var evDiff = Math.Max(0m, (decimal)(bestEv - chosenOption.Ev));
        // Null when no majority play is found; a null index never equals the chosen index, so
        // IsMajorityAction is false.
        var majorityIdx = DecisionRater.FindMajorityPlayIndex(allFreqs);
        var minorityIndices = DecisionRater.FindMinorityPlayIndices(allFreqs);
        // MaxBy keeps the first option among ties, and IsMainAction uses reference equality, so an
        // option that only ties the highest frequency is not the main action.
        var mainAction = options.MaxBy(o => o.Frequency)!;

        var (heroMadeHandValue, heroDrawHandValue) =
            SpotMetricsHelpers.EvaluateHeroHandClasses(context.HeroHand, context.Board);

        // The count becomes NonLosingOptionCount and the gap becomes BestVsSecondBestEvDiffBb.
        var (esEvCount, secondBestEvDiff) = SpotMetricsHelpers.SummarizeOptionEvs(allEvs);

        return new SpotDecisionMetrics
        {
            Street = context.Street,
            PotSizeBb = context.PotSizeBb,
            Accuracy = context.Accuracy,
            EvDiffBb = evDiff,
            SolverFrequency = chosenOption.Frequency,
            HandStackSizeBb = context.HandStackSizeBb,
            DecisionStackSizeBb = context.DecisionStackSizeBb,
            RandomNumber = decision.RandomNumber,
            IsMainAction = ReferenceEquals(chosenOption, mainAction),
            IsRngAction = chosenOption.NodeId == decision.CorrectNodeId,
            IsMajorityAction = majorityIdx == chosenOptionIndex,
            IsMinorityAction = minorityIndices.Contains(chosenOptionIndex),
            HasMajorityAction = majorityIdx.HasValue,
            HasMinorityAction = minorityIndices.Count > 0,
            ActionCount = options.Count,
            TimeToDecision = TimeSpan.Zero,
            ChosenActionType = chosenOption.Action.Type,
            HeroMadeHandValue = heroMadeHandValue,
            HeroDrawHandValue = heroDrawHandValue,
            NonLosingOptionCount = esEvCount,
            BestVsSecondBestEvDiffBb = secondBestEvDiff,
        };
    }

    /// <summary>
    /// Total pot size in BB at the decision node.
    /// </summary>
    public static float TotalPotBb(string decisionNodeId, TeltetecHand hand)
    {
        var numPlayers = hand.StartingStacks.Count;
        var bbInBb = hand.SbInChips / hand.BbInChips;
        // The ante is converted from chips to big blinds.
        var ante = hand.AnteInChips / hand.BbInChips;
        var straddleType = hand.StraddleType;

        var street = NodeId.GetStreet(decisionNodeId.AsSpan());
        var chipsOutAll = NodeId.GetPlayersChipsOut2(
            decisionNodeId, numPlayers, bbInBb, 1f, 0f, straddleType, 0f);
        // The chips-out lookup is keyed by node id, and each player's CurrentStreet chips are
        // summed for the decision node.
        var currentStreetChips = chipsOutAll[decisionNodeId].Values.Sum(p => p.CurrentStreet);
        var mainPotBb = NodeId.GetMainPot(decisionNodeId, numPlayers, bbInBb, 1f, ante, straddleType);

        // Preflop adds one ante per player to the chips already put in, e.g. 6 players with a 0.1
        // BB ante add 0.6 BB. Later streets add the main pot to the current street's chips.
        return street == Street.Preflop
            ? currentStreetChips + ante * numPlayers
            : mainPotBb + currentStreetChips;
    }
}
