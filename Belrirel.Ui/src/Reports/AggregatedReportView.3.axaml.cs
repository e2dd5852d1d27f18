/*
 * Builds the code-side templates for the aggregated report view: item panels that wrap
 * horizontally, stack vertically with virtualization or add fixed spacing, a chip bound two-way to
 * ShowEv, and a plot template that lays a hover card over a scatter plot. Each panel template sets
 * its layout values at template priority, so a local value on the created panel still overrides
 * them. The plot template binds most properties to the hosting UserControl's DataContext through
 * ViewModelBinding, while ScatterModel and ShowHoverCard bind to the item's own data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportView : UserControl
{
    /// <summary>
    /// The factory runs on every build, so each items control that uses this template gets its own
    /// new panel rather than a shared instance.
    /// </summary>
    private static readonly FuncTemplate<Panel?> HorizontalWrapPanelTemplate = new(() =>
    {
        var panel = new WrapPanel();
        panel.SetValue(WrapPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> VerticalItemsPanelTemplate = new(() =>
    {
        var panel = new VirtualizingStackPanel();
        panel.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> SecondaryVerticalItemsPanelTemplate = new(() =>
    {
        var panel = new VirtualizingStackPanel();
        panel.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
        return panel;
    });

    /// <summary>
    /// The data argument is ignored; the ShowEv binding instead resolves against the chip's
    /// inherited data context, and TwoWay mode writes the user's toggle back to it.
    /// </summary>
    private static readonly FuncDataTemplate<AggregatedReportViewModel> EvViewChipTemplate = new((_, _) =>
    {
        var chip = new SelectionChip { Margin = new Thickness(0, 0, 0, 8) };
        chip.Classes.Add("xs");
        chip.Content = "EV view";
        chip.Bind(ToggleButton.IsCheckedProperty, new Binding("ShowEv") { Mode = BindingMode.TwoWay });
        return chip;
    });

    private static readonly FuncTemplate<Panel?> SecondaryHorizontalWrapPanelTemplate = new(() =>
    {
        var panel = new WrapPanel();
        panel.SetValue(WrapPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> SpacedStackPanelTemplate = new(() =>
    {
        var panel = new StackPanel();
        // Spacing of 4 puts that many device-independent pixels between each pair of stacked
        // children.
        panel.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> SecondarySpacedStackPanelTemplate = new(() =>
    {
        var panel = new StackPanel();
        panel.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> WideWrapPanelTemplate = new(() =>
    {
        var panel = new WrapPanel();
        // Items in a row sit 8 apart, and wrapped rows sit 8 apart as well.
        panel.SetValue(WrapPanel.ItemSpacingProperty, 8d, BindingPriority.Template);
        panel.SetValue(WrapPanel.LineSpacingProperty, 8d, BindingPriority.Template);
        return panel;
    });

    private static readonly FuncTemplate<Panel?> CompactWrapPanelTemplate = new(() =>
    {
        var panel = new WrapPanel();
        panel.SetValue(WrapPanel.ItemSpacingProperty, 4d, BindingPriority.Template);
        panel.SetValue(WrapPanel.LineSpacingProperty, 4d, BindingPriority.Template);
        return panel;
    });

    /// <summary>
    ///     Scatter plot with the hover detail card anchored over it; the card is hidden when the
    ///     compare panel says so.
    /// </summary>
    private IDataTemplate CreateHoverPlotTemplate() =>
        new FuncDataTemplate<ReportComparePanel>((_, _) =>
        {
            var plot = new ScatterPlot { Margin = new Thickness(6, 6, 6, 6) };
            // GetResourceObservable keeps the brush in step with later changes to the resource,
            // unlike the one-time lookup used for the inactive brush below.
            plot.Bind(PlotControlBase.AxisBrushProperty, plot.GetResourceObservable("BrushGreyscale400"));
            plot.CanSelectInactive = true;
            plot.Bind(PlotControlBase.DragModeProperty, ViewModelBinding("PlotDragMode"));
            plot.Bind(PlotControlBase.ForegroundProperty, plot.GetResourceObservable("BrushGreyscale300"));
            plot.Bind(PlotControlBase.GridBrushProperty, plot.GetResourceObservable("BrushGreyscale700"));
            // This is resolved from the view itself, because the plot is not yet in the visual
            // tree, and it is read once when the template builds.
            plot.SetValue(PlotControlBase.InactivePointBrushProperty, this.FindResource("ReportInactiveBrush"));
            plot.Bind(PlotControlBase.ModelProperty, new Binding("ScatterModel"));
            plot.Bind(PlotControlBase.PointBrushProperty, plot.GetResourceObservable("BrushPurple400"));
            plot.Bind(PlotControlBase.SelectedPointBrushProperty, plot.GetResourceObservable("BrushPurple200"));

            var anchor = new AnchoredPanel { Margin = new Thickness(6, 6, 6, 6) };
            anchor.Bind(AnchoredPanel.AnchorXProperty, ViewModelBinding("HoverAnchorX"));
            anchor.Bind(AnchoredPanel.AnchorYProperty, ViewModelBinding("HoverAnchorY"));
            // Turning off hit testing lets pointer input pass through the card layer to the plot
            // underneath, so hover and drag still work under the card.
            anchor.IsHitTestVisible = false;
            anchor.Bind(Visual.IsVisibleProperty, new Binding("ShowHoverCard"));

            var hoverCard = new ContentControl();
            anchor.Children.Add(hoverCard);
            hoverCard.Bind(ContentControl.ContentProperty, ViewModelBinding("HoverCard"));
            hoverCard.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("HoverCardTemplate"));

            // ClipToBounds stops a card anchored near an edge from drawing outside the surface.
            var surface = new Border { Margin = new Thickness(0, 0, 8, 0) };
            surface.Classes.Add("report-surface");
            surface.ClipToBounds = true;
            // The plot is added first and the anchor second, so the card draws above the points.
            surface.Child = new Panel { Children = { plot, anchor } };
            return surface;
        });

    /// <summary>
    /// Walks up to the nearest UserControl ancestor and reads a path under its DataContext. For
    /// example, "HoverCard" becomes "DataContext.HoverCard". The binding only resolves once the
    /// built content is attached under such an ancestor.
    /// </summary>
    private static Binding ViewModelBinding(string property) =>
        new("DataContext." + property)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        };
}
