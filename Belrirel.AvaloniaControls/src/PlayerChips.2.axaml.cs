/*
 * Declares four styled properties for a user control whose visuals come from its paired XAML. Each
 * CLR wrapper goes through GetValue and SetValue, so styles, bindings and XAML can all set these
 * values under Avalonia's value precedence.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaControls;
public partial class PlayerChips : UserControl
{ 
    /// <summary>
    /// Defaults to true, so the label shows unless turned off.
    /// </summary>
    public static readonly StyledProperty<bool> ShowLabelProperty =
        AvaloniaProperty.Register<PlayerChips, bool>("ShowLabel", true);

    /// <summary>
    /// Without an explicit value, the label docks on the right.
    /// </summary>
    public static readonly StyledProperty<Dock> LabelDockProperty =
        AvaloniaProperty.Register<PlayerChips, Dock>("LabelDock", Dock.Right);

    /// <summary>
    /// Stored as a float and starts at 0.
    /// </summary>
    public static readonly StyledProperty<float> ChipsAmountProperty =
        AvaloniaProperty.Register<PlayerChips, float>("ChipsAmount", 0);

    public static readonly StyledProperty<string?> ChipCssProperty =
        AvaloniaProperty.Register<PlayerChips, string?>("ChipCss", null);

    public bool ShowLabel
    {
        get => GetValue(ShowLabelProperty);
        set => SetValue(ShowLabelProperty, value);
    }

    public Dock LabelDock
    {
        get => GetValue(LabelDockProperty);
        set => SetValue(LabelDockProperty, value);
    }

    public float ChipsAmount
    {
        get => GetValue(ChipsAmountProperty);
        set => SetValue(ChipsAmountProperty, value);
    }

    public string? ChipCss
    {
        get => GetValue(ChipCssProperty);
        set => SetValue(ChipCssProperty, value);
    }

    public PlayerChips()
    {
        // Loads the control's XAML content when it is constructed.
        InitializeComponent();
    }

}
