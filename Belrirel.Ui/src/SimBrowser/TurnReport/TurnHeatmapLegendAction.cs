using Avalonia.Media;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Poker.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// One action→colour mapping row on the heatmap legend: a swatch colour next to the action
/// with its frequency and combo context.
/// </summary>
public sealed record TurnHeatmapLegendAction(TurnReportAction Action, string Label, Color Color, double Frequency, double Combos)
{
    /// <summary>
    /// Built once at construction from Color, as one immutable brush for the swatch.
    /// </summary>
    public IBrush Brush { get; } = new SolidColorBrush(Color).ToImmutable();

    /// <summary>Bar weight with a small floor so tiny frequencies stay visible.</summary>
    public double BarWeight => System.Math.Max(Frequency, 0.02);
    public string FrequencyText => ReportFormat.Percent(Frequency);
    public string CombosText => TurnHeatmapFormat.Combos(Combos) + "c";
    public IBrush Foreground => TurnHeatmapFormat.MatrixTextBrush;
}

/// <summary>
/// Colour scale for one seat: minimum, maximum and average labels alongside the gradient brush.
/// </summary>
public sealed record TurnHeatmapSeatScale(AbsolutePosition Seat, string Min, string Max, string Average, IBrush Gradient);

/// <summary>
/// Heatmap of hand-class cells with action-frequency slices, the legend actions and the per-seat scales.
/// <c>CellsByRank</c> is the display order of the cells.
///</summary>
public sealed record TurnHeatmapModel(IReadOnlyList<TurnHeatmapCell> Cells, bool HasDecision, IReadOnlyList<TurnHeatmapLegendAction> Actions,
    IReadOnlyList<TurnHeatmapSeatScale> Scales)
{
    /// <summary>
    /// Shared instance with no cells, actions or scales, and HasDecision false.
    /// </summary>
    public static TurnHeatmapModel Empty { get; } = new([], false, [], []);

    /// <summary>The cells regrouped by rank, suits within each rank; an incomplete grid keeps its original order.</summary>
    public IReadOnlyList<TurnHeatmapCell> CellsByRank { get; } = ByRank(Cells);

    private static List<TurnHeatmapCell> ByRank(IReadOnlyList<TurnHeatmapCell> cells)
    {
        const int RankCount = 13;
        var suitCount = "shdc".Length;
        // Only a full 52-cell grid is reordered; any other count, including zero, is copied in
        // input order.
        if (cells.Count != RankCount * suitCount) return cells.ToList();
        var ordered = new List<TurnHeatmapCell>(cells.Count);
        // Input is suit-major (index = suit * 13 + rank); the output is rank-major, so one rank's
        // four suits sit together. Example: rank 1 takes indices 1, 14, 27, 40.
        for (var rank = 0; rank < RankCount; rank++)
            for (var suit = 0; suit < suitCount; suit++)
                ordered.Add(cells[suit * RankCount + rank]);
        return ordered;
    }
}
