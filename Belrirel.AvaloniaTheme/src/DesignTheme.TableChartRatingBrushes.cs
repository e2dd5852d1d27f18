/*
 * Builds the brushes used for table rows and cells, chart elements and rating categories, each
 * through a static factory that takes an IServiceProvider and returns object. Most factories pass
 * a Color resource key to CreateBrushFromColorResource, which resolves that key through a
 * StaticResourceExtension and wraps the result in a new SolidColorBrush. Two factories call
 * CreateGradientBrush with fixed ARGB stops and ignore the provider. Every call builds a new brush
 * instance, so callers never share one. The resource-based factories work only if the named Color
 * key can be resolved from the provider's context at the moment of the call.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Rendering;
using Avalonia.Styling;
using System;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        /// <summary>
        /// Resolves the key once, at call time, so the brush holds a fixed color and does not
        /// follow later changes to that resource.
        /// </summary>
        private static SolidColorBrush CreateBrushFromColorResource(IServiceProvider serviceProvider, string colorResourceKey)
        {
            var brush = new SolidColorBrush();
            // ProvideValue looks the key up through the given service provider, the same way a
            // StaticResource markup extension would in XAML, and returns an untyped object.
            var color = new StaticResourceExtension(colorResourceKey).ProvideValue(serviceProvider);
            // A resolved value that is not a Color leaves the brush at its initial Color and still
            // returns it.
            if (color is Color resolvedColor)
            {
                brush.Color = resolvedColor;
            }
            return brush;
        }

        /// <summary>
        /// Each stop is an (Offset, Color) pair, with Color a packed 0xAARRGGBB value. Stops are
        /// added in argument order, so callers pass offsets in ascending order. With no stops, the
        /// brush has an empty GradientStops collection.
        /// </summary>
        private static LinearGradientBrush CreateGradientBrush(RelativePoint startPoint, RelativePoint endPoint, params (double Offset, uint Color)[] stops)
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = startPoint,
                EndPoint = endPoint
            };
            // Color.FromUInt32 splits the packed value into alpha, red, green and blue bytes. For
            // example, the top byte 0xFF becomes an alpha of 255.
            foreach (var stop in stops)
            {
                brush.GradientStops.Add(new GradientStop
                {
                    Offset = stop.Offset,
                    Color = Color.FromUInt32(stop.Color)
                });
            }
            return brush;
        }

        /// <summary>
        /// Each of these resource-backed factories differs only in the key it passes. Renaming a
        /// Color resource means changing the matching string here too.
        /// </summary>
        private static object CreateTableCellBorderBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableCellBorderColor");

        private static object CreateTableRowDefaultBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowDefaultColor");

        private static object CreateTableRowStripedBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowStripedColor");

        private static object CreateTableRowHoverBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowHoverColor");

        private static object CreateTableRowSelectedBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowSelectedColor");

        private static object CreateTableRowAggregateBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowAggregateColor");

        private static object CreateTableRowCompareBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "TableRowCompareColor");

        /// <summary>
        /// The relative points run the gradient from the top edge (0,0) to the bottom edge (0,1) of
        /// whatever the brush paints. The stops at 0.8 and 1 share one color, so the lower fifth is
        /// flat and the blend happens over the top 80%. At a point 40% down, the color is halfway
        /// between the first and second stop.
        /// </summary>
        private static object CreateVerticalBackgroundGradientBrush(IServiceProvider serviceProvider) =>
            CreateGradientBrush(
                new RelativePoint(0d, 0d, RelativeUnit.Relative),
                new RelativePoint(0d, 1d, RelativeUnit.Relative),
                (0d, 0xFF441948u),
                (0.8, 0xFF030304u),
                (1d, 0xFF030304u));

        private static object CreateChartBarBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartBarColor");

        private static object CreateChartBarSecondaryBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartBarSecondaryColor");

        private static object CreateChartDeltaPositiveBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartDeltaPositiveColor");

        private static object CreateChartDeltaNegativeBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartDeltaNegativeColor");

        private static object CreateChartDeltaNeutralBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartDeltaNeutralColor");

        private static object CreateChartGridlineBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartGridlineColor");

        private static object CreateChartDiffMoreOtherBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "ChartDiffMoreOtherColor");

        /// <summary>
        /// Runs from the left edge (1,0 is the right edge) with three evenly spaced stops. A point
        /// at 25% of the width lies halfway between the 0 and 0.5 stops, so it gets an even mix of
        /// those two colors.
        /// </summary>
        private static object CreateHorizontalScaleGradientBrush(IServiceProvider serviceProvider) =>
            CreateGradientBrush(
                new RelativePoint(0d, 0d, RelativeUnit.Relative),
                new RelativePoint(1d, 0d, RelativeUnit.Relative),
                (0d, 0xFFE05252u),
                (0.5, 0xFFC2C214u),
                (1d, 0xFF52AA29u));

        /// <summary>
        /// Rating factories come in pairs, one for the rating color and one for its background,
        /// each resolved separately from its own key.
        /// </summary>
        private static object CreateRatingBrilliantBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBrilliantColor");

        private static object CreateRatingBrilliantBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBrilliantBackgroundColor");

        private static object CreateRatingBestBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBestColor");

        private static object CreateRatingBestBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBestBackgroundColor");

        private static object CreateRatingGoodBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingGoodColor");

        private static object CreateRatingGoodBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingGoodBackgroundColor");

        private static object CreateRatingInaccuracyBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingInaccuracyColor");

        private static object CreateRatingInaccuracyBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingInaccuracyBackgroundColor");

        private static object CreateRatingMistakeBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingMistakeColor");

        private static object CreateRatingMistakeBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingMistakeBackgroundColor");

        private static object CreateRatingBlunderBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBlunderColor");

        private static object CreateRatingBlunderBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingBlunderBackgroundColor");

        /// <summary>
        /// The unrated pair resolves the same way as the other ratings, from its own two keys.
        /// </summary>
        private static object CreateRatingUnratedBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingUnratedColor");

        private static object CreateRatingUnratedBackgroundBrush(IServiceProvider serviceProvider) =>
            CreateBrushFromColorResource(serviceProvider, "RatingUnratedBackgroundColor");
    }
}
