/*
 * A user control showing a chip amount with an optional label, exposing four styled properties and
 * two static value converters. One converter maps a string to an SVG chip image through
 * SvgCache.PokerChip, the other formats a float amount as text through
 * TextFormatters.FormatChipAmount.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class PlayerChips : UserControl
{
    /// <summary>
    /// Being static, a single converter instance is shared by every PlayerChips control.
    /// </summary>
    public static readonly IValueConverter ChipCssToImage =
        new FuncValueConverter<string, SvgImage>(SvgCache.PokerChip);

    public static readonly IValueConverter AmountToText =
        new FuncValueConverter<float, string>(TextFormatters.FormatChipAmount);

    public PlayerChips()
    {
        // Loads the control's markup; without it the control has no visual content.
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to true, so the label shows unless turned off.
    /// </summary>
    public static readonly StyledProperty<bool> ShowLabelProperty =
        AvaloniaProperty.Register<PlayerChips, bool>(nameof(ShowLabel), true);

    public bool ShowLabel
    {
        get => GetValue(ShowLabelProperty);
        set => SetValue(ShowLabelProperty, value);
    }

    /// <summary>
    /// Defaults to Dock.Right when not set.
    /// </summary>
    public static readonly StyledProperty<Dock> LabelDockProperty =
        AvaloniaProperty.Register<PlayerChips, Dock>(nameof(LabelDock), Dock.Right);

    public Dock LabelDock
    {
        get => GetValue(LabelDockProperty);
        set => SetValue(LabelDockProperty, value);
    }

    /// <summary>
    /// No default is given, so the amount starts at 0.
    /// </summary>
    public static readonly StyledProperty<float> ChipsAmountProperty =
        AvaloniaProperty.Register<PlayerChips, float>(nameof(ChipsAmount));

    public float ChipsAmount
    {
        get => GetValue(ChipsAmountProperty);
        set => SetValue(ChipsAmountProperty, value);
    }

    /// <summary>
    /// Starts as null until a value is set.
    /// </summary>
    public static readonly StyledProperty<string?> ChipCssProperty =
        AvaloniaProperty.Register<PlayerChips, string?>(nameof(ChipCss));

    public string? ChipCss
    {
        get => GetValue(ChipCssProperty);
        set => SetValue(ChipCssProperty, value);
    }
}
