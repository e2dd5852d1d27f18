using System.Linq;
using Avalonia.Media;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Poker.Enums;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public static class TurnHeatmapModelBuilder {
    public const string DisplaySuits = "shdc";
    public const string DisplayRanks = "23456789TJQKA";

    public static Color DefaultActionColor(TurnReportAction action, int betIndex) => Color.Parse(
        AvaloniaControls.Utilities.PokerActionStyler.GetActionColor(ToActionType(action.ActionType), betIndex, action.IsAllIn));

    public static (System.Collections.Generic.IReadOnlyList<TurnHandClassRow> Made,
        System.Collections.Generic.IReadOnlyList<TurnHandClassRow> Draw)
        ClassRows(TurnReportNode? decision, TurnActionColor actionColor = null, int? cardIndex = null) {
        // With no decision, both lists are empty.
        if (decision is null)
            return (System.Array.Empty<TurnHandClassRow>(), System.Array.Empty<TurnHandClassRow>());
        actionColor ??= DefaultActionColor;
        var colors = ActionColors(decision, actionColor);
        var (made, draw) = TurnReportMath.HandClassTotals(decision, cardIndex);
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

    private static TurnHandClassRow Row(string label, TurnReportMadeClass? made, TurnReportDrawClass? draw,
        TurnReportMath.ClassTotal total, System.Collections.Generic.IReadOnlyList<Color> colors) {
        // Colours are picked by position before zero-weight segments are filtered out, so each
        // segment keeps its own action's colour. Frequencies past the end of the colour list are
        // shown in gray.
        var segments = total.Frequencies.Select((frequency, index) => new TurnHeatmapSegment(
            index < colors.Count ? colors[index] : Colors.Gray, frequency)).Where(segment => segment.Weight > 0).ToList();
        return new(label, made, draw, total.Combos, total.PercentOfRange, segments);
    }

    private static Color[] ActionColors(TurnReportNode decision, TurnActionColor actionColor) {
        int betIndex = 0;
        // Bet and raise actions are numbered in order, so the second one gets a different colour
        // from the first. For example, Check, Bet, Raise gets indices 0, 0, 1. ToArray runs the
        // closure once, in order.
        return decision.Actions.Select(action => actionColor(action,
            action.ActionType == TurnReportActionType.Bet || action.ActionType == TurnReportActionType.Raise
                ? betIndex++ : 0)).ToArray();
    }

    private static TurnHeatmapCell EmptyCell(string code, string name, bool isCurrent, TurnReportCard? card) {
        // "not solved" is used only when a card is given and its DataStatus is not the default.
        // Otherwise the reason is "no data".
        string reason = card is not null && card.DataStatus != default ? "not solved" : "no data";
        return new(code, TurnHeatmapCellStatus.Empty, isCurrent,
            System.Array.Empty<TurnHeatmapSegment>(), System.Array.Empty<TurnHeatmapBand>(),
            name + ", " + reason, Capitalize(reason), System.Array.Empty<ReportHoverStat>());
    }

    private static string Capitalize(string text) => char.ToUpperInvariant(text[0]) + text[1..];

    /// <summary>
    /// Any type not listed here, Raise included, maps to Raise.
    /// </summary>
    internal static ActionType ToActionType(TurnReportActionType type) => type switch {
        TurnReportActionType.Fold => ActionType.Fold,
        TurnReportActionType.Check => ActionType.Check,
        TurnReportActionType.Call => ActionType.Call,
        TurnReportActionType.Bet => ActionType.Bet,
        _ => ActionType.Raise,
    };
}
