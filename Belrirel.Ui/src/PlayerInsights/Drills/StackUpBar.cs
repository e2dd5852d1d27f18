namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// The display model for one stack-up mini-bar: how full the bar is and
/// whether it carries the highlight treatment.
/// </summary>
/// <param name="FillFraction">The share of the bar that is lit.</param>
/// <param name="IsHighlighted">Whether this bar is highlighted.</param>
public sealed record StackUpBar(double FillFraction, bool IsHighlighted);
