using Belrirel.AvaloniaControls.Plots;

using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Base for plots that draw points inside a padded area and handle hover,
/// selection, panning and zooming.
/// </summary>
public abstract class PlotControlBase : Control
{
	/// <summary>Length, in points, of a tick mark.</summary>
	protected const double TickLength = 4;

	/// <summary>Em size of the axis labels and cues.</summary>
	protected const double FontSize = 11;

	/// <summary>Target number of major ticks per axis.</summary>
	protected const int TickCount = 5;

	/// <summary>Travel, in points, that separates a drag from a click.</summary>
	private const double MouseDragThreshold = 4;

	/// <summary>
	/// Touch contacts wobble far more than a mouse button, so a tap has
	/// to be decided outside that allowance.
	/// </summary>
	private const double TouchDragThreshold = 10;

	/// <summary>How far one notch of the wheel moves the scale.</summary>
	private const double WheelZoomStep = 1.25;

	/// <summary>
	/// Smallest factor kept for a magnify delta, so a fast touchpad gesture
	/// cannot collapse or flip the scale.
	/// </summary>
	protected const double FinestTickStep = 0.01;

	public static readonly StyledProperty<PlotModel?> ModelProperty =
		AvaloniaProperty.Register<PlotControlBase, PlotModel?>(nameof(Model));

	public static readonly StyledProperty<IBrush?> PointBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(PointBrush));

	public static readonly StyledProperty<IBrush?> SelectedPointBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(SelectedPointBrush));

	/// <summary>
	/// Brush for an inactive point. Null paints it with <see cref="PointBrush"/>.
	/// </summary>
	public static readonly StyledProperty<IBrush?> InactivePointBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(InactivePointBrush));

	public static readonly StyledProperty<IBrush?> GridBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(GridBrush));

	/// <summary>Axis lines, tick marks and the curves drawn over the grid.</summary>
	public static readonly StyledProperty<IBrush?> AxisBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(AxisBrush));

	public static readonly StyledProperty<IBrush?> HoverRingBrushProperty =
		AvaloniaProperty.Register<PlotControlBase, IBrush?>(nameof(HoverRingBrush));

	public static readonly StyledProperty<IBrush?> ForegroundProperty =
		TextElement.ForegroundProperty.AddOwner<PlotControlBase>();

	public static readonly StyledProperty<double> PointRadiusProperty =
		AvaloniaProperty.Register<PlotControlBase, double>(nameof(PointRadius), 3);

	public static readonly StyledProperty<PlotDragMode> DragModeProperty =
		AvaloniaProperty.Register<PlotControlBase, PlotDragMode>(nameof(DragMode), PlotDragMode.Select);

	/// <summary>
	/// Whether click and rectangle selection may take inactive points.
	/// </summary>
	public static readonly StyledProperty<bool> CanSelectInactiveProperty =
		AvaloniaProperty.Register<PlotControlBase, bool>(nameof(CanSelectInactive));

	private static Cursor? s_panCursor;

	private PlotModel? _subscribed;
	private Gesture _gesture;
	private Contact? _primary;
	private Contact? _secondary;
	private PlotViewport _startViewport;
	/// <summary>
	/// The model fraction pinned under the contacts during a pan or pinch.
	/// </summary>
	private Point _anchor;
	private double _pinchStartDistance;
	/// <summary>
	/// This is set per gesture from the type of the contact that began it.
	/// </summary>
	private double _threshold;
	private bool _wasPinch;
	private Cursor? _savedCursor;
	private bool _cursorChanged;

	static PlotControlBase()
	{
		AffectsRender<PlotControlBase>(
			ModelProperty,
			PointBrushProperty,
			SelectedPointBrushProperty,
			InactivePointBrushProperty,
			GridBrushProperty,
			AxisBrushProperty,
			HoverRingBrushProperty,
			ForegroundProperty,
			PointRadiusProperty);

		ModelProperty.Changed.AddClassHandler<PlotControlBase>(
			(plot, e) => plot.OnModelChanged(e));
	}

	protected PlotControlBase()
	{
		// A plot may outgrow the size it was asked to be, and anything drawn
		// outside the control's bounds renders over its neighbours.
		ClipToBounds = true;

		SetCurrentValue(DragModeProperty, PlotDragMode.Select);
		AddHandler(Gestures.PointerTouchPadGestureMagnifyEvent, OnMagnify, RoutingStrategies.Direct | RoutingStrategies.Bubble);
	}

	public PlotModel? Model
	{
		get => GetValue(ModelProperty);
		set => SetValue(ModelProperty, value);
	}

	public IBrush? PointBrush
	{
		get => GetValue(PointBrushProperty);
		set => SetValue(PointBrushProperty, value);
	}

	public IBrush? SelectedPointBrush
	{
		get => GetValue(SelectedPointBrushProperty);
		set => SetValue(SelectedPointBrushProperty, value);
	}

	public IBrush? InactivePointBrush
	{
		get => GetValue(InactivePointBrushProperty);
		set => SetValue(InactivePointBrushProperty, value);
	}

	public IBrush? GridBrush
	{
		get => GetValue(GridBrushProperty);
		set => SetValue(GridBrushProperty, value);
	}

	public IBrush? AxisBrush
	{
		get => GetValue(AxisBrushProperty);
		set => SetValue(AxisBrushProperty, value);
	}

	public IBrush? HoverRingBrush
	{
		get => GetValue(HoverRingBrushProperty);
		set => SetValue(HoverRingBrushProperty, value);
	}

	public IBrush? Foreground
	{
		get => GetValue(ForegroundProperty);
		set => SetValue(ForegroundProperty, value);
	}

	public double PointRadius
	{
		get => GetValue(PointRadiusProperty);
		set => SetValue(PointRadiusProperty, value);
	}

	public PlotDragMode DragMode
	{
		get => GetValue(DragModeProperty);
		set => SetValue(DragModeProperty, value);
	}

	public bool CanSelectInactive
	{
		get => GetValue(CanSelectInactiveProperty);
		set => SetValue(CanSelectInactiveProperty, value);
	}

	/// <summary>Where on screen the point at <paramref name="index"/> is drawn.</summary>
	protected abstract Point Project(int index, Rect plot);

	/// <summary>Draws the points, clipped to <see cref="ContentClip"/>.</summary>
	protected abstract void RenderSeries(DrawingContext context, PlotModel model, Rect plot);

	/// <summary>
	/// Where the axes sit inside the control.
	/// </summary>
	protected virtual Thickness PlotPadding => new(64, 12, 12, 36);

	/// <summary>
	/// The region a rectangle selects from its values' projections.
	///
	/// Defaults to the rectangle as dragged; a subclass may narrow it.
	/// </summary>
	protected virtual Rect SelectionRegion(Rect drag, Rect plot) => drag;

	/// <summary>
	/// The region series are rendered into, and therefore which points the
	/// pointer can pick.
	///
	/// Defaults to the whole plot area; a subclass may narrow it.
	/// </summary>
	protected virtual Rect ContentClip(Rect plot) => plot;

	/// <summary>
	/// What is drawn outside a plot area. Called once per render, clipped to
	/// the control but not to the plot area, so it may draw into <see cref="PlotPadding"/>.
	/// </summary>
	protected virtual void RenderAxes(DrawingContext context, PlotModel model, Rect plot)
	{
	}

	public override void Render(DrawingContext context)
	{
		// The transparent fill makes every part of the control hit-testable, not just where points
		// are drawn.
		context.FillRectangle(Brushes.Transparent, new(Bounds.Size));

		var plot = PlotArea();

		if (plot.Width <= 0 || plot.Height <= 0 || Model is not { } model)
			return;

		// The axes are drawn before the clip is pushed, so they can reach into the padding.
		RenderAxes(context, model, plot);

		// Clip the series and the selection rectangle to the content area so
		// zooming in cannot draw over the axes.
		using (context.PushClip(ContentClip(plot)))
		{
			RenderSeries(context, model, plot);
			DrawSelectionRectangle(context);
		}
	}

	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);
		Subscribe(Model);
	}

	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromVisualTree(e);
		// A detached plot can no longer receive a release, so any gesture is dropped here.
		CancelGesture();
		Unsubscribe();
	}

	// -- Input ---------------------------------------------------------------------

	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		base.OnPointerPressed(e);

		var plot = PlotArea();

		// A press from a contact that is already being tracked is ignored.
		if (Model is not { } model || plot.Width <= 0 || plot.Height <= 0 || IsTracked(e.Pointer.Id))
			return;

		var position = e.GetPosition(this);
		// Start and Current both begin at the press position.
		var contact = new Contact(e.Pointer.Id, e.Pointer.Type, position, position);

		// The first contact starts a gesture. A second one may turn it into a pinch, and any
		// further contact is ignored.
		if (_primary is not { } primary)
		{
			var gesture = GestureFor(e);

			if (gesture == Gesture.None)
				return;

			Begin(model, gesture, contact, plot);

			// A middle or right press belongs to the plot alone; a left press
			// is left to the rest of the tree as well.
			if (contact.Type == PointerType.Mouse &&
				!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
			{
				e.Handled = true;
			}
		}
		else if (_secondary is null && CanPinch(primary, contact))
		{
			BeginPinch(model, contact, plot);
		}
		else
		{
			// A contact that is not taken is neither captured nor kept from the gesture
			// recognisers.
			return;
		}

		// Capture keeps moves and the release arriving even once the pointer leaves the control.
		e.Pointer.Capture(this);

		// A touch or pen contact the plot owns is kept from the gesture
		// recognisers, which would otherwise take the pointer.
		if (contact.Type != PointerType.Mouse)
			e.PreventGestureRecognition();
	}

	protected override void OnPointerMoved(PointerEventArgs e)
	{
		base.OnPointerMoved(e);

		if (Model is not { } model)
			return;

		var position = e.GetPosition(this);

		if (_primary is { } primary && primary.Id == e.Pointer.Id)
		{
			_primary = primary with { Current = position };
		}
		else if (_secondary is { } secondary && secondary.Id == e.Pointer.Id)
		{
			_secondary = secondary with { Current = position };
		}
		else
		{
			// Untracked moves only update the hover, and only for a mouse while no gesture is
			// running.
			if (e.Pointer.Type == PointerType.Mouse && _gesture == Gesture.None)
				UpdateHover(model, position);

			return;
		}

		var plot = PlotArea();

		switch (_gesture)
		{
			case Gesture.Select:
				// A select drag only repaints its rectangle. The selection itself is decided on
				// release.
				InvalidateVisual();
				break;

			case Gesture.Pan:
				// The model fraction under the press stays under the contact at the same scale.
				// For an anchor at 0.4 to sit at screen fraction 0.5 with width 0.2, the viewport
				// must start at 0.4 − 0.5 × 0.2 = 0.3.
				model.Viewport = PlotViewport.Anchored(
					_anchor, ScreenFraction(_primary!.Value.Current, plot),
					_startViewport.Width, _startViewport.Height);
				break;

			case Gesture.Pinch:
				var first = _primary!.Value.Current;
				var second = _secondary!.Value.Current;

				// Scale by the spread the gesture has reached, not by the
				// model's own history, which would compound frame on frame.
				var factor = Distance(first, second) / _pinchStartDistance;

				model.Viewport = PlotViewport.Anchored(
					_anchor, ScreenFraction(Midpoint(first, second), plot),
					_startViewport.Width / factor, _startViewport.Height / factor);
				break;
		}
	}

	protected override void OnPointerReleased(PointerReleasedEventArgs e)
	{
		// A release from an untracked contact leaves the plot's state alone.
		if (Model is not { } model || !IsTracked(e.Pointer.Id))
		{
			base.OnPointerReleased(e);
			return;
		}

		// A release that ends a middle or right press belongs to the plot alone.
		if (e.InitialPressMouseButton != MouseButton.Left)
			e.Handled = true;

		base.OnPointerReleased(e);

		var plot = PlotArea();
		var position = e.GetPosition(this);

		if (_gesture == Gesture.Pinch)
		{
			// Keep the gesture for a finger still down: it carries on as a pan.
			var remaining = _primary!.Value.Id == e.Pointer.Id ? _secondary : _primary;

			// Reset drops both contacts and restores the cursor.
			Reset();

			if (remaining is { } held)
			{
				// Restarting from where the finger is now anchors the pan there, so the view does
				// not jump back to where that finger first touched.
				Begin(model, Gesture.Pan, held with { Start = held.Current }, plot);

				// Lifting that finger later is not a tap.
				_wasPinch = true;
			}

			// Only the lifted pointer loses capture; the held finger keeps its own.
			e.Pointer.Capture(null);
			InvalidateVisual();
			return;
		}

		// Copied out first, because Reset clears the contact, threshold and pinch flag.
		var gesture = _gesture;
		var contact = _primary!.Value;
		var threshold = _threshold;
		var wasPinch = _wasPinch;

		// Shift adds to the selection rather than replacing it.
		var add = ((e.KeyModifiers & KeyModifiers.Shift) != 0);

		Reset();
		e.Pointer.Capture(null);

		// The larger of the two axis offsets is compared with the threshold. With touch's 10, a
		// move of (6, 9) is a tap and (10, 0) is a drag.
		var drag = Math.Max(Math.Abs(position.X - contact.Start.X), Math.Abs(position.Y - contact.Start.Y)) >= threshold;

		if (gesture == Gesture.Select)
		{
			if (drag)
			{
				var points = Inside(model, SelectionRegion(Normalize(contact.Start, position), plot));

				if (add)
					model.AddToSelection(points);
				else
					model.Select(points);
			}
			else
			{
				Click(model, position, add);
			}
		}
		else if (!drag && !wasPinch && e.InitialPressMouseButton == MouseButton.Left)
		{
			// A left tap on a pannable plot still picks the point under it.
			Click(model, position, add);
		}
		else if (contact.Type == PointerType.Mouse)
		{
			// The pan cleared the hover on press: restore it under the cursor.
			UpdateHover(model, position, force: true);
		}

		InvalidateVisual();
	}

	protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
	{
		base.OnPointerCaptureLost(e);

		// Losing capture on either tracked contact ends the whole gesture, including the other
		// pinch contact.
		if (IsTracked(e.Pointer.Id))
			CancelGesture();
	}

	protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
	{
		base.OnPointerWheelChanged(e);

		// A purely horizontal wheel does not zoom.
		if (e.Delta.Y == 0)
			return;

		// Up zooms in, wherever the pointer is: the point under it stays put.
		if (ZoomAt(e.GetPosition(this), Math.Pow(WheelZoomStep, e.Delta.Y)))
			e.Handled = true;
	}

	protected override void OnPointerExited(PointerEventArgs e)
	{
		base.OnPointerExited(e);

		if (Model is { HoveredIndex: >= 0 } model)
		{
			model.SetHover(-1, 0, 0);
			InvalidateVisual();
		}
	}

	private void OnMagnify(object? sender, PointerDeltaEventArgs e)
	{
		// The factor is 1 + Delta, kept from reaching zero or below.
		if (ZoomAt(e.GetPosition(this), Math.Max(FinestTickStep, 1 + e.Delta.Y)))
			e.Handled = true;
	}

	/// <summary>
	/// Scales the viewport by <paramref name="factor"/>, keeping the point
	/// beneath <paramref name="position"/> where the pointer finds it.
	/// Answers whether the plot took the zoom.
	/// </summary>
	private bool ZoomAt(Point position, double factor)
	{
		var plot = PlotArea();

		// A rejected zoom returns false, so the event stays unhandled.
		if (Model is not { } model || plot.Width <= 0 || plot.Height <= 0 ||
			double.IsNaN(factor) || factor <= 0)
			return false;

		var viewport = model.Viewport;
		var fraction = ToFraction(position, plot);

		model.Viewport = PlotViewport.Anchored(
			fraction, ScreenFraction(position, plot),
			viewport.Width / factor, viewport.Height / factor);

		// A running pan or pinch restarts from the new viewport, so the next
		// move does not undo the zoom.
		switch (_gesture)
		{
			case Gesture.Pan:
				_startViewport = model.Viewport;
				_anchor = ToFraction(_primary!.Value.Current, plot);
				break;

			case Gesture.Pinch:
				var first = _primary!.Value.Current;
				var second = _secondary!.Value.Current;

				_startViewport = model.Viewport;
				_anchor = ToFraction(Midpoint(first, second), plot);
				// The floor of 1 keeps the divisor in OnPointerMoved above zero when both contacts
				// sit on the same spot.
				_pinchStartDistance = Math.Max(Distance(first, second), 1);
				break;

			default:
				// Forced even when the same point stays hovered, because the zoom moved it on
				// screen and the model holds the hover's pixel position.
				UpdateHover(model, position, force: true);
				break;
		}

		return true;
	}

	private Gesture GestureFor(PointerPressedEventArgs e)
	{
		// Touch and pen follow the drag mode, and so does the left mouse
		// button. The middle or right button pans; any other press is ignored.
		var gesture = DragMode == PlotDragMode.Pan ? Gesture.Pan : Gesture.Select;

		if (e.Pointer.Type != PointerType.Mouse)
			return gesture;

		var properties = e.GetCurrentPoint(this).Properties;

		if (properties.IsLeftButtonPressed)
			return gesture;

		// A press with only other buttons, such as the extra side buttons, starts nothing.
		if (!properties.IsMiddleButtonPressed && !properties.IsRightButtonPressed)
			return Gesture.None;

		return Gesture.Pan;
	}

	/// <summary>
	/// Whether a second contact turns the gesture into a pinch: neither may
	/// be a mouse, and they must lie further apart than the drag threshold.
	/// </summary>
	private bool CanPinch(Contact first, Contact second) =>
		(first.Type != PointerType.Mouse)
		&& (second.Type != PointerType.Mouse)
		&& Distance(first.Current, second.Current) > _threshold;

	private void Begin(PlotModel model, Gesture gesture, Contact contact, Rect plot)
	{
		_gesture = gesture;
		_primary = contact;

		// Mouse motion is precise. Touch, stylus and pen are not, so a
		// press-move-release tap must not resolve as a drag.
		_threshold = contact.Type == PointerType.Mouse ? MouseDragThreshold : TouchDragThreshold;
		_startViewport = model.Viewport;
		_anchor = ToFraction(contact.Start, plot);
		// This is cleared here because OnPointerReleased sets it again after starting a pan from a
		// pinch.
		_wasPinch = false;

		// A select gesture keeps the hover and the cursor.
		if (gesture != Gesture.Pan)
			return;

		// A pan moves the points out from under the hover label.
		ClearHover(model);

		if (contact.Type == PointerType.Mouse)
			ShowPanCursor();
	}

	/// <summary>
	/// Turns the running gesture into a pinch between the first contact and
	/// <paramref name="contact"/>.
	/// </summary>
	private void BeginPinch(PlotModel model, Contact contact, Rect plot)
	{
		var first = _primary!.Value.Current;

		_gesture = Gesture.Pinch;
		_secondary = contact;
		// A finger lifted after a pinch never counts as a tap.
		_wasPinch = true;
		_startViewport = model.Viewport;
		_anchor = ToFraction(Midpoint(first, contact.Current), plot);
		// The floor of 1 keeps later divisions by this spread finite.
		_pinchStartDistance = Math.Max(Distance(first, contact.Current), 1);

		ClearHover(model);

		// Drops any selection rectangle drawn so far.
		InvalidateVisual();
	}

	private void CancelGesture()
	{
		// An idle plot is not repainted.
		if (_gesture == Gesture.None)
			return;

		Reset();
		InvalidateVisual();
	}

	private void Reset()
	{
		_gesture = Gesture.None;
		_primary = null;
		_secondary = null;
		_wasPinch = false;

		RestoreCursor();
	}

	private bool IsTracked(int pointerId) =>
		_primary?.Id == pointerId || _secondary?.Id == pointerId;

	private void Click(PlotModel model, Point position, bool add)
	{
		var index = Pick(model, position);

		if (add)
		{
			// Shift adds the point under the pointer, if any, to the selection.
			if (index >= 0 && IsSelectable(model, index))
				model.AddToSelection([index]);

			return;
		}

		// Empty space clears the selection only when nothing holds focus;
		// otherwise the point under the pointer, or none, takes focus.
		if (index < 0 && model.FocusedIndex < 0)
			model.ClearSelection();
		else
			model.Focus(index);
	}

	/// <summary>
	/// Shows the four-way move cursor while a mouse pans, remembering the
	/// cursor it replaces.
	/// </summary>
	private void ShowPanCursor()
	{
		_savedCursor = GetValue(CursorProperty);
		// A separate flag is kept because the saved cursor may itself be null.
		_cursorChanged = true;

		// One move cursor is shared by all plots and created on first use.
		Cursor = s_panCursor ??= new Cursor(StandardCursorType.SizeAll);
	}

	private void RestoreCursor()
	{
		if (!_cursorChanged)
			return;

		// A null saved value is cleared rather than set, so the property falls back to whatever it
		// inherits or is styled with.
		if (_savedCursor is null)
			ClearValue(CursorProperty);
		else
			Cursor = _savedCursor;

		_savedCursor = null;
		_cursorChanged = false;
	}

	// -- Embedding -------------------------------------------------------------------

	/// <summary>Where the plot's axes sit inside the control.</summary>
	protected internal Rect PlotArea()
	{
		var padding = PlotPadding;

		// The size is clamped to zero, so a control smaller than its padding yields an empty area,
		// and every entry point checks for that. With 64 and 12 padding, a width of 300 leaves
		// 224.
		return new(
			padding.Left,
			padding.Top,
			Math.Max(0, Bounds.Width - padding.Left - padding.Right),
			Math.Max(0, Bounds.Height - padding.Top - padding.Bottom));
	}

	/// <summary>
	/// The window onto the model currently shown. An empty or missing
	/// viewport shows everything.
	/// </summary>
	protected PlotViewport Viewport =>
		Model?.Viewport is { Width: > 0, Height: > 0 } model
			? model
			: PlotViewport.Full;

	protected double ToPixelX(double fx, Rect plot)
	{
		var viewport = Viewport;

		// Take viewport X 0.25 and width 0.5 on a plot 200 wide starting at 64. Then fx 0.5 maps
		// to 64 + 200 × 0.5 = 164.
		return plot.Left + plot.Width * ((fx - viewport.X) / viewport.Width);
	}

	/// <summary>
	/// The y axis runs up, and so does the fraction.
	/// </summary>
	protected double ToPixelY(double fy, Rect plot)
	{
		var viewport = Viewport;

		return plot.Bottom - plot.Height * ((fy - viewport.Y) / viewport.Height);
	}

	protected internal Point ToPixels(double fx, double fy, Rect plot) =>
		new(ToPixelX(fx, plot), ToPixelY(fy, plot));

	protected internal Point ToFraction(Point pixel, Rect plot)
	{
		// Keep the sub-pixel part where it is, so hit testing and drag
		// anchoring use the same mapping the points were drawn with.
		var viewport = Viewport;
		var screen = ScreenFraction(pixel, plot);

		return new(
			viewport.X + (screen.X * viewport.Width),
			viewport.Y + (screen.Y * viewport.Height));
	}

	/// <summary>
	/// Where in the plot area the pixel lies, independent of the viewport.
	/// The anchor of a zoom is this: what the pointer is over, not what
	/// the model makes of it.
	/// </summary>
	private static Point ScreenFraction(Point pixel, Rect plot) =>
		new(
			(pixel.X - plot.Left) / plot.Width,
			(plot.Bottom - pixel.Y) / plot.Height);

	/// <summary>
	/// The point closest to the pointer within <see cref="PickRadius"/> and
	/// inside <see cref="ContentClip"/>. An active point wins over any
	/// inactive one; -1 when there is none.
	/// </summary>
	protected virtual int Pick(PlotModel model, Point position)
	{
		var plot = PlotArea();
		var clip = ContentClip(plot);
		var radius = PickRadius;
		// Squared distances are compared, so no root is taken. A radius of 12 admits anything up
		// to 144.
		var limit = radius * radius;

		int active = -1, inactive = -1;
		// Starting at the limit means only points within the radius can win. Because the test is
		// <=, a point exactly on the radius counts.
		var nearActive = limit;
		var nearInactive = limit;

		for (var index = 0; index < model.Count; index++)
		{
			var point = Project(index, plot);

			// A NaN projection is not drawn, and a point outside the clip is not visible, so
			// neither can be picked.
			if (double.IsNaN(point.X) || double.IsNaN(point.Y) || !clip.Contains(point))
				continue;

			var dx = point.X - position.X;
			var dy = point.Y - position.Y;
			var distance = dx * dx + dy * dy;

			if (model.IsActive(index))
			{
				// On a tie the later index wins.
				if (distance <= nearActive)
				{
					nearActive = distance;
					active = index;
				}
			}
			else if (distance <= nearInactive)
			{
				nearInactive = distance;
				inactive = index;
			}
		}

		// An active point wins even when an inactive one lies nearer.
		return active >= 0 ? active : inactive;
	}

	private bool IsSelectable(PlotModel model, int index) =>
		CanSelectInactive || model.IsActive(index);

	/// <summary>
	/// Distance, in points, within which the pointer picks a point.
	/// </summary>
	protected virtual double PickRadius => 12;

	/// <summary>
	/// Points the hover at whatever lies under <paramref name="position"/>,
	/// repainting only when it moved.
	/// </summary>
	protected void UpdateHover(PlotModel model, Point position)
	{
		UpdateHover(model, position, force: false);
	}

	private void UpdateHover(PlotModel model, Point position, bool force)
	{
		var index = Pick(model, position);

		// Without force, the plot repaints only when the hovered index changes.
		if (index == model.HoveredIndex && !force)
			return;

		if (index < 0)
		{
			model.SetHover(-1, 0, 0);
		}
		else
		{
			var point = Project(index, PlotArea());
			// SetHover receives the point's pixel centre in control coordinates.
			model.SetHover(index, point.X, point.Y);
		}

		InvalidateVisual();
	}

	/// <summary>
	/// Clears the hover on <paramref name="model"/>, if any.
	/// </summary>
	private static void ClearHover(PlotModel model)
	{
		if (model.HoveredIndex >= 0)
			model.SetHover(-1, 0, 0);
	}

	// -- Drawing helpers --------------------------------------------------------------

	protected void DrawPoint(
		DrawingContext context, Point centre, bool selected, Color? color, double opacity = 1, bool active = true)
	{
		var point = PointBrush ?? Brushes.White;

		if (selected && !active)
		{
			// A selected inactive point: its inactive fill, ringed with the
			// selection brush.
			context.DrawEllipse(InactivePointBrush ?? point, null, centre, PointRadius, PointRadius);
			// A selected inactive point keeps its fill at normal size and gets a 1.5 wide ring
			// just outside it, instead of a larger fill.
			context.DrawEllipse(
				null,
				new Pen(SelectedPointBrush ?? point, 1.5, lineJoin: PenLineJoin.Bevel),
				centre, PointRadius + 1.5, PointRadius + 1.5);
			return;
		}

		// A selected active point grows by 1.5.
		var radius = selected
			? PointRadius + 1.5
			: PointRadius;

		// An active point may carry a colour of its own, while selection
		// keeps its own fill.
		var brush = selected
			? SelectedPointBrush ?? point
			: active
				? color is { } own
					? new SolidColorBrush(own)
					: point
				: InactivePointBrush ?? point;

		// A selected point is always drawn at full opacity.
		if (!selected && opacity < 1 && brush is ISolidColorBrush solid)
			brush = new ImmutableSolidColorBrush(solid.Color, solid.Opacity * opacity);

		context.DrawEllipse(brush, null, centre, radius, radius);
	}

	/// <summary>
	/// Two quiet cues, read from the model every frame rather than carried
	/// by events: the focused point keeps its ring across replots, and
	/// the hovered point follows the pointer.
	/// </summary>
	protected void DrawRings(DrawingContext context, PlotModel model, Rect plot)
	{
		// A point that projects to NaN is not shown, so it gets no ring.
		if (model.FocusedIndex >= 0)
		{
			// The focus ring is drawn before the hover ring, so a hover ring on the same point
			// lies on top.
			var focused = Project(model.FocusedIndex, plot);

			if (!double.IsNaN(focused.X))
				DrawFocusRing(context, focused);
		}

		if (model.HoveredIndex >= 0)
		{
			var hovered = Project(model.HoveredIndex, plot);

			if (!double.IsNaN(hovered.X))
				DrawHoverRing(context, hovered);
		}
	}

	protected void DrawFocusRing(DrawingContext context, Point centre)
	{
		// With neither brush set, no focus ring is drawn.
		if ((SelectedPointBrush ?? PointBrush) is not { } brush)
			return;

		var radius = PointRadius + 3;

		context.DrawEllipse(null, new Pen(brush, 2, lineJoin: PenLineJoin.Bevel), centre, radius, radius);
	}

	protected void DrawHoverRing(DrawingContext context, Point centre)
	{
		// Falls back to the axis brush rather than a third accent.
		if ((HoverRingBrush ?? AxisBrush) is not { } brush)
			return;

		var radius = PointRadius + 3.5;
		context.DrawEllipse(null, new Pen(brush, 1.5, lineJoin: PenLineJoin.Bevel), centre, radius, radius);
	}

	internal FormattedText CreateText(string value) =>
		new(
			value, System.Globalization.CultureInfo.InvariantCulture,
			FlowDirection.LeftToRight, Typeface.Default, FontSize,
			Foreground ?? Brushes.White);

	protected static string Format(double value, PlotAxisFormat? format) =>
		format == PlotAxisFormat.Percent
			? Math.Round(value * 100).ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "%"
			: value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

	// -- Selection ---------------------------------------------------------------------

	internal static Rect Normalize(Point a, Point b) =>
		new(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));

	private static double Distance(Point a, Point b)
	{
		var dx = a.X - b.X;
		var dy = a.Y - b.Y;

		return Math.Sqrt((dx * dx) + (dy * dy));
	}

	private static Point Midpoint(Point a, Point b) =>
		new((a.X + b.X) / 2, (a.Y + b.Y) / 2);

	private List<int> Inside(PlotModel model, Rect rect)
	{
		var plot = PlotArea();
		var clip = ContentClip(plot);
		var selected = new List<int>();

		for (var index = 0; index < model.Count; index++)
		{
			// Inactive points only where CanSelectInactive allows them.
			if (!IsSelectable(model, index))
				continue;

			var point = Project(index, plot);

			// A point must lie in both the region and the clip, so hidden points are never
			// selected.
			if (!double.IsNaN(point.X) && !double.IsNaN(point.Y) && rect.Contains(point) && clip.Contains(point))
				selected.Add(index);
		}

		return selected;
	}

	/// <summary>
	/// The rectangle a selection drag has dragged out, once it is past the
	/// drag threshold.
	/// </summary>
	private void DrawSelectionRectangle(DrawingContext context)
	{
		if (_gesture != Gesture.Select || _primary is not { } contact)
			return;

		var rect = Normalize(contact.Start, contact.Current);

		// Nothing is drawn while the drag is under the threshold on both axes, which matches the
		// release test that treats it as a click.
		if (rect.Width < _threshold && rect.Height < _threshold)
			return;

		var shown = SelectionRegion(rect, PlotArea());
		// The fill only appears when the selection brush is solid, using its colour at 0.15
		// opacity.
		var fill = SelectedPointBrush as ISolidColorBrush is { } solid
			? new SolidColorBrush(solid.Color, 0.15)
			: null;

		var pen = AxisBrush is { } axis
			? new Pen(axis, 1, lineJoin: PenLineJoin.Bevel)
			: null;

		// The region drawn is the one SelectionRegion returns, so the box shows what will be
		// selected.
		context.DrawRectangle(fill, pen, shown);
	}

	private void OnModelChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// Gesture state refers to the old model, so it is dropped first.
		CancelGesture();
		Unsubscribe();

		// A detached plot subscribes to nothing. Attaching subscribes it, so a model never holds
		// handlers for a plot outside the tree.
		if (this.IsAttachedToVisualTree())
			Subscribe(e.NewValue as PlotModel);
	}

	private void Subscribe(PlotModel? model)
	{
		// Subscribing twice to the same model would double every handler, so it is skipped.
		if (model is null || _subscribed == model)
			return;

		Unsubscribe();

		model.PropertyChanged += OnModelPropertyChanged;
		model.SelectionChanged += InvalidateVisual;
		_subscribed = model;
	}

	private void Unsubscribe()
	{
		if (_subscribed is null)
			return;

		_subscribed.PropertyChanged -= OnModelPropertyChanged;
		_subscribed.SelectionChanged -= InvalidateVisual;
		_subscribed = null;
	}

	/// <summary>
	/// Any change to the model repaints the plot.
	/// </summary>
	private void OnModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e) =>
		InvalidateVisual();

	/// <summary>
	/// Start is where the contact went down, or where a pan resumed after a pinch, and Current is
	/// its latest position.
	/// </summary>
	private readonly record struct Contact(int Id, PointerType Type, Point Start, Point Current);

	private enum Gesture
	{
		None,
		Select,
		Pan,
		Pinch,
	}
}
