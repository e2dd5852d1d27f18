using Avalonia.Media;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One slice of a row's strategy bar: a share of the bar's width in its
/// presentation colour.
/// </summary>
/// <param name="Fraction">This slice's share of the full bar, 0–1.</param>
/// <param name="Color">The slice's presentation colour.</param>
/// <param name="Label">The slice's label.</param>
public sealed record ReportStrategySegment(double Fraction, Color Color, string Label = "");
