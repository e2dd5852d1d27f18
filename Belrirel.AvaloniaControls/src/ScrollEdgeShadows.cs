/*
 * Draws fading shadows along this control's edges to show how much content a scroll viewer hides
 * in each direction. Setting Source subscribes to that viewer's ScrollChanged, and each scroll
 * triggers a redraw. Render reads the viewer's offset, extent and viewport, and each edge's shadow
 * opacity grows with its hidden distance, reaching full at ShadowLength. Gradient brushes are
 * cached per edge and built lazily, then discarded when ShadowColor changes.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

public class ScrollEdgeShadows : Control
{
	public static readonly StyledProperty<ScrollViewer?> SourceProperty =
		AvaloniaProperty.Register<ScrollEdgeShadows, ScrollViewer?>(nameof(Source));

	public static readonly StyledProperty<double> ShadowLengthProperty =
		AvaloniaProperty.Register<ScrollEdgeShadows, double>(nameof(ShadowLength), defaultValue: 28);

	public static readonly StyledProperty<Color> ShadowColorProperty =
		AvaloniaProperty.Register<ScrollEdgeShadows, Color>(
			nameof(ShadowColor),
			Color.FromArgb(0xB8, 0, 0, 0));

	/// <summary>
	/// One cached brush per Edge value, indexed by the enum's integer; null means not yet built.
	/// </summary>
	private const int _edgeCount = 4;
	private readonly IBrush[] _edgeBrushes = new IBrush[_edgeCount];

	static ScrollEdgeShadows()
	{
		// Length or color changes repaint automatically; Source changes call InvalidateVisual
		// themselves below.
		AffectsRender<ScrollEdgeShadows>(ShadowLengthProperty, ShadowColorProperty);
	}

	public ScrollEdgeShadows()
	{
		// The shadows are decoration only, so pointer input passes through to the content
		// underneath.
		IsHitTestVisible = false;
	}

	public ScrollViewer? Source
	{
		get => GetValue(SourceProperty);
		set => SetValue(SourceProperty, value);
	}

	public double ShadowLength
	{
		get => GetValue(ShadowLengthProperty);
		set => SetValue(ShadowLengthProperty, value);
	}

	public Color ShadowColor
	{
		get => GetValue(ShadowColorProperty);
		set => SetValue(ShadowColorProperty, value);
	}

	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		base.OnPropertyChanged(change);

		if (change.Property == ShadowColorProperty)
		{
			// Emptying the cache makes GetEdgeBrush rebuild each gradient with the new color on
			// the next render.
			Array.Clear(_edgeBrushes);
		}

		if (change.Property != SourceProperty)
		{
			return;
		}

		// Detaching from the previous viewer stops it from triggering redraws after it is
		// replaced.
		if (change.GetOldValue<ScrollViewer?>() is { } oldScrollViewer)
		{
			oldScrollViewer.ScrollChanged -= HandleScrollChanged;
		}

		if (change.GetNewValue<ScrollViewer?>() is { } newScrollViewer)
		{
			newScrollViewer.ScrollChanged += HandleScrollChanged;
		}

		InvalidateVisual();
	}

	private void HandleScrollChanged(object? sender, ScrollChangedEventArgs e)
	{
		InvalidateVisual();
	}

	public override void Render(DrawingContext context)
	{
		base.Render(context);

		if (Source is not { } scrollViewer || ShadowLength <= 0)
		{
			return;
		}

		var offset = scrollViewer.Offset;
		// For example, extent height 500, viewport 200 and offset 100 give a top hidden extent of
		// 100 and a bottom hidden extent of 200.
		var scrollableDistance = scrollViewer.Extent - scrollViewer.Viewport;

		DrawEdge(context, Edge.Top, offset.Y);
		DrawEdge(context, Edge.Bottom, scrollableDistance.Height - offset.Y);
		DrawEdge(context, Edge.Left, offset.X);
		DrawEdge(context, Edge.Right, scrollableDistance.Width - offset.X);
	}

	private void DrawEdge(DrawingContext context, Edge edge, double hiddenExtent)
	{
		// Opacity ramps linearly: with ShadowLength 28, a hidden extent of 14 gives 0.5 and 40
		// clamps to 1; zero or negative skips the edge.
		var opacity = Math.Clamp(hiddenExtent / ShadowLength, 0d, 1d);
		if (opacity <= 0)
		{
			return;
		}

		var axisLength = edge is Edge.Top or Edge.Bottom ? Bounds.Height : Bounds.Width;
		// Capped at the control's size on that axis so the shadow never extends past the opposite
		// side.
		var shadowThickness = Math.Min(ShadowLength, axisLength);
		var bounds = edge switch
		{
			Edge.Top => new Rect(0, 0, Bounds.Width, shadowThickness),
			Edge.Bottom => new Rect(0, Bounds.Height - shadowThickness, Bounds.Width, shadowThickness),
			Edge.Left => new Rect(0, 0, shadowThickness, Bounds.Height),
			Edge.Right => new Rect(Bounds.Width - shadowThickness, 0, shadowThickness, Bounds.Height),
			_ => default
		};

		// A zero-sized control produces an empty rectangle, so nothing is drawn.
		if (bounds.Width <= 0 || bounds.Height <= 0)
		{
			return;
		}

		using var _ = context.PushOpacity(opacity);
		context.DrawRectangle(GetEdgeBrush(edge), pen: null, bounds);
	}

	private IBrush GetEdgeBrush(Edge edge)
	{
		var brush = _edgeBrushes[(int)edge];
		if (brush is not null)
		{
			return brush;
		}

		// Each gradient runs inward from its edge, with opaque color at the edge and transparent
		// at the far side.
		var (start, end) = edge switch
		{
			Edge.Top => (new RelativePoint(0, 0, RelativeUnit.Relative), new RelativePoint(0, 1, RelativeUnit.Relative)),
			Edge.Bottom => (new RelativePoint(0, 1, RelativeUnit.Relative), new RelativePoint(0, 0, RelativeUnit.Relative)),
			Edge.Left => (new RelativePoint(0, 0, RelativeUnit.Relative), new RelativePoint(1, 0, RelativeUnit.Relative)),
			_ => (new RelativePoint(1, 0, RelativeUnit.Relative), new RelativePoint(0, 0, RelativeUnit.Relative))
		};

		// Relative points make one cached brush fit any rectangle size.
		brush = new ImmutableLinearGradientBrush(
			[
				new ImmutableGradientStop(0, ShadowColor),
				new ImmutableGradientStop(1, Color.FromArgb(0, ShadowColor.R, ShadowColor.G, ShadowColor.B))
			],
			startPoint: start,
			endPoint: end);
		_edgeBrushes[(int)edge] = brush;
		return brush;
	}

	/// <summary>
	/// The values index _edgeBrushes, so their count must match _edgeCount.
	/// </summary>
	private enum Edge
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
