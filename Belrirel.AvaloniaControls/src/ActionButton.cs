using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// An action button is a button that has a variety of tones that the button can generate automatically from a single base color. This makes it convenient to create a palette of related brushes that can be use to style more complex UI elements, such as icons that shift in sync with the button's tone, without the need to programmatically modify color values in code.
/// </summary>
/// <remarks>
/// <para>
/// Each action button has multiple modes that control how it derives the tones of its brushes from a base color. By default, the button uses the opacity strategy, which is the most simplistic approach. However, the button also has the advanced modes which are suitable for visual styles that requires a more sophisticated color mixing strategy.
/// </para>
/// <para>
/// One common challenge of working with colors is that a developer might have a well defined base color for a visual element, such as a UI button, but would like to create a palette from that color to color related visual data. In certain cases, there might be arbitrate brushes that need to exist, which are then assigned via code or some sort of color converter. This can be cumbersome in certain situations, particularly when there are many theme variations of the UI at play. This library makes use of action buttons to attempt to resolve that challenge, where they provide the convenience of specifying one base color, whilst calculating the rest of it.
/// </para>
/// </remarks>
/// <para>
/// Action buttons that have matching base colors will also have the same number of brush tones for normal, lighten and darken. This can be convenient for complex visual styles where it is necessary to create a multi-layered matching color palate without the need to assign brushes manually.
/// </para>
public class ActionButton : Button {
    /// <summary>
    /// Defines the <see cref="ToneStrategy"/> property.
    /// </summary>
    public static readonly StyledProperty<ToneStrategy> ToneStrategyProperty =
        AvaloniaProperty.Register<ActionButton, ToneStrategy>(
            nameof(ToneStrategy), ToneStrategy.Opacity);

    /// <summary>
    /// Defines the <see cref="BaseColor"/> property.
    /// </summary>
    public static readonly StyledProperty<Color> BaseColorProperty =
        AvaloniaProperty.Register<ActionButton, Color>(nameof(BaseColor));

    /// <summary>
    /// Defines the <see cref="NormalBrush"/> property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> NormalBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(NormalBrush));

    /// <summary>
    /// Defines the <see cref="LightenBrush"/> property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> LightenBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(LightenBrush));

    /// <summary>
    /// Defines the <see cref="DarkenBrush"/> property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> DarkenBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(DarkenBrush));

    /// <summary>
    /// Defines the <see cref="DisableBrush"/> property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> DisableBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(DisableBrush));

    /// <summary>
    /// Gets or sets the tone strategy for the button.
    /// </summary>
    /// <value>
    /// The tone strategy for the button.
    /// </value>
    public ToneStrategy ToneStrategy {
        get => GetValue(ToneStrategyProperty);
        set => SetValue(ToneStrategyProperty, value);
    }

    /// <summary>
    /// Gets or sets the base color of the button.
    /// </summary>
    /// <value>
    /// The base color of the button.
    /// </value>
    public Color BaseColor {
        get => GetValue(BaseColorProperty);
        set => SetValue(BaseColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the normal brush for the button.
    /// </summary>
    /// <remarks>
    /// This property is part of a set that can be used to style buttons. However, this property will have the normal tonal variation.
    /// </remarks>
    /// <value>
    /// The normal brush for the button.
    /// </value>
    public IBrush? NormalBrush {
        get => GetValue(NormalBrushProperty);
        set => SetValue(NormalBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the lighten brush for the button.
    /// </summary>
    /// <remarks>
    /// This property is part of a set that can be used to style buttons. However, this property will have the lighten tonal variation.
    /// </remarks>
    /// <value>
    /// The lighten brush for the button.
    /// </value>
    public IBrush? LightenBrush {
        get => GetValue(LightenBrushProperty);
        set => SetValue(LightenBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the darken brush for the button.
    /// </summary>
    /// <remarks>
    /// This property is part of a set that can be used to style buttons. However, this property will have the darken tonal variation.
    /// </remarks>
    /// <value>
    /// The darken brush for the button.
    /// </value>
    public IBrush? DarkenBrush {
        get => GetValue(DarkenBrushProperty);
        set => SetValue(DarkenBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the disable brush for the button.
    /// </summary>
    /// <remarks>
    /// This property is part of a set that can be used to style buttons. However, this property will have the disable tonal variation.
    /// </remarks>
    /// <value>
    /// The disable brush for the button.
    /// </value>
    public IBrush? DisableBrush {
        get => GetValue(DisableBrushProperty);
        set => SetValue(DisableBrushProperty, value);
    }

    /// <summary>
    /// Brushes are computed only when BaseColor or ToneStrategy changes. A button that keeps both
    /// defaults never runs RefreshBrushes, so its brushes stay null.
    /// </summary>
    static ActionButton() {
        BaseColorProperty
            .Changed
            .AddClassHandler<ActionButton>(
                (button, _) => button.RefreshBrushes());

        ToneStrategyProperty
            .Changed
            .AddClassHandler<ActionButton>(
                (button, _) => button.RefreshBrushes());
    }

    /// <summary>
    /// Refreshes the brushes based on the current tone strategy and base color.
    /// </summary>
    private void RefreshBrushes() {
        // The colour is converted to HSL once, and every mixing strategy works from that value.
        var baseHsl = BaseColor.ToHsl();

        // An enum value outside the named cases, such as one produced by a cast, falls back to the
        // opacity palette.
        ColorMixers.TonePalette palette = ToneStrategy switch {
            ToneStrategy.Opacity => ColorMixers.MixPaletteByOpacity(baseHsl),
            ToneStrategy.MixHsl => ColorMixers.MixPaletteHsl(baseHsl),
            ToneStrategy.MixLightnessPreserve =>
                ColorMixers.MixPaletteLightnessPreserve(baseHsl),
            ToneStrategy.MixLightness => ColorMixers.MixPaletteLightness(
                baseHsl),
            ToneStrategy.MixLightnessAndSaturation => ColorMixers
                .MixPaletteRelativeSaturation(baseHsl),
            _ => ColorMixers.MixPaletteByOpacity(baseHsl),
        };

        // SetCurrentValue changes the effective value without replacing a binding or style setter
        // on these brushes, which SetValue would override with a local value.
        SetCurrentValue(NormalBrushProperty, palette.Normal);
        SetCurrentValue(LightenBrushProperty, palette.Lighten);
        SetCurrentValue(DarkenBrushProperty, palette.Darken);

        // We only need one disable brush for every version of these action buttons
        var disableBrush = new ImmutableSolidColorBrush(
            Color.FromRgb(205, 205, 205));
        // The disable brush is the same fixed grey whatever the base colour or strategy is, and a
        // new instance is created on each refresh.
        SetCurrentValue(DisableBrushProperty, disableBrush);
    }
}
