/*
 * Builds the theme's brushes. The solid brushes all go through one helper that copies a named
 * Color resource from this Styles into a new SolidColorBrush. The info scale, Teltetec, card-suit
 * and table-background factories differ only in the resource key they pass. The two gradient
 * factories are static and use hard-coded colours, so they do not depend on any resource.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Styling;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Returns a new brush on every call, so callers never share an instance. The colour is
        /// copied once at creation, so a later change to the resource does not reach a brush that
        /// already exists.
        /// </summary>
        private SolidColorBrush CreateBrushFromColorResource(string colorResourceKey)
        {
            var brush = new SolidColorBrush();
            // If the key is missing, or its value is not a Color (for example a brush stored under
            // that key), the brush is still returned with its default Color. No exception is
            // thrown. The theme variant argument is passed as null.
            if (TryGetResource(colorResourceKey, null, out var value) && value is Color color)
            {
                brush.Color = color;
            }
            return brush;
        }

        /// <summary>
        /// Info scale from 800 down to 050. Each factory only fixes the resource key.
        /// </summary>
        private SolidColorBrush CreateInfo800Brush() => CreateBrushFromColorResource("ColorInfo800");
        private SolidColorBrush CreateInfo700Brush() => CreateBrushFromColorResource("ColorInfo700");
        private SolidColorBrush CreateInfo600Brush() => CreateBrushFromColorResource("ColorInfo600");
        private SolidColorBrush CreateInfo500Brush() => CreateBrushFromColorResource("ColorInfo500");
        private SolidColorBrush CreateInfo400Brush() => CreateBrushFromColorResource("ColorInfo400");
        private SolidColorBrush CreateInfo300Brush() => CreateBrushFromColorResource("ColorInfo300");
        private SolidColorBrush CreateInfo200Brush() => CreateBrushFromColorResource("ColorInfo200");
        private SolidColorBrush CreateInfo100Brush() => CreateBrushFromColorResource("ColorInfo100");
        private SolidColorBrush CreateInfo050Brush() => CreateBrushFromColorResource("ColorInfo050");

        /// <summary>
        /// The Teltetec set has check, three numbered bets, bet 50, fold and raise. Each resource
        /// key is the factory name with "Color" in front.
        /// </summary>
        private SolidColorBrush CreateTeltetecCheckBrush() => CreateBrushFromColorResource("ColorTeltetecCheck");
        private SolidColorBrush CreateTeltetecBet1Brush() => CreateBrushFromColorResource("ColorTeltetecBet1");
        private SolidColorBrush CreateTeltetecBet2Brush() => CreateBrushFromColorResource("ColorTeltetecBet2");
        private SolidColorBrush CreateTeltetecBet3Brush() => CreateBrushFromColorResource("ColorTeltetecBet3");
        private SolidColorBrush CreateTeltetecBet50Brush() => CreateBrushFromColorResource("ColorTeltetecBet50");
        private SolidColorBrush CreateTeltetecFoldBrush() => CreateBrushFromColorResource("ColorTeltetecFold");
        private SolidColorBrush CreateTeltetecRaiseBrush() => CreateBrushFromColorResource("ColorTeltetecRaise");

        /// <summary>
        /// Card-suit keys put "Color" at the end instead, such as CardSuitRedColor. A renamed
        /// resource must match this pattern or the brush silently keeps its default colour.
        /// </summary>
        private SolidColorBrush CreateCardSuitRedBrush() => CreateBrushFromColorResource("CardSuitRedColor");
        private SolidColorBrush CreateCardSuitBlackBrush() => CreateBrushFromColorResource("CardSuitBlackColor");
        private SolidColorBrush CreateCardSuitGreenBrush() => CreateBrushFromColorResource("CardSuitGreenColor");
        private SolidColorBrush CreateCardSuitBlueBrush() => CreateBrushFromColorResource("CardSuitBlueColor");

        /// <summary>
        /// OnLight variants of the four suits.
        /// </summary>
        private SolidColorBrush CreateCardSuitRedOnLightBrush() => CreateBrushFromColorResource("CardSuitRedOnLightColor");
        private SolidColorBrush CreateCardSuitBlackOnLightBrush() => CreateBrushFromColorResource("CardSuitBlackOnLightColor");
        private SolidColorBrush CreateCardSuitGreenOnLightBrush() => CreateBrushFromColorResource("CardSuitGreenOnLightColor");
        private SolidColorBrush CreateCardSuitBlueOnLightBrush() => CreateBrushFromColorResource("CardSuitBlueOnLightColor");

        /// <summary>
        /// OnDark variants of the four suits.
        /// </summary>
        private SolidColorBrush CreateCardSuitRedOnDarkBrush() => CreateBrushFromColorResource("CardSuitRedOnDarkColor");
        private SolidColorBrush CreateCardSuitBlackOnDarkBrush() => CreateBrushFromColorResource("CardSuitBlackOnDarkColor");
        private SolidColorBrush CreateCardSuitGreenOnDarkBrush() => CreateBrushFromColorResource("CardSuitGreenOnDarkColor");
        private SolidColorBrush CreateCardSuitBlueOnDarkBrush() => CreateBrushFromColorResource("CardSuitBlueOnDarkColor");

        /// <summary>
        /// Runs top to bottom in relative units, so the gradient scales with whatever bounds it
        /// fills.
        /// </summary>
        private static LinearGradientBrush CreateLightVerticalGradientBrush()
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0d, 0d, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0d, 1d, RelativeUnit.Relative)
            };
            // The stops sit at 0.106 and 0.899 rather than 0 and 1. With the default pad spread,
            // about the top tenth of the area is solid in the first colour and the bottom tenth is
            // solid in the second.
            brush.GradientStops.Add(new GradientStop { Offset = 0.106, Color = Color.FromUInt32(0xFFFFFFFF) });
            brush.GradientStops.Add(new GradientStop { Offset = 0.899, Color = Color.FromUInt32(0xFFD6DBE5) });
            return brush;
        }

        /// <summary>
        /// Same top-to-bottom geometry as the light gradient, but its stops span the full height.
        /// </summary>
        private static LinearGradientBrush CreateFadingVerticalGradientBrush()
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0d, 0d, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0d, 1d, RelativeUnit.Relative)
            };
            brush.GradientStops.Add(new GradientStop { Offset = 0d, Color = Color.FromUInt32(0xFFD6E1E1) });
            // Color.FromUInt32 reads ARGB, so the 0x99 alpha byte makes the bottom partly
            // transparent, while the top stop is opaque.
            brush.GradientStops.Add(new GradientStop { Offset = 1d, Color = Color.FromUInt32(0x99CED3D3) });
            return brush;
        }

        /// <summary>
        /// Resolved like the other solid brushes. It falls back to the default colour if
        /// TableBackgroundColor is absent.
        /// </summary>
        private SolidColorBrush CreateTableBackgroundBrush() => CreateBrushFromColorResource("TableBackgroundColor");
    }
}
