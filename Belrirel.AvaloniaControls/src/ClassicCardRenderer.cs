/*
 * Renders a card face as a suit-colored rounded tile, a translucent suit shape centered on the
 * right edge as a watermark, the rank in white and centered, and a suit-colored border.
 * RefreshResources runs in the constructor and can be called again later. It builds per-suit path
 * geometry, native path sizes, fill brushes and pens from the application's resources. RenderFront
 * only reads those dictionaries, so the theme resources must already be loaded when the renderer
 * is constructed. Card backs are handed to BelrirelCardBackRenderer.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Single = System.Single;
using StringComparison = System.StringComparison;

namespace Belrirel.AvaloniaControls;

public class ClassicCardRenderer : ICardRenderer
{
    // Classic face — a suit-colored tile with a suit watermark and the rank in white.

    private Dictionary<PokerCardSuit, Geometry> _suitGeometry;
    /// <summary>
    /// Native bounding size of each suit path, used to scale the watermark to the card height, so
    /// each entry has to stay paired with its path string.
    /// </summary>
    private Dictionary<PokerCardSuit, Size> _suitSize;
    /// <summary>
    /// Fill brush and border pen per suit, both looked up by suit in RenderFront.
    /// </summary>
    private Dictionary<PokerCardSuit, IBrush> _suitBrushCache;
    private Dictionary<PokerCardSuit, ImmutablePen> _suitPenCache;

    /// <summary>
    /// The same thickness sizes the border pens and their half-pen inset.
    /// </summary>
    private const double _penThickness = 2.5;
    private const double _aaMargin = 0.5;

    // Static watermark shadow overlay
    private static readonly IImmutableSolidColorBrush _watermark = new ImmutableSolidColorBrush(Color.Parse("#33000000"));

    /// <summary>
    /// Rebuilt by RefreshResources together with the suit dictionaries.
    /// </summary>
    private Typeface _typeface;

    // SVG path strings for watermark geometry
    private const string _clubPath = "M117.595 197.866C106.709 216.604 86.4189 229.214 63.2068 229.214C28.5139 229.214 0.349609 201.05 0.349609 166.357C0.349609 131.664 28.5139 103.5 63.2068 103.5C69.1652 103.5 74.9348 104.331 80.4021 105.883C70.271 94.7217 64.0928 79.9064 64.0928 63.6589C64.0928 28.9661 92.2572 0.801758 126.95 0.801758C161.643 0.801758 189.807 28.9661 189.807 63.6589C189.807 79.903 183.629 94.7183 173.498 105.883C178.965 104.331 184.731 103.5 190.693 103.5C225.386 103.5 253.55 131.664 253.55 166.357C253.55 201.05 225.386 229.214 190.693 229.214C167.481 229.214 147.191 216.604 136.305 197.866C136.284 205.806 137.789 213.729 140.79 221.195C145.426 232.72 152.961 242.848 162.67 250.599C163.425 251.204 164.167 251.794 164.878 252.364C165.929 253.202 166.334 254.614 165.891 255.881C165.448 257.148 164.249 258 162.907 258H91.0002C89.6574 258 88.4589 257.152 88.0159 255.881C87.5728 254.614 87.9781 253.202 89.0289 252.364C89.7398 251.794 90.4817 251.204 91.2372 250.599C100.946 242.848 108.484 232.72 113.117 221.195C116.118 213.729 117.623 205.806 117.602 197.866H117.595Z";
    private const string _spadePath = "M104.913 197.422C94.6996 212.982 77.1025 223.261 57.122 223.261C25.5955 223.261 0 197.665 0 166.139V165.73C0.0480796 148.36 3.24881 128.142 30.4412 97.344C52.6746 72.1571 76.9514 56.8026 114.247 0.903209V0C151.543 55.8994 175.824 71.2574 198.054 96.4408C225.243 127.239 228.443 147.457 228.495 164.827V165.236C228.495 196.762 202.899 222.361 171.373 222.361C151.392 222.361 133.795 212.082 123.585 196.525C123.585 196.745 123.585 196.961 123.585 197.178C123.565 205.101 125.065 213.01 128.063 220.459C132.689 231.96 140.21 242.07 149.902 249.804C150.657 250.405 151.396 250.996 152.107 251.566C153.154 252.404 153.559 253.812 153.116 255.076C152.673 256.343 151.478 257.191 150.135 257.191H78.3697C77.0269 257.191 75.8318 256.343 75.3888 255.076C74.9458 253.809 75.351 252.401 76.3984 251.566C77.1093 250.999 77.8477 250.409 78.6032 249.804C88.2913 242.07 95.8157 231.96 100.442 220.459C103.405 213.085 104.906 205.262 104.92 197.422H104.913Z";
    private const string _heartPath = "M131.945 256.151C88.979 191.755 61.0138 174.065 35.4012 145.056C4.07732 109.577 0.392367 86.2891 0.333984 66.2777V65.8038C0.333984 29.4865 29.8205 0 66.1377 0C102.455 0 131.825 29.3698 131.942 65.5908V65.8038V66.8443V66.6314C132.058 30.4069 161.5 1.04058 197.745 1.04058C233.99 1.04058 263.549 30.5271 263.549 66.8443V67.3148C263.494 87.3262 259.806 110.614 228.482 146.093C202.873 175.102 174.904 192.792 131.938 257.188V256.147L131.945 256.151Z";
    private const string _diamondPath = "M103.248 0.808594C77.1065 54.8294 42.2625 96.772 0.701172 129.404C42.2557 162.03 77.1031 203.976 103.248 258C129.39 203.979 164.234 162.037 205.795 129.404C164.24 96.7789 129.393 54.8329 103.248 0.808594Z";

    public ClassicCardRenderer()
        => RefreshResources();

    public void RenderFront(DrawingContext context, string rank, PokerCardSuit suit, PokerCardSize size, double width, double height, double? cornerRadius = null)
    {
        // Together with the half-unit translation below, this keeps a half-unit margin for
        // antialiasing.
        width -= 1;
        height -= 1;

        using var _ = context.PushTransform(Matrix.CreateTranslation(_aaMargin, _aaMargin));

        var r = cornerRadius ?? PokerCardSizes.CornerSize[size];
        // Any suit outside the four keys filled by RefreshResources makes these indexers throw
        // KeyNotFoundException.
        var colorStroke = _suitPenCache[suit];
        var colorFill = _suitBrushCache[suit];
        var suitGeometry = _suitGeometry[suit];
        var geomSize = _suitSize[suit];

        context.DrawRectangle(
            colorFill, null,
            new(0, 0, width, height),
            r, r);

        // The watermark is scaled to the full card height. For a 70x100 card, after the 1-unit
        // shrink, a club (258 high) gives 99 / 258 ≈ 0.384 and scaledW ≈ 97.5. offsetX is then 69
        // − 48.7 ≈ 20.3, which puts the center of the shape on the right edge.
        var scale = height / geomSize.Height;
        var scaledW = scale * geomSize.Width;
        var offsetX = width - (scaledW * 0.5);

        // Clip the watermark to the rounded tile.
        var outerClip = new RoundedRect(new(0, 0, width, height), r, r);
        // The clip is pushed before the transforms, so it stays in card units. The scale is pushed
        // last, so the geometry is scaled first and then shifted by offsetX in card units.
        using (context.PushClip(outerClip))
        using (context.PushTransform(Matrix.CreateTranslation(offsetX, 0)))
        using (context.PushTransform(Matrix.CreateScale(scale, scale)))
        {
            context.DrawGeometry(_watermark, null, suitGeometry);
        }

        // The font size is 60% of the shrunken card height.
        var text = new FormattedText(rank, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
            _typeface, height * 0.6, Brushes.White);

        // Centering within an area inset by 2 and then adding 2 back gives a net left position of
        // (width − text.Width) / 2.
        var posX = ((width - 4) - text.Width) / 2;
        var posY = ((height - 4) - text.Height) / 2;

        context.DrawText(text, new Point(posX + 2, posY + 2));

        // Inset the border by half the pen thickness so the stroke stays inside the tile.
        var halfPen = _penThickness / 2;
        // The inner radius is clamped at 0 when the corner radius is no larger than half the pen.
        var innerR = r > halfPen ? r - halfPen : 0;
        context.DrawRectangle(
            null, colorStroke,
            new(halfPen, halfPen,
                width - _penThickness, height - _penThickness),
            innerR, innerR);
    }

    /// <summary>
    /// Backs do not use this class's suit resources; drawing goes straight to
    /// BelrirelCardBackRenderer.
    /// </summary>
    public void RenderBack(DrawingContext context, PokerCardSize size, double width, double height, double? cornerRadius = null)
        => BelrirelCardBackRenderer.Render(context, size, width, height, cornerRadius);

    // Rebuilds the typeface and the per-suit geometry, brushes and pens from the current resources.
    [MemberNotNull(nameof(_typeface), nameof(_suitGeometry), nameof(_suitSize),
        nameof(_suitBrushCache), nameof(_suitPenCache))]
    public void RefreshResources()
    {
        _typeface = new Typeface(GlobalFonts.Montserrat);
        _suitGeometry = new Dictionary<PokerCardSuit, Geometry>
        {
            [PokerCardSuit.Club] = Geometry.Parse(_clubPath),
            [PokerCardSuit.Diamond] = Geometry.Parse(_diamondPath),
            [PokerCardSuit.Heart] = Geometry.Parse(_heartPath),
            [PokerCardSuit.Spade] = Geometry.Parse(_spadePath),
        };
        // All four paths are 258 high, so the scale factor in RenderFront depends only on the card
        // height.
        _suitSize = new Dictionary<PokerCardSuit, Size>
        {
            [PokerCardSuit.Club] = new Size(254, 258),
            [PokerCardSuit.Diamond] = new Size(206, 258),
            [PokerCardSuit.Heart] = new Size(264, 258),
            [PokerCardSuit.Spade] = new Size(229, 258),
        };
        // Each lookup throws through FindResource if the theme key is missing or is not a brush.
        _suitBrushCache = new Dictionary<PokerCardSuit, IBrush>
        {
            [PokerCardSuit.Club] = FindResource<IBrush>("CardLgBrushClub2"),
            [PokerCardSuit.Diamond] = FindResource<IBrush>("CardLgBrushDiamond2"),
            [PokerCardSuit.Heart] = FindResource<IBrush>("CardLgBrushHeart2"),
            [PokerCardSuit.Spade] = FindResource<IBrush>("CardLgBrushSpade2"),
        };
        // Stroke brushes are converted to immutable brushes before they are wrapped in immutable
        // pens.
        _suitPenCache = new Dictionary<PokerCardSuit, ImmutablePen>
        {
            [PokerCardSuit.Club] = new ImmutablePen(FindResource<IBrush>("ClubStroke2").ToImmutable(), _penThickness),
            [PokerCardSuit.Diamond] = new ImmutablePen(FindResource<IBrush>("DiamondStroke2").ToImmutable(), _penThickness),
            [PokerCardSuit.Heart] = new ImmutablePen(FindResource<IBrush>("HeartStroke2").ToImmutable(), _penThickness),
            [PokerCardSuit.Spade] = new ImmutablePen(FindResource<IBrush>("SpadeStroke2").ToImmutable(), _penThickness),
        };
    }

    /// <summary>
    /// Returns the resource only when it is found and is of type T. A missing Application, a
    /// missing key or a wrong type all end in InvalidOperationException.
    /// </summary>
    private static T FindResource<T>(string resourceKey)
    {
        // When Application.Current is null, the conditional call yields null, so "is true" fails
        // and the method throws.
        if (Application.Current?.TryFindResource(resourceKey, out var found) is true && found is T typed)
        {
            return typed;
        }

        throw new InvalidOperationException(
            $"Card resource '{resourceKey}' is not a {typeof(T).Name} in the Application's resources. " +
            "Load IxbeToTheme on the Application before drawing cards.");
    }
}
