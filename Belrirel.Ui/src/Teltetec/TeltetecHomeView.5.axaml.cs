/*
 * Builds in code the item panels and data templates for item lists: a wrapping row of chips, a
 * spaced vertical stack, and one menu entry per hand.
 */
namespace Belrirel.Ui.Features.Teltetec;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Core;
using Belrirel.Ui.Features.Home;
using Poker;
using Poker.Game.BraggingRoom;
using Poker.Statistics;

public partial class TeltetecHomeView : UserControl
{
    public TeltetecHomeView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each use of the template creates a new WrapPanel, with 8-unit gaps between items and between
    /// wrapped lines.
    /// </summary>
    private static ITemplate<Panel?> CreateChipsItemsPanel() =>
        new FuncTemplate<Panel?>(() => new WrapPanel
        {
            ItemSpacing = 8d,
            LineSpacing = 8d,
            Orientation = Orientation.Horizontal,
        });

    /// <summary>
    /// The empty Binding points at the data item itself, so each chip shows its item as text.
    /// </summary>
    private static IDataTemplate CreateChipTemplate() =>
        new FuncDataTemplate<object>((_, _) => new Chip
        {
            Classes = { "neutral", "subtle", "s" },
            [!Chip.TextProperty] = new Binding(),
        });

    /// <summary>
    /// The command comes from the DataContext of the element named "root", not from the item; for
    /// item 3 the entry reads "Hand 3" and passes 3 as the command parameter.
    /// </summary>
    private static IDataTemplate CreateHandMenuItemTemplate() =>
        new FuncDataTemplate<object>((_, _) => new MenuItem
        {
            [!MenuItem.CommandProperty] = new Binding("DataContext.OpenHandCommand") { ElementName = "root" },
            [!MenuItem.CommandParameterProperty] = new Binding(),
            [!HeaderedSelectingItemsControl.HeaderProperty] = new Binding { StringFormat = "Hand {0}" },
        });

    private static ITemplate<Panel?> CreateStackItemsPanel() =>
        new FuncTemplate<Panel?>(() => new StackPanel
        {
            Spacing = 8d,
        });
}
