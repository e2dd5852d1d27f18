/*
 * Draws a TextBlock's text as vector geometry with an outline behind it. The glyphs are turned
 * into a geometry, a pen widens it into a stroke shape, and RenderTextLayout fills the stroke
 * first and the glyphs on top. Both geometries are cached: OnPropertyChanged marks them dirty and
 * asks for a redraw, and the next render rebuilds them. Measure and arrange add twice
 * StrokeThickness to each dimension, and the text is shifted by StrokeThickness on both axes so
 * the outline fits inside that padding.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls
{
	public sealed class OutlinedText : TextBlock
	{
		/// <summary>
		/// Glyph geometry with the StrokeThickness offset already applied to its position.
		/// </summary>
		private Geometry? _geometry;
		private Geometry? _strokeGeometry;
		/// <summary>
		/// Set by OnPropertyChanged and cleared after a rebuild. It starts false, so the first
		/// build waits until a tracked property such as Text changes.
		/// </summary>
		private bool _geometryDirty;

		public static readonly StyledProperty<IBrush?> StrokeProperty =
			AvaloniaProperty.Register<OutlinedText, IBrush?>(nameof(Stroke));

		public static readonly StyledProperty<AvaloniaList<double>?> StrokeDashArrayProperty =
			AvaloniaProperty.Register<OutlinedText, AvaloniaList<double>?>(nameof(StrokeDashArray));

		public static readonly StyledProperty<double> StrokeDashOffsetProperty =
			AvaloniaProperty.Register<OutlinedText, double>(nameof(StrokeDashOffset));

		public static readonly StyledProperty<double> StrokeThicknessProperty =
			AvaloniaProperty.Register<OutlinedText, double>(nameof(StrokeThickness), 1d);

		public static readonly StyledProperty<PenLineCap> StrokeLineCapProperty =
			AvaloniaProperty.Register<OutlinedText, PenLineCap>(nameof(StrokeLineCap));

		public static readonly StyledProperty<PenLineJoin> StrokeJoinProperty =
			AvaloniaProperty.Register<OutlinedText, PenLineJoin>(nameof(StrokeJoin), PenLineJoin.Round);

		static OutlinedText()
		{
			// Clips anything drawn past the control's padded bounds.
			ClipToBoundsProperty.OverrideDefaultValue<OutlinedText>(true);
			AffectsRender<OutlinedText>(BackgroundProperty, ForegroundProperty, StrokeProperty,
				StrokeDashArrayProperty, StrokeDashOffsetProperty, StrokeJoinProperty, StrokeLineCapProperty, StrokeThicknessProperty);
		}

		protected override void RenderTextLayout(DrawingContext context, Point origin)
		{
			// With StrokeThickness 2 and origin (0,0), the glyphs start at (2,2) inside the 4-unit
			// padding added by MeasureOverride.
			var textOffsetInInk = new Point(origin.X + StrokeThickness, origin.Y + StrokeThickness);

			if (_geometryDirty)
			{
				// Wrapping is only checked when the geometry is rebuilt, because the geometry is
				// built as a single unwrapped line.
				if (TextWrapping != TextWrapping.NoWrap)
					throw new NotSupportedException("OutlinedText does not support text wrapping.");

				_geometry = CreateUnwrappedTextGeometry(Text, textOffsetInInk);
				_strokeGeometry = null;

				// No stroke is built without a brush or with a thickness of 0 or less. In that
				// case only the fill is drawn.
				if (_geometry is not null && Stroke is not null && StrokeThickness > 0)
				{
					var dashes = StrokeDashArray;
					ImmutableDashStyle? dashStyle = null;

					if (dashes is { Count: > 0 })
					{
						dashStyle = new ImmutableDashStyle(dashes, StrokeDashOffset);
					}

					// Widening spreads the pen half inward and half outward. Doubling the width
					// and painting the fill over it leaves a visible ring exactly StrokeThickness
					// wide outside the glyphs.
					var pen = new Pen(
						Stroke,
						StrokeThickness * 2d,
						dashStyle,
						StrokeLineCap,
						StrokeJoin)
					{
						MiterLimit = 10d
					};
					_strokeGeometry = _geometry.GetWidenedGeometry(pen);
				}


				_geometryDirty = false;
			}

			// The stroke is drawn first so the glyph fill covers its inner half.
			if (_strokeGeometry is not null)
				context.DrawGeometry(Stroke, null, _strokeGeometry);

			if (_geometry is not null)
				context.DrawGeometry(Foreground, null, _geometry);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var textSize = base.MeasureOverride(availableSize);
			// For example, a 100×20 text with StrokeThickness 2 measures 104×24.
			var indicatorSize = StrokeThickness * 2;

			return new Size(textSize.Width + indicatorSize, textSize.Height + indicatorSize);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var textSize = base.ArrangeOverride(finalSize);
			var indicatorSize = StrokeThickness * 2;

			return new Size(textSize.Width + indicatorSize, textSize.Height + indicatorSize);
		}

		private Geometry? CreateUnwrappedTextGeometry(string? text, Point origin)
		{
			// The culture is fixed to en-us whatever the UI culture is. Foreground is passed in,
			// but only the built geometry is used.
			var formattedText = new FormattedText(
				text ?? string.Empty,
				CultureInfo.GetCultureInfo("en-us"),
				FlowDirection,
				new Typeface(FontFamily, FontStyle, FontWeight),
				FontSize,
				Foreground);

			return formattedText.BuildGeometry(origin);
		}

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);

			// Changes to these properties rebuild the cached geometries on the next render.
			// TextWrapping is not in the list, so switching it on is only rejected at the next
			// rebuild.
			if (change.Property == TextProperty ||
				change.Property == FontSizeProperty ||
				change.Property == FontWeightProperty ||
				change.Property == FontStyleProperty ||
				change.Property == FontFamilyProperty ||
				change.Property == ForegroundProperty ||
				change.Property == FlowDirectionProperty ||
				change.Property == StrokeProperty ||
				change.Property == StrokeThicknessProperty ||
				change.Property == StrokeJoinProperty ||
				change.Property == StrokeDashArrayProperty ||
				change.Property == StrokeDashOffsetProperty ||
				change.Property == StrokeLineCapProperty)
			{
				_geometryDirty = true;
				InvalidateVisual();
			}
		}

		public IBrush? Stroke
		{
			get => GetValue(StrokeProperty);
			set => SetValue(StrokeProperty, value);
		}

		public AvaloniaList<double>? StrokeDashArray
		{
			get => GetValue(StrokeDashArrayProperty);
			set => SetValue(StrokeDashArrayProperty, value);
		}

		public double StrokeDashOffset
		{
			get => GetValue(StrokeDashOffsetProperty);
			set => SetValue(StrokeDashOffsetProperty, value);
		}

		public double StrokeThickness
		{
			get => GetValue(StrokeThicknessProperty);
			set => SetValue(StrokeThicknessProperty, value);
		}

		public PenLineCap StrokeLineCap
		{
			get => GetValue(StrokeLineCapProperty);
			set => SetValue(StrokeLineCapProperty, value);
		}

		public PenLineJoin StrokeJoin
		{
			get => GetValue(StrokeJoinProperty);
			set => SetValue(StrokeJoinProperty, value);
		}
	}
}
