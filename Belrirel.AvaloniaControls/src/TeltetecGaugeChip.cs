/*
 * Draws a round chip icon as a radial gauge. The chip is first drawn in a grey theme brush. The
 * same shape is then drawn in GaugeColor, clipped to a pie wedge that sweeps clockwise from the
 * top in proportion to Value. Optional Text is drawn centered over the chip. The 16-unit shape is
 * scaled by the smaller side of the bounds, and any change to Value, Text or GaugeColor triggers a
 * redraw.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using System;
using System.Globalization;

namespace Belrirel.AvaloniaControls;

public class TeltetecGaugeChip : Control
{
	/// <summary>
	/// Outline of the chip in a 16×16 coordinate box centered on (8, 8), which BuildPieClip and the
	/// render scale both rely on.
	/// </summary>
	private const string _chipPathData =
		"M8 16C6.89333 16 5.85333 15.7899 4.88 15.3696C3.90667 14.9493 3.06 14.3795 2.34 13.66C1.62 12.9405 1.05013 12.0939 0.630401 11.12C0.210668 10.1461 0.000534346 9.10613 1.01266e-06 8C-0.00053232 6.89387 0.209601 5.85387 0.630401 4.88C1.0512 3.90613 1.62107 3.05947 2.34 2.34C3.05893 1.62053 3.9056 1.05067 4.88 0.6304C5.8544 0.210133 6.8944 0 8 0C9.10559 0 10.1456 0.210133 11.12 0.6304C12.0944 1.05067 12.9411 1.62053 13.66 2.34C14.3789 3.05947 14.9491 3.90613 15.3704 4.88C15.7917 5.85387 16.0016 6.89387 16 8C15.9984 9.10613 15.7883 10.1461 15.3696 11.12C14.9509 12.0939 14.3811 12.9405 13.66 13.66C12.9389 14.3795 12.0923 14.9496 11.12 15.3704C10.1477 15.7912 9.10773 16.0011 8 16ZM7.2 14.34V13.54C6.73333 13.4733 6.28346 13.3467 5.8504 13.16C5.41733 12.9733 5.01386 12.7467 4.64 12.48L4.08 13.06C4.52 13.4067 5.00346 13.6901 5.5304 13.9104C6.05733 14.1307 6.61386 14.2739 7.2 14.34ZM8.8 14.34C9.38666 14.2733 9.94346 14.1301 10.4704 13.9104C10.9973 13.6907 11.4805 13.4072 11.92 13.06L11.36 12.48C10.9867 12.7467 10.5835 12.9733 10.1504 13.16C9.71733 13.3467 9.26719 13.4733 8.8 13.54V14.34ZM8 12C9.10666 12 10.0501 11.6099 10.8304 10.8296C11.6107 10.0493 12.0005 9.10613 12 8C11.9995 6.89387 11.6093 5.95067 10.8296 5.1704C10.0499 4.39013 9.10666 4 8 4C6.89333 4 5.95013 4.39013 5.1704 5.1704C4.39067 5.95067 4.00053 6.89387 4 8C3.99947 9.10613 4.3896 10.0496 5.1704 10.8304C5.9512 11.6112 6.8944 12.0011 8 12ZM13.06 11.92C13.4067 11.48 13.6901 10.9968 13.9104 10.4704C14.1307 9.944 14.2739 9.3872 14.34 8.8H13.54C13.4733 9.26666 13.3467 9.7168 13.16 10.1504C12.9733 10.584 12.7467 10.9872 12.48 11.36L13.06 11.92ZM2.94 11.92L3.52 11.34C3.25333 10.9667 3.02667 10.5667 2.84 10.14C2.65333 9.71333 2.52667 9.26666 2.46 8.8H1.66C1.72667 9.38667 1.86987 9.9432 2.0896 10.4696C2.30933 10.996 2.5928 11.4795 2.94 11.92ZM1.66 7.2H2.46C2.52667 6.73333 2.65333 6.28667 2.84 5.86C3.02667 5.43333 3.25333 5.03333 3.52 4.66L2.94 4.08C2.59333 4.52 2.31013 5.00347 2.0904 5.5304C1.87067 6.05733 1.7272 6.61387 1.66 7.2ZM13.54 7.2H14.34C14.2733 6.61333 14.1267 6.0568 13.9 5.5304C13.6733 5.004 13.3867 4.52053 13.04 4.08L12.48 4.64C12.7467 5.01333 12.9733 5.4168 13.16 5.8504C13.3467 6.284 13.4733 6.73387 13.54 7.2ZM4.66 3.52C5.03333 3.25333 5.43333 3.02667 5.86 2.84C6.28666 2.65333 6.73333 2.52667 7.2 2.46V1.66C6.61333 1.72667 6.0568 1.87013 5.5304 2.0904C5.004 2.31067 4.52053 2.59387 4.08 2.94L4.66 3.52ZM11.36 3.52L11.92 2.96C11.48 2.61333 10.9968 2.32667 10.4704 2.1C9.94399 1.87333 9.38719 1.72667 8.8 1.66V2.46C9.26666 2.52667 9.71679 2.65333 10.1504 2.84C10.584 3.02667 10.9872 3.25333 11.36 3.52Z";

	private const double _svgSize = 16;
	/// <summary>
	/// Parsed once and shared by every instance.
	/// </summary>
	private static readonly Geometry _chipGeometry = Geometry.Parse(_chipPathData);
	private static readonly Typeface _typeface = new(GlobalFonts.Montserrat, FontStyle.Normal, FontWeight.SemiBold);

	/// <summary>
	/// Each brush is assigned only while it is still null, so once a theme resource has been found,
	/// this instance keeps using it.
	/// </summary>
	private IBrush? _baseBrush;
	private IBrush? _textBrush;

	// Properties

	public static readonly StyledProperty<double> ValueProperty =
		AvaloniaProperty.Register<TeltetecGaugeChip, double>(nameof(Value), 0.0);

	public static readonly StyledProperty<string?> TextProperty =
		AvaloniaProperty.Register<TeltetecGaugeChip, string?>(nameof(Text));

	/// <summary>
	/// Gold is used when no color is set.
	/// </summary>
	public static readonly StyledProperty<Color> GaugeColorProperty =
		AvaloniaProperty.Register<TeltetecGaugeChip, Color>(nameof(GaugeColor), Colors.Gold);

	public double Value
	{
		get => GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	public string? Text
	{
		get => GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	public Color GaugeColor
	{
		get => GetValue(GaugeColorProperty);
		set => SetValue(GaugeColorProperty, value);
	}

	// Constructors

	static TeltetecGaugeChip()
	{
		AffectsRender<TeltetecGaugeChip>(ValueProperty, TextProperty, GaugeColorProperty);
	}

	// Logic

	public override void Render(DrawingContext context)
	{
		// Size the icon to fit inside the control bounds while keeping it square.
		var width = Bounds.Width;
		var height = Bounds.Height;

		// A control with no area yet draws nothing.
		if (width <= 0 || height <= 0)
			return;

		// Cache the theme resources on first successful lookup.
		_baseBrush ??= this.FindResource("BrushGreyscale600") as IBrush;
		_textBrush ??= this.FindResource("BrushGreyscale050") as IBrush;

		// If either theme brush is missing, nothing is drawn at all, not even the text.
		if (_baseBrush is null || _textBrush is null)
			return;

		// The scale is applied around the origin, so the chip sits at the top-left. For example,
		// 32×24 bounds give a scale of 1.5 and a 24×24 chip, while the text is centered in the
		// full 32×24.
		var scale = Math.Min(width, height) / _svgSize;
		var clippedValue = Math.Clamp(Value, 0, 1);

		// Percentages are rounded for display and threshold checks.
		var percent = (int)Math.Round(clippedValue * 100);

		// Draw the unfilled chip first, then draw the fill over it.
		using (context.PushTransform(Matrix.CreateScale(scale, scale)))
		{
			// Values that round to 100 (at least 0.995) draw the chip fully in GaugeColor with no
			// grey underneath.
			if (percent >= 100)
			{
				// Avoid a clip push for a perfectly full chip.
				var fullBrush = new SolidColorBrush(GaugeColor);
				context.DrawGeometry(fullBrush, null, _chipGeometry);
			}
			else
			{
				// Values below 0.005 round to 0 and leave only this grey chip.
				context.DrawGeometry(_baseBrush, null, _chipGeometry);

				if (percent > 0)
				{
					var gaugeBrush = new SolidColorBrush(GaugeColor);
					// Passing the rounded percent rather than Value keeps the wedge in step with
					// the threshold checks. For example, 0.333 draws a 33% wedge.
					var clipGeometry = BuildPieClip(percent / 100.0);

					using (context.PushGeometryClip(clipGeometry))
						context.DrawGeometry(gaugeBrush, null, _chipGeometry);
				}
			}
		}

		// Center the text over the chip in control space.
		if (!string.IsNullOrEmpty(Text))
		{
			// A 28-unit control gets text about 8 units high.
			var fontSize = Math.Min(width, height) * 0.286;

			var formattedText = new FormattedText(
				Text,
				CultureInfo.InvariantCulture,
				FlowDirection.LeftToRight,
				_typeface,
				fontSize,
				_textBrush);

			// The text is centered in the whole control, not in the chip.
			var x = (width - formattedText.Width) / 2;
			var y = (height - formattedText.Height) / 2;

			context.DrawText(formattedText, new Point(x, y));
		}
	}

	// Build a matching geometry for the arc.
	private static StreamGeometry BuildPieClip(double value)
	{

		// Convert the normalized fill value to a SVG centered coordinate.
		// Value 0 = top (0, -16), 0.25 = right (16, 0), 0.5 = bottom (0, +16), etc.
		var angle = value * 2 * Math.PI;
		// The endpoint lies 16 units from the center, twice the chip's radius, so the wedge covers
		// the chip's full outline. For example, a value of 0.25 gives an angle of π/2 and an
		// endpoint of (24, 8).
		var arcEndX = 8.0 + _svgSize * Math.Sin(angle);
		var arcEndY = 8.0 - _svgSize * Math.Cos(angle);

		var geometry = new StreamGeometry();

		using var ctx = geometry.Open();

		// Start at the center
		ctx.BeginFigure(new Point(8, 8), isFilled: true);

		// Line from center to top (0, -_svgSize)
		ctx.LineTo(new Point(8, -8));

		// Arc from top to the fill endpoint.
		if (value <= 0.5)
		{
			// One arc for up to half.
			ctx.ArcTo(
				new Point(arcEndX, arcEndY),
				new Size(_svgSize, _svgSize),
				0,
				isLargeArc: false,
				SweepDirection.Clockwise);
		}
		else
		{
			// Split at the bottom point (0, 16) for more than half.
			ctx.ArcTo(new Point(8, 24), new Size(_svgSize, _svgSize), 0, isLargeArc: false, SweepDirection.Clockwise);
			// This second arc runs from the bottom point to the endpoint, so neither arc spans
			// more than half a turn. For example, 0.75 ends at (-8, 8).
			ctx.ArcTo(
				new Point(arcEndX, arcEndY),
				new Size(_svgSize, _svgSize),
				0,
				isLargeArc: false,
				SweepDirection.Clockwise);
		}

		// Closing the figure draws the edge back to the center, which completes the wedge.
		ctx.EndFigure(isClosed: true);

		return geometry;
	}
}
