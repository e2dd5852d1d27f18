namespace Belrirel.AvaloniaControls.Plots;

/// <summary>How a plot axis prints its values: plain numbers or percents.</summary>
public enum PlotAxisFormat
{
    Number,
    Percent
}
