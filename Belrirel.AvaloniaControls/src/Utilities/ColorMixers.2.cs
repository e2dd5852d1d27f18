/*
 * Derives related colors from one input color and bundles them as palettes of four brushes. MixRgb
 * and MixHsl take a weighted average of two colors per channel, with a chosen alpha rule.
 * DarkenHsl and LightenHsl shift lightness, and sometimes saturation, while keeping hue. Each
 * MixPalette method builds normal, lighten, darken and disable shades from one HslColor, either
 * through those helpers or by setting lightness or opacity directly, and wraps each shade in an
 * immutable solid brush.
 */
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls.Utilities;

public static class ColorMixers
{
    /// <summary>
    /// Each channel is primary·w + secondary·(1−w), so w = 1 returns the primary's channels and w =
    /// 0 the secondary's. The clamps keep weights outside 0..1 from leaving the byte range.
    /// </summary>
    public static Color MixRgb(
        Color primary,
        Color secondary,
        double primaryWeight,
        AlphaHandling alphaHandling)
    {
        var secondaryWeight = 1.0 - primaryWeight;
        // The byte casts below truncate, so red 255 and 0 at w = 0.5 give 127.5, stored as 127.
        var r = Math.Clamp(primary.R * primaryWeight + secondary.R * secondaryWeight, 0.0, 255.0);
        var g = Math.Clamp(primary.G * primaryWeight + secondary.G * secondaryWeight, 0.0, 255.0);
        var b = Math.Clamp(primary.B * primaryWeight + secondary.B * secondaryWeight, 0.0, 255.0);

        // 2. Apply your chosen alpha policy
        byte newAlpha;
        switch (alphaHandling)
        {
            case AlphaHandling.Opaque:
                // regardless of inputs, force fully opaque
                newAlpha = 255;
                break;

            case AlphaHandling.Primary:
                // completely ignore blending: inherit primary's alpha
                newAlpha = primary.A;
                break;

            case AlphaHandling.Blend:
                // blend alpha channels together, just to be explicit
                newAlpha = (byte)Math.Clamp(
                    primary.A * primaryWeight
                    + secondary.A * secondaryWeight,
                    0.0, 255.0);
                break;

            default:
                // Reached by any AlphaHandling value the three cases don't match, such as an
                // integer cast to the enum.
                throw new NotSupportedException();
        }

        // 3. Construct the new color
        return new Color(newAlpha, (byte)r, (byte)g, (byte)b);
    }

    /// <summary>
    /// Uses the same weighting as MixRgb, but alpha is on a 0..1 scale. Hue is averaged as a plain
    /// number, so hues 350 and 10 at weight 0.5 give 180.
    /// </summary>
    public static HslColor MixHsl(
        HslColor primary,
        HslColor secondary,
        double primaryWeight,
        AlphaHandling alphaHandling)
    {
        var secondaryWeight = 1.0 - primaryWeight;

        // 1. Mix hue, saturation, lightness
        var h = Math.Clamp(primary.H * primaryWeight + secondary.H * secondaryWeight, 0.0, 359.0);
        var s = Math.Clamp(primary.S * primaryWeight + secondary.S * secondaryWeight, 0.0, 1.0);
        var l = Math.Clamp(primary.L * primaryWeight + secondary.L * secondaryWeight, 0.0, 1.0);

        // 2. Apply your chosen alpha policy
        double newAlpha;
        switch (alphaHandling)
        {
            case AlphaHandling.Opaque:
                newAlpha = 1.0;
                break;

            case AlphaHandling.Primary:
                newAlpha = primary.A;
                break;

            case AlphaHandling.Blend:
                newAlpha = Math.Clamp(
                    primary.A * primaryWeight
                    + secondary.A * secondaryWeight,
                    0.0, 1.0);
                break;

            default:
                throw new NotSupportedException();
        }

        // 3. Construct and return the new HslColor
        return new HslColor(newAlpha, h, s, l);
    }

    /// <summary>
    /// With the flag set and lightness under 0.20, saturation drops by min(0.15, 30% of itself).
    /// Lightness becomes 70% of itself with a floor of 0.10, so L 0.15 with S 0.8 gives S 0.65 and
    /// L 0.105. The result is always opaque.
    /// </summary>
    public static HslColor DarkenHsl(HslColor inputColor, bool allowSaturationChanges)
    {
        var newLightness = inputColor.L;
        var newSaturation = inputColor.S;
        if (inputColor.L < 0.20 && allowSaturationChanges)
        {
            var saturationDecrease = Math.Min(0.15, inputColor.S * 0.30);
            newSaturation = Math.Max(0.0, inputColor.S - saturationDecrease);
            newLightness = Math.Max(0.10, inputColor.L * 0.70);
        }
        else
        {
            // Saturation is kept, and lightness is clamped to 0.4..0.6 before the cut, so results
            // fall in 0.2..0.6. For example, L 0.9 gives 0.6 − 0.2 = 0.4, and L 0.3 gives 0.4 −
            // 0.09 = 0.31.
            var lightnessDecrease = Math.Min(0.2, inputColor.L * 0.3);
            newLightness = Math.Clamp(inputColor.L, 0.4f, 0.6f) - lightnessDecrease;
        }

        // Create the darkened color while preserving hue
        return new HslColor(
            1.0,
            inputColor.H,
            newSaturation,
            newLightness);
    }

    /// <summary>
    /// Mirrors DarkenHsl. Above 0.80, 0.3·L + 0.7 already exceeds 0.94, so that branch always ends
    /// at lightness 0.90.
    /// </summary>
    public static HslColor LightenHsl(HslColor inputColor, bool allowSaturationChanges)
    {
        var newLightness = inputColor.L;
        var newSaturation = inputColor.S;

        // Special case for high lightness colors
        if (inputColor.L > 0.80 && allowSaturationChanges)
        {
            var saturationIncrease = Math.Min(0.15, (1.0 - inputColor.S) * 0.30);
            newSaturation = Math.Min(1.0, inputColor.S + saturationIncrease);
            var liftLightness = (1.0 - inputColor.L) * 0.7;
            newLightness = Math.Min(0.90, inputColor.L + liftLightness);
        }
        else
        {
            var lightnessIncrease = Math.Min(0.2, inputColor.L * 0.3);
            // This branch lands in 0.4..0.8, so L 0.5 gives 0.65 and L 0.1 gives 0.43.
            newLightness = Math.Clamp(inputColor.L, 0.4f, 0.6f) + lightnessIncrease;
        }

        // Create the lightened color while preserving hue
        return new HslColor(
            1.0,
            inputColor.H,
            newSaturation,
            newLightness);
    }

    /// <summary>
    /// Normal uses the clamped lightness, while the mixes start from the raw input and keep its
    /// alpha. Black and white have saturation 0, so the mixes also scale saturation down. Against
    /// black, S 1 and L 0.5 become S 0.8 and L 0.4.
    /// </summary>
    public static TonePalette MixPaletteHsl(HslColor inputColor)
    {
        var outputedLightness = Math.Clamp(inputColor.L, 0.4f, 0.6f);
        var displayColor = new HslColor(1, inputColor.H, inputColor.S, outputedLightness);
        var darkenColor = MixHsl(inputColor, Color.FromRgb(0, 0, 0).ToHsl(), 0.8, AlphaHandling.Primary);
        var lightenColor = MixHsl(inputColor, Color.FromRgb(255, 255, 255).ToHsl(), 0.8, AlphaHandling.Primary);
        var disableColor = MixHsl(inputColor, Color.FromRgb(128, 128, 128).ToHsl(), 0.2, AlphaHandling.Primary);
        return new TonePalette(
            new ImmutableSolidColorBrush(displayColor.ToRgb()),
            new ImmutableSolidColorBrush(lightenColor.ToRgb()),
            new ImmutableSolidColorBrush(darkenColor.ToRgb()),
            new ImmutableSolidColorBrush(disableColor.ToRgb())
        );
    }

    /// <summary>
    /// The offset is min(0.1, 0.12..0.16), which is always 0.1. So L 0.8 gives Normal 0.8, Darken
    /// 0.5 and Lighten 0.7.
    /// </summary>
    public static TonePalette MixPaletteLightnessPreserve(HslColor inputColor)
    {
        var outputedLightness = Math.Clamp(inputColor.L, 0.4f, 0.6f);
        var darkenFactor = Math.Min(0.1, (outputedLightness + 0.2) * 0.2);
        var lightenFactor = Math.Min(0.1, (outputedLightness + 0.2) * 0.2);
        var displayColor = new HslColor(1, inputColor.H, inputColor.S, inputColor.L);
        var darkenColor = new HslColor(1, inputColor.H, inputColor.S, Math.Clamp(outputedLightness - darkenFactor, 0.0, 1.0)); //Manually darken
        var lightenColor = new HslColor(1, inputColor.H, inputColor.S, Math.Clamp(outputedLightness + lightenFactor, 0.0, 1.0)); //Manually lighten
        // Only the hue survives, at fixed saturation and lightness of 0.5.
        var disableColor = new HslColor(1, inputColor.H, 0.5, 0.5);

        return new TonePalette(
            new ImmutableSolidColorBrush(displayColor.ToRgb()),
            new ImmutableSolidColorBrush(lightenColor.ToRgb()),
            new ImmutableSolidColorBrush(darkenColor.ToRgb()),
            new ImmutableSolidColorBrush(disableColor.ToRgb())
        );
    }

    /// <summary>
    /// Here every toned shade uses the clamped lightness. The offset 0.15·L stays within
    /// 0.06..0.09, so L 0.5 gives 0.425 and 0.575.
    /// </summary>
    public static TonePalette MixPaletteLightness(HslColor inputColor)
    {
        var outputedLightness = inputColor.L;

        outputedLightness = Math.Clamp(outputedLightness, 0.4f, 0.6f);
        var darkenLightness = Math.Min(0.1, outputedLightness * 0.15);
        var lightenLightness = Math.Min(0.1, outputedLightness * 0.15);

        var displayColor = new HslColor(1, inputColor.H, inputColor.S, outputedLightness);
        var darkenColor = new HslColor(1, inputColor.H, inputColor.S, outputedLightness - darkenLightness); //Manually darken
        var lightenColor = new HslColor(1, inputColor.H, inputColor.S, outputedLightness + lightenLightness); //Manually lighten
        var disableColor = new HslColor(1, inputColor.H, 0.5, 0.5);

        return new TonePalette(
            new ImmutableSolidColorBrush(displayColor.ToRgb()),
            new ImmutableSolidColorBrush(lightenColor.ToRgb()),
            new ImmutableSolidColorBrush(darkenColor.ToRgb()),
            new ImmutableSolidColorBrush(disableColor.ToRgb())
        );
    }

    /// <summary>
    /// Normal is the input as given, alpha included. The two shades move saturation only when
    /// lightness is outside 0.20..0.80.
    /// </summary>
    public static TonePalette MixPaletteRelativeSaturation(HslColor inputColor)
    {
        var lessSaturated1 = DarkenHsl(inputColor, true);
        var lessSaturated2 = LightenHsl(inputColor, true);
        var disabledColor = new HslColor(1, inputColor.H, 0.5, 0.5);

        return new TonePalette(
            new ImmutableSolidColorBrush(inputColor.ToRgb()),
            new ImmutableSolidColorBrush(lessSaturated2.ToRgb()),
            new ImmutableSolidColorBrush(lessSaturated1.ToRgb()),
            new ImmutableSolidColorBrush(disabledColor.ToRgb()));
    }

    /// <summary>
    /// One RGB color is used for all three shades, and only brush opacity varies: 0.8, 0.6 and
    /// full.
    /// </summary>
    public static TonePalette MixPaletteByOpacity(HslColor inputColor)
    {
        var rgbColor = inputColor.ToRgb();
        var disableColor = new HslColor(1, inputColor.H, 0.5, 0.5);
        var color80 = new ImmutableSolidColorBrush(rgbColor, 0.8);
        var color60 = new ImmutableSolidColorBrush(rgbColor, 0.6);
        var color = new ImmutableSolidColorBrush(rgbColor);

        return new TonePalette(
            color80,
            color60,
            color,
            new ImmutableSolidColorBrush(disableColor.ToRgb()));
    }

    /// <summary>
    /// Every palette method fills the four fields positionally in the order Normal, Lighten,
    /// Darken, Disable.
    /// </summary>
    public record TonePalette(IBrush Normal, IBrush Lighten, IBrush Darken, IBrush Disable);
}
