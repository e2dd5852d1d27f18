using System;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls
{
    /// <summary>
    ///     The drill streak badge - an orange flame holding the day count, with the
    ///     count typeset over the flame.
    /// </summary>
    /// <remarks>
    ///     Usage:
    ///     <![CDATA[<DrillStreakBadge Count="{Binding Student.DrillStreakCount}" />]]>
    ///     Drawn in code so the flame can take a vertical yellow-to-red gradient and
    ///     a glow behind it. Defaults to a 32x37 size; the artwork is fitted inside
    ///     whatever it is given.
    /// </remarks>
    public partial class DrillStreakBadge : Control
    {
        /// <summary>
        /// Not clamped; whatever integer is set is drawn, including a minus sign.
        /// </summary>
        public static readonly StyledProperty<int> CountProperty =
            AvaloniaProperty.Register<DrillStreakBadge, int>(nameof(Count));

        /// <summary>
        ///     The number of drill-streak days, drawn over the flame.
        /// </summary>
        public int Count
        {
            get => GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        /// <summary>
        ///     The artwork's own pixel bounds; every coordinate below is rebased onto
        ///     this box before it is scaled.
        /// </summary>
        private const double _artX = 10.0;
        private const double _artY = 7.0;
        private const double _artWidth = 29.0;
        private const double _artHeight = 37.0;

        /// <summary>
        ///     Flame outline.
        /// </summary>
        private static readonly Geometry _flameGeometry = Geometry.Parse(
            "M15.7386 18.3201C15.563 20.1939 15.4397 23.5099 16.5461 24.9214"
            + "C16.5461 24.9214 16.0253 21.2787 20.6942 16.7083"
            + "C22.5741 14.8685 23.0087 12.366 22.3522 10.4892"
            + "C21.9793 9.42597 21.2983 8.54765 20.7066 7.93436"
            + "C20.3614 7.57379 20.6264 6.979 21.1288 7.00057"
            + "C24.1674 7.13617 29.0922 7.98059 31.1848 13.232"
            + "C32.1032 15.5372 32.171 17.9195 31.7333 20.3418"
            + "C31.456 21.8889 30.4698 25.3282 32.7195 25.7504"
            + "C34.3251 26.0524 35.1018 24.7766 35.45 23.8582"
            + "C35.5949 23.476 36.0972 23.3805 36.3684 23.6856"
            + "C39.0804 26.7705 39.3115 30.404 38.7507 33.532"
            + "C37.6659 39.5786 31.5423 43.9794 25.4587 43.9794"
            + "C17.8589 43.9794 11.8093 39.631 10.2407 31.76"
            + "C9.60889 28.5826 9.9294 22.2957 14.8295 17.8579"
            + "C15.1932 17.525 15.788 17.8209 15.7386 18.3201Z");

        /// <summary>The flame's gradient stops, top to bottom: #f2af42, #ee7e3a, #e84e34.</summary>
        private static readonly Color _flameTop = Color.Parse("#F2AF42");
        private static readonly Color _flameMid = Color.Parse("#EE7E3A");
        private static readonly Color _flameBottom = Color.Parse("#E84E34");

        /// <summary>The glow painted behind the flame.</summary>
        private static readonly Color _glowColor = Color.Parse("#FF6E14");

        /// <summary>The count's edge colour, layered beneath its white face.</summary>
        private static readonly Color _countStrokeColor = Color.Parse("#7A2E10");

        /// <summary>
        ///     The count is always Montserrat Bold.
        /// </summary>
        private static readonly Typeface _countTypeface =
            new(GlobalFonts.Montserrat, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);

        /// <summary>Count height as a fraction of the flame artwork's height.</summary>
        private const double _countSizeRatio = 0.43243243243243246;

        /// <summary>Count vertical centre, as a fraction of the badge's height.</summary>
        private const double _countCentreY = 0.7;

        static DrillStreakBadge()
        {
            // Count changes only redraw. The size does not depend on the count.
            AffectsRender<DrillStreakBadge>(CountProperty);

            // No clipping: the count's outline can overshoot the bounds.
            ClipToBoundsProperty.OverrideDefaultValue(typeof(DrillStreakBadge), false);
            // At 32x37 the scale is min(32/29, 37/37) = 1. The art is drawn 1:1 with a 1.5 margin
            // on each side.
            WidthProperty.OverrideDefaultValue(typeof(DrillStreakBadge), 32.0);
            HeightProperty.OverrideDefaultValue(typeof(DrillStreakBadge), _artHeight);
        }

        public override void Render(DrawingContext context)
        {
            double width = Bounds.Width;
            double height = Bounds.Height;

            // Nothing is drawn before layout or when collapsed.
            if (width <= 0.0 || height <= 0.0)
            {
                return;
            }

            // Fit the artwork's aspect ratio inside the bounds, centred; whatever is
            // asked of it, the flame keeps its proportions rather than stretching
            double scale = Math.Min(width / _artWidth, height / _artHeight);
            // For bounds of 64x37: scale = min(2.21, 1) = 1, x = (64 - 29) / 2 = 17.5, y = 0.
            double artDrawWidth = _artWidth * scale;
            double artDrawHeight = _artHeight * scale;
            double x = (width - artDrawWidth) / 2.0;
            double y = (height - artDrawHeight) / 2.0;

            // Rebase onto the artwork's own bounds, scale, then drop into the fitted box.
            Matrix transform =
                Matrix.CreateTranslation(-_artX, -_artY)
                * Matrix.CreateScale(scale, scale)
                * Matrix.CreateTranslation(x, y);

            // Painted first so it sits beneath the flame. It uses the fitted box rather than the
            // art transform.
            DrawGlow(context, x, y, artDrawWidth, artDrawHeight);

            using (context.PushTransform(transform))
            {
                // Relative gradient points follow the geometry's own bounds, so the gradient spans
                // exactly the flame's height at any scale.
                context.DrawGeometry(BuildFlameBrush(), pen: null, _flameGeometry);
            }

            // Drawn last, over the flame.
            DrawCount(context, x, y, artDrawWidth, artDrawHeight);
        }

        /// <summary>
        /// A soft radial glow in the glow colour, fading out to the edge of the fitted box.
        /// </summary>
        private static void DrawGlow(DrawingContext context, double x, double y, double width, double height)
        {
            RadialGradientBrush brush = new();
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0x80, _glowColor.R, _glowColor.G, _glowColor.B), 0.0));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0x00, _glowColor.R, _glowColor.G, _glowColor.B), 1.0));

            context.DrawEllipse(brush, null, new Rect(x, y, width, height));
        }

        private static LinearGradientBrush BuildFlameBrush()
        {
            LinearGradientBrush brush = new()
            {
                StartPoint = new RelativePoint(0.5, 0.0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0.5, 1.0, RelativeUnit.Relative)
            };

            brush.GradientStops.Add(new GradientStop(_flameTop, 0.0));
            brush.GradientStops.Add(new GradientStop(_flameMid, 0.5));
            brush.GradientStops.Add(new GradientStop(_flameBottom, 1.0));

            return brush;
        }

        private void DrawCount(DrawingContext context, double x, double y, double width, double height)
        {
            string text = Count.ToString();
            // The ratio is 16/37, so at the default 37 height the count is 16 high.
            double fontSize = height * _countSizeRatio;
            // At font size 16 the stroke is 1.6. The floor of 1 keeps the edge visible on small
            // badges.
            double strokeThickness = Math.Max(1.0, fontSize * 0.1);

            Size textSize = DrawingContextExtensions.MeasureOutlinedText(text, _countTypeface, fontSize, strokeThickness);

            // Centred horizontally; at height 37 and y 0 the vertical centre falls at 25.9.
            var origin = new Point(
                x + (width - textSize.Width) / 2.0 + strokeThickness,
                y + height * _countCentreY - textSize.Height / 2.0 + strokeThickness);

            context.DrawOutlinedText(
                text,
                origin,
                _countTypeface,
                fontSize,
                Brushes.White,
                new SolidColorBrush(_countStrokeColor),
                strokeThickness,
                PenLineJoin.Round);
        }
    }
}
