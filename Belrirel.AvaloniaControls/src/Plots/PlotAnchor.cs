using Avalonia.Media;

namespace Belrirel.AvaloniaControls.Plots;

/// <summary>A labelled anchor on a radial plot's circle, with its colour.</summary>
public sealed record PlotAnchor(string Label, Color Color);
