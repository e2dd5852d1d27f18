/*
 * Builds, in code, the data templates and items panels for the turn heatmap's legend and
 * seat-scale lists. Each template creates a small control tree once per item and binds it to that
 * item's properties by name: legend chips to a TurnHeatmapLegendAction and scale rows to a
 * TurnHeatmapSeatScale. The two panel templates set the layout: legend chips sit side by side in
 * one horizontal row, and seat-scale rows stack vertically.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public partial class TurnHeatmapView : UserControl
{
    /// <summary>Legend chip for one action: its name over its frequency and combos, on the action's colour.</summary>
    internal static readonly FuncDataTemplate<TurnHeatmapLegendAction> LegendActionTemplate = new((_, _) =>
    {
        var chip = new Border
        {
            Margin = new Thickness(0, 0, 6, 0),
            Padding = new Thickness(6, 4, 6, 4),
            CornerRadius = new CornerRadius(10),
        };
        // Binding paths are plain strings resolved against the item at runtime, so renaming a
        // property on the item type makes the binding fail silently rather than stop the build.
        chip.Bind(Border.BackgroundProperty, new Binding("Brush"));
        chip.Bind(ToolTip.TipProperty, new Binding("Label"));

        var name = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            FontSize = 12,
            FontWeight = FontWeight.Bold,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };
        // The text colour comes from the item's own TextBrush, not from the chip's background.
        name.Bind(TextBlock.ForegroundProperty, new Binding("TextBrush"));
        name.Bind(TextBlock.TextProperty, new Binding("Label"));

        var detail = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            FontSize = 12,
        };
        detail.Bind(TextBlock.ForegroundProperty, new Binding("TextBrush"));
        // The detail line is built from two bound runs with literal text between them, so
        // FrequencyText "40%" and CombosText "12" render as "40% (12)".
        var frequency = new Run();
        frequency.Bind(Run.TextProperty, new Binding("FrequencyText"));
        var combos = new Run();
        combos.Bind(Run.TextProperty, new Binding("CombosText"));
        // The order of these adds sets the reading order of the detail line.
        detail.Inlines!.Add(frequency);
        detail.Inlines.Add(" ");
        detail.Inlines.Add(new Run { Text = "(" });
        detail.Inlines.Add(combos);
        detail.Inlines.Add(new Run { Text = ")" });

        var stack = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Spacing = 1,
        };
        stack.Children.Add(name);
        stack.Children.Add(detail);
        chip.Child = stack;
        return chip;
    });

    /// <summary>Lays the legend chips out in one row.</summary>
    internal static readonly FuncTemplate<Panel?> LegendItemsPanel = new(() => new StackPanel
    {
        Orientation = Orientation.Horizontal,
        Spacing = 16,
    });

    /// <summary>One seat's scale row: seat, description, colour bar and share.</summary>
    internal static readonly FuncDataTemplate<TurnHeatmapSeatScale> SeatScaleTemplate = new((_, _) =>
    {
        var row = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
        };

        var seat = new TextBlock { FontWeight = FontWeight.SemiBold };
        seat.Classes.Add("turn-note");
        // The seat colour is bound through a resource observable on the seat element, so it
        // follows changes to the BrushGreyscale100 resource instead of being fixed when the row is
        // built.
        seat.Bind(TextBlock.ForegroundProperty, seat.GetResourceObservable("BrushGreyscale100"));
        seat.Bind(TextBlock.TextProperty, new Binding("Position"));
        row.Children.Add(seat);

        var description = new TextBlock();
        description.Classes.Add("turn-note");
        description.Bind(TextBlock.TextProperty, new Binding("Description"));
        row.Children.Add(description);

        // The bar always has the same size and only its colour varies, so the share shows up only
        // as text.
        var bar = new Border
        {
            Width = 100,
            Height = 7,
            VerticalAlignment = VerticalAlignment.Center,
            CornerRadius = new CornerRadius(4),
        };
        bar.Bind(Border.BackgroundProperty, new Binding("Brush"));
        row.Children.Add(bar);

        var share = new TextBlock();
        share.Classes.Add("turn-note");
        share.Bind(TextBlock.TextProperty, new Binding("ShareText"));
        row.Children.Add(share);

        return row;
    });

    /// <summary>Stacks the seat scale rows.</summary>
    internal static readonly FuncTemplate<Panel?> SeatScaleItemsPanel = new(() => new StackPanel
    {
        Spacing = 2,
    });
}
