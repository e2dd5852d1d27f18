using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Reports;

/// <summary>Mobile layout for all-round aggregated reports.</summary>
public partial class AggregatedReportMobileView : UserControl
{
    /// <summary>Initializes a new instance.</summary>
    public AggregatedReportMobileView()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>Template for the extra-small chip that toggles the EV view.</summary>
    private static readonly FuncTemplate<SelectionChip> EvViewChipTemplate = new(() =>
    {
        // The factory builds a fresh chip for each use, because one control can have only one
        // parent.
        var chip = new SelectionChip
        {
            Margin = new Thickness(0, 0, 8, 4),
            Content = "EV view",
        };
        // Picks up styles that select the xs class.
        chip.Classes.Add("xs");
        // Two-way, so checking the chip writes IsEvView back. The path resolves against the chip's
        // inherited DataContext, which must expose IsEvView.
        chip.Bind(
            ToggleButton.IsCheckedProperty,
            new Binding(nameof(AggregatedReportViewModel.IsEvView)) { Mode = BindingMode.TwoWay });
        return chip;
    });

    /// <summary>Items panel that wraps its children horizontally.</summary>
    private static readonly ItemsPanelTemplate HorizontalWrapPanelTemplate = new()
    {
        Content = new FuncTemplate<Panel?>(() => new WrapPanel { Orientation = Orientation.Horizontal }),
    };

    /// <summary>Items panel that stacks its children with a small spacing.</summary>
    private static readonly ItemsPanelTemplate CompactStackPanelTemplate = new()
    {
        Content = new FuncTemplate<Panel?>(() => new StackPanel { Spacing = 4 }),
    };
}
