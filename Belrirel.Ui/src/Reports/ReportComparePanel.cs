using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// One compare slot: a metric column and a <see cref="ScatterPlotModel"/> of its own.
/// </summary>
public sealed partial class ReportComparePanel(ReportColumn metric, ScatterPlotModel plot) : ObservableObject
{
    /// <summary>
    /// The generated IsHovered property raises change notifications, so a view can react to the
    /// pointer entering or leaving this slot.
    /// </summary>
    [ObservableProperty] private bool isHovered;

    /// <summary>
    /// Metric and plot are fixed for the panel's lifetime, so showing a different metric takes a
    /// new panel.
    /// </summary>
    public ReportColumn Metric { get; } = metric;
    public ScatterPlotModel Plot { get; } = plot;
}
