namespace Belrirel.AvaloniaControls;

/// <summary>One action in a <see cref="StrategyLegend"/>: its label, colour and share of the range.</summary>
public class StrategyLegendModel
{
    public string StrategyLabel { get; set; } = "";

    public Color StrategyColor { get; set; }

    public float CombosCount { get; set; }

    public float PercentOfRange { get; set; }

    public bool IsSelected { get; set; }

    public bool IsEnabled { get; set; } = true;

    public string? Tooltip { get; set; }
}
