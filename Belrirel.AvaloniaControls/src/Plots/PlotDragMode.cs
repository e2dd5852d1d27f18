namespace Belrirel.AvaloniaControls.Plots;

/// <summary>What a drag on a plot does.</summary>
public enum PlotDragMode
{
    None,
    Select,
    Pan,
    Tap
}
