using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// The mixed-strategy arithmetic of the turn viz: how a node reads once the randomization is taken
/// out of it. A combo plays a mixed strategy per holding, so the answer to "how often does this node
/// take the action" is the combo-weighted mean of the per-class frequency tensors.
/// </summary>
public static class TurnReportMath
{
    /// <summary>The per-class columns of one hand-class grid, collapsed over the street cards.</summary>
    public sealed class ClassTotal
    {
        private readonly double[] _actionCombos;
        private double _combos;

        public ClassTotal(int actionCount)
        {
            _actionCombos = new double[actionCount];
            Frequencies = Array.Empty<double>();
        }

        /// <summary>Combos at this node drawn by the class, averaged over the rendered cards.</summary>
        public double Combos { get; private set; }

        /// <summary>This class's share of the node's combos over every street card — the samples behind a verdict.</summary>
        public double PercentOfRange { get; private set; }

        /// <summary>Per-action frequency, combo-weighted; sums to 1 (0s where the node took no combos).</summary>
        public IReadOnlyList<double> Frequencies { get; private set; }

        internal void Add(TurnReportClassSplit split, int entry, double combos)
        {
            _combos += combos;
            for (var action = 0; action < _actionCombos.Length; action++)
            {
                // This uses the same zero-fill rule as CardMix for missing rows or entries.
                var frequencies = action < split.Frequencies.Count ? split.Frequencies[action] : null;
                _actionCombos[action] += combos * (frequencies is not null && entry < frequencies.Count
                    ? frequencies[entry] : 0d);
            }
        }

        internal void Close(int cardCount, double totalCombos)
        {
            // Frequencies are divided by the combos actually assigned to an action, not by
            // _combos, so they still sum to 1 when frequency rows are short. For example, 10
            // combos with 4 taken by action 0 and 2 by action 1 give 0.667 and 0.333.
            var taken = _actionCombos.Sum();
            // This is the per-card mean. For example, 30 combos over 3 rendered cards gives 10.
            // With no rendered card it is 0 rather than a division by zero.
            Combos = cardCount > 0 ? _combos / cardCount : 0;
            // Both sums run over the same rendered cards, so the card count cancels out of this
            // share.
            PercentOfRange = totalCombos > 0 ? _combos / totalCombos : 0;
            Frequencies = _actionCombos.Select(combos => taken > 0 ? combos / taken : 0d).ToList();
        }
    }

    /// <summary>The node whose line is <paramref name="line"/>.</summary>
    public static TurnReportNode? Node(TurnReportResponse report, string line) =>
        report.Nodes?.FirstOrDefault(node => node.Line == line);

    /// <summary>
    /// The combo-weighted mix across the range's classes on one street card, optionally narrowed to the
    /// classes passing <paramref name="filter"/>. Null when the card is out of range.
    /// </summary>
    public static TurnReportMix? CardMix(TurnReportNode node, int cardIndex, TurnHandClassFilter? filter)
    {
        var classes = node.Classes;
        // A null Classes makes the comparison false, so a missing grid is treated like an
        // out-of-range card. A null entry for the card also returns null.
        if (!(cardIndex >= 0 && cardIndex < classes?.Count) || classes[cardIndex] is not { } cards)
            return null;

        var actionCombos = new double[node.Actions.Count];
        var combos = 0d;
        for (var entry = 0; entry < cards.Combos.Count; entry++)
        {
            // An inactive filter lets every entry through.
            if (filter is { IsActive: true } && !filter.Matches(MadeAt(cards, entry), DrawAt(cards, entry)))
                continue;

            var entryCombos = cards.Combos[entry];
            combos += entryCombos;
            for (var action = 0; action < actionCombos.Length; action++)
            {
                var frequencies = action < cards.Frequencies.Count ? cards.Frequencies[action] : null;
                // A missing frequency row or a short row counts as 0 for that action, so the
                // action combos can sum to less than the card's combos.
                actionCombos[action] += entryCombos
                    * (frequencies is not null && entry < frequencies.Count ? frequencies[entry] : 0f);
            }
        }

        return new TurnReportMix(combos, actionCombos);
    }

    /// <summary>
    /// Each action across the rendered cards: its combo-weighted share of the drawn combos, and its
    /// taken combos averaged over the rendered cards.
    /// </summary>
    public static IReadOnlyList<(TurnReportAction Action, double ShareOfTakenCombos, double MeanFrequency)>
        Actions(TurnReportNode node, TurnHandClassFilter? filter)
    {
        var mixes = CardMixes(node, filter);
        var total = mixes.Sum(mix => mix.Combos);

        return node.Actions.Select((action, index) =>
        {
            var taken = mixes.Sum(mix => mix.ActionCombos[index]);
            // The share divides by every drawn combo. The mean divides taken combos by the number
            // of rendered cards, so it is a combo count per card. For example, 12 taken over 3
            // cards gives 4.
            return (action,
                ShareOfTakenCombos: total > 0 ? taken / total : 0,
                MeanFrequency: mixes.Count > 0 ? taken / mixes.Count : 0);
        }).ToList();
    }

    /// <summary>
    /// The per-class statistics, collapsed over the rendered cards: combos at the node, each class's
    /// share of it, and how often the node takes each action there. One hand class can land in
    /// different made- and draw-strength classes on different cards, so both axes are free.
    /// </summary>
    public static (IReadOnlyDictionary<TurnReportMadeClass, ClassTotal> Made, IReadOnlyDictionary<TurnReportDrawClass, ClassTotal> Draw)
        HandClassTotals(TurnReportNode node, int? cardIndex = null)
    {
        var actionCount = node.Actions.Count;
        var made = Enum.GetValues<TurnReportMadeClass>()
            .ToDictionary(value => value, _ => new ClassTotal(actionCount));
        var draw = Enum.GetValues<TurnReportDrawClass>()
            .ToDictionary(value => value, _ => new ClassTotal(actionCount));

        var cardCount = 0;
        var totalCombos = 0d;
        var classes = node.Classes ?? Array.Empty<TurnReportClassSplit>();
        for (var card = 0; card < classes.Count; card++)
        {
            // With cardIndex set, only that card is kept, so cardCount ends at 1, or at 0 if that
            // entry is null or out of range.
            if (classes[card] is not { } cards || cardIndex is { } index && card != index)
                continue;

            cardCount++;
            for (var entry = 0; entry < cards.Combos.Count; entry++)
            {
                var combos = cards.Combos[entry];
                totalCombos += combos;
                // Each entry is counted once on the made axis and once on the draw axis, so each
                // axis's combos add up to totalCombos. Unknown rows still count, under Nothing or
                // NotInRange.
                made[MadeAt(cards, entry)].Add(cards, entry, combos);
                draw[DrawAt(cards, entry)].Add(cards, entry, combos);
            }
        }

        // This must run after every Add, because each share needs the final totalCombos.
        foreach (var total in made.Values.Concat(draw.Values))
            total.Close(cardCount, totalCombos);

        return (made, draw);
    }

    /// <summary>
    /// Only EV and equity need an extra report section. Other metrics request none.
    /// </summary>
    public static TurnReportInclude? Include(TurnHeatmapMetric metric) => metric switch
    {
        TurnHeatmapMetric.Ev => TurnReportInclude.Ev,
        TurnHeatmapMetric.Equity => TurnReportInclude.Equity,
        _ => null,
    };

    /// <summary>A seat's value on a card from the metric's one populated summary leg (BB for EV).</summary>
    public static double? MetricValue(TurnReportCard card, TurnHeatmapMetric metric, AbsolutePosition position)
    {
        // The cast maps by underlying value, so both enums must number seats alike.
        var seat = (TurnReportSeat)position;
        float? value = metric switch
        {
            TurnHeatmapMetric.Ev => card.EvSummary?.Players.FirstOrDefault(player => player.Position == seat)?.EvBb,
            TurnHeatmapMetric.Equity => card.EquitySummary?.Players.FirstOrDefault(player => player.Position == seat)?.Equity,
            _ => null,
        };

        // A missing summary or seat gives null. The float value is widened to double.
        return value.HasValue ? value.Value : null;
    }

    /// <summary>A street card's index in the report, or -1 when the report doesn't hold it.</summary>
    public static int CardIndex(TurnReportResponse report, string card)
    {
        for (var index = 0; index < report.Cards.Count; index++)
        {
            // The match is ordinal, so the card text must match in case too.
            if (string.Equals(report.Cards[index].Card, card, StringComparison.Ordinal))
                return index;
        }

        return -1;
    }

    /// <summary>
    /// A row of a class grid's <c>made</c> matrix, as a made class, defaulting to <see cref="TurnReportMadeClass.Nothing"/>
    /// when the row is missing or holds an unknown value.
    /// </summary>
    public static TurnReportMadeClass MadeAt(TurnReportClassSplit split, int entry) =>
        entry < split.Made.Count && Enum.IsDefined((TurnReportMadeClass)split.Made[entry])
            ? (TurnReportMadeClass)split.Made[entry] : TurnReportMadeClass.Nothing;

    /// <summary>
    /// A row of a class grid's <c>draw</c> matrix, as a draw class, defaulting to <see cref="TurnReportDrawClass.NotInRange"/>
    /// when the row is missing or holds an unknown value.
    /// </summary>
    public static TurnReportDrawClass DrawAt(TurnReportClassSplit split, int entry) =>
        entry < split.Draw.Count && Enum.IsDefined((TurnReportDrawClass)split.Draw[entry])
            ? (TurnReportDrawClass)split.Draw[entry] : TurnReportDrawClass.NotInRange;

    // Per rendered card, in card order.
    private static List<TurnReportMix> CardMixes(TurnReportNode node, TurnHandClassFilter? filter)
    {
        var mixes = new List<TurnReportMix>();
        // Null card entries are dropped, so the list's count is the number of rendered cards.
        for (var card = 0; card < (node.Classes?.Count ?? 0); card++)
        {
            var mix = CardMix(node, card, filter);
            if (mix is not null)
                mixes.Add(mix);
        }

        return mixes;
    }
}
