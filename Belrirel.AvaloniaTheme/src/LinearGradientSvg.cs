/*
 * Two SVG controls built on StyledSvg, each producing a CSS string from its styled properties in
 * BuildCss. LinearGradientSvg writes the stop colors and picks a gradient id by orientation.
 * SingleToneSvg writes the fill and stroke for the foreground class, and can take the stroke from
 * the inherited text foreground. Each static constructor passes the properties its BuildCss reads
 * to AffectsCss.
 */
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using System;

namespace Belrirel.AvaloniaTheme
{
	public sealed class LinearGradientSvg : StyledSvg
	{
		public static readonly StyledProperty<Color> StartColorProperty =
			AvaloniaProperty.Register<LinearGradientSvg, Color>(
				nameof(StartColor),
				Avalonia.Media.Colors.White);

		public static readonly StyledProperty<Color> EndColorProperty =
			AvaloniaProperty.Register<LinearGradientSvg, Color>(
				nameof(EndColor),
				Avalonia.Media.Colors.Black);

		public static readonly StyledProperty<Orientation> OrientationProperty =
			AvaloniaProperty.Register<LinearGradientSvg, Orientation>(
				nameof(Orientation),
				Orientation.Horizontal);

		public Color StartColor
		{
			get => GetValue(StartColorProperty);
			set => SetValue(StartColorProperty, value);
		}

		public Color EndColor
		{
			get => GetValue(EndColorProperty);
			set => SetValue(EndColorProperty, value);
		}

		public Orientation Orientation
		{
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		static LinearGradientSvg()
		{
			AffectsCss<LinearGradientSvg>(StartColorProperty, EndColorProperty, OrientationProperty);
		}

		public LinearGradientSvg(Uri baseUri) : base(baseUri)
		{
		}

		public LinearGradientSvg(IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}

		protected override string BuildCss()
		{
			var start = ToColorCss(StartColor);
			var end = ToColorCss(EndColor);
			// Any orientation other than Vertical selects grad-horizontal; with Vertical, the fill
			// rule becomes fill: url(#grad-vertical).
			var gradId = Orientation == Orientation.Vertical ? "grad-vertical" : "grad-horizontal";

			// The CSS targets the classes grad-start, grad-end and grad-fill, so the SVG must use
			// those classes and define gradients with the ids grad-vertical and grad-horizontal
			// for the colors to apply.
			return
$"    .grad-start {{ stop-color: {start}; }}\n    .grad-end {{ stop-color: {end}; }}\n    .grad-fill {{ fill: url(#{gradId}); }}";
		}
	}

	public sealed class SingleToneSvg : StyledSvg
	{
		public static readonly StyledProperty<IBrush?> FillProperty =
			AvaloniaProperty.Register<SingleToneSvg, IBrush?>(
				nameof(Fill),
				Brushes.Transparent);

		public static readonly StyledProperty<IBrush?> StrokeProperty =
			AvaloniaProperty.Register<SingleToneSvg, IBrush?>(
				nameof(Stroke),
				Brushes.Transparent);

		public static readonly StyledProperty<bool> InheritForegroundProperty =
			AvaloniaProperty.Register<SingleToneSvg, bool>(
				nameof(InheritForeground));

		public IBrush? Fill
		{
			get => GetValue(FillProperty);
			set => SetValue(FillProperty, value);
		}

		public IBrush? Stroke
		{
			get => GetValue(StrokeProperty);
			set => SetValue(StrokeProperty, value);
		}

		public bool InheritForeground
		{
			get => GetValue(InheritForegroundProperty);
			set => SetValue(InheritForegroundProperty, value);
		}

		static SingleToneSvg()
		{
			// TextElement.ForegroundProperty is listed with the control's own properties because
			// BuildCss reads it for the stroke fallback.
			AffectsCss<SingleToneSvg>(FillProperty, StrokeProperty, InheritForegroundProperty,
				TextElement.ForegroundProperty);
		}

		public SingleToneSvg(Uri baseUri) : base(baseUri)
		{
		}

		public SingleToneSvg(IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}

		protected override string BuildCss()
		{
			var fillCss = ResolveBrushCss(Fill);
			var strokeBrush = Stroke;
			// The fallback applies only when InheritForeground is true and Stroke is null or a
			// solid brush with alpha 0. The default Brushes.Transparent counts as such a brush, so
			// enabling InheritForeground alone makes the stroke follow the foreground. Fill has no
			// such fallback.
			if (InheritForeground && strokeBrush is (ISolidColorBrush { Color.A: 0 } or null))
			{
				strokeBrush = GetValue(TextElement.ForegroundProperty);
			}
			var strokeCss = ResolveBrushCss(strokeBrush);

			return $"    .foreground {{ fill: {fillCss} !important; stroke: {strokeCss} !important; }}";
		}

		/// <summary>
		/// Only solid brushes map to a CSS color; gradient brushes, other brush types and null all
		/// become transparent.
		/// </summary>
		private static string ResolveBrushCss(IBrush? brush) =>
			brush is ISolidColorBrush solidBrush
				? ToColorCss(solidBrush.Color)
				: "transparent";
	}
}
