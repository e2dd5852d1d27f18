using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using System.Collections.Generic;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// One hand-class row of the examples table: the hand class label, its made-hand category,
/// its draw class, its combos and share of the range, and its action-frequency segments.
/// </summary>
public sealed record TurnHandClassRow(string Label, TurnReportMadeClass? Made, TurnReportDrawClass? Draw, double Combos,
    double PercentOfRange, IReadOnlyList<TurnHeatmapSegment> Segments)
{
    /// <summary>True when the row carries no combos.</summary>
    public bool IsEmpty => Combos <= 0;
}
