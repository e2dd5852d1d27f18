/*
 * Blends, darkens and lightens Avalonia colors, and builds four-brush tone palettes (normal,
 * lighter, darker, disabled) from one HSL input. MixRgb and MixHsl take a weighted average of each
 * channel, and the palette builders call them or DarkenHsl/LightenHsl to get the pressed and
 * active tones. Every palette method hands its active tone to the Lighten slot and its pressed
 * tone to the Darken slot. The methods keep no state and allocate new immutable brushes on each
 * call.
 */
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls.Utilities;

public static class ColorMixers
{
    /// <summary>
    /// primaryWeight is expected in 0..1, and secondary gets 1 - primaryWeight. For example, R
    /// values 200 and 100 at weight 0.8 give 160 + 20 = 180. The clamp keeps a weight outside 0..1
    /// from overflowing the byte cast. An AlphaHandling value not matched below throws
    /// NotSupportedException.
    /// </summary>
    public static Color MixRgb(Color primary, Color secondary, double primaryWeight, AlphaHandling alphaHandling)
    {
        var secondaryWeight = 1 - primaryWeight;
        var r = Math.Clamp(primary.R * primaryWeight + secondary.R * secondaryWeight, 0, 255);
        var g = Math.Clamp(primary.G * primaryWeight + secondary.G * secondaryWeight, 0, 255);
        var b = Math.Clamp(primary.B * primaryWeight + secondary.B * secondaryWeight, 0, 255);
        var a = alphaHandling switch
        {
            AlphaHandling.Opaque => (byte)255,
            AlphaHandling.Primary => primary.A,
            AlphaHandling.Blend => (byte)Math.Clamp(primary.A * primaryWeight + secondary.A * secondaryWeight, 0, 255),
            _ => throw new NotSupportedException()
        };
        return new Color(a, (byte)r, (byte)g, (byte)b);
    }

    /// <summary>
    /// Each component is averaged linearly, so hue is not blended around the color wheel: hues 350
    /// and 10 at weight 0.5 give 180. Hue is clamped to 0..359, and saturation, lightness and alpha
    /// to 0..1.
    /// </summary>
    public static HslColor MixHsl(HslColor primary, HslColor secondary, double primaryWeight, AlphaHandling alphaHandling)
    {
        var secondaryWeight = 1 - primaryWeight;
        var h = Math.Clamp(primary.H * primaryWeight + secondary.H * secondaryWeight, 0, 359);
        var s = Math.Clamp(primary.S * primaryWeight + secondary.S * secondaryWeight, 0, 1);
        var l = Math.Clamp(primary.L * primaryWeight + secondary.L * secondaryWeight, 0, 1);
        var a = alphaHandling switch
        {
            AlphaHandling.Opaque => 1,
            AlphaHandling.Primary => primary.A,
            AlphaHandling.Blend => Math.Clamp(primary.A * primaryWeight + secondary.A * secondaryWeight, 0, 1),
            _ => throw new NotSupportedException()
        };
        return new HslColor(a, h, s, l);
    }

    /// <summary>
    /// The result is always fully opaque, whatever alpha the input has.
    /// </summary>
    public static HslColor DarkenHsl(HslColor inputColor, bool allowSaturationChanges)
    {
        var destinationLightness = inputColor.L;
        var destinationSaturation = inputColor.S;
        // Very dark inputs get lower saturation and less lightness. For example, S 0.5 and L 0.1
        // give S 0.5 - min(0.15, 0.15) = 0.35, and L max(0.1, 0.07) = 0.1. Lightness is never
        // pushed below 0.1 on this path.
        if (destinationLightness < 0.2 && allowSaturationChanges)
        {
            var densitySaturationIncrease = Math.Min(0.15, destinationSaturation * 0.3);
            destinationSaturation = Math.Max(0, destinationSaturation - densitySaturationIncrease);
            destinationLightness = Math.Max(0.1, destinationLightness * 0.7);
        }
        else
        {
            // The amount taken off comes from the original lightness, but it is subtracted from a
            // value clamped to 0.4..0.6. For example, L 0.9 gives darken min(0.2, 0.27) = 0.2 and
            // a result of 0.6 - 0.2 = 0.4, while L 0.5 gives 0.5 - 0.15 = 0.35.
            var lightnessDarken = Math.Min(0.2, destinationLightness * 0.3);
            destinationLightness = Math.Clamp(destinationLightness, 0.4f, 0.6f) - lightnessDarken;
        }

        return new HslColor(1, inputColor.H, destinationSaturation, destinationLightness);
    }

    public static HslColor LightenHsl(HslColor inputColor, bool allowSaturationChanges)
    {
        var destinationLightness = inputColor.L;
        var destinationSaturation = inputColor.S;
        // Very light inputs gain saturation and move 70% of the way toward white, capped at 0.9.
        // For example, S 0.5 and L 0.9 give S 0.65 and L min(0.9, 0.97) = 0.9.
        if (destinationLightness > 0.8 && allowSaturationChanges)
        {
            var lightenSaturationIncrease = Math.Min(0.15, (1.0f - destinationSaturation) * 0.3);
            destinationSaturation = Math.Min(1.0f, destinationSaturation + lightenSaturationIncrease);
            var lightnessLighten = (1.0f - destinationLightness) * 0.7;
            destinationLightness = Math.Min(0.9, destinationLightness + lightnessLighten);
        }
        else
        {
            // As in DarkenHsl, the step is based on the raw lightness but added to a value clamped
            // to 0.4..0.6. For example, L 0.3 gives 0.4 + 0.09 = 0.49, and L 0.5 gives 0.65.
            var lightnessLighten = Math.Min(0.2, destinationLightness * 0.3);
            destinationLightness = Math.Clamp(destinationLightness, 0.4f, 0.6f) + lightnessLighten;
        }

        return new HslColor(1, inputColor.H, destinationSaturation, destinationLightness);
    }

    /// <summary>
    /// The constructor order is Normal, Lighten, Darken, Disable, and the builders below pass
    /// active, then pressed, then disabled into the last three slots.
    /// </summary>
    public record TonePalette(IBrush Normal, IBrush Lighten, IBrush Darken, IBrush Disable);
    public static TonePalette MixPaletteHsl(HslColor inputColor)
    {
        var hue = inputColor.H;
        var saturation = inputColor.S;
        var lightness = inputColor.L;

        // Only the Normal brush uses the clamped lightness. Pressed, active and disabled are mixed
        // from the unmodified inputColor.
        lightness = Math.Clamp(lightness, 0.4f, 0.6f);
        var editedInput = new HslColor(1, hue, saturation, lightness);
        // These are 80/20 HSL mixes, so hue and saturation also move toward the black or white HSL
        // values, not just lightness. Alpha follows inputColor. The disabled tone is only 20%
        // input and 80% gray.
        var pressed = MixHsl(inputColor, Colors.Black.ToHsl(), 0.8, AlphaHandling.Primary);
        var active = MixHsl(inputColor, Colors.White.ToHsl(), 0.8, AlphaHandling.Primary);
        var disabled = MixHsl(inputColor, Colors.Gray.ToHsl(), 0.2, AlphaHandling.Primary);
        return new TonePalette(
            new ImmutableSolidColorBrush(editedInput.ToRgb()),
            new ImmutableSolidColorBrush(active.ToRgb()),
            new ImmutableSolidColorBrush(pressed.ToRgb()),
            new ImmutableSolidColorBrush(disabled.ToRgb()));
    }

    public static TonePalette MixPaletteLightnessPreserve(HslColor inputColor)
    {
        var hue = inputColor.H;
        var saturation = inputColor.S;
        var lightness = inputColor.L;
        lightness = Math.Clamp(lightness, 0.4f, 0.6f);

        // For lightness 0.5 the step is min(0.1, 0.14) = 0.1, giving pressed 0.4 and active 0.6.
        // Because lightness is clamped to at least 0.4, the step is always at least 0.12 before
        // the cap, so it is always 0.1.
        var pLighten = Math.Min(0.1, (lightness + 0.2) * 0.2);
        var pDarken = Math.Min(0.1, (lightness + 0.2) * 0.2);

        // Normal keeps the original lightness, while pressed and active are built around the
        // clamped value.
        var editedInput = new HslColor(1, hue, saturation, inputColor.L);
        var pressed = new HslColor(1, hue, saturation, Math.Clamp(lightness - pLighten, 0, 1));
        var active = new HslColor(1, hue, saturation, Math.Clamp(lightness + pDarken, 0, 1));
        var disabled = new HslColor(1, hue, 0.50, 0.5);
        return new TonePalette(
            new ImmutableSolidColorBrush(editedInput.ToRgb()),
            new ImmutableSolidColorBrush(active.ToRgb()), 
            new ImmutableSolidColorBrush(pressed.ToRgb()),
            new ImmutableSolidColorBrush(disabled.ToRgb()));
    }

    public static TonePalette MixPaletteLightness(HslColor inputColor)
    {
        var hue = inputColor.H;
        var saturation = inputColor.S;
        var lightness = inputColor.L;

        lightness = Math.Clamp(lightness, 0.4f, 0.6f);

        // For lightness 0.5 the step is 0.075, giving pressed 0.425 and active 0.575. At the 0.6
        // clamp ceiling it reaches 0.09, so the 0.1 cap is never reached.
        var l = Math.Min(0.1, lightness * 0.15);
        var g = Math.Min(0.1, lightness * 0.15);

        var editedInput = new HslColor(1, hue, saturation, lightness);
        var pressed = new HslColor(1, hue, saturation, lightness - l);
        var active = new HslColor(1, hue, saturation, lightness + g);
        var disabled = new HslColor(1, hue, 0.50, 0.5);
        return new TonePalette(
            new ImmutableSolidColorBrush(editedInput.ToRgb()),
            new ImmutableSolidColorBrush(active.ToRgb()), 
            new ImmutableSolidColorBrush(pressed.ToRgb()),
            new ImmutableSolidColorBrush(disabled.ToRgb()));
    }

    public static TonePalette MixPaletteRelativeSaturation(HslColor inputColor)
    {
        // Normal uses inputColor as given, including its alpha. Pressed and active come out fully
        // opaque.
        var pressed = DarkenHsl(inputColor, true);
        var active = LightenHsl(inputColor, true);
        var disabled = new HslColor(1, inputColor.H, 0.5, 0.5);

        return new TonePalette(
            new ImmutableSolidColorBrush(inputColor.ToRgb()),
            new ImmutableSolidColorBrush(active.ToRgb()), 
            new ImmutableSolidColorBrush(pressed.ToRgb()),
            new ImmutableSolidColorBrush(disabled.ToRgb()));
    }

    /// <summary>
    /// The tones differ by brush opacity only: Normal is at 0.8, Lighten at 0.6 and Darken at full
    /// opacity. Disabled is an opaque color with the input hue, saturation 0.5 and lightness 0.5.
    /// </summary>
    public static TonePalette MixPaletteByOpacity(HslColor inputColor)
    {
        var color = inputColor.ToRgb();
        var disabled = new HslColor(1, inputColor.H, 0.5, 0.5);
        return new TonePalette(
            new ImmutableSolidColorBrush(color, 0.8),
            new ImmutableSolidColorBrush(color, 0.6), 
            new ImmutableSolidColorBrush(color),
            new ImmutableSolidColorBrush(disabled.ToRgb()));
    }
}
