/*
 * Draws a streak badge directly in Render, with no child controls or template. The four styled
 * properties feed Render. It adjusts the streak length and picks a colour tier through
 * ResolveColors. It then decides from Kind and IsFocusIcon which shapes to draw, and scales a
 * 24-unit drawing space to the control's smaller side. DrawText paints optional centred, outlined
 * text last, in unscaled control coordinates. Geometries, colours and the typeface are static and
 * shared by every instance, while brushes and pens are rebuilt on each render.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.AvaloniaControls;

public class TeltetecStreakIcon : Control
{
    public TeltetecStreakIcon() {}

    /// <summary>
    /// Chooses which shapes Render draws and, with StreakLength, which colour tier fills them.
    /// </summary>
    public DailyStreakKind Kind
    {
        get { return GetValue<DailyStreakKind>(KindProperty); }
        set { SetValue(KindProperty, value); }
    }
    public static readonly StyledProperty<DailyStreakKind> KindProperty =
        AvaloniaProperty.Register<TeltetecStreakIcon, DailyStreakKind>(nameof(Kind));

    /// <summary>
    /// Defaults to 0, which gives the grey tier for tiered kinds. Render adds one to it for
    /// non-focus Complete and Cached before the tier lookup.
    /// </summary>
    public int StreakLength
    {
        get { return GetValue<int>(StreakLengthProperty); }
        set { SetValue(StreakLengthProperty, value); }
    }
    public static readonly StyledProperty<int> StreakLengthProperty =
        AvaloniaProperty.Register<TeltetecStreakIcon, int>(nameof(StreakLength));

    /// <summary>
    /// When true, Complete is drawn hollow instead of with the dot, Cached loses its diamond, and
    /// the +1 length adjustment is skipped.
    /// </summary>
    public bool IsFocusIcon
    {
        get { return GetValue<bool>(IsFocusIconProperty); }
        set { SetValue(IsFocusIconProperty, value); }
    }
    public static readonly StyledProperty<bool> IsFocusIconProperty =
        AvaloniaProperty.Register<TeltetecStreakIcon, bool>(nameof(IsFocusIcon));
    /// <summary>
    /// Null or empty skips text drawing entirely.
    /// </summary>
    public string? Text
    {
        get { return GetValue<string?>(TextProperty); }
        set { SetValue(TextProperty, value); }
    }
    public static readonly StyledProperty<string?> TextProperty =
        AvaloniaProperty.Register<TeltetecStreakIcon, string?>(nameof(Text));

    /// <summary>
    /// AffectsRender makes a change to any of the four properties schedule a redraw. Without it, a
    /// new Kind or Text would not appear until something else invalidated the control. Clipping is
    /// off by default because the glow drawn by DrawDot reaches beyond the control's bounds.
    /// </summary>
    static TeltetecStreakIcon()
    {
        AffectsRender<TeltetecStreakIcon>(KindProperty, StreakLengthProperty, IsFocusIconProperty, TextProperty);
        ClipToBoundsProperty.OverrideDefaultValue<TeltetecStreakIcon>(false);
    }

    /// <summary>
    /// The geometries are authored in a 24 by 24 space. Render divides the smaller bounds side by
    /// this to get its scale, so a 48x36 control scales by 36/24 = 1.5.
    /// </summary>
    private const double _svgSize = 24;

    // Per-kind tier colours.
    private static readonly StreakColorTier _greyTier =
        new(Color.Parse("#5A5A77"), Color.Parse("#5A5A77"), Colors.Transparent);
    /// <summary>
    /// Each tier holds Primary and Secondary for the body gradient and Glow for the halo. Glow is
    /// only read by DrawDot.
    /// </summary>
    private static readonly StreakColorTier _silverTier =
        new(Color.Parse("#8D8DA8"), Color.Parse("#AAAABE"), Color.Parse("#C7C7D6"));
    private static readonly StreakColorTier _greenTier =
        new(Color.Parse("#56AE45"), Color.Parse("#82DA77"), Color.Parse("#5FDD6A"));
    private static readonly StreakColorTier _purpleTier =
        new(Color.Parse("#9C67B3"), Color.Parse("#9C67B3"), Color.Parse("#893C95"));
    private static readonly StreakColorTier _goldTier =
        new(Color.Parse("#EB9C00"), Color.Parse("#FFC24B"), Color.Parse("#B3FEC14A"));
    private static readonly StreakColorTier _atRiskTier =
        new(Color.Parse("#CE3636"), Color.Parse("#CE3636"), Colors.Transparent);

    /// <summary>
    /// Fill of the inner disc drawn by DrawDot.
    /// </summary>
    private static readonly Color _dotFillColor = Color.Parse("#2E2E3D");
    /// <summary>
    /// Outline colour for the text drawn by DrawText.
    /// </summary>
    private static readonly Color _strokeColor = Color.Parse("#1A1A2E");
    private static readonly Typeface _textTypeface =
        new(GlobalFonts.Montserrat, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);

    // Shared geometry; one parse per app session.
    private static readonly Geometry _hollowGeometry = Geometry.Parse(
        "M 12,22 C 10.6167,22 9.31666,21.7373 8.1,21.212 6.88333,20.6867 5.825,19.9743 4.925,19.075 4.025,18.1757 3.31267,17.1173 2.788,15.9 2.26333,14.6827 2.00067,13.3827 2,12 1.99933,10.6173 2.262,9.31733 2.788,8.1 3.314,6.88267 4.02633,5.82433 4.925,4.925 5.82367,4.02567 6.882,3.31333 8.1,2.788 9.318,2.26267 10.618,2 12,2 c 1.382,0 2.682,0.26267 3.9,0.788 1.218,0.52533 2.2763,1.23767 3.175,2.137 0.8987,0.89933 1.6113,1.95767 2.138,3.175 0.5267,1.21733 0.789,2.5173 0.787,3.9 -0.002,1.3827 -0.2647,2.6827 -0.788,3.9 -0.5233,1.2173 -1.2357,2.2757 -2.137,3.175 -0.9013,0.8993 -1.9597,1.612 -3.175,2.138 C 14.6847,21.739 13.3847,22.0013 12,22 Z m -1,-2.075 v -1 C 10.4167,18.8417 9.85433,18.6833 9.313,18.45 8.77166,18.2167 8.26733,17.9333 7.8,17.6 l -0.7,0.725 c 0.55,0.4333 1.15433,0.7877 1.813,1.063 0.65866,0.2753 1.3543,0.4543 2.087,0.537 z m 2,0 c 0.7333,-0.0833 1.4293,-0.2623 2.088,-0.537 0.6587,-0.2747 1.2627,-0.629 1.812,-1.063 L 16.2,17.6 c -0.4667,0.3333 -0.9707,0.6167 -1.512,0.85 -0.5413,0.2333 -1.104,0.3917 -1.688,0.475 z M 12,17 c 1.3833,0 2.5627,-0.4877 3.538,-1.463 C 16.5133,14.5617 17.0007,13.3827 17,12 16.9993,10.6173 16.5117,9.43833 15.537,8.463 14.5623,7.48767 13.3833,7 12,7 10.6167,7 9.43766,7.48767 8.463,8.463 7.48833,9.43833 7.00066,10.6173 7,12 6.99933,13.3827 7.487,14.562 8.463,15.538 9.439,16.514 10.618,17.0013 12,17 Z m 6.325,-0.1 c 0.4333,-0.55 0.7877,-1.154 1.063,-1.812 0.2753,-0.658 0.4543,-1.354 0.537,-2.088 h -1 c -0.0833,0.5833 -0.2417,1.146 -0.475,1.688 -0.2333,0.542 -0.5167,1.046 -0.85,1.512 z M 5.675,16.9 6.4,16.175 C 6.06667,15.7083 5.78333,15.2083 5.55,14.675 5.31667,14.1417 5.15833,13.5833 5.075,13 h -1 c 0.08333,0.7333 0.26233,1.429 0.537,2.087 0.27467,0.658 0.629,1.2623 1.063,1.813 z M 4.075,11 h 1 C 5.15833,10.4167 5.31667,9.85833 5.55,9.325 5.78333,8.79166 6.06667,8.29166 6.4,7.825 L 5.675,7.1 C 5.24167,7.65 4.88767,8.25433 4.613,8.913 4.33833,9.57166 4.159,10.2673 4.075,11 Z m 14.85,0 h 1 C 19.8417,10.2667 19.6583,9.571 19.375,8.913 19.0917,8.255 18.7333,7.65066 18.3,7.1 l -0.7,0.7 c 0.3333,0.46666 0.6167,0.971 0.85,1.513 0.2333,0.542 0.3917,1.1043 0.475,1.687 z M 7.825,6.4 C 8.29166,6.06667 8.79166,5.78333 9.325,5.55 9.85833,5.31667 10.4167,5.15833 11,5.075 v -1 C 10.2667,4.15833 9.571,4.33767 8.913,4.613 8.255,4.88833 7.65066,5.24233 7.1,5.675 Z m 8.375,0 0.7,-0.7 C 16.35,5.26667 15.746,4.90833 15.088,4.625 14.43,4.34167 13.734,4.15833 13,4.075 v 1 c 0.5833,0.08333 1.146,0.24167 1.688,0.475 0.542,0.23333 1.046,0.51667 1.512,0.85 z");

    /// <summary>
    /// Small four-point shape spanning x 9 to 15 and y 8 to 16, centred on (12,12). Render draws it
    /// only for non-focus Cached.
    /// </summary>
    private static readonly Geometry _diamondGeometry = Geometry.Parse(
        "m 12,16 -3,-4 3,-4 3,4 z");

    /// <summary>
    /// Never drawn whole: Render paints it only through _brokenClipGeometry, for Reminder and
    /// AtRisk.
    /// </summary>
    private static readonly Geometry _solidGeometry = Geometry.Parse(
        "M12.213 0.842102C10.0478 0.842102 7.93125 1.48415 6.13097 2.68707C4.33068 3.88998 2.92753 5.59972 2.09895 7.60009C1.27037 9.60046 1.05357 11.8016 1.47598 13.9252C1.89839 16.0488 2.94102 17.9994 4.47204 19.5304C6.00306 21.0614 7.95369 22.1041 10.0773 22.5265C12.2009 22.9489 14.402 22.7321 16.4024 21.9035C18.4027 21.0749 20.1125 19.6718 21.3154 17.8715C22.5183 16.0712 23.1604 13.9547 23.1604 11.7895C23.1573 8.88699 22.0029 6.10426 19.9506 4.0519C17.8982 1.99953 15.1155 0.845167 12.213 0.842102ZM5.09721 5.86526L6.89405 7.6621C6.15014 8.61383 5.67732 9.74895 5.52563 10.9474H2.98879C3.15803 9.07824 3.89359 7.30526 5.09721 5.86526ZM2.98879 12.6316H5.53089C5.68258 13.83 6.1554 14.9651 6.89931 15.9168L5.09721 17.7137C3.89359 16.2737 3.15803 14.5007 2.98879 12.6316ZM11.3709 21.0137C9.50212 20.8453 7.72917 20.1109 6.28879 18.9084L8.08563 17.1116C9.03827 17.8525 10.1733 18.3223 11.3709 18.4716V21.0137ZM11.3709 5.10736C10.1725 5.25906 9.03736 5.73187 8.08563 6.47579L6.28879 4.67368C7.72917 3.47121 9.50212 2.73676 11.3709 2.56842V5.10736ZM21.4372 10.9474H18.8951C18.7449 9.74948 18.274 8.6144 17.5319 7.6621L19.3288 5.86526C20.5324 7.30526 21.268 9.07824 21.4372 10.9474ZM13.0551 2.56526C14.9239 2.73361 16.6968 3.46805 18.1372 4.67052L16.3404 6.47052C15.3886 5.72661 14.2535 5.25379 13.0551 5.1021V2.56526ZM13.0551 21.0137V18.4716C14.253 18.3214 15.3881 17.8504 16.3404 17.1084L18.1372 18.9053C16.6972 20.1089 14.9242 20.8444 13.0551 21.0137ZM19.3288 17.7137L17.5319 15.9168C18.274 14.9645 18.7449 13.8295 18.8951 12.6316H21.4372C21.268 14.5007 20.5324 16.2737 19.3288 17.7137Z");

    /// <summary>
    /// Used only as a clip region. Only the parts of _solidGeometry that fall inside these polygons
    /// are painted.
    /// </summary>
    private static readonly Geometry _brokenClipGeometry = Geometry.Parse(
        "M0.0143045 4.84133e-05L2.81637 2.48569L3.06597 2.59008L5.0594 3.42107L7.52827 4.84133e-05H0.0143045Z M8.67819 4.84133e-05L5.94396 3.78902L7.86789 4.58973L7.96266 4.62911L8.03055 4.70177L11.1723 8.05469L12.4629 9.31257L12.8672 8.0759L12.8624 8.07435L14.4089 3.16385L13.4169 4.84133e-05H8.67819Z M14.404 4.84133e-05L15.2839 2.81262L20.6087 1.77116L20.239 0H14.4041L14.404 4.84133e-05Z M21.2025 4.84133e-05L21.6274 2.03608L21.7191 2.47804L21.2579 2.56736L15.2113 3.74959L14.3788 6.39567L16.7908 9.11131L23.9999 4.46408V4.84133e-05H21.2025Z M0.000101036 1.22015V9.35951L3.48929 8.09862L2.48156 3.40751L2.47367 3.41661L0.000101036 1.22015Z M3.52417 3.76775L4.45765 8.10923L7.04662 9.0447L8.84727 6.93001L7.39559 5.37993L3.52417 3.76775Z M24 5.55402L16.1052 10.6463L15.4119 11.1563L23.9999 16.2835V5.55402H24Z M3.95684 8.89638L0.000101036 10.3268V18.4133L9.1742 13.3816L11.5561 11.7664L9.64332 10.9445L9.6418 10.9491L6.73692 9.90001L6.53322 9.84406L6.41788 9.78496L3.95689 8.89643L3.95684 8.89638Z M16.2332 12.7125L15.96 12.9926L13.7107 15.2995L13.4658 18.0757L16.944 22.5594L24 19.647V17.3506L16.2332 12.7125Z M8.5818 14.7515L5.26634 16.5696L10.3809 23H16.1085L12.6018 18.4769L12.4959 18.3406L12.5101 18.1696L12.7139 15.8581L8.5818 14.7516V14.7515Z M4.43865 17.0221L0 19.4562V23H9.19305L4.4387 17.022L4.43865 17.0221Z M23.9999 20.6325L18.2645 23H24V20.6325H23.9999Z");

    public override void Render(DrawingContext context)
    {
        double a = Bounds.Width, b = Bounds.Height;
        // A zero or negative side returns before anything is drawn, which also avoids a zero scale
        // below.
        if (a <= 0 || b <= 0) return;

        var kind = Kind;
        var isFocus = IsFocusIcon;

        var displayLength = StreakLength;
        // Example: StreakLength 6 with non-focus Complete becomes 7, so ResolveColors returns
        // green rather than silver.
        if (!isFocus && (kind == DailyStreakKind.Complete || kind == DailyStreakKind.Cached))
        {
            displayLength += 1;
        }

        var colors = ResolveColors(kind, displayLength);

        // Kinds not listed here draw no hollow outline. Non-focus Complete gets the dot instead,
        // and Reminder and AtRisk get the clipped solid shape.
        bool hollowBody =
            kind == DailyStreakKind.Free ||
            kind == DailyStreakKind.Cached ||
            kind == DailyStreakKind.Unavailable ||
            kind == DailyStreakKind.Unknown ||
            (kind == DailyStreakKind.Complete && isFocus);
        bool showDiamond = kind == DailyStreakKind.Cached && !isFocus;
        bool showBrokenClip = kind == DailyStreakKind.Reminder || kind == DailyStreakKind.AtRisk;
        bool showCompleteDot = kind == DailyStreakKind.Complete && !isFocus;

        // One brush fills every shape in this render. Primary sits at both ends of the gradient
        // and Secondary peaks at 0.356.
        var bodyBrush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.8661625, -0.000787875, RelativeUnit.Relative),
            EndPoint = new RelativePoint(2.2552958333, 1.1797041666, RelativeUnit.Relative),
        };
        bodyBrush.GradientStops.Add(new GradientStop(colors.Primary, 0.004));
        bodyBrush.GradientStops.Add(new GradientStop(colors.Secondary, 0.356));
        bodyBrush.GradientStops.Add(new GradientStop(colors.Primary, 1));

        // The smaller side keeps the 24-unit drawing square and undistorted inside a non-square
        // control.
        double stripeScale = Math.Min(a, b) / _svgSize;
        // Everything inside this block uses 24-unit coordinates. Disposing the returned state pops
        // the transform before the text is drawn.
        using (context.PushTransform(Matrix.CreateScale(stripeScale, stripeScale)))
        {
            if (hollowBody)
            {
                // Scales by 1.2 about (12,12): translate the centre to the origin, scale, then
                // translate back. The point (2,12) becomes (-10,0), then (-12,0), then (0,12), so
                // the outline's 2 to 22 extent fills 0 to 24.
                var hollowTransform =
                    Matrix.CreateTranslation(-12, -12)
                    * Matrix.CreateScale(1.2, 1.2)
                    * Matrix.CreateTranslation(12, 12);

                using (context.PushTransform(hollowTransform))
                {
                    // The diamond is drawn inside the same transform, so it grows with the
                    // outline, from x 9 to 15 to x 8.4 to 15.6.
                    context.DrawGeometry(bodyBrush, null, _hollowGeometry);
                    if (showDiamond)
                        context.DrawGeometry(bodyBrush, null, _diamondGeometry);
                }
            }
            else
            {
                if (showDiamond)
                    context.DrawGeometry(bodyBrush, null, _diamondGeometry);
            }

            if (showBrokenClip)
            {
                // The clip is pushed inside the scale transform, so its coordinates are in the
                // same 24-unit space as the solid shape.
                using (context.PushGeometryClip(_brokenClipGeometry))
                {
                    context.DrawGeometry(bodyBrush, null, _solidGeometry);
                }
            }

            if (showCompleteDot)
            {
                // DrawDot uses fixed 24-unit coordinates and relies on the enclosing scale to fit
                // the control.
                DrawDot(context, colors.Primary, colors.Glow);
            }
        }

        // Drawn after the scale block ends, so DrawText sizes and positions text in the control's
        // own units.
        if (!string.IsNullOrEmpty(Text))
        {
            DrawText(context, a, b);
        }
    }

    /// <summary>
    /// Paints in order: the translucent glow, the dark disc over it, then the Primary ring on top.
    /// Reordering would hide the ring or the disc.
    /// </summary>
    private static void DrawDot(DrawingContext context, Color primary, Color glow)
    {
        var radialBrush = new RadialGradientBrush
        {
            Center = new RelativePoint(0.5, 0.5, RelativeUnit.Relative),
            GradientOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative),
            RadiusX = new RelativeScalar(0.5, RelativeUnit.Relative),
            RadiusY = new RelativeScalar(0.5, RelativeUnit.Relative),
        };
        // The glow is half-opaque out to 30% of its radius and then fades to fully transparent at
        // the edge.
        radialBrush.GradientStops.Add(new GradientStop(
            Color.FromArgb(128, glow.R, glow.G, glow.B), 0.3));
        radialBrush.GradientStops.Add(new GradientStop(
            Color.FromArgb(0, glow.R, glow.G, glow.B), 1));

        // Centred on (12,12) with radius 19.2, which is 1.6 times the 12-unit half-size. It spans
        // -7.2 to 31.2, past the control's edges.
        context.DrawGeometry(radialBrush, null, new EllipseGeometry(new Rect(-7.2, -7.2, 38.4, 38.4)));
        // Corner radius 10 on a 20x20 rectangle makes it a circle, inset 2 units from each side.
        context.DrawRectangle(
            new SolidColorBrush(_dotFillColor),
            null,
            new Rect(2, 2, 20, 20),
            10, 10);
        var ringPen = new Pen(new SolidColorBrush(primary), 2);
        // A 22-unit circle stroked with a 2-unit pen centred on its edge, so the ring covers
        // exactly 0 to 24.
        context.DrawRectangle(
            null,
            ringPen,
            new Rect(1, 1, 22, 22),
            11, 11);
    }

    private void DrawText(DrawingContext context, double width, double height)
    {
        // Font size is 28.6% of the smaller side. For a 48x48 control that is 13.728, giving a
        // stroke of max(1, 1.716) = 1.716. At 24x24 the stroke would be 0.858, so it clamps to 1.
        var fontSize = Math.Min(width, height) * 0.286;
        var strokeWidth = Math.Max(1.0, fontSize * (3.0 / 24.0));
        var fill = Brushes.White;
        var stroke = new SolidColorBrush(_strokeColor);
        var size = DrawingContextExtensions.MeasureOutlinedText(Text!, _textTypeface, fontSize, strokeWidth);
        // Centres the measured size within the control, then offsets right and down by the stroke
        // width.
        var origin = new Point(
            (width - size.Width) / 2 + strokeWidth,
            (height - size.Height) / 2 + strokeWidth);

        var kind = Kind;
        // For Reminder and AtRisk, the text is tilted 15 degrees about the control's centre. All
        // other kinds draw it upright from the same origin.
        if (kind is DailyStreakKind.Reminder or DailyStreakKind.AtRisk)
        {
            var center = new Point(width / 2, height / 2);
            var rotation = Matrix.CreateRotation(15 * Math.PI / 180.0, center);
            using (context.PushTransform(rotation))
            {
                DrawingContextExtensions.DrawOutlinedText(
                    context, Text!, origin, _textTypeface, fontSize,
                    fill, stroke, strokeWidth, PenLineJoin.Round);
            }
        }
        else
        {
            DrawingContextExtensions.DrawOutlinedText(
                context, Text!, origin, _textTypeface, fontSize,
                fill, stroke, strokeWidth, PenLineJoin.Round);
        }
    }

    /// <summary>
    /// Tiered kinds map 0 to grey, 1–6 to silver, 7–13 to green, 14–29 to purple and 30 or more to
    /// gold. Only 0 is tested for grey, so a negative length such as -4 falls into silver. Reminder
    /// is tiered but, unlike Complete and Cached, receives no +1 adjustment in Render.
    /// </summary>
    private static StreakColorTier ResolveColors(DailyStreakKind kind, int streakLength)
    {
        switch (kind)
        {
            case DailyStreakKind.Cached:
            case DailyStreakKind.Complete:
            case DailyStreakKind.Reminder:
                {
                    if (streakLength == 0)
                    {
                        return _greyTier;
                    }
                    else if (streakLength <= 6)
                    {
                        return _silverTier;
                    }
                    else if (streakLength <= 13)
                    {
                        return _greenTier;
                    }
                    else if (streakLength <= 29)
                    {
                        return _purpleTier;
                    }
                    else
                    {
                        return _goldTier;
                    }
                }
            case DailyStreakKind.Free:
            case DailyStreakKind.Unavailable:
                return _greyTier;
            case DailyStreakKind.Unknown:
                return _greyTier;
            case DailyStreakKind.AtRisk:
                return _atRiskTier;
            // Any other value yields fully transparent colours, so the shapes for that kind are
            // drawn invisibly.
            default:
                return new StreakColorTier(Colors.Transparent, Colors.Transparent, Colors.Transparent);
        }
    }

    /// <summary>
    /// Primary and Secondary feed the body gradient in Render, and Glow feeds the halo in DrawDot.
    /// </summary>
    private record StreakColorTier(Color Primary, Color Secondary, Color Glow);
}
