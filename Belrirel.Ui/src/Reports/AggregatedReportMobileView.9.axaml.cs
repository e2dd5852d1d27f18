/*
 * Builds the graph-settings sheet in code as a three-row grid: a header with a title and close
 * button, a scrolling stack of setting sections, and a footer with a Done button. Every binding
 * names only a property path, so it resolves against the DataContext that the returned tree
 * inherits once it is placed. Sections hide and show themselves through boolean paths given to
 * NewSheetSection. The swap glyph, axis template and chip template are found with FindResource at
 * build time, starting from this control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Reports.Table;
using Belrirel.Ui.Features.Reports.Visualization;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Bottom-sheet presentation of the aggregated report's graph settings: chart kind,
/// axes, metric order, coloring, compared sizes and the all/filtered boards switch.
/// </summary>
public partial class AggregatedReportMobileView : UserControl
{
    public AggregatedReportMobileView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each call builds a new tree. The header and footer rows are Auto and the middle row is
    /// star-sized, so the settings list takes the leftover height and scrolls inside it.
    /// </summary>
    private Control BuildGraphSheet()
    {
        var root = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };

        var header = new Grid
        {
            Margin = new Thickness(16, 0, 8, 8),
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
        };
        Grid.SetRow(header, 0);
        var title = new TextBlock { Text = "Graph" };
        title.Classes.Add("sheet-title");
        Grid.SetColumn(title, 0);
        header.Children.Add(title);
        var close = new CloseButton { Margin = new Thickness(8) };
        close.Classes.Add("xs");
        Grid.SetColumn(close, 1);
        // The close button and Done below both run CloseGraphSheetCommand, so the sheet closes the
        // same way from either one.
        close[!Button.CommandProperty] = new Binding("CloseGraphSheetCommand");
        ToolTip.SetTip(close, "Close the graph settings");
        header.Children.Add(close);
        root.Children.Add(header);

        // Turning off horizontal scrolling holds the content to the sheet's width, which lets the
        // compared-size note wrap. On Android and iOS the vertical bar is hidden; elsewhere it
        // appears when the content overflows.
        var scroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            VerticalScrollBarVisibility = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS()
                ? ScrollBarVisibility.Hidden
                : ScrollBarVisibility.Auto,
        };
        Grid.SetRow(scroller, 1);
        ScrollBarOptions.SetPlacement(scroller, ScrollBarPlacement.Overlay);

        var content = new StackPanel { Margin = new Thickness(16, 0, 16, 16), Spacing = 20 };
        scroller.Content = content;

        // Chart kind
        var chartSection = NewSheetSection(null);
        chartSection.Children.Add(NewFacetLabel("CHART"));
        // The items are bound by position to ChartKindIndex: Scatter is 0, Lines is 1 and Mix is
        // 2. Reordering them changes which kind each index selects.
        var chartKind = NewSegmentedButton("ChartKindIndex");
        chartKind.Items.Add(new SegmentedButtonItem { Content = "Scatter" });
        chartKind.Items.Add(new SegmentedButtonItem { Content = "Lines" });
        chartKind.Items.Add(new SegmentedButtonItem { Content = "Mix" });
        chartSection.Children.Add(chartKind);
        content.Children.Add(chartSection);

        // X axis
        var xSection = NewSheetSection("HasAxisChoice");
        xSection.Children.Add(NewFacetLabel("X AXIS"));
        var xRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), ColumnSpacing = 8 };
        var xPicker = NewAxisPicker("SelectedXAxis");
        xRow.Children.Add(xPicker);
        var swap = new Button();
        Grid.SetColumn(swap, 1);
        swap.Classes.Add("icon-ghost");
        swap[!Button.CommandProperty] = new Binding("SwapAxesCommand");
        ToolTip.SetTip(swap, "Swap the axes");
        // The "as Geometry" cast turns a missing key or a value of another type into null, so the
        // button shows no glyph instead of failing.
        var swapGlyph = new Avalonia.Controls.Shapes.Path { Data = this.FindResource("SwapAxesGlyph") as Geometry };
        swapGlyph.Classes.Add("glyph");
        swap.Content = swapGlyph;
        xRow.Children.Add(swap);
        xSection.Children.Add(xRow);
        content.Children.Add(xSection);

        // Y axis / metric
        var ySection = NewSheetSection("!IsSingleAxisChart");
        var yLabel = NewFacetLabel("Y AXIS");
        yLabel[!IsVisibleProperty] = new Binding("HasAxisChoice");
        ySection.Children.Add(yLabel);
        var metricLabel = NewFacetLabel("METRIC");
        metricLabel[!IsVisibleProperty] = new Binding("IsMetricChart");
        ySection.Children.Add(metricLabel);
        var yPicker = NewAxisPicker("SelectedYAxis");
        yPicker[!IsVisibleProperty] = new Binding("!IsYAxisLocked");
        ySection.Children.Add(yPicker);
        var comparedNote = new StackPanel { Spacing = 6 };
        comparedNote[!IsVisibleProperty] = new Binding("HasComparedSizes");
        // The disabled ComboBox keeps the picker's shape but can't be opened while compared sizes
        // fix the Y value to size frequency.
        comparedNote.Children.Add(new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            IsEnabled = false,
            PlaceholderText = "Size frequency",
        });
        var comparedText = new TextBlock
        {
            Text = "Each plot shows one compared size's frequency. Clear the comparison to choose a Y axis.",
            TextWrapping = TextWrapping.Wrap,
        };
        comparedText.Classes.Add("report-status");
        comparedNote.Children.Add(comparedText);
        ySection.Children.Add(comparedNote);
        content.Children.Add(ySection);

        // Order
        var orderSection = NewSheetSection("IsMetricChart");
        orderSection.Children.Add(NewFacetLabel("ORDER"));
        // Index 0 is high to low and 1 is low to high; SortOrderIndex reads them by position. The
        // section appears only for metric charts.
        var order = NewSegmentedButton("SortOrderIndex");
        order.Items.Add(new SegmentedButtonItem { Content = "High → low" });
        order.Items.Add(new SegmentedButtonItem { Content = "Low → high" });
        orderSection.Children.Add(order);
        content.Children.Add(orderSection);

        // Color
        var colorSection = NewSheetSection("!IsColorByUnavailable");
        colorSection.Children.Add(NewFacetLabel("COLOR"));
        var colorPicker = new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = new FuncDataTemplate<ReportColorByOption>((_, _) => BuildColorByOptionItem()),
        };
        colorPicker[!ItemsControl.ItemsSourceProperty] = new Binding("ColorByOptions");
        // SelectedItem binds two-way by default, so picking an option writes SelectedColorBy back
        // without an explicit mode.
        colorPicker[!SelectingItemsControl.SelectedItemProperty] = new Binding("SelectedColorBy");
        colorSection.Children.Add(colorPicker);
        content.Children.Add(colorSection);

        // Compared sizes
        var compareSection = NewSheetSection("HasAxisChoice");
        var compareHeader = new Grid
        {
            Margin = new Thickness(0, 0, 0, 8),
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
        };
        var compareLabel = NewFacetLabel("COMPARE SIZES");
        // Values set here in code override the facet-label style's spacing, so the label sits
        // centered beside the Clear button in a single header row.
        compareLabel.Margin = new Thickness(0);
        compareLabel.VerticalAlignment = VerticalAlignment.Center;
        compareHeader.Children.Add(compareLabel);
        var clear = new BorderlessButton { Content = "Clear" };
        Grid.SetColumn(clear, 1);
        clear.Classes.Add("s");
        clear[!Button.CommandProperty] = new Binding("ClearComparedSizesCommand");
        // Clear shows only while sizes are compared, the same flag that shows the note in the Y
        // section.
        clear[!IsVisibleProperty] = new Binding("HasComparedSizes");
        compareHeader.Children.Add(clear);
        compareSection.Children.Add(compareHeader);
        var compareChips = new ItemsControl
        {
            ItemTemplate = this.FindResource("CompareChipTemplate") as IDataTemplate,
            ItemsPanel = new FuncTemplate<Panel?>(BuildCompareChipsPanel),
        };
        compareChips[!ItemsControl.ItemsSourceProperty] = new Binding("CompareSizeOptions");
        compareSection.Children.Add(compareChips);
        content.Children.Add(compareSection);

        // Boards
        var boardsSection = NewSheetSection("Filters.HasActiveFilters");
        boardsSection.Children.Add(NewFacetLabel("BOARDS"));
        var boardsToggle = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        boardsToggle.Classes.Add("select-chip");
        boardsToggle.Classes.Add("boards-toggle");
        // The "filtered" class is on the button while ShowAllBoards is false, so styles can tell
        // the two states apart.
        boardsToggle.BindClass("filtered", new Binding("!ShowAllBoards"), null);
        boardsToggle[!Button.CommandProperty] = new Binding("ToggleAllBoardsCommand");
        ToolTip.SetTip(boardsToggle, "Switch the graph between all boards, with the ones the filters leave out in gray (or as a second curve on Lines), and only the filtered boards");
        // A plain Panel lays both labels over each other in one cell. Their own visibility
        // bindings decide which one shows, and hidden children take no space.
        var boardsLabels = new Panel();
        var allBoards = new TextBlock { Text = "All boards" };
        allBoards.Classes.Add("select-chip-value");
        allBoards[!IsVisibleProperty] = new Binding("IsAllBoardsLabelVisible");
        boardsLabels.Children.Add(allBoards);
        var filteredBoards = new TextBlock { Text = "Filtered boards" };
        filteredBoards.Classes.Add("select-chip-value");
        filteredBoards[!IsVisibleProperty] = new Binding("!ShowAllBoards");
        boardsLabels.Children.Add(filteredBoards);
        boardsToggle.Content = boardsLabels;
        boardsSection.Children.Add(boardsToggle);
        content.Children.Add(boardsSection);

        root.Children.Add(scroller);

        var footer = new Border();
        Grid.SetRow(footer, 2);
        footer.Classes.Add("sheet-footer");
        var done = new SolidButton { HorizontalAlignment = HorizontalAlignment.Stretch, Content = "Done" };
        done.Classes.Add("primary");
        done.Classes.Add("m");
        done[!Button.CommandProperty] = new Binding("CloseGraphSheetCommand");
        footer.Child = done;
        root.Children.Add(footer);

        return root;
    }

    /// <summary>
    /// A path such as "!IsColorByUnavailable" uses Avalonia's leading "!" to negate the bound
    /// boolean. A null path leaves the section always visible.
    /// </summary>
    private static StackPanel NewSheetSection(string? visibilityPath)
    {
        var section = new StackPanel();
        section.Classes.Add("sheet-section");
        if (visibilityPath is not null)
        {
            section[!IsVisibleProperty] = new Binding(visibilityPath);
        }
        return section;
    }

    private static TextBlock NewFacetLabel(string text)
    {
        var label = new TextBlock { Text = text };
        label.Classes.Add("facet-label");
        return label;
    }

    private static SegmentedButton NewSegmentedButton(string selectedIndexPath)
    {
        var segmented = new SegmentedButton { HorizontalAlignment = HorizontalAlignment.Left };
        segmented.Classes.Add("compact");
        segmented.Classes.Add("m");
        // TwoWay makes a tapped segment write its index back to the view model. With the default
        // mode, a selection would flow only from the model to the control.
        segmented[!SegmentedButton.SelectedIndexProperty] = new Binding(selectedIndexPath) { Mode = BindingMode.TwoWay };
        return segmented;
    }

    /// <summary>
    /// This helper is an instance method because FindResource starts its search at this control.
    /// Both axis pickers list the same AxisItems and differ only in the path their selection is
    /// bound to.
    /// </summary>
    private ComboBox NewAxisPicker(string selectedItemPath)
    {
        var picker = new ComboBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ItemTemplate = this.FindResource("AxisItemTemplate") as IDataTemplate,
        };
        picker.Classes.Add("axis-picker");
        picker[!ItemsControl.ItemsSourceProperty] = new Binding("AxisItems");
        picker[!SelectingItemsControl.SelectedItemProperty] = new Binding(selectedItemPath);
        return picker;
    }
}
