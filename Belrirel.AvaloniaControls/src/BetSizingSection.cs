using System.Collections;
using System.Windows.Input;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// One section of a <see cref="BetSizingCard"/>: a label (BET, RAISE, DONK) with an edit button,
/// then a chip per <see cref="BetSizingSlotModel"/> showing its size. A chip is checked while its
/// slot is on; clicking it passes the slot to <see cref="SlotToggleCommand"/>.
/// </summary>
public class BetSizingSection : UserControl
{
    public static readonly StyledProperty<string> LabelProperty =
        AvaloniaProperty.Register<BetSizingSection, string>(nameof(Label), string.Empty);

    public static readonly StyledProperty<IEnumerable?> SlotsProperty =
        AvaloniaProperty.Register<BetSizingSection, IEnumerable?>(nameof(Slots));

    public static readonly StyledProperty<ICommand?> EditClickedCommandProperty =
        AvaloniaProperty.Register<BetSizingSection, ICommand?>(nameof(EditClickedCommand));

    public static readonly StyledProperty<ICommand?> SlotToggleCommandProperty =
        AvaloniaProperty.Register<BetSizingSection, ICommand?>(nameof(SlotToggleCommand));

    public BetSizingSection()
    {
        var label = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontFamily = GlobalFonts.Montserrat,
            FontSize = 11,
            FontWeight = FontWeight.SemiBold,
            [!TextBlock.TextProperty] = this[!LabelProperty],
        };
        var edit = new Button
        {
            Content = "Edit",
            Classes = { "s" },
            [DockPanel.DockProperty] = Dock.Right,
            [!Button.CommandProperty] = this[!EditClickedCommandProperty],
        };
        var slots = new ItemsControl
        {
            [!ItemsControl.ItemsSourceProperty] = this[!SlotsProperty],
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel { ItemSpacing = 6, LineSpacing = 6 }),
            ItemTemplate = new FuncDataTemplate<BetSizingSlotModel>((_, _) => new ToggleButton
            {
                Classes = { "s" },
                [!ContentProperty] = new Binding(nameof(BetSizingSlotModel.DisplayValue)),
                [!ToggleButton.IsCheckedProperty] = new Binding(nameof(BetSizingSlotModel.IsEnabled), BindingMode.OneWay),
                [!Button.CommandProperty] = this[!SlotToggleCommandProperty],
                [!Button.CommandParameterProperty] = new Binding(),
            }),
        };
        Content = new StackPanel
        {
            Spacing = 6,
            Children = { new DockPanel { Children = { edit, label } }, slots },
        };
    }

    public string Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public IEnumerable? Slots
    {
        get => GetValue(SlotsProperty);
        set => SetValue(SlotsProperty, value);
    }

    public ICommand? EditClickedCommand
    {
        get => GetValue(EditClickedCommandProperty);
        set => SetValue(EditClickedCommandProperty, value);
    }

    public ICommand? SlotToggleCommand
    {
        get => GetValue(SlotToggleCommandProperty);
        set => SetValue(SlotToggleCommandProperty, value);
    }
}
