using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Scoring;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System;
using System.Linq;

namespace Belrirel.Ui.Features.Teltetec
{
    public partial class TeltetecDecisionViewModel : ObservableObject
    {
        private const string DefaultActionColor = "#888888";

        public required Guid PokerSimId { get; init; }
        public required string ExternalEndNodeId { get; init; }

        // Reactive properties
        [ObservableProperty] private int _hand;
        [ObservableProperty] private bool _isCompleted;
        [ObservableProperty] private string? _yourHand;
        [ObservableProperty] private string? _boardCards;
        [ObservableProperty] private string? _chosenActionLabel;
        [ObservableProperty] private string? _chosenActionColor;
        [ObservableProperty] private string? _solverActionLabel;
        [ObservableProperty] private string? _solverActionColor;
        [ObservableProperty] private double? _score;
        [ObservableProperty] private DecisionRating? _rating;
        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasExplanation), nameof(HasNotes))]
        private string? _explanation;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasQuickHit), nameof(ShouldUseExplanation), nameof(HasNotes))]
        private string? _quickHit;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasFullDeal), nameof(ShouldUseExplanation), nameof(HasNotes))]
        private string? _fullDeal;

        [ObservableProperty] private AbsolutePosition _position;

        public bool HasQuickHit => !string.IsNullOrWhiteSpace(QuickHit);
        public bool HasFullDeal => !string.IsNullOrWhiteSpace(FullDeal);
        public bool HasExplanation => !string.IsNullOrWhiteSpace(Explanation);
        /// <summary>
        /// The plain explanation is used only when neither quick hit nor full deal has visible
        /// text.
        /// </summary>
        public bool ShouldUseExplanation => !HasQuickHit && !HasFullDeal;
        public bool HasNotes => HasQuickHit || HasFullDeal || HasExplanation;

        /// <summary>
        /// A chip counts as completed exactly when a score is supplied. Empty ids mark it as not
        /// tied to a sim.
        /// </summary>
        public static TeltetecDecisionViewModel CreateProgressChip(int hand, double? score = null)
        {
            return new TeltetecDecisionViewModel
            {
                PokerSimId = Guid.Empty,
                ExternalEndNodeId = string.Empty,
                Hand = hand,
                IsCompleted = score != null,
                Score = score
            };
        }

        /// <summary>
        /// No hand is available here, so a stored Undefined rating yields null and the colour comes
        /// from the label alone with index 0.
        /// </summary>
        public static TeltetecDecisionViewModel CreateFromAnswer(TeltetecUserAnswer answer, int handIndex)
        {
            return new TeltetecDecisionViewModel
            {
                PokerSimId = Guid.Empty,
                ExternalEndNodeId = string.Empty,
                Hand = handIndex + 1,
                IsCompleted = true,
                ChosenActionLabel = answer.ChosenAction,
                ChosenActionColor = GetActionColorFromLabel(answer.ChosenAction),
                Score = answer.Score,
                Rating = PreferStored(answer.Rating, null)
            };
        }

        // A stored rating equal to the enum default is treated as "unset": the fallback
        // (recomputed from the hand snapshot persisted at answer time) is used instead.
        // Callers that pass no recompute context get null for such rows.
        private static DecisionRating? PreferStored(DecisionRating? storedRating, DecisionRating? fallback)
        {
            if (storedRating is { } stored && stored != DecisionRating.Unrated)
                return stored;

            return fallback;
        }

        // Re-runs the rating against the wire snapshot persisted with the answer. Returns null when
        // the chosen option can't be located on that snapshot, which callers treat as "no recompute possible".
        private static DecisionRating? TryRecomputeRating(TeltetecHand hand, TeltetecHeroDecision? heroDecision, TeltetecActionOption? chosenOption)
        {
            if (heroDecision == null || chosenOption == null) return null;
            // Fail closed rather than rating an option that is not part of the snapshot.
            if (!heroDecision.ActionOptions.Contains(chosenOption)) return null;

            try
            {
                var nodeId = heroDecision.NodeId;
                var street = NodeId.GetStreet(nodeId.AsSpan());
                // Stack depth in big blinds is the largest starting stack divided by the big
                // blind, so 2000 chips at a 20-chip blind gives 100. It falls back to 1 when the
                // blind is not positive or there are no stacks, and is used as both hero and
                // effective stack.
                var bbInChips = hand.BbInChips > 0f && hand.StartingStacks.Count > 0
                    ? hand.StartingStacks.Max() / hand.BbInChips
                    : 1f;
                var ctx = new TeltetecRatingContext(
                    Street: street,
                    PotSizeBb: TeltetecRater.TotalPotBb(nodeId, hand),
                    Board: [.. NodeId.GetBoardCards(nodeId)],
                    HeroHand: hand.HeroHand,
                    HandStackSizeBb: bbInChips,
                    DecisionStackSizeBb: bbInChips);

                // Unrated maps to null so PreferStored treats it the same as a failed recompute.
                return TeltetecRater.Rate(heroDecision, chosenOption, ctx).Rating switch
                {
                    DecisionRating.Unrated => null,
                    var rating => rating
                };
            }
            catch (Exception)
            {
                // Off-snapshot inputs (e.g., fabricated node ids) — degrade to
                // "no recompute" so the caller preserves whatever was stored.
                return null;
            }
        }

        private static string? GetActionColorFromLabel(string? actionLabel)
        {
            // actionLabel may carry a size suffix after a space; strip it before parsing
            var verb = actionLabel?.Split(' ', 2)[0];

            if (string.IsNullOrEmpty(verb))
                return DefaultActionColor;

            // AllIn has no ActionType enum value, so routing it through Enum.TryParse would silently
            // drop the special card styling.
            if (verb.Replace("-", "").Equals("allin", StringComparison.OrdinalIgnoreCase))
                return PokerActionStyler.GetActionColor(ActionType.Bet, 0, isAllin: true);

            if (!Enum.TryParse<ActionType>(verb, true, out var actionType))
                return DefaultActionColor;

            return PokerActionStyler.GetActionColor(actionType, 0, false);
        }

        public static TeltetecDecisionViewModel Create(TeltetecHand hand, int handIndex, TeltetecUserAnswer? answer)
        {
            var vm = new TeltetecDecisionViewModel { PokerSimId = hand.PokerSimId, ExternalEndNodeId = hand.ExternalEndNodeId };
            vm.ApplyFromHand(hand, handIndex, answer);

            return vm;
        }

        public void ApplyFromHand(TeltetecHand hand, int handIndex, TeltetecUserAnswer? answer)
        {
            // Only the first hero decision is displayed, but colour indices above count bet and
            // raise options across every decision.
            var heroDecision = hand.HeroDecisions.FirstOrDefault();
            var chosenAction = answer?.ChosenAction;

            // The stored label is matched against Action.ToString() by exact string equality. With
            // no match, the colour is the default and no rating can be recomputed.
            var chosenOption = heroDecision?.ActionOptions.FirstOrDefault(o => o.Action.ToString() == chosenAction);
            // The solver's pick is the option whose NodeId equals CorrectNodeId. If none matches,
            // the label is null and the colour is the default.
            var correctOption = heroDecision?.ActionOptions.FirstOrDefault(o => o.NodeId == heroDecision.CorrectNodeId);
            var solverAction = correctOption?.Action;

            // Actions used for coloring: sizable bets/raises get sequential indices,
            // everything else (Check, Fold, etc.) is not indexed.
            var possiblyColoredActions = hand.HeroDecisions
                .SelectMany(d => d.ActionOptions)
                .Where(o => o.Action.Type is ActionType.Bet or ActionType.Raise)
                .ToList();

            // Options that are not a bet or raise are absent from the list, so IndexOf passes -1
            // for them.
            var chosenActionColor = chosenOption is not null
                ? PokerActionStyler.GetActionColor(chosenOption.Action.Type, possiblyColoredActions.IndexOf(chosenOption), chosenOption.Action.IsAllin)
                : DefaultActionColor;

            var solverActionColor = correctOption is not null
                ? PokerActionStyler.GetActionColor(correctOption.Action.Type, possiblyColoredActions.IndexOf(correctOption), correctOption.Action.IsAllin)
                : DefaultActionColor;

            this.Hand = handIndex + 1;
            this.IsCompleted = answer != null;
            this.YourHand = hand.HeroHand;
            // The board comes from the hand's end node id, while the rating context reads it from
            // the decision's node id.
            this.BoardCards = string.Join("", NodeId.GetBoardCards(hand.ExternalEndNodeId));
            this.Position = hand.HeroPosition;
            this.ChosenActionLabel = chosenAction;
            this.ChosenActionColor = chosenActionColor;
            this.SolverActionLabel = solverAction?.ToString();
            this.SolverActionColor = solverActionColor;
            this.Explanation = heroDecision?.Explanation;
            this.QuickHit = heroDecision?.QuickHit;
            this.FullDeal = heroDecision?.FullDeal;
            this.Score = answer?.Score;
            // A rating is only set once answered. The recompute is evaluated before PreferStored,
            // so it runs even when a stored rating wins.
            this.Rating = answer != null ? PreferStored(answer.Rating, TryRecomputeRating(hand, heroDecision, chosenOption)) : null;
        }
    }
}
