using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.AvaloniaTheme.Responsive;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The content root of a dialog slot – a <see cref="DialogHostLayer"/>
/// child that places its content according to <see cref="Placements"/>
/// and the current responsive size.
///
/// Sheets and drawers slide in and out inside the host while the skrim
/// fades with the same duration and easing.
///
/// The skrim is an action target: unless its <see cref="SkrimAction"/> is
/// <see cref="SkrimAction.None"/>, tapping it raises a
/// <see cref="CloseRequestedEvent"/>.
///
/// Sheets drag to dismiss: the content follows the drag and either
/// requests closing past the threshold or snaps back below it.
/// </summary>
[TemplatePart("PART_Skrim", typeof(Panel), IsRequired = false)]
[TemplatePart("PART_ContentBorder", typeof(Border), IsRequired = false)]
[TemplatePart("PART_DialogContent", typeof(ContentPresenter), IsRequired = true)]
public class DialogHost : ContentControl
{
	private Panel? _skrim;

	private Border? _contentBorder;

	/// <summary>
	/// Slide transform on the content border, driven by
	/// <see cref="OpenAsync"/> and <see cref="CloseAsync"/>.
	/// </summary>
	private TranslateTransform? _slide;

	/// <summary>Drag transform on the dialog content.</summary>
	private TranslateTransform? _drag;
	private IDisposable? _sizeSubscription;
	private IDisposable? _safeAreaSubscription;
	/// <summary>
	/// Shared by the slide, the skrim fade and the drag snap-back so they stay in step.
	/// </summary>
	private static readonly TimeSpan _slideDuration = TimeSpan.FromMilliseconds(220);
	private static readonly Easing _slideEasing = new CubicEaseOut();
	private const double DragDismissDistance = 120;

	/// <summary>
	/// The placement per responsive size; the current one is resolved
	/// into <see cref="Placement"/>.
	/// </summary>
	public DialogPlacements Placements
	{
		get => GetValue(PlacementsProperty);
		set => SetValue(PlacementsProperty, value);
	}

	/// <summary>Defines <see cref="Placements"/>.</summary>
	public static readonly StyledProperty<DialogPlacements> PlacementsProperty =
		AvaloniaProperty.Register<DialogHost, DialogPlacements>(
			nameof(Placements), DialogPlacements.Popup);

	/// <summary>
	/// The resolved <see cref="DialogPlacement"/> for the current
	/// viewport. Set only by the host.
	/// </summary>
	public DialogPlacement Placement
	{
		get => GetValue(PlacementProperty);
		private set => SetValue(PlacementProperty, value);
	}

	/// <summary>Defines <see cref="Placement"/>.</summary>
	public static readonly StyledProperty<DialogPlacement> PlacementProperty =
		AvaloniaProperty.Register<DialogHost, DialogPlacement>(
			nameof(Placement));

	/// <summary>
	/// Side gap around a <see cref="DialogPlacement.Drawer"/>. The safe-area
	/// inset is added to each side, so the panel sits clear of system UI.
	/// </summary>
	public double DrawerInset
	{
		get => GetValue(DrawerInsetProperty);
		set => SetValue(DrawerInsetProperty, value);
	}

	/// <summary>Defines <see cref="DrawerInset"/>.</summary>
	public static readonly StyledProperty<double> DrawerInsetProperty =
		AvaloniaProperty.Register<DialogHost, double>(
			nameof(DrawerInset), 24);

	/// <summary>
	/// Gap between the top edge and a <see cref="DialogPlacement.Sheet"/>,
	/// added to the top
	/// safe-area inset.
	/// </summary>
	public double PanelTopInset
	{
		get => GetValue(PanelTopInsetProperty);
		set => SetValue(PanelTopInsetProperty, value);
	}

	/// <summary>Defines <see cref="PanelTopInset"/>.</summary>
	public static readonly StyledProperty<double> PanelTopInsetProperty =
		AvaloniaProperty.Register<DialogHost, double>(
			nameof(PanelTopInset), 48);

	/// <summary>
	/// Inset around the content border for the current placement.
	/// Recomputed whenever placement, insets or the safe area change.
	/// </summary>
	public Thickness ContentInset
	{
		get => GetValue(ContentInsetProperty);
		private set => SetValue(ContentInsetProperty, value);
	}

	/// <summary>Defines <see cref="ContentInset"/>.</summary>
	public static readonly StyledProperty<Thickness> ContentInsetProperty =
		AvaloniaProperty.Register<DialogHost, Thickness>(
			nameof(ContentInset));

	/// <summary>
	/// Cancel by default. None also turns off drag-to-dismiss.
	/// </summary>
	public SkrimAction SkrimAction
	{
		get => GetValue(SkrimActionProperty);
		set => SetValue(SkrimActionProperty, value);
	}

	/// <summary>Defines <see cref="SkrimAction"/>.</summary>
	public static readonly StyledProperty<SkrimAction> SkrimActionProperty =
		AvaloniaProperty.Register<DialogHost, SkrimAction>(
			nameof(SkrimAction), SkrimAction.Cancel);

	/// <summary>
	/// Raised when the skrim is tapped per
	/// <see cref="SkrimActionProperty"/> or a drag passes the dismiss
	/// threshold. Bubbles.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> CloseRequestedEvent =
		RoutedEvent.Register<DialogHost, RoutedEventArgs>(
			nameof(CloseRequested), RoutingStrategies.Bubble);

	/// <summary>
	/// Raised when the skrim is tapped per
	/// <see cref="SkrimActionProperty"/> or a drag passes the dismiss
	/// threshold. Bubbles.
	/// </summary>
	public event EventHandler<RoutedEventArgs> CloseRequested
	{
		add => AddHandler(CloseRequestedEvent, value);
		remove => RemoveHandler(CloseRequestedEvent, value);
	}

	static DialogHost()
	{
		// New content takes the already resolved placement.
		ContentProperty.Changed.AddClassHandler<DialogHost>(
			(sender, e) =>
			{
				if (e.NewValue is DialogContent content)
				{
					content.SetCurrentValue(DialogContent.PlacementProperty,
						sender.Placement);
				}
			});
		// Setting Placement also recomputes the insets, so a Placements change needs only to
		// resolve.
		PlacementProperty.Changed.AddClassHandler<DialogHost>(
			(sender, e) =>
			{
				if (sender.Content is DialogContent content)
				{
					content.SetCurrentValue(DialogContent.PlacementProperty,
						e.NewValue);
				}
				sender.ApplyPlacementInsets();
			});
		PlacementsProperty.Changed.AddClassHandler<DialogHost>(
			(host, _) => host.ResolvePlacement());
		DrawerInsetProperty.Changed.AddClassHandler<DialogHost>(
			(host, _) => host.ApplyPlacementInsets());
		PanelTopInsetProperty.Changed.AddClassHandler<DialogHost>(
			(host, _) => host.ApplyPlacementInsets());
	}

	/// <summary>
	/// Re-resolves the placement when the responsive size changes and
	/// reapplies the insets when the safe area changes.
	/// </summary>
	protected override void OnAttachedToVisualTree(
		VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);
		// The observable emits its current value on subscribe, so placement and insets are applied
		// once on attach.
		_sizeSubscription =
			this.GetObservable(ResponsiveSizing.SizeProperty)
				.Subscribe(_ => ResolvePlacement());
		_safeAreaSubscription =
			this.GetObservable(DialogHostLayer.SafeAreaProperty)
				.Subscribe(_ => ApplyPlacementInsets());
	}

	/// <inheritdoc />
	protected override void OnDetachedFromVisualTree(
		VisualTreeAttachmentEventArgs e)
	{
		// Disposed on detach so that reattaching does not stack subscriptions.
		_sizeSubscription?.Dispose();
		_sizeSubscription = null;
		_safeAreaSubscription?.Dispose();
		_safeAreaSubscription = null;
		base.OnDetachedFromVisualTree(e);
	}

	/// <summary>
	/// Resolves <see cref="PlacementProperty"/> from
	/// <see cref="PlacementsProperty"/> and the current viewport size.
	/// </summary>
	private void ResolvePlacement()
	{
		SetCurrentValue(PlacementProperty,
			Placements.Resolve(ResponsiveSizing.GetSize(this)));
	}

	/// <summary>
	/// Sets the margin and the content inset for the current placement
	/// from the live safe area.
	/// </summary>
	private void ApplyPlacementInsets()
	{
		var safeArea = DialogHostLayer.GetSafeArea(this);
		// Drawers and sheets keep a zero margin and carry the safe area in ContentInset. A sheet
		// gets no bottom inset, so it runs to the bottom edge. A popup gets neither. Any other
		// placement takes the safe area as its margin.
		var (margin, contentInset) = Placement switch
		{
			DialogPlacement.Drawer => (new Thickness(),
				new Thickness(
					safeArea.Left + DrawerInset,
					safeArea.Top + DrawerInset,
					safeArea.Right + DrawerInset,
					safeArea.Bottom + DrawerInset)),
			DialogPlacement.Popup =>
				(new Thickness(), new Thickness()),
			DialogPlacement.Sheet =>
				(new Thickness(),
					new Thickness(
						safeArea.Left,
						safeArea.Top + PanelTopInset,
						safeArea.Right,
						0)),
			_ => (safeArea, new Thickness()),
		};
		SetCurrentValue(MarginProperty, margin);
		SetCurrentValue(ContentInsetProperty, contentInset);
	}

	/// <summary>
	/// Finds the skrim, the content border animated by slides, and the
	/// content presenter moved by drags.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);
		// Unhooks the previous template's skrim so one tap never raises the event twice.
		if (_skrim is not null)
		{
			_skrim.Tapped -= Skrim_Tapped;
		}
		_skrim = e.NameScope.Find<Panel>("PART_Skrim");
		if (_skrim is not null)
		{
			_skrim.Tapped += Skrim_Tapped;
		}
		_contentBorder = e.NameScope.Find<Border>("PART_ContentBorder");
		if (_contentBorder is not null)
		{
			// A fresh transform on every template application. Slides and drags use separate
			// transforms so they do not overwrite each other.
			_contentBorder.RenderTransform = _slide = new TranslateTransform();
		}
		var content = e.NameScope.Find<ContentPresenter>("PART_DialogContent");
		if (content is not null)
		{
			content.RenderTransform = _drag = new TranslateTransform();
		}
	}

	private void Skrim_Tapped(object? sender, TappedEventArgs e)
	{
		// With None, taps on the skrim are ignored.
		if (SkrimAction == SkrimAction.None)
		{
			return;
		}
		RaiseEvent(new RoutedEventArgs(CloseRequestedEvent, this));
	}

	/// <summary>
	/// Sheets and drawers slide; other placements simply appear.
	/// </summary>
	private bool Slides => this.Placement is DialogPlacement.Sheet or
		DialogPlacement.Drawer;

	/// <summary>
	/// The offscreen slide position: to the right for a drawer, down for
	/// a sheet, none otherwise.
	/// </summary>
	private Point OffscreenOffset => Placement switch
	{
		DialogPlacement.Drawer =>
			new Point(_contentBorder?.Bounds.Width ?? 0, 0),
		DialogPlacement.Sheet =>
			new Point(0, _contentBorder?.Bounds.Height ?? 0),
		_ => new Point()
	};

	/// <summary>
	/// Stays hidden until the content border's layout has settled, then
	/// slides in from offscreen while the skrim fades in. Non-sliding
	/// placements display immediately.
	/// </summary>
	public async Task OpenAsync()
	{
		// Headless tests and non-sliding placements skip the animation and show at once.
		if (!Slides || GlobalValues.IsHeadlessTesting)
		{
			return;
		}
		// Hidden while the layout settles, so the content never flashes at its resting position
		// before jumping offscreen. The finally block restores opacity even if the wait throws.
		SetCurrentValue(OpacityProperty, 0);
		try
		{
			await WaitForContentLayoutAsync();
		}
		finally
		{
			SetCurrentValue(OpacityProperty, 1);
		}
		// Both parts are optional. Without them, the content just appears.
		if (_contentBorder is null || _slide is null)
		{
			return;
		}
		// Read only after the layout wait, because OffscreenOffset uses the border's bounds, which
		// are zero before layout.
		var offScreen = OffscreenOffset;
		_slide.SetCurrentValue(TranslateTransform.XProperty, offScreen.X);
		_slide.SetCurrentValue(TranslateTransform.YProperty, offScreen.Y);
		// Animates back to the zero offset from the offscreen position set just above.
		var contentAnimation = AnimationFactory.SlideTo(
			default,
			_slideDuration,
			_slideEasing)
				.RunAsync(_contentBorder);
		if (_skrim is null)
		{
			await contentAnimation;
		}
		else
		{
			// Fades up to the skrim's current opacity, so a styled opacity below 1 is kept.
			var skrimAnimation = AnimationFactory.Fade(0, _skrim.Opacity,
				_slideDuration, _slideEasing)
					.RunAsync(_skrim);
			await Task.WhenAll(contentAnimation, skrimAnimation);
		}
	}

	/// <summary>
	/// Waits for the content border to get its final bounds: up to four
	/// layout passes, until the sliding extent is positive and unchanged
	/// since the previous pass.
	/// </summary>
	private async Task WaitForContentLayoutAsync()
	{
		// NaN equals nothing, so the first pass can never return and at least two passes are
		// needed. For example, heights 0, 300, 300 return on the third pass. After four passes the
		// slide goes ahead with whatever bounds exist.
		double lastExtent = double.NaN;
		for (var pass = 0; pass < 4; pass++)
		{
			InvalidateMeasure();
			// Awaiting an empty callback at Loaded priority lets the pending layout pass run
			// first.
			await Dispatcher.UIThread.InvokeAsync(static () => { }, DispatcherPriority.Loaded);
			var size = _contentBorder?.Bounds.Size ?? default;
			var extent = Placement == DialogPlacement.Drawer
				? size.Width
				: size.Height;
			if (extent > 0 && extent.Equals(lastExtent))
			{
				return;
			}
			lastExtent = extent;
		}
	}

	/// <summary>
	/// Whether the content can be dragged to dismiss: a sheet whose skrim
	/// action is not <see cref="SkrimAction.None"/>.
	/// </summary>
	public bool CanDragToDismiss => this.Placement
		is DialogPlacement.Sheet &&
		this.SkrimAction != SkrimAction.None;

	/// <summary>
	/// Moves the content down with the drag; upward offsets are clamped
	/// to zero.
	/// </summary>
	public void DragTo(double offset)
	{
		if (_drag is null)
		{
			return;
		}
		// Clears the snap-back transition left by SettleDrag, so the content follows the pointer
		// directly instead of animating each move.
		_drag.Transitions = null;
		_drag.Y = Math.Max(0, offset);
	}

	/// <summary>
	/// Settles a finished drag: past a third of the content's height, at
	/// most 120 units, closing is requested; otherwise it snaps back.
	/// </summary>
	public void EndDrag()
	{
		if (_drag is null)
		{
			return;
		}
		var height = _contentBorder?.Bounds.Height ?? 0;
		// The threshold is the smaller of 120 and a third of the height. A height of 300 gives
		// 100, and 600 gives 120. With no content border the height is 0, so every drag ends in a
		// close request.
		if (_drag.Y < Math.Min(DragDismissDistance, height / 3))
		{
			SettleDrag();
			return;
		}
		RaiseEvent(new RoutedEventArgs(CloseRequestedEvent, this));
		// Checked at Background priority, after the CloseRequested handlers and any work they
		// queued at higher priority, so a close they started sets IsClosing first.
		Dispatcher.UIThread.Post(() =>
		{
			// Snap back if the close request was not honoured.
			if (!IsClosing)
			{
				SettleDrag();
			}
		}, DispatcherPriority.Background);
	}

	private void SettleDrag()
	{
		// Only called after the _drag null check in EndDrag.
		_drag!.Transitions =
		[
			new DoubleTransition
			{
				Property = TranslateTransform.YProperty,
				Duration = _slideDuration,
				Easing = _slideEasing,
			}
		];
		_drag.Y = 0;
	}

	/// <summary>True once <see cref="CloseAsync"/> has begun.</summary>
	public bool IsClosing { get; private set; }

	/// <summary>Slides out and fades; for slide-less content, immediate.</summary>
	public Task CloseAsync()
	{
		// Set before the early return so the drag snap-back also sees closes of non-sliding
		// placements. It is never reset.
		IsClosing = true;
		if (!Slides || GlobalValues.IsHeadlessTesting
			|| _contentBorder is null)
		{
			return Task.CompletedTask;
		}
		var contentAnimation = AnimationFactory.SlideTo(
			this.OffscreenOffset,
			_slideDuration,
			_slideEasing)
				.RunAsync(_contentBorder);
		if (_skrim is null)
		{
			return contentAnimation;
		}
		var skrimAnimation = AnimationFactory.FadeOut(_slideDuration,
			_slideEasing)
				.RunAsync(_skrim);
		return Task.WhenAll(contentAnimation, skrimAnimation);
	}
}
