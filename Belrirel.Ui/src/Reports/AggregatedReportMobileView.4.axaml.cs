/*
 * Builds the mobile report layout in code as a three-row grid. The top row shows either the
 * compare panels or one plot surface, the middle row holds the legend, and the bottom row shows
 * either the report rows or the current board selection. Each element binds by path to the
 * inherited DataContext, so the view keeps no state of its own. Paired visibility bindings such as
 * IsComparing and !IsComparing choose which of two elements sharing a cell is shown. The three
 * stacked plots get shared styling from ConfigurePlot, and each is shown by its own flag.
 */
namespace Belrirel.Ui.Features.Reports;

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Plots;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Reports.Table;

public partial class AggregatedReportMobileView : UserControl
{
    /// <summary>
    /// Row heights "*,Auto,*" give the legend only the height it needs and split the rest equally
    /// between the plot area and the selection panel.
    /// </summary>
    private Control BuildReportContent()
    {
        var root = new Grid
        {
            Margin = new Thickness(12, 0, 12, 8),
            RowDefinitions = new RowDefinitions("*,Auto,*"),
        };

        // Compare panels and the plot surface both sit in row 0. A "!" at the start of a binding
        // path negates the boolean, so exactly one of the two is visible at a time.
        var comparePanels = new ItemsControl();
        Grid.SetRow(comparePanels, 0);
        comparePanels.Bind(Visual.IsVisibleProperty, new Binding("IsComparing"));
        comparePanels.Bind(ItemsControl.ItemsSourceProperty, new Binding("ComparePanels"));
        comparePanels.ItemsPanel = new FuncTemplate<Panel?>(BuildComparePanelsItemsPanel);
        // Both template parameters are ignored, so each compare item gets a fresh control, and the
        // ReportComparePanel item becomes its DataContext for that control's own bindings.
        comparePanels.ItemTemplate = new FuncDataTemplate<ReportComparePanel>((_, _) => BuildComparePanelItem());
        root.Children.Add(comparePanels);

        // ClipToBounds keeps plot drawing and the hover card from spilling outside the rounded
        // surface area.
        var surface = new Border { ClipToBounds = true };
        Grid.SetRow(surface, 0);
        surface.Classes.Add("report-surface");
        surface.Bind(Visual.IsVisibleProperty, new Binding("!IsComparing"));

        // A plain Panel overlays its children in the same space, so the three plots and the hover
        // anchor stack, with later children drawn on top of earlier ones.
        var plotLayer = new Panel();
        surface.Child = plotLayer;

        var scatterPlot = new ScatterPlot();
        ConfigurePlot(scatterPlot, "BrushGreyscale700", "IsScatterPlot");
        // The point brush goes through BindResource, so it follows later changes to that resource
        // key.
        BindResource(scatterPlot, PlotControlBase.PointBrushProperty, "BrushPurple400");
        plotLayer.Children.Add(scatterPlot);

        var linePlot = new LinePlot();
        // The line plot's extra brushes are read once with FindResource when the view is built, so
        // unlike BindResource values they keep that first value.
        linePlot.SetValue(LinePlot.AreaBrushProperty, this.FindResource("ReportLineAreaBrush"));
        ConfigurePlot(linePlot, "BrushGreyscale700", "IsLinePlot");
        linePlot.SetValue(LinePlot.NegativeAreaBrushProperty, this.FindResource("ReportLineNegativeAreaBrush"));
        linePlot.SetValue(PlotControlBase.PointBrushProperty, this.FindResource("ReportLineBrush"));
        linePlot.SetValue(LinePlot.ReferenceBrushProperty, this.FindResource("ReportReferenceLineBrush"));
        plotLayer.Children.Add(linePlot);

        var radVizPlot = new RadVizPlot();
        // The RadViz plot uses a different grid brush key from the other two plots; the rest of
        // its styling is the same.
        ConfigurePlot(radVizPlot, "BrushGreyscale600", "IsRadVizPlot");
        BindResource(radVizPlot, PlotControlBase.PointBrushProperty, "BrushPurple400");
        plotLayer.Children.Add(radVizPlot);

        // With hit testing off, pointer input passes through the overlay to the plots beneath, so
        // drag selection and hover still reach them.
        var hoverAnchor = new AnchoredPanel
        {
            Margin = new Thickness(6),
            IsHitTestVisible = false,
        };
        // Both anchor coordinates come from the view model, which moves the hover card by changing
        // HoverAnchorX and HoverAnchorY.
        hoverAnchor.Bind(AnchoredPanel.AnchorXProperty, new Binding("HoverAnchorX"));
        hoverAnchor.Bind(AnchoredPanel.AnchorYProperty, new Binding("HoverAnchorY"));

        var hoverCard = new ContentControl();
        hoverCard.Bind(ContentControl.ContentProperty, new Binding("HoverCard"));
        hoverCard.SetValue(ContentControl.ContentTemplateProperty, this.FindResource("HoverCardTemplate"));
        hoverCard.Bind(Visual.IsVisibleProperty, new Binding("IsHoverCardVisible"));
        hoverAnchor.Children.Add(hoverCard);
        plotLayer.Children.Add(hoverAnchor);

        root.Children.Add(surface);

        var legend = new ItemsControl { Margin = new Thickness(0, 8, 0, 0) };
        Grid.SetRow(legend, 1);
        legend.Bind(Visual.IsVisibleProperty, new Binding("ShowLegend"));
        legend.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("LegendEntryTemplate"));
        legend.Bind(ItemsControl.ItemsSourceProperty, new Binding("LegendEntries"));
        legend.ItemsPanel = new FuncTemplate<Panel?>(BuildLegendItemsPanel);
        root.Children.Add(legend);

        var selectionPanel = new Border
        {
            Margin = new Thickness(0, 8, 0, 0),
            Padding = new Thickness(12, 10, 12, 4),
        };
        Grid.SetRow(selectionPanel, 2);
        selectionPanel.Classes.Add("report-panel");

        var selectionGrid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*"),
            RowSpacing = 6,
        };
        selectionPanel.Child = selectionGrid;

        // The "*,Auto" columns give the Clear button its natural width and leave the rest to the
        // text, where the ellipsis trimming applies when space runs short.
        var selectionHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        Grid.SetRow(selectionHeader, 0);
        selectionHeader.Bind(Visual.IsVisibleProperty, new Binding("HasSelection"));

        var selectionInfo = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 2,
        };

        var boardCount = new TextBlock();
        boardCount.Classes.Add("label-s");
        // For example, a SelectedBoardCount of 3 displays "3 boards".
        boardCount.Bind(TextBlock.TextProperty, new Binding("SelectedBoardCount") { StringFormat = "{0} boards" });
        selectionInfo.Children.Add(boardCount);

        var selectionSummary = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        selectionSummary.Classes.Add("report-status");
        selectionSummary.Bind(TextBlock.TextProperty, new Binding("SelectionSummary"));
        selectionInfo.Children.Add(selectionSummary);

        selectionHeader.Children.Add(selectionInfo);

        var clearButton = new BorderlessButton
        {
            VerticalAlignment = VerticalAlignment.Center,
            Content = "Clear",
        };
        Grid.SetColumn(clearButton, 1);
        clearButton.Classes.Add("s");
        clearButton.Bind(Button.CommandProperty, new Binding("ClearSelectionCommand"));
        selectionHeader.Children.Add(clearButton);

        selectionGrid.Children.Add(selectionHeader);

        // The hint shares row 0 with the selection header, and the HasSelection and !HasSelection
        // bindings make exactly one of them visible.
        var selectionHint = new TextBlock
        {
            Text = "Drag across the graph to pick boards, pinch to zoom",
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        Grid.SetRow(selectionHint, 0);
        selectionHint.Classes.Add("report-status");
        selectionHint.Bind(Visual.IsVisibleProperty, new Binding("!HasSelection"));
        selectionGrid.Children.Add(selectionHint);

        // With the horizontal bar disabled, content is measured to the viewport width, so long
        // text trims instead of scrolling sideways. The rows scroller shares row 1 and shows only
        // when there is no selection.
        var selectedBoardsScroller = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled };
        Grid.SetRow(selectedBoardsScroller, 1);
        ScrollBarOptions.SetPlacement(selectedBoardsScroller, ScrollBarPlacement.Overlay);
        selectedBoardsScroller.Bind(Visual.IsVisibleProperty, new Binding("HasSelection"));

        // Active boards, the divider and inactive boards share one StackPanel inside a single
        // scroller, so they scroll as one list.
        var selectedBoards = new StackPanel();
        selectedBoardsScroller.Content = selectedBoards;

        var activeBoards = new ItemsControl();
        activeBoards.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("SelectedBoardTemplate"));
        activeBoards.Bind(ItemsControl.ItemsSourceProperty, new Binding("ActiveSelectedBoards"));
        activeBoards.ItemsPanel = new FuncTemplate<Panel?>(BuildActiveBoardsItemsPanel);
        selectedBoards.Children.Add(activeBoards);

        var inactiveDivider = new Border();
        inactiveDivider.Classes.Add("selection-divider");
        inactiveDivider.Bind(Visual.IsVisibleProperty, new Binding("HasInactiveSelectedBoards"));

        var inactiveCount = new TextBlock();
        inactiveCount.Classes.Add("report-status");
        // The path reads the collection's Count, so two inactive boards display "Inactive · 2".
        inactiveCount.Bind(TextBlock.TextProperty, new Binding("InactiveSelectedBoards.Count") { StringFormat = "Inactive · {0}" });
        inactiveDivider.Child = inactiveCount;
        selectedBoards.Children.Add(inactiveDivider);

        var inactiveBoards = new ItemsControl();
        inactiveBoards.Bind(Visual.IsVisibleProperty, new Binding("HasInactiveSelectedBoards"));
        inactiveBoards.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("SelectedBoardTemplate"));
        inactiveBoards.Bind(ItemsControl.ItemsSourceProperty, new Binding("InactiveSelectedBoards"));
        inactiveBoards.ItemsPanel = new FuncTemplate<Panel?>(BuildInactiveBoardsItemsPanel);
        selectedBoards.Children.Add(inactiveBoards);

        selectionGrid.Children.Add(selectedBoardsScroller);

        // This is a runtime check. On Android and iOS the vertical bar is hidden but touch
        // scrolling still works; elsewhere Auto shows the bar only when the rows overflow.
        var isMobile = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS();
        var rowsScroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            VerticalScrollBarVisibility = isMobile ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Auto,
        };
        Grid.SetRow(rowsScroller, 1);
        ScrollBarOptions.SetPlacement(rowsScroller, ScrollBarPlacement.Overlay);
        rowsScroller.Bind(Visual.IsVisibleProperty, new Binding("!HasSelection"));

        var rows = new ItemsControl();
        rows.SetValue(ItemsControl.ItemTemplateProperty, this.FindResource("CompactRowTemplate"));
        rows.Bind(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
        rows.ItemsPanel = new FuncTemplate<Panel?>(BuildRowsItemsPanel);
        rowsScroller.Content = rows;

        selectionGrid.Children.Add(rowsScroller);

        root.Children.Add(selectionPanel);

        return root;
    }

    /// <summary>
    /// Applies the settings the three plots share: margin, axis, foreground, grid and selection
    /// brushes, a visibility flag and the shared PlotModel. Drag mode Select together with
    /// CanSelectInactive makes dragging pick points, inactive ones included, which is what the
    /// selection hint describes. The caller sets plot-specific brushes before or after this call;
    /// none of them overlap with these.
    /// </summary>
    private void ConfigurePlot(PlotControlBase plot, string gridBrushKey, string visibilityPath)
    {
        plot.Margin = new Thickness(6);
        BindResource(plot, PlotControlBase.AxisBrushProperty, "BrushGreyscale400");
        plot.CanSelectInactive = true;
        plot.DragMode = PlotDragMode.Select;
        BindResource(plot, PlotControlBase.ForegroundProperty, "BrushGreyscale300");
        BindResource(plot, PlotControlBase.GridBrushProperty, gridBrushKey);
        plot.SetValue(PlotControlBase.InactivePointBrushProperty, this.FindResource("ReportInactiveBrush"));
        plot.Bind(Visual.IsVisibleProperty, new Binding(visibilityPath));
        // All three plots bind to the same PlotModel, and only the one whose visibility flag is
        // true is shown.
        plot.Bind(PlotControlBase.ModelProperty, new Binding("PlotModel"));
        BindResource(plot, PlotControlBase.SelectedPointBrushProperty, "BrushPurple200");
    }

    /// <summary>
    /// GetResourceObservable gives the resource's current value and then any new value when the key
    /// resolves differently later, such as after a theme change. Binding that observable keeps the
    /// property in step, unlike a one-time FindResource.
    /// </summary>
    private static void BindResource(Control control, AvaloniaProperty property, string key) =>
        control.Bind(property, control.GetResourceObservable(key));
}
