/*
 * A Button that derives its normal, lighten and darken brushes from one base color using a
 * selectable tone strategy, and also sets a fixed disabled brush. When BaseColor or ToneStrategy
 * changes, a class handler recomputes all four brush properties. The recomputation converts the
 * base color to HSL and passes it to one of the shared color mixer routines.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

public class ActionButton : Avalonia.Controls.Button
{
    /// <summary>
    /// Selects which ColorMixers routine RefreshBrushes uses. It defaults to Opacity, which is also
    /// the fallback for any value the switch does not list.
    /// </summary>
    public static readonly StyledProperty<Utilities.ToneStrategy> ToneStrategyProperty =
        AvaloniaProperty.Register<ActionButton, Utilities.ToneStrategy>(
            nameof(ToneStrategy),
            defaultValue: Utilities.ToneStrategy.Opacity
        );

    public static readonly StyledProperty<Color> BaseColorProperty =
        AvaloniaProperty.Register<ActionButton, Color>(nameof(BaseColor), new Color());

    /// <summary>
    /// The four brush properties below are outputs. RefreshBrushes overwrites them whenever
    /// BaseColor or ToneStrategy changes. They have no default brush, so they hold nothing until
    /// one of those two properties first changes, unless something else sets them.
    /// </summary>
    public static readonly StyledProperty<IBrush?> NormalBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(NormalBrush));

    public static readonly StyledProperty<IBrush?> LightenBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(LightenBrush));

    public static readonly StyledProperty<IBrush?> DarkenBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(DarkenBrush));

    public static readonly StyledProperty<IBrush?> DisableBrushProperty =
        AvaloniaProperty.Register<ActionButton, IBrush?>(nameof(DisableBrush));

    public Utilities.ToneStrategy ToneStrategy
    {
        get => GetValue(ToneStrategyProperty);
        set => SetValue(ToneStrategyProperty, value);
    }

    public Color BaseColor
    {
        get => GetValue(BaseColorProperty);
        set => SetValue(BaseColorProperty, value);
    }
    
    public IBrush? NormalBrush
    {
        get => GetValue(NormalBrushProperty);
        set => SetValue(NormalBrushProperty, value);
    }

    public IBrush? LightenBrush
    {
        get => GetValue(LightenBrushProperty);
        set => SetValue(LightenBrushProperty, value);
    }
    
    public IBrush? DarkenBrush
    {
        get => GetValue(DarkenBrushProperty);
        set => SetValue(DarkenBrushProperty, value);
    }

    public IBrush? DisableBrush
    {
        get => GetValue(DisableBrushProperty);
        set => SetValue(DisableBrushProperty, value);
    }
    
    /// <summary>
    /// Class handlers apply to every ActionButton instance. Both inputs call the same
    /// RefreshBrushes, so a change to either one recomputes the whole palette from the current pair
    /// of values.
    /// </summary>
    static ActionButton()
    {
        BaseColorProperty.Changed.AddClassHandler<ActionButton>((button, _) => button.RefreshBrushes());
        ToneStrategyProperty.Changed.AddClassHandler<ActionButton>((button, _) => button.RefreshBrushes());
    }

    private void RefreshBrushes()
    {
        // The base color is converted to HSL once, and whichever mixer is chosen receives that
        // same HSL value.
        var baseHsl = BaseColor.ToHsl();

        var palette = ToneStrategy switch
        {
            Utilities.ToneStrategy.Opacity =>
                // opacity
                Utilities.ColorMixers.MixPaletteByOpacity(baseHsl),
            Utilities.ToneStrategy.MixHsl =>
                // hsl
                Utilities.ColorMixers.MixPaletteHsl(baseHsl),
            Utilities.ToneStrategy.MixLightnessPreserve =>
                Utilities.ColorMixers.MixPaletteLightnessPreserve(baseHsl),
            Utilities.ToneStrategy.MixLightness =>
                Utilities.ColorMixers.MixPaletteLightness(baseHsl),
            Utilities.ToneStrategy.MixLightnessAndSaturation =>
                Utilities.ColorMixers.MixPaletteRelativeSaturation(baseHsl),
            _ =>
                // default
                Utilities.ColorMixers.MixPaletteByOpacity(baseHsl),
        };
        // SetCurrentValue changes the effective value without discarding a binding or style setter
        // that targets these properties.
        SetCurrentValue(NormalBrushProperty, palette.Normal);
        SetCurrentValue(LightenBrushProperty, palette.Lighten);
        SetCurrentValue(DarkenBrushProperty, palette.Darken);
        
        // The disabled brush is a fixed light grey (RGB 205, 205, 205) that does not depend on
        // BaseColor or ToneStrategy. It is only assigned here, so it too is first set by the first
        // refresh.
        var disableBrush = new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Color.FromRgb(205, 205, 205));
        SetCurrentValue(DisableBrushProperty, disableBrush);
    }
}
