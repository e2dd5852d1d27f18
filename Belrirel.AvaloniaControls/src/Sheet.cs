/*
 * A bottom sheet control that sizes and offsets its template border so the visible sheet matches
 * one of a list of detents, given in pixels or as a percent of the control's height. Tunnelled
 * pointer handlers on the border decide per gesture whether to drag the sheet or leave the gesture
 * to scrollable content. Dragging changes the border's top margin and height; on release, the
 * distance and flick velocity pick a detent or close the sheet. Opens, closes and snaps all
 * animate through one shared snap operation, which presses and open/close calls cancel first.
 * IsOpen changes route into OpenSheet and CloseSheet, and flags keep the two paths from
 * re-entering. Most members need the template parts, so OnApplyTemplate must have run first.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Utilities;
using Button = Avalonia.Controls.Button;
using Colors = Avalonia.Media.Colors;
using AvaloniaList = Avalonia.Collections.AvaloniaList<Belrirel.AvaloniaControls.FlexLength>;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_Skrim", typeof(Panel), IsRequired = true)]
[TemplatePart("PART_Sheet", typeof(Border), IsRequired = true)]
[TemplatePart("PART_SheetContent", typeof(ContentPresenter), IsRequired = true)]
public partial class Sheet : ContentControl {
	/// <summary>
	/// Lengths the sheet can rest at. Their index order matters: grabber clicks cycle by index and
	/// flicks step by index. The constructor sets the default list of 90%, 50% and 45 px.
	/// </summary>
	public static readonly StyledProperty<AvaloniaList?> DetentsProperty =
		AvaloniaProperty.Register<Sheet, AvaloniaList?>(nameof(Detents));

	/// <summary>
	/// Defaults to true. Changes are applied through OnIsOpenChanged once the template exists.
	/// </summary>
	public static readonly StyledProperty<bool> IsOpenProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(IsOpen), true);

	/// <summary>
	/// Chooses which detent OpenSheet returns to; see FindReopenDetent.
	/// </summary>
	public static readonly StyledProperty<ReopenStrategy> ReopenStrategyProperty =
		AvaloniaProperty.Register<Sheet, ReopenStrategy>(nameof(ReopenStrategy), ReopenStrategy.First);

	/// <summary>
	/// When false, CloseSheet returns at once and a skrim press snaps to the shortest detent
	/// instead.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(CanClose), true);

	public static readonly StyledProperty<bool> PrefersGrabberVisibleProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(PrefersGrabberVisible));

	/// <summary>
	/// Backing field for CloseCommand. CloseSheet executes the command after a close animation
	/// whose task ran to completion.
	/// </summary>
	private ICommand? _closeCommand;

	public static readonly DirectProperty<Sheet, ICommand?> CloseCommandProperty =
		AvaloniaProperty.RegisterDirect<Sheet, ICommand?>(
			nameof(CloseCommand),
			o => o.CloseCommand,
			(o, v) => o.CloseCommand = v);

	public static readonly StyledProperty<bool> HasSkrimProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(HasSkrim), true);

	public static readonly StyledProperty<IBrush?> SkrimBackgroundProperty =
		AvaloniaProperty.Register<Sheet, IBrush?>(nameof(SkrimBackground));

	public static readonly StyledProperty<Thickness> ContentPaddingProperty =
		AvaloniaProperty.Register<Sheet, Thickness>(nameof(ContentPadding), new Thickness(0));

	public static readonly StyledProperty<bool> GrabberButtonOverlaysContentProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(GrabberButtonOverlaysContent));

	/// <summary>
	/// One-shot trigger: setting it true opens the sheet, snaps to the longest detent, then resets
	/// it to false so it can fire again.
	/// </summary>
	public static readonly StyledProperty<bool> SnapToHighestDetentProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(SnapToHighestDetent));

	public static readonly StyledProperty<bool> SnapToLowestDetentProperty =
		AvaloniaProperty.Register<Sheet, bool>(nameof(SnapToLowestDetent));

	/// <summary>
	/// Backing field set after each snap. Drags and closes clear it.
	/// </summary>
	private bool _isSnappedToLongestDetent;

	public static readonly DirectProperty<Sheet, bool> IsSnappedToLongestDetentProperty =
		AvaloniaProperty.RegisterDirect<Sheet, bool>(nameof(IsSnappedToLongestDetent), 
			o => o.IsSnappedToLongestDetent);
	
	private bool _isSnappedToShortestDetent;

	public static readonly DirectProperty<Sheet, bool> IsSnappedToShortestDetentProperty =
		AvaloniaProperty.RegisterDirect<Sheet, bool>(nameof(IsSnappedToShortestDetent), 
			o => o.IsSnappedToShortestDetent);

	/// <summary>
	/// Template parts, assigned in OnApplyTemplate; they hold null until then.
	/// </summary>
	private Panel _skrim = null!;
	private Border _sheetBorder = null!;
	private Avalonia.Controls.Button _grabberButton = null!;
	/// <summary>
	/// Set on press. Move events are ignored until it is set, and EndDragState clears it.
	/// </summary>
	private bool _wasSheetPressed;
	private bool _isSheetDragging;
	private double? _startingPointerY;
	/// <summary>
	/// Top margin of the border when the drag began. The new gap is this value plus the pointer's
	/// move distance.
	/// </summary>
	private double? _dragStartSheetGap;
	/// <summary>
	/// Makes the first height change place the sheet without animation.
	/// </summary>
	private bool _isFirstPass = true;
	/// <summary>
	/// Distance in pixels the pointer must move from the press point before the gesture is treated
	/// as a drag.
	/// </summary>
	private const double _dragThreshold = 5;
	private ScrollViewer? _scrollViewerAtPress;
	/// <summary>
	/// Null until the first move past the threshold decides. True means the sheet drags and the
	/// pointer is captured; false leaves the whole gesture to the ScrollViewer.
	/// </summary>
	private bool? _allowSheetDragOverScroll;
	/// <summary>
	/// Stopwatch timestamp and pointer Y of the previous move. The velocity between two moves is in
	/// pixels per second and is positive downward.
	/// </summary>
	private long? _lastMoveTimestamp;
	private double? _lastMovePointerY;
	private double? _lastMoveVelocity;
	private const double _velocityThreshold = 300; // pixels per second
	/// <summary>
	/// In pixels. A target below this closes the sheet when CanClose is true.
	/// </summary>
	private const double _closeThreshold = 20;
	/// <summary>
	/// Border height in pixels at the last close. OpenSheet reuses it when there are no detents.
	/// </summary>
	private FlexLength? _closedLength = null;
	private bool _isOpening;
	private bool _isClosing;
	/// <summary>
	/// Raised only while OnIsOpenChanged synchronously starts OpenSheet or CloseSheet. This lets
	/// those methods run even though IsOpen already holds the new value.
	/// </summary>
	private bool _isApplyingIsOpen;

	/// <summary>
	/// Index in Detents the sheet rests at. It is null while dragging, after a close, and when the
	/// closest-detent search returns null.
	/// </summary>
	private int? _snappedDetentIndex;
	/// <summary>
	/// Remembered for ReopenStrategy.Previous. It is kept when a snap finds no detent.
	/// </summary>
	private int? _lastSnappedDetentIndex;
	private readonly TimeSpan _defaultSnapDuration;
	private readonly ExclusiveOperation<SnapOperationOptions> _snapOperation;

	/// <summary>
	/// Class handlers forward property changes to the instance methods below.
	/// </summary>
	static Sheet() {
		DetentsProperty.Changed.AddClassHandler<Sheet>((sheet, args) => sheet.OnDetentsChanged(args));
		IsOpenProperty.Changed.AddClassHandler<Sheet>((sheet, args) => sheet.OnIsOpenChanged(args));
		SnapToHighestDetentProperty.Changed.AddClassHandler<Sheet>((sheet, args) => sheet.OnSnapToHighestDetentChanged(args));
		SnapToLowestDetentProperty.Changed.AddClassHandler<Sheet>((sheet, args) => sheet.OnSnapToLowestDetentChanged(args));
	}

	public Sheet() {
		SetCurrentValue(DetentsProperty, [
			new FlexLength(90, FlexUnit.Percent), 
			new FlexLength(50, FlexUnit.Percent), 
			new FlexLength(45, FlexUnit.Pixel)
		]);
		_defaultSnapDuration = TimeSpan.FromMilliseconds(300); // This should match the animate duration
		var skrimConceal = AnimationFactory.FadeTo(0, _defaultSnapDuration, easing: new CubicEaseOut());
		var skrimReveal = AnimationFactory.FadeTo(0.8, _defaultSnapDuration, easing: new CubicEaseOut());
		// Runs the size animation and the skrim fade together, both with the same token. Fade runs
		// the fade to opacity 0, Conceal runs the fade to 0.8, and None runs no fade.
		_snapOperation = new(async (sizeOperation, token) => {
			var tSize = RepositionSheetSmooth(sizeOperation.Size, _defaultSnapDuration, token);
			var tFade = _skrim is not null
				? sizeOperation.Fade switch {
					SkrimFade.None => Task.CompletedTask,
					SkrimFade.Fade => skrimConceal.RunAsync(_skrim, token),
					SkrimFade.Conceal => skrimReveal.RunAsync(_skrim, token),
					_ => Task.CompletedTask
				}
				: Task.CompletedTask;
			await Task.WhenAll(tSize, tFade);
		});
	}

	/// <summary>
	/// Handlers are detached from any previous template parts before new ones are fetched, so
	/// re-templating never subscribes twice. The border's pointer handlers use Tunnel routing, so
	/// the sheet sees each press, move and release before its content does and can claim or pass on
	/// the gesture. The TranslateTransform gives OpenSheet and AnimateSheetBorder a Y offset to
	/// drive. The grabber stays disabled while the list is empty.
	/// </summary>
	[MemberNotNull(nameof(_skrim), nameof(_sheetBorder), nameof(_grabberButton))]
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		if (_skrim is not null) _skrim.PointerPressed -= HandleSkrimPressed;
		_grabberButton?.RemoveHandler(Button.ClickEvent, HandleGrabberButtonClick);
		_sheetBorder?.RemoveHandler(PointerPressedEvent, HandleSheetPressed);
		_sheetBorder?.RemoveHandler(PointerMovedEvent, HandleSheetMoved);
		_sheetBorder?.RemoveHandler(PointerReleasedEvent, HandleSheetReleased);
		
		_skrim = e.NameScope.Get<Panel>("PART_Skrim");
		_sheetBorder = e.NameScope.Get<Border>("PART_Sheet");
		_grabberButton = e.NameScope.Get<Avalonia.Controls.Button>("PART_GrabberButton");
		_sheetBorder.RenderTransform = new TranslateTransform();
		
		_skrim.PointerPressed += HandleSkrimPressed;
		_sheetBorder.AddHandler(PointerPressedEvent, HandleSheetPressed, RoutingStrategies.Tunnel);
		_sheetBorder.AddHandler(PointerMovedEvent, HandleSheetMoved, RoutingStrategies.Tunnel);
		_sheetBorder.AddHandler(PointerReleasedEvent, HandleSheetReleased, RoutingStrategies.Tunnel);
		_grabberButton.IsEnabled = Detents.Count > 0;
		_grabberButton.AddHandler(Button.ClickEvent, HandleGrabberButtonClick);
	}

	/// <summary>
	/// Resets every per-gesture field. Releases and grabber clicks call it so a half-finished
	/// gesture cannot leak into the next one.
	/// </summary>
	private void EndDragState() {
		_wasSheetPressed = false;
		_isSheetDragging = false;
		_startingPointerY = null;
		_dragStartSheetGap = null;
		_scrollViewerAtPress = null;
		_allowSheetDragOverScroll = null;
		_lastMoveTimestamp = null;
		_lastMovePointerY = null;
		_lastMoveVelocity = null;
	}

	/// <summary>
	/// Steps forward through Detents by index, wrapping around: with three detents at index 2, (2 +
	/// 1) % 3 gives 0. With no snapped index, the index comes from the current height and may be
	/// -1, which steps to 0. With a single detent already snapped, the click closes the sheet
	/// instead. Clicks during a drag are ignored.
	/// </summary>
	private async void HandleGrabberButtonClick(object? sender, RoutedEventArgs e) {
		if (Detents.Count == 0) return;
		if (_grabberButton != sender) return;
		if (_isSheetDragging) return;
		if (Detents.Count == 1 && _snappedDetentIndex == 0) {
			EndDragState();
			e.Handled = true;
			await CloseSheet();
			return;
		}
		var currentDetentIndex = _snappedDetentIndex ?? GetCurrentDetentIndex();
		var newDetentIndex = (currentDetentIndex + 1) % Detents.Count;
		// Set before the await, so the index already names the target while the animation runs.
		_snappedDetentIndex = newDetentIndex;
		EndDragState();
		e.Handled = true;
		await SnapToDetent(newDetentIndex);
	}

	/// <summary>
	/// The close is started without awaiting. The press is marked handled in both branches.
	/// </summary>
	private void HandleSkrimPressed(object? sender, PointerPressedEventArgs e) {
		if (_skrim != sender)
			return;
		if (CanClose) {
			CloseSheet();
		}
		else {
			SnapToShortestDetent();
		}

		e.Handled = true;
	}

	/// <summary>
	/// Only height changes matter, because percent detents scale with Bounds.Height. At height 800,
	/// 50% is 400 px; after a resize to 400 it is re-laid to 200 px.
	/// </summary>
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		if (e.HeightChanged is false)
			return;
		
		// Handle first-time positioning
		if (_isFirstPass) {
			// First layout: index 0 and the first detent. A 20 px sheet is used when there are no
			// detents, and 0 px when IsOpen is false.
			_isFirstPass = false;
			_snappedDetentIndex = 0;
			var firstDetent = Detents.Count > 0
				? Detents.FirstOrDefault()
				: new FlexLength(_closeThreshold, FlexUnit.Pixel);
			if (IsOpen is false) firstDetent = new FlexLength(0, FlexUnit.Pixel);
			RepositionSheetInstant(firstDetent);
			e.Handled = true;
			return;
		}

		// Handle resize for snapped detents (rotation changes, etc.)
		if (_snappedDetentIndex.HasValue && _snappedDetentIndex.Value < Detents.Count && IsOpen) {
			var detent = Detents[_snappedDetentIndex.Value];
			RepositionSheetInstant(detent);
			e.Handled = true;
		}
	}

	/// <summary>
	/// Cancels any running snap, so a drag starts from wherever the animation stopped. The press
	/// position, the margin and any ScrollViewer are recorded before the pointer is captured.
	/// Marking the event handled keeps it from tunnelling to the content. Presses on the grabber or
	/// on a focusable control are left unhandled so those controls still work. A press over scroll
	/// content while at the highest detent is also left to the ScrollViewer.
	/// </summary>
	private void HandleSheetPressed(object? sender, PointerPressedEventArgs e) {
		_snapOperation.Cancel();
		_wasSheetPressed = true;
		_startingPointerY = e.GetPosition(this).Y;
		_dragStartSheetGap = _sheetBorder.Margin.Top;
		_allowSheetDragOverScroll = null; // Reset for new gesture
		
		// Detect ScrollViewer at press point (before capture)
		var sheetPoint = e.GetPosition(_sheetBorder);
		_scrollViewerAtPress = DetectScrollableContentAt(sheetPoint);
		var isAtLongestDetent = IsAtHighestDetent();

		// If touching the grabber, always handle it for potential dragging
		if (_grabberButton.Bounds.Contains(e.GetPosition(_sheetBorder))) {
			return; // Don't handle the event, let grabber button receive it
		}
		
		// If touching an input control (slider, textbox, etc.), don't handle
		if (IsPointerOverClickableControl(e.GetPosition(_sheetBorder))) {
			return; // Don't handle the event, let the control receive it
		}
		
		// If touching a ScrollViewer and NOT at longest detent, handle it for sheet dragging
		// If at longest detent, let ScrollViewer handle normally
		if (_scrollViewerAtPress is null || !isAtLongestDetent) {
			e.Handled = true;
		}
	}
	
	/// <summary>
	/// Finds the nearest ScrollViewer at or above the hit visual. It is returned only when this
	/// sheet is its visual ancestor.
	/// </summary>
	private ScrollViewer? DetectScrollableContentAt(Point sheetLocation) {
		var visualAtPoint = _sheetBorder.GetVisualAt(sheetLocation);
		if (visualAtPoint is null)
			return null;
		
		var scrollViewer = visualAtPoint
			.GetSelfAndVisualAncestors()
			.OfType<ScrollViewer>()
			.FirstOrDefault();
		
		// Only return if the ScrollViewer is within this sheet
		if (this.IsVisualAncestorOf(scrollViewer!))
			return scrollViewer;
		
		return null;
	}
	
	/// <summary>
	/// True when the hit visual or any visual ancestor is a focusable InputElement other than a
	/// ScrollViewer.
	/// </summary>
	private bool IsPointerOverClickableControl(Point sheetLocation) {
		var visualAtPoint = _sheetBorder.GetVisualAt(sheetLocation);
		if (visualAtPoint is null)
			return false;
		
		// Walk UP the tree from the hit visual to find input controls
		return visualAtPoint
			.GetSelfAndVisualAncestors()
			.OfType<InputElement>()
			.Any(e => e.Focusable && e is not ScrollViewer);
	}
	
	private bool IsScrollViewerAtTop(ScrollViewer sv) {
		// Treats an offset within double.Epsilon of zero as the top.
		return sv.Offset.Y <= double.Epsilon;
	}
	
	private bool IsScrollViewerAtBottom(ScrollViewer sv) {
		// Content that fits inside the viewport counts as being at the bottom.
		if (sv.Extent.Height <= sv.Viewport.Height) return true;
		return Math.Abs(sv.Extent.Height - sv.Viewport.Height - sv.Offset.Y) <= double.Epsilon;
	}
	
	/// <summary>
	/// False while dragging or after a close, because the snapped index is null then. Any detent
	/// whose pixel length ties the maximum counts as highest.
	/// </summary>
	private bool IsAtHighestDetent() {
		if (_snappedDetentIndex.HasValue is false || Detents.Count == 0)
			return false;
		
		var currentDetent = Detents[_snappedDetentIndex.Value];
		var currentPixels = currentDetent.ToPixels(Bounds.Height);
		
		// Find the detent with the maximum pixel value rather than using Detents.Last()
		var highestDetent = Detents.MaxBy(d => d.ToPixels(Bounds.Height));
		var highestPixels = highestDetent.ToPixels(Bounds.Height);
		
		return Math.Abs(currentPixels - highestPixels) <= double.Epsilon;
	}

	/// <summary>
	/// Moves within five pixels of the press point do nothing. The first larger move settles the
	/// gesture's owner for the rest of the gesture.
	/// </summary>
	private void HandleSheetMoved(object? sender, PointerEventArgs e) {
		if (_wasSheetPressed is false || _startingPointerY.HasValue is false)
			return;

		var currentY = e.GetPosition(this).Y;
		var moveDistance = currentY - _startingPointerY.Value;
		if (Math.Abs(moveDistance) <= _dragThreshold)
			return;

		// Determine if we should drag the sheet OR let scroll viewer handle it
		if (_allowSheetDragOverScroll.HasValue is false) {
			// First significant move - make the decision
			if (_scrollViewerAtPress is not null && IsAtHighestDetent()) {
				// Sheet is at highest detent and user is touching scrollable content
				var isPullingDown = moveDistance > 0;
				var isPushingUp = moveDistance < 0;
				
				var canScrollUp = IsScrollViewerAtTop(_scrollViewerAtPress);
				var canScrollDown = IsScrollViewerAtBottom(_scrollViewerAtPress);
				
				// At the highest detent over scroll content, the sheet drags on a downward pull
				// while the scroll offset is at the top, or on an upward push while it is at the
				// bottom. In every other case the ScrollViewer keeps the gesture.
				var shouldDragSheet = (isPushingUp && canScrollDown) || (isPullingDown && canScrollUp);
				_allowSheetDragOverScroll = shouldDragSheet;
			}
			else {
				// Sheet not at highest detent or no ScrollViewer - always allow sheet dragging
				_allowSheetDragOverScroll = true;
			}
			
			// CAPTURE POINTER ONLY when we decide to drag the sheet
			if (_allowSheetDragOverScroll == true) {
				e.Pointer.Capture(_sheetBorder);
			}
		}
		
		if (_allowSheetDragOverScroll == false)
			return; // ScrollViewer should handle this gesture
		if (_isSheetDragging is false) {
			_isSheetDragging = true;
			// Taken again here, because the snap cancelled on press may have moved the border
			// since the press.
			_dragStartSheetGap = _sheetBorder.Margin.Top; // Re-snapshot at drag start
		}
		
		_snappedDetentIndex = null; // Clear immediately when dragging starts

		// The gap is clamped to 0 to Bounds.Height, so the sheet's top follows the pointer. At
		// Bounds 800 with a start gap of 400, a move of 50 gives a gap of 450 and a height of 350.
		// These margins leave ContentPadding out; the next snap puts it back.
		var newGap = _dragStartSheetGap!.Value + moveDistance;
		newGap = Math.Clamp(newGap, 0, Bounds.Height);
		_sheetBorder.Height = Bounds.Height - newGap;
		_sheetBorder.Margin = new(0, newGap, 0, 0);
		// For example, 30 px between moves 0.05 s apart gives 600 px/s.
		if (_lastMoveTimestamp.HasValue && _lastMovePointerY.HasValue) {
			var moveSeconds = Stopwatch.GetElapsedTime(_lastMoveTimestamp.Value).TotalSeconds;
			if (moveSeconds > 0)
				_lastMoveVelocity = (currentY - _lastMovePointerY.Value) / moveSeconds;
		}
		_lastMoveTimestamp = Stopwatch.GetTimestamp();
		_lastMovePointerY = currentY;
		IsSnappedToLongestDetent = false;
		IsSnappedToShortestDetent = false;

		e.Handled = true;
	}

	/// <summary>
	/// Releasing on the grabber without a drag leaves the click to the button. A release without
	/// any drag only resets state.
	/// </summary>
	private void HandleSheetReleased(object? sender, PointerReleasedEventArgs e) {
		// If touching the grabber and not dragging, let grabber handle the click
		if (_grabberButton.Bounds.Contains(e.GetPosition(_sheetBorder)) && !_isSheetDragging) {
			EndDragState();
			return;
		}
		
		if (_isSheetDragging is false) {
			EndDragState();
			return;
		}

		e.Handled = true;
		
		// Calculate release velocity using last movement data
		double? velocity = null;
		if (_lastMoveTimestamp.HasValue && _lastMovePointerY.HasValue) {
			var elapsed = Stopwatch.GetElapsedTime(_lastMoveTimestamp.Value);
			var elapsedSeconds = elapsed.TotalSeconds;
			// A velocity counts only if the last move was under 100 ms ago. The velocity stored
			// between moves is preferred over the delta since the last move.
			if (elapsedSeconds > 0 && elapsedSeconds < 0.1) { // Within 100ms of last move
				var currentY = e.GetPosition(this).Y;
				var pixelDelta = currentY - _lastMovePointerY.Value;
				velocity = _lastMoveVelocity ?? pixelDelta / elapsedSeconds;
			}
		}

		// Not awaited, so the handler returns while the snap animates.
		FinalizeSheetDrag(velocity);
	}

	// Handles the state after the sheet drag has ended.
	private async Task FinalizeSheetDrag(double? velocity) {
		// Read before EndDragState runs.
		var sheetLength = _sheetBorder.Height;
		EndDragState();

		// Calculate target detent - velocity-encoded for flick gestures
		if (Detents?.Count == 0 && CanClose && sheetLength < _closeThreshold) {
			await CloseSheet();
		}
		else if (Detents.Count > 0) {
			int? targetDetentIndex;
			
			// For velocity-encoded navigation, check velocity first
			if (velocity.HasValue && Math.Abs(velocity.Value) > _velocityThreshold) {
				// Find the closest detent to current position first
				var closestIndex = FindClosestDetentIndex(sheetLength);
				var currentIndex = closestIndex ?? 0;
				
				// A negative velocity means the pointer moved up. A flick steps one index along
				// the Detents list and stops at either end. It uses list order, not size, taking
				// the list to run largest first, as the default [90%, 50%, 45 px] does.
				if (velocity.Value < 0) // Upward flick = go to larger detent
					targetDetentIndex = Math.Max(currentIndex - 1, 0);
				else // Downward flick = go to smaller detent  
					targetDetentIndex = Math.Min(currentIndex + 1, Detents.Count - 1);
			}
			else {
				// No significant velocity - snap to closest detent
				targetDetentIndex = FindClosestDetentIndex(sheetLength);
			}

			// A null result from the closest-detent search on a slow release snaps nothing.
			if (targetDetentIndex.HasValue) {
				_snappedDetentIndex = targetDetentIndex;
				_lastSnappedDetentIndex = targetDetentIndex;
				var closestDetent = Detents[targetDetentIndex.Value];
				var closestPixels = closestDetent.ToPixels(Bounds.Height);
				if (CanClose && closestPixels < _closeThreshold) {
					await CloseSheet();
				}
				else {
					await _snapOperation.ExecuteAsync(new SnapOperationOptions(closestDetent, SkrimFade.None));
					IsSnappedToLongestDetent = targetDetentIndex.Value == GetLongestDetentIndex();
					IsSnappedToShortestDetent = targetDetentIndex.Value == GetShortestDetentIndex();
				}
			}
		}
	}

	/// <summary>
	/// Gives 0 px when no detent is chosen.
	/// </summary>
	private FlexLength FindClosestDetent(double sheetLength) {
		var detentIndex = FindClosestDetentIndex(sheetLength);
		return detentIndex.HasValue ? Detents[detentIndex.Value] : new FlexLength(0, FlexUnit.Pixel);
	}
	
	// Find the index of the closest detent to the given sheet length
	private int? FindClosestDetentIndex(double sheetLength) {
		if (Detents.Count <= 0) return null;
		
		var tuple = Detents
			.Select((x, i) => (x, i, Math.Abs(x.ToPixels(Bounds.Height) - sheetLength)))
			.MinBy(x => x.Item3);
		
		if (CanClose && sheetLength < tuple.Item3)
			return null;
			
		return tuple.Item2; // Return index
	}

	/// <summary>
	/// Smallest and Largest compare pixel lengths at the current height. Previous falls back to the
	/// first detent when none was recorded. Values outside the enum throw.
	/// </summary>
	private FlexLength FindReopenDetent() {
		if (Detents.Count <= 0)
			return new FlexLength(0, FlexUnit.Pixel);

		var detent = ReopenStrategy switch {
			ReopenStrategy.First => Detents[0],
			ReopenStrategy.Last => Detents[^1],
			ReopenStrategy.Smallest => Detents.Select(x => (x, x.ToPixels(Bounds.Height))).MinBy(x => x.Item2).Item1,
			ReopenStrategy.Largest => Detents.Select(x => (x, x.ToPixels(Bounds.Height))).MaxBy(x => x.Item2).Item1,
			ReopenStrategy.Previous => _lastSnappedDetentIndex.HasValue ? Detents[_lastSnappedDetentIndex.Value] : Detents[0],
			_ => throw new ArgumentOutOfRangeException()
		};

		return detent;
	}
	
	/// <summary>
	/// Animates the border's TranslateTransform Y with a cubic ease-out and holds the end value.
	/// </summary>
	private async Task AnimateSheetBorder(double startY, double endY, double durationSeconds, System.Threading.CancellationToken token) {
		await AnimationFactory.Once(
			TranslateTransform.YProperty, 
			startY, 
			endY, 
			TimeSpan.FromSeconds(durationSeconds), 
			new CubicEaseOut(),
			FillMode.Forward)
			.RunAsync(_sheetBorder, token);
	}

	/// <summary>
	/// Animates the sheet to the given length over the duration, then settles it there as
	/// <see cref="RepositionSheetInstant"/> would. A cancelled run leaves it where it stopped.
	/// </summary>
	private async Task RepositionSheetSmooth(FlexLength sheetLength, TimeSpan duration, System.Threading.CancellationToken token) {
		var sheetPixels = sheetLength.ToPixels(Bounds.Height);
		// The top margin leaves exactly sheetPixels visible at the bottom: at height 800, 50%
		// gives a top of 400 and a height of 400.
		var margin = new Thickness(ContentPadding.Left, Bounds.Height - sheetPixels, ContentPadding.Right, ContentPadding.Bottom);
		await AnimationFactory.ManyOnceTo(
			[new Avalonia.Styling.Setter(HeightProperty, sheetPixels), new Avalonia.Styling.Setter(MarginProperty, margin)],
			duration,
			new CubicEaseOut())
			.RunAsync(_sheetBorder, token);
		if (!token.IsCancellationRequested) {
			// Re-applies exact values after the animation, including ContentPadding changes made
			// during it.
			RepositionSheetInstant(sheetLength);
		}
	}

	private void RepositionSheetInstant(FlexLength sheetLength) {
		var sheetPixels = sheetLength.ToPixels(Bounds.Height);
		var margin = Bounds.Height - sheetPixels;
		// Use current value, as we want to respect current padding
		_sheetBorder.Margin = new(ContentPadding.Left, margin, ContentPadding.Right, ContentPadding.Bottom);
		_sheetBorder.Height = sheetPixels;
	}

	/// <summary>
	/// Snap the sheet to closest detent.
	/// </summary>
	/// <param name="suggestedLength">The length to use as input.</param>
	public async Task SnapToClosestDetent(double suggestedLength) {
		if (Detents.Count <= 0) throw new InvalidOperationException(nameof(Detents));

		_snappedDetentIndex = FindClosestDetentIndex(suggestedLength);
		_lastSnappedDetentIndex = _snappedDetentIndex ?? _lastSnappedDetentIndex;
		var length = _snappedDetentIndex.HasValue
			? Detents[_snappedDetentIndex.Value]
			: new FlexLength(0, FlexUnit.Pixel);

		var pixels = length.ToPixels(Bounds.Height);
		if (CanClose && pixels < _closeThreshold) {
			await CloseSheet();
		}
		else {
			await _snapOperation.ExecuteAsync(new SnapOperationOptions(length, SkrimFade.None));
			IsSnappedToLongestDetent = _snappedDetentIndex == GetLongestDetentIndex();
			IsSnappedToShortestDetent = _snappedDetentIndex == GetShortestDetentIndex();
		}
	}

	/// <summary>
	/// Snap the sheet to a specific detent.
	/// </summary>
	/// <param name="detentIndex">The index of the detent</param>
	/// <exception cref="ArgumentOutOfRangeException"> If the given detent index was less than 0 or greater than or equal to <see cref="Detents"/> count</exception>
	public async Task SnapToDetent(int detentIndex) {
		if (detentIndex < 0 || detentIndex >= Detents.Count) throw new ArgumentOutOfRangeException(nameof(detentIndex));
		
		var detent = Detents[detentIndex];
		_lastSnappedDetentIndex = detentIndex; // Track this detent for Previous strategy
		
		await _snapOperation.ExecuteAsync(new SnapOperationOptions(detent, SkrimFade.None));
		_snappedDetentIndex = detentIndex;
		IsSnappedToLongestDetent = detentIndex == GetLongestDetentIndex();
		IsSnappedToShortestDetent = detentIndex == GetShortestDetentIndex();
	}

	/// <summary>
	/// Open the sheet invoking reopen animation.
	/// </summary>
	public async Task OpenSheet() {
		if ((IsOpen && !_isApplyingIsOpen) || _isOpening) return;
		try {
			_isOpening = true;
			_snapOperation.Cancel();
			// Setting IsOpen raises OnIsOpenChanged, which calls OpenSheet again; that call
			// returns at once because an open is already running.
			SetCurrentValue(IsOpenProperty, true);

			// Force layout so Bounds.Height is valid for positioning calculations
			InvalidateMeasure();
			Avalonia.Threading.Dispatcher.UIThread.RunJobs(Avalonia.Threading.DispatcherPriority.Input);

			// Set idle transform: neutral Y offset, positioned off-screen below
			if (_sheetBorder.RenderTransform is TranslateTransform idleTransform)
				idleTransform.SetCurrentValue(TranslateTransform.YProperty, 0d);
			// A top margin equal to the full height places the sheet just below view, so the snap
			// animates it up from the bottom.
			_sheetBorder.Margin = new(
				ContentPadding.Left,
				Bounds.Height,
				ContentPadding.Right,
				ContentPadding.Bottom);

			FlexLength? detent = null;
			// With no detents, the saved closed height is reused, raised to 20 px when below that.
			// If no height was ever saved, the detent stays null and nothing animates.
			if (Detents?.Count == 0) {
				// Preserve previously closed length, fall back to close threshold
				var closedLengthInPixels = _closedLength?.ToPixels(_sheetBorder.Height);
				if (closedLengthInPixels.HasValue && closedLengthInPixels < _closeThreshold)
					detent = new FlexLength(_closeThreshold, FlexUnit.Pixel);
				else
					detent = _closedLength;
				_snappedDetentIndex = null;
			}
			else {
				detent = FindReopenDetent();
				// IndexOf takes the first matching entry, so duplicate detents resolve to the
				// earliest one.
				var index = Detents.IndexOf(detent.Value);
				if (index != -1)
					_snappedDetentIndex = index;
			}

			if (detent is not null) {
				await _snapOperation.ExecuteAsync(
					new SnapOperationOptions(detent.Value, SkrimFade.Conceal));
			}
		}
		finally {
			_isOpening = false;
		}
	}

	/// <summary>
	/// Close the sheet invoking close animation.
	/// </summary>
	public async Task CloseSheet() {
		if (CanClose is false || (IsOpen is false && !_isApplyingIsOpen) || _isClosing) return;
		try {
			_isClosing = true;
			_snapOperation.Cancel();
			SetCurrentValue(IsOpenProperty, false);
			if (!CanClose) // Re-evaluate the state.
				return;
			// State is cleared in search for the previous snapped detent
			_snappedDetentIndex = null;
			// Saved so that OpenSheet can restore this height when there are no detents.
			_closedLength = new(_sheetBorder.Height, FlexUnit.Pixel);
			var operation =
				_snapOperation.ExecuteAsync(new SnapOperationOptions(new FlexLength(0, FlexUnit.Pixel), SkrimFade.Fade));
			await operation;
			IsSnappedToLongestDetent = false;
			IsSnappedToShortestDetent = false;
			// The command runs only when the close task ran to completion.
			if (operation.IsCompletedSuccessfully && CloseCommand is not null && CloseCommand.CanExecute(default)) {
				CloseCommand.Execute(default);
			}
		}
		finally {
			_isClosing = false;
		}
	}

	/// <summary>
	/// Does nothing while closed or when there are no detents.
	/// </summary>
	public async Task SnapToLongestDetent() {
		if (IsOpen is false) return;
		if (GetLongestDetentIndex() is not { } index) return;
		await SnapToDetent(index);
	}
	
	public async Task SnapToShortestDetent() {
		if (IsOpen is false) return;
		if (GetShortestDetentIndex() is not { } index) return;
		await SnapToDetent(index);
	}

	/// <summary>
	/// Ignored before the template exists, which includes the constructor's default, and for null
	/// or empty lists. Changes inside the same list instance do not raise this handler. Percent
	/// lengths above 100 and negative lengths throw. Otherwise the sheet re-snaps from the border's
	/// current height.
	/// </summary>
	private async void OnDetentsChanged(AvaloniaPropertyChangedEventArgs e) {
		if (_sheetBorder is null)
			return;

		if (e.NewValue is not AvaloniaList detents || detents.Count <= 0)
			return;

		if (detents.Any(h => (h.Length > 100 && h.Unit == FlexUnit.Percent) || h.Length < 0))
			throw new ArgumentOutOfRangeException(nameof(Detents));
		
		// When detents change, snap to closest detent rather than immediate reposition
		await SnapToClosestDetent(_sheetBorder.Bounds.Height);
	}

	/// <summary>
	/// The flag is cleared before awaiting, so only the synchronous start of the call bypasses the
	/// IsOpen guard; later calls are checked normally.
	/// </summary>
	private async void OnIsOpenChanged(AvaloniaPropertyChangedEventArgs e) {
		if (_sheetBorder is null)
			return;
		if (e.NewValue is bool { } open && open) {
			_isApplyingIsOpen = true;
			var opening = OpenSheet();
			_isApplyingIsOpen = false;
			await opening;
		}
		else if (e.NewValue is bool { } close && close is false) {
			_isApplyingIsOpen = true;
			var closing = CloseSheet();
			_isApplyingIsOpen = false;
			await closing;
		}
	}

	/// <summary>
	/// Opens first because SnapToLongestDetent does nothing while closed. The trigger is then reset
	/// to false.
	/// </summary>
	private async void OnSnapToHighestDetentChanged(AvaloniaPropertyChangedEventArgs e) {
		if (_sheetBorder is null)
			return;

		if (e.NewValue is bool { } snap && snap) {
			await OpenSheet();
			await SnapToLongestDetent();
			SetCurrentValue(SnapToHighestDetentProperty, false);
		}
	}

	private async void OnSnapToLowestDetentChanged(AvaloniaPropertyChangedEventArgs e) {
		if (_sheetBorder is null)
			return;

		if (e.NewValue is bool { } snap && snap) {
			await OpenSheet();
			await SnapToShortestDetent();
			SetCurrentValue(SnapToLowestDetentProperty, false);
		}
	}

	/// <summary>
	/// Compares pixel lengths at the current height, so the result does not depend on list order.
	/// </summary>
	private int? GetLongestDetentIndex() {
		if (Detents.Count is 0)
			return null;
		var detentsWithIndex = Detents.Select((x, i) => (x, i, Math.Abs(x.ToPixels(Bounds.Height))));
		return detentsWithIndex.MaxBy(x => x.Item3).i;
	}
	
	private int? GetShortestDetentIndex() {
		if (Detents.Count is 0)
			return null;
		var detentsWithIndex = Detents.Select((x, i) => (x, i, Math.Abs(x.ToPixels(Bounds.Height))));
		return detentsWithIndex.MinBy(x => x.Item3).i;
	}

	public AvaloniaList Detents {
		get => GetValue(DetentsProperty);
		set => SetValue(DetentsProperty, value);
	}

	public bool IsOpen {
		get => GetValue(IsOpenProperty);
		set => SetValue(IsOpenProperty, value);
	}

	public ReopenStrategy ReopenStrategy {
		get => GetValue(ReopenStrategyProperty);
		set => SetValue(ReopenStrategyProperty, value);
	}

	public bool CanClose {
		get => GetValue(CanCloseProperty);
		set => SetValue(CanCloseProperty, value);
	}

	public bool PrefersGrabberVisible {
		get => GetValue(PrefersGrabberVisibleProperty);
		set => SetValue(PrefersGrabberVisibleProperty, value);
	}

	public ICommand? CloseCommand {
		get => _closeCommand;
		set => SetAndRaise(CloseCommandProperty, ref _closeCommand, value);
	}

	public bool HasSkrim {
		get => GetValue(HasSkrimProperty);
		set => SetValue(HasSkrimProperty, value);
	}

	public IBrush? SkrimBackground {
		get => GetValue(SkrimBackgroundProperty);
		set => SetValue(SkrimBackgroundProperty, value);
	}

	public Thickness ContentPadding {
		get => GetValue(ContentPaddingProperty);
		set => SetValue(ContentPaddingProperty, value);
	}

	public bool GrabberButtonOverlaysContent {
		get => GetValue(GrabberButtonOverlaysContentProperty);
		set => SetValue(GrabberButtonOverlaysContentProperty, value);
	}

	public bool SnapToHighestDetent {
		get => GetValue(SnapToHighestDetentProperty);
		set => SetValue(SnapToHighestDetentProperty, value);
	}

	public bool SnapToLowestDetent {
		get => GetValue(SnapToLowestDetentProperty);
		set => SetValue(SnapToLowestDetentProperty, value);
	}

	public bool IsSnappedToLongestDetent {
		get => _isSnappedToLongestDetent;
		private set => SetAndRaise(IsSnappedToLongestDetentProperty, ref _isSnappedToLongestDetent, value);
	}
	
	public bool IsSnappedToShortestDetent {
		get => _isSnappedToShortestDetent;
		private set => SetAndRaise(IsSnappedToShortestDetentProperty, ref _isSnappedToShortestDetent, value);
	}

	/// <summary>
	/// Gives the IndexOf result, which is -1 when the closest search yields 0 px and no detent
	/// equals that.
	/// </summary>
	private int GetCurrentDetentIndex() {
		var detent = FindClosestDetent(_sheetBorder.Height);
		return Detents.IndexOf(detent);
	}

	private enum SkrimFade {
		None, Fade, Conceal
	}

	/// <summary>
	/// A target length plus the skrim fade to run alongside it.
	/// </summary>
	private record SnapOperationOptions(FlexLength Size, SkrimFade Fade);
}
