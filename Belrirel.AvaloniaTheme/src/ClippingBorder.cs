/*
 * A Border that clips its children to the area inside its border, rounding that area's corners to
 * match the outer CornerRadius less the border thickness. A new clip geometry is built each time
 * the size changes and is assigned to Clip. Corner radii are reduced by half the thicker adjoining
 * border side and kept at zero or above, and the path is traced clockwise from the top edge.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    public class ClippingBorder : Border
    {
        static ClippingBorder()
        {
            // Changes to these properties trigger a redraw, but the clip itself is rebuilt only in
            // OnSizeChanged, so a new CornerRadius or BorderThickness applied at the same size
            // keeps the old Clip.
            AffectsRender<ClippingBorder>(CornerRadiusProperty, BoundsProperty);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateClip(e.NewSize);
        }

        private void UpdateClip(Size size)
        {
            var cr = CornerRadius;
            var bt = BorderThickness;

            // The clip covers the area inside the border; example: a 100 by 40 control with
            // thickness 2 on all sides gives a rect at (2,2) sized 96 by 36.
            Rect innerRect = new Rect(size).Deflate(bt);

            // An all-zero CornerRadius needs no arcs, so a plain rectangle is used instead.
            if (cr == default)
            {
                Clip = new RectangleGeometry(innerRect);
                return;
            }

            // Each inner radius is the outer radius minus half the thicker of its two adjoining
            // sides, with a floor of zero; example: TopLeft 8 with Left 2 and Top 4 gives 8 - 4/2
            // = 6, while a radius of 1 with thickness 4 gives 0.
            double rTopLeft     = Math.Max(0, cr.TopLeft     - Math.Max(bt.Left,  bt.Top)    / 2);
            double rTopRight    = Math.Max(0, cr.TopRight    - Math.Max(bt.Right, bt.Top)    / 2);
            double rBottomRight = Math.Max(0, cr.BottomRight - Math.Max(bt.Right, bt.Bottom) / 2);
            double rBottomLeft  = Math.Max(0, cr.BottomLeft  - Math.Max(bt.Left,  bt.Bottom) / 2);

            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                // The figure starts just past the top-left corner, so the last arc can return
                // exactly to this point; filled, so its interior is the visible clip area.
                ctx.BeginFigure(
                    new Point(innerRect.Left + rTopLeft, innerRect.Top),
                    isFilled: true);

                ctx.LineTo(new Point(innerRect.Right - rTopRight, innerRect.Top));
                // Each arc's end point lies its radius away along the next edge; a corner whose
                // radius is 0 reduces to a point, leaving a square corner.
                ctx.ArcTo(
                    new Point(innerRect.Right, innerRect.Top + rTopRight),
                    new Size(rTopRight, rTopRight),
                    rotationAngle: 0,
                    isLargeArc: false,
                    sweepDirection: SweepDirection.Clockwise);

                ctx.LineTo(new Point(innerRect.Right, innerRect.Bottom - rBottomRight));
                ctx.ArcTo(
                    new Point(innerRect.Right - rBottomRight, innerRect.Bottom),
                    new Size(rBottomRight, rBottomRight),
                    rotationAngle: 0,
                    isLargeArc: false,
                    sweepDirection: SweepDirection.Clockwise);

                ctx.LineTo(new Point(innerRect.Left + rBottomLeft, innerRect.Bottom));
                ctx.ArcTo(
                    new Point(innerRect.Left, innerRect.Bottom - rBottomLeft),
                    new Size(rBottomLeft, rBottomLeft),
                    rotationAngle: 0,
                    isLargeArc: false,
                    sweepDirection: SweepDirection.Clockwise);

                ctx.LineTo(new Point(innerRect.Left, innerRect.Top + rTopLeft));
                ctx.ArcTo(
                    new Point(innerRect.Left + rTopLeft, innerRect.Top),
                    new Size(rTopLeft, rTopLeft),
                    rotationAngle: 0,
                    isLargeArc: false,
                    sweepDirection: SweepDirection.Clockwise);

                ctx.EndFigure(isClosed: true);
            }

            // Replaces the previous Clip each time; the new geometry is not shared with any other
            // control.
            Clip = geometry;
        }
    }
}
