/*
 * Draws the outline of a card at any width by scaling the corner radius and border thickness from
 * a reference card 80 units wide. Both draw methods first fill the full rounded rectangle, then
 * stroke a border inset by half its thickness so the stroke stays inside the fill, with the inner
 * corner radius shrunk by the same half. Callers get a radius from FaceCornerRadius or
 * BackCornerRadius and pass it into the matching draw method.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using System;

namespace Belrirel.AvaloniaControls;

internal static class CardArtShell
{
    private const double _cardWidthUnits = 80;

    private const double _cardBackCornerRadius = 11.4432;
    private const double _cardBackBorderSize = 1.13178;

    private const double _cardFaceCornerRadius = 11.4368;
    private const double _cardFaceBorderSize = 0.834;

    /// <summary>
    /// Linear scaling from the 80-unit reference: a width of 160 gives 160 / 80 * 11.4368 =
    /// 22.8736.
    /// </summary>
    public static double FaceCornerRadius(double width) => width / _cardWidthUnits * _cardFaceCornerRadius;

    public static double BackCornerRadius(double width) => width / _cardWidthUnits * _cardBackCornerRadius;

    public static void DrawFace(DrawingContext context, double width, double height, double cornerRadius)
    {
        var outerRect = new Rect(0, 0, width, height);
        context.DrawRectangle(
            CardArtGeometry.FaceBackground,
            null, outerRect,
            cornerRadius, cornerRadius);

        // The face border is clamped to at least 1, so a 40-wide card gets 1 instead of 0.417.
        var borderThickness = Math.Max(1, width / _cardWidthUnits * _cardFaceBorderSize);
        var halfBorder = borderThickness / 2;
        var innerRect = new Rect(
            halfBorder, halfBorder,
            width - borderThickness,
            height - borderThickness);
        // A corner radius no larger than half the border becomes 0, which keeps the inner radius
        // from going negative.
        var innerRadius = cornerRadius > halfBorder ? cornerRadius - halfBorder : 0;
        var borderPen = new ImmutablePen(CardArtGeometry.FaceBorder.ToImmutable(), borderThickness);
        context.DrawRectangle(
            null, borderPen, innerRect,
            innerRadius, innerRadius);
    }

    public static void DrawBackShellAndBorder(DrawingContext context, double width, double height, double cornerRadius)
    {
        var outerRect = new Rect(0, 0, width, height);
        context.DrawRectangle(
            CardArtGeometry.BackShellBackground,
            null, outerRect,
            cornerRadius, cornerRadius);

        // Unlike the face border, this thickness is not clamped: a 40-wide card gets 40 / 80 *
        // 1.13178 ≈ 0.566.
        var borderThickness = width / _cardWidthUnits * _cardBackBorderSize;
        var halfBorder = borderThickness / 2;
        var innerRect = new Rect(
            halfBorder, halfBorder,
            width - borderThickness,
            height - borderThickness);
        var innerRadius = cornerRadius > halfBorder ? cornerRadius - halfBorder : 0;
        var borderPen = new ImmutablePen(CardArtGeometry.BackShellBorder.ToImmutable(), borderThickness);
        context.DrawRectangle(
            null, borderPen, innerRect,
            innerRadius, innerRadius);
    }
}
