/*
 * Builds the code-behind pieces for the aggregated report's mobile layout: small panel factories
 * and a chart card in which a scatter plot is overlaid by a hover card. Plot colours follow theme
 * resources, the plot reads PlotModel from the card's own DataContext, and hover data comes from
 * the enclosing UserControl's DataContext.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Plots;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportMobileView : Avalonia.Controls.UserControl
{
    public AggregatedReportMobileView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// One-column uniform grid, so every child gets a full-width row of equal height.
    /// </summary>
    private static Panel CreateSingleColumnGrid() =>
        new UniformGrid { Columns = 1 };

    private static Panel CreateHorizontalWrapPanel() =>
        new WrapPanel { Orientation = Orientation.Horizontal };

    private static Panel CreateVerticalVirtualizingPanel() =>
        new VirtualizingStackPanel { Orientation = Orientation.Vertical };

    private Control CreateComparePanelCard()
    {
        var plot = new ScatterPlot
        {
            Margin = new Thickness(6),
            CanSelectInactive = true,
            DragMode = PlotDragMode.None,
        };
        BindResource(plot, PlotControlBase.AxisBrushProperty, "BrushGreyscale400");
        BindResource(plot, PlotControlBase.ForegroundProperty, "BrushGreyscale300");
        BindResource(plot, PlotControlBase.GridBrushProperty, "BrushGreyscale700");
        // Looked up once at creation, unlike the BindResource calls, so this brush does not follow
        // later resource changes and is null if the key is missing or is not a brush.
        plot.SetValue(PlotControlBase.InactivePointBrushProperty, this.FindResource("ReportInactiveBrush") as IBrush);
        plot.Bind(PlotControlBase.ModelProperty, new Binding("PlotModel"));
        BindResource(plot, PlotControlBase.PointBrushProperty, "BrushPurple400");
        BindResource(plot, PlotControlBase.SelectedPointBrushProperty, "BrushPurple200");

        // Not hit-testable, so pointer input passes through the overlay to the plot beneath.
        var hoverAnchor = new AnchoredPanel
        {
            Margin = new Thickness(6),
            IsHitTestVisible = false,
        };
        hoverAnchor.Bind(AnchoredPanel.AnchorXProperty, CreateViewModelBinding("HoverX"));
        hoverAnchor.Bind(AnchoredPanel.AnchorYProperty, CreateViewModelBinding("HoverY"));
        // Binds against the card's inherited DataContext, unlike the two anchor bindings above.
        hoverAnchor.Bind(IsVisibleProperty, new Binding("IsHoverVisible"));

        var hoverCard = new ContentControl();
        hoverCard.Bind(ContentControl.ContentProperty, CreateViewModelBinding("HoverPoint"));
        hoverCard.ContentTemplate = this.FindResource("HoverCardTemplate") as IDataTemplate;
        hoverAnchor.Children.Add(hoverCard);

        // Children of a plain Panel stack in insertion order, so the hover overlay added second
        // draws above the plot.
        var layers = new Panel();
        layers.Children.Add(plot);
        layers.Children.Add(hoverAnchor);

        var card = new Border
        {
            Margin = new Thickness(0, 0, 0, 8),
            ClipToBounds = true,
            Child = layers,
        };
        card.Classes.Add("report-surface");
        return card;
    }

    private static void BindResource(Control target, AvaloniaProperty property, string resourceKey)
    {
        // A resource observable pushes the new value whenever the resource changes, such as on a
        // theme switch.
        target.Bind(property, target.GetResourceObservable(resourceKey));
    }

    /// <summary>
    /// Resolves from the nearest ancestor of type UserControl, so the path reads that control's
    /// view model rather than the card's own DataContext.
    /// </summary>
    private static Binding CreateViewModelBinding(string propertyName) =>
        new($"DataContext.{propertyName}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl),
            },
        };
}
