/*
 * Builds, in code rather than markup, the hover card shown for each turn heatmap cell. The static
 * template creates a new card tree each time it is used, and every binding in it takes its values
 * from the cell that becomes the card's data context.
 */
using System.Collections.Immutable;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

using Belrirel.AvaloniaControls;

using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// Renders turn heatmap cells. Each cell's hover card shows its cards, a value,
/// a horizontal bar segmented by turn and the cell's hover statistics.
/// </summary>
public partial class TurnHeatmapView : UserControl
{
    /// <summary>
    /// The factory ignores both of its arguments. The bindings inside the card read from the
    /// inherited data context instead.
    /// </summary>
    private static readonly IDataTemplate CellHoverTemplate =
        new FuncDataTemplate<TurnHeatmapCell>((_, _) => CreateCellHoverCard());

    /// <summary>
    /// Each use of this template creates a new StackPanel, so the stats item lists do not share a
    /// panel.
    /// </summary>
    private static readonly FuncTemplate<Panel?> HoverStatsPanelTemplate =
        new(() => new StackPanel { Spacing = 2 });

    private static readonly FuncTemplate<Panel?> SingleRowPanelTemplate =
        new(() => new UniformGrid { Rows = 1 });

    public TurnHeatmapView()
    {
        InitializeComponent();
    }

    private static Control CreateCellHoverCard()
    {
        var cards = new PokerCardPresenter
        {
            VerticalAlignment = VerticalAlignment.Center,
            PokerCardSize = PokerCardSize.Small,
            PreferCaching = true,
            [!PokerCardPresenter.CardsProperty] = new Binding(nameof(TurnHeatmapCell.Cards)),
        };

        var value = new TextBlock
        {
            Classes = { "hover-stat-value" },
            [!TextBlock.TextProperty] = new Binding(nameof(TurnHeatmapCell.Label)),
        };

        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            Children = { cards, value },
        };

        // The bar is hidden when the cell reports no segments. ClipToBounds keeps the segment
        // fills inside the rounded corners.
        var bar = new Border
        {
            Height = 12,
            ClipToBounds = true,
            CornerRadius = new CornerRadius(4),
            [!Visual.IsVisibleProperty] = new Binding(nameof(TurnHeatmapCell.HasSegments)),
            Child = new TurnSegmentsBar
            {
                [!TurnSegmentsBar.SegmentsProperty] = new Binding(nameof(TurnHeatmapCell.Segments)),
            },
        };

        var stats = new ItemsControl
        {
            ItemsPanel = HoverStatsPanelTemplate,
            [!ItemsControl.ItemsSourceProperty] = new Binding(nameof(TurnHeatmapCell.HoverStats)),
        };
        // The item template is looked up by resource key from wherever this control sits in the
        // tree. It stays unset until a matching resource is found, and it updates if that resource
        // changes.
        stats.Bind(ItemsControl.ItemTemplateProperty, stats.GetResourceObservable("HoverStatTemplate"));

        // The "hover-card" class lets styles give the outer border its look.
        return new Border
        {
            Classes = { "hover-card" },
            Child = new StackPanel
            {
                Spacing = 6,
                Children = { header, bar, stats },
            },
        };
    }
}
