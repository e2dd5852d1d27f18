/*
 * Builds the display models for one decision of a turn report: a heat map over all street cards,
 * and hand-class rows split into made hands and draws. Build walks the 52 cards in suit-major
 * order. Board cards and cards without solved data get placeholder cells. Every other cell gets
 * either the decision's action mix on that card (strategy metric) or one band per seat, placed
 * between that seat's own lowest and highest value. ClassRows and Build share ActionColors, so an
 * action keeps the same color in the rows, cells and legend.
 */
using System.Linq;
using Avalonia.Media;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public static class TurnHeatmapModelBuilder {
    /// <summary>
    /// The two strings fix the cell order: all thirteen ranks of one suit from deuce to ace, then
    /// the next suit, for 4 × 13 = 52 cells.
    /// </summary>
    public const string DisplaySuits = "shdc";
    public const string DisplayRanks = "23456789TJQKA";

    /// <summary>
    /// betIndex reaches the styler so that successive bet or raise sizes can get different colors.
    /// </summary>
    public static Color DefaultActionColor(TurnReportAction action, int betIndex) => Color.Parse(
        AvaloniaControls.Utilities.PokerActionStyler.GetActionColor(ToActionType(action.ActionType), betIndex, action.IsAllIn));

    public static (System.Collections.Generic.IReadOnlyList<TurnHandClassRow> Made,
        System.Collections.Generic.IReadOnlyList<TurnHandClassRow> Draw)
        ClassRows(TurnReportNode? decision, TurnActionColor actionColor = null, int? cardIndex = null) {
        if (decision is null)
            return (System.Array.Empty<TurnHandClassRow>(), System.Array.Empty<TurnHandClassRow>());
        // A method group cannot be a parameter default, so null stands in and is replaced here.
        actionColor ??= DefaultActionColor;
        var colors = ActionColors(decision, actionColor);
        var (made, draw) = TurnReportMath.HandClassTotals(decision, cardIndex);
        // Made rows pass default, meaning null, for the draw class, and draw rows pass null for
        // the made class, so each row carries exactly one class.
        var madeRows = made
            .OrderByDescending(pair => pair.Key)
            .Select(pair => Row(TurnHeatmapFormat.MadeLabel(pair.Key), pair.Key, default, pair.Value, colors))
            .ToList();
        var drawRows = draw
            .Where(pair => pair.Key != TurnReportDrawClass.NotInRange)
            .OrderByDescending(pair => pair.Key)
            .Select(pair => Row(TurnHeatmapFormat.DrawLabel(pair.Key), null, pair.Key, pair.Value, colors))
            .ToList();
        return (madeRows, drawRows);
    }

    /// <summary>
    /// The heat map of one decision over every street card: 52 cells in suit-major order (board cards
    /// dealt), each with the decision's action mix on that card or, for EV and equity, one band per
    /// visible seat scaled between that seat's lowest and highest value; then the legend and the seat scales.
    /// </summary>
    public static TurnHeatmapModel Build(TurnReportResponse? report, TurnReportResponse? metricReport, string line,
        TurnHeatmapMetric metric, System.Collections.Generic.IReadOnlyList<AbsolutePosition> seats, AbsolutePosition? oop,
        TurnHandClassFilter? filter, string? currentCard, TurnActionLabel label, TurnActionColor actionColor) {
        if (report is null)
            return TurnHeatmapModel.Empty;
        var decision = TurnReportMath.Node(report, line);
        // With no decision there are no colors, and every lookup below falls back to gray through
        // its index check.
        var colors = decision is null ? System.Array.Empty<Color>() : ActionColors(decision, actionColor);
        var isStrategy = metric == TurnHeatmapMetric.Strategy;
        // Each seat's values by card, from the report that carries the metric's summaries.
        var values = seats.ToDictionary(seat => seat, seat => (metricReport?.Cards ?? System.Array.Empty<TurnReportCard>())
            .Select(card => (card.Card, Value: TurnReportMath.MetricValue(card, metric, seat)))
            .Where(entry => entry.Value.HasValue)
            .ToDictionary(entry => entry.Card, entry => entry.Value!.Value));
        var cells = new System.Collections.Generic.List<TurnHeatmapCell>(DisplaySuits.Length * DisplayRanks.Length);
        foreach (var suit in DisplaySuits)
            foreach (var rank in DisplayRanks) {
                var code = $"{rank}{suit}";
                var name = TurnHeatmapFormat.CardName(code);
                var isCurrent = code == currentCard;
                if (report.Board.Contains(code)) {
                    cells.Add(new(code, TurnHeatmapCellStatus.Dealt, isCurrent, System.Array.Empty<TurnHeatmapSegment>(),
                        System.Array.Empty<TurnHeatmapBand>(), name + ", on the board", "On the board", System.Array.Empty<ReportHoverStat>()));
                    continue;
                }
                var cardIndex = TurnReportMath.CardIndex(report, code);
                var card = cardIndex >= 0 ? report.Cards[cardIndex] : null;
                // A card that is missing from the report, or has a non-default DataStatus, becomes
                // an empty cell.
                if (card is null || card.DataStatus != default) {
                    cells.Add(EmptyCell(code, name, isCurrent, card));
                    continue;
                }
                var segments = new System.Collections.Generic.List<TurnHeatmapSegment>();
                var stats = new System.Collections.Generic.List<ReportHoverStat>();
                // Requiring Combos above zero keeps the frequency division from dividing by zero.
                if (isStrategy && decision is not null && TurnReportMath.CardMix(decision, cardIndex, filter) is { Combos: > 0 } mix) {
                    for (var action = 0; action < mix.ActionCombos.Length; action++) {
                        var frequency = mix.ActionCombos[action] / mix.Combos;
                        var segment = new TurnHeatmapSegment(action < colors.Length ? colors[action] : Colors.Gray, frequency);
                        // Every action gets a hover stat, even at zero frequency, but only actions
                        // with a non-zero frequency draw a segment.
                        stats.Add(new(label(decision.Actions[action]), ReportFormat.Percent(frequency), segment.Brush));
                        if (frequency > 0)
                            segments.Add(segment);
                    }
                }
                var bands = new System.Collections.Generic.List<TurnHeatmapBand>();
                if (!isStrategy) {
                    foreach (var seat in seats) {
                        if (!values[seat].TryGetValue(code, out var value))
                            continue;
                        // The range is taken over all of this seat's cards. For example, with min
                        // −2, max 6 and value 2, the level is 4 / 8 = 0.5. When every card has the
                        // same value, the level is fixed at 0.5 instead of dividing by zero.
                        var (min, max) = (values[seat].Values.Min(), values[seat].Values.Max());
                        var level = max > min ? (value - min) / (max - min) : 0.5;
                        // The out-of-position seat uses its own palette, here and in its scale
                        // gradient.
                        var isOop = seat == oop;
                        var text = TurnHeatmapFormat.CellValue(value, metric);
                        bands.Add(new(seat, isOop, TurnHeatmapPalette.GetColor(level, isOop), level, text));
                        stats.Add(new(seat.ToString(), text));
                    }
                }
                cells.Add(new(code, TurnHeatmapCellStatus.Ready, isCurrent, segments, bands, name, name, stats));
            }
        // Legend entries take their colors by position, the same way the cells do, and fall back
        // to gray beyond the color list.
        var actions = decision is null
            ? System.Array.Empty<TurnHeatmapLegendAction>()
            : TurnReportMath.Actions(decision, filter).Select((entry, index) => new TurnHeatmapLegendAction(entry.Action,
                label(entry.Action), index < colors.Length ? colors[index] : Colors.Gray, entry.ShareOfTakenCombos, entry.MeanFrequency)).ToArray();
        // Only seats with at least one value get a scale. The strategy metric gets no scales.
        var scales = isStrategy
            ? System.Array.Empty<TurnHeatmapSeatScale>()
            : seats.Where(seat => values[seat].Count > 0).Select(seat => new TurnHeatmapSeatScale(seat,
                TurnHeatmapFormat.CellValue(values[seat].Values.Min(), metric),
                TurnHeatmapFormat.CellValue(values[seat].Values.Max(), metric),
                TurnHeatmapFormat.CellValue(values[seat].Values.Average(), metric),
                TurnHeatmapPalette.GradientFor(seat == oop))).ToArray();
        // The second argument records whether the line resolved to a decision node.
        return new(cells, decision is not null, actions, scales);
    }

    private static TurnHandClassRow Row(string label, TurnReportMadeClass? made, TurnReportDrawClass? draw,
        TurnReportMath.ClassTotal total, System.Collections.Generic.IReadOnlyList<Color> colors) {
        // Segments with zero weight are dropped, and any frequency without a matching color is
        // drawn gray.
        var segments = total.Frequencies.Select((frequency, index) => new TurnHeatmapSegment(
            index < colors.Count ? colors[index] : Colors.Gray, frequency)).Where(segment => segment.Weight > 0).ToList();
        return new(label, made, draw, total.Combos, total.PercentOfRange, segments);
    }

    private static Color[] ActionColors(TurnReportNode decision, TurnActionColor actionColor) {
        // The lambda captures this counter. Each bet or raise takes the next index, and other
        // actions take 0, so Check, Bet, Bet, Raise get 0, 0, 1, 2. ToArray runs the sequence
        // once, which keeps the numbering stable.
        int betIndex = 0;
        return decision.Actions.Select(action => actionColor(action,
            action.ActionType == TurnReportActionType.Bet || action.ActionType == TurnReportActionType.Raise
                ? betIndex++ : 0)).ToArray();
    }

    private static TurnHeatmapCell EmptyCell(string code, string name, bool isCurrent, TurnReportCard? card) {
        // A card that is present but marked unsolved reads "not solved". A card missing from the
        // report reads "no data".
        string reason = card is not null && card.DataStatus != default ? "not solved" : "no data";
        return new(code, TurnHeatmapCellStatus.Empty, isCurrent,
            System.Array.Empty<TurnHeatmapSegment>(), System.Array.Empty<TurnHeatmapBand>(),
            name + ", " + reason, Capitalize(reason), System.Array.Empty<ReportHoverStat>());
    }

    /// <summary>
    /// Assumes a non-empty string, which holds for both reasons passed in.
    /// </summary>
    private static string Capitalize(string text) => char.ToUpperInvariant(text[0]) + text[1..];

    /// <summary>
    /// Any type other than Fold, Check, Call or Bet maps to Raise.
    /// </summary>
    internal static ActionType ToActionType(TurnReportActionType type) => type switch {
        TurnReportActionType.Fold => ActionType.Fold,
        TurnReportActionType.Check => ActionType.Check,
        TurnReportActionType.Call => ActionType.Call,
        TurnReportActionType.Bet => ActionType.Bet,
        _ => ActionType.Raise,
    };
}
