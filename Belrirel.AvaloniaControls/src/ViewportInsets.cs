/*
 * Attached properties that move content out from under the soft keyboard, pad it by the platform
 * safe area, and drop text-box focus when the user taps elsewhere. Setting AvoidKeyboard or
 * SafeAreaEdges creates a per-control helper, a KeyboardAvoider or a SafeAreaPadder, and stores it
 * in a private attached property. On every change the old helper is disposed first, which takes
 * back its inset. Each helper subscribes to the top level's input pane or insets manager while the
 * control is in the visual tree. It records the amount it added, so the next update can swap that
 * amount for a new one without disturbing the control's own values. Outside-tap dismissal uses
 * tunnelling pointer handlers and static fields that track one press at a time.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Attached properties that keep content clear of the safe area and the soft keyboard.
/// </summary>
public static class ViewportInsets
{
    public static readonly AttachedProperty<bool> AvoidKeyboardProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("AvoidKeyboard", typeof(ViewportInsets));
    public static readonly AttachedProperty<ViewportInsetEdges> SafeAreaEdgesProperty =
        AvaloniaProperty.RegisterAttached<Control, ViewportInsetEdges>("SafeAreaEdges", typeof(ViewportInsets), ViewportInsetEdges.None);

    public static readonly AttachedProperty<bool> DismissKeyboardOnOutsideTapProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("DismissKeyboardOnOutsideTap", typeof(ViewportInsets));

    /// <summary>
    /// Holds the live helper for each control so a later property change can dispose it.
    /// </summary>
    private static readonly AttachedProperty<KeyboardAvoider?> KeyboardAvoiderProperty =
        AvaloniaProperty.RegisterAttached<Control, KeyboardAvoider?>("KeyboardAvoider", typeof(ViewportInsets));
    private static readonly AttachedProperty<SafeAreaPadder?> SafeAreaPadderProperty =
        AvaloniaProperty.RegisterAttached<Control, SafeAreaPadder?>("SafeAreaPadder", typeof(ViewportInsets));
		
		/// <summary>
		/// These class handlers are what create and remove the helpers and pointer handlers.
		/// Without them, setting the properties would have no effect.
		/// </summary>
		static ViewportInsets()
		{
			AvoidKeyboardProperty.Changed.AddClassHandler<Control>(OnAvoidKeyboardChanged);
			SafeAreaEdgesProperty.Changed.AddClassHandler<Control>(OnSafeAreaEdgesChanged);
			DismissKeyboardOnOutsideTapProperty.Changed.AddClassHandler<Control>(OnDismissKeyboardOnOutsideTapChanged);
		}
		
		/// <summary>
		/// Removing the handlers first means that setting the property to true a second time never
		/// attaches them twice, and setting it to false leaves none.
		/// </summary>
		private static void OnDismissKeyboardOnOutsideTapChanged(Control control, AvaloniaPropertyChangedEventArgs args)
				{
						control.RemoveHandler(InputElement.PointerPressedEvent, OnDismissKeyboardPointerPressed);
						control.RemoveHandler(InputElement.PointerReleasedEvent, OnDismissKeyboardPointerReleased);

						if (args.GetNewValue<bool>())
						{
								// Tunnelling lets the container see the press before its
								// descendants do. handledEventsToo keeps the tap detectable even
								// when something already marked the event handled.
								control.AddHandler(InputElement.PointerPressedEvent, OnDismissKeyboardPointerPressed,
										RoutingStrategies.Tunnel, handledEventsToo: true);
								control.AddHandler(InputElement.PointerReleasedEvent, OnDismissKeyboardPointerReleased,
										RoutingStrategies.Tunnel, handledEventsToo: true);
						}
				}

				/// <summary>
				/// Shared by every container. A null pointer means no dismiss gesture is pending,
				/// and a new press on any container replaces the pending one.
				/// </summary>
				private static IPointer? s_dismissKeyboardPointer;
				private static Point s_dismissKeyboardPressPoint;

				private static void OnDismissKeyboardPointerPressed(object? sender, PointerPressedEventArgs e)
				{
						// A fresh press always starts a new gesture.
						s_dismissKeyboardPointer = null;

						// Mouse presses never dismiss. Only touch and pen taps are tracked.
						if (e.Pointer.Type == PointerType.Mouse || sender is not Visual container)
								return;

						var topLevel = TopLevel.GetTopLevel(container);
						// There is nothing to dismiss unless a TextBox currently holds focus.
						if (topLevel?.FocusManager?.GetFocusedElement() is not TextBox)
								return;

						// Tap started on a text box.
						if (e.Source is Visual source && source.FindAncestorOfType<TextBox>(true) is not null)
								return;

						// Records the pointer and start position so the matching release can be
						// checked as a tap.
						s_dismissKeyboardPointer = e.Pointer;
						s_dismissKeyboardPressPoint = e.GetPosition(container);
				}

				private static void OnDismissKeyboardPointerReleased(object? sender, PointerReleasedEventArgs e)
				{
						// Only the release of the same pointer that started a tracked press
						// counts.
						if (!ReferenceEquals(e.Pointer, s_dismissKeyboardPointer) || sender is not InputElement container)
								return;

						// Clearing the pointer first means one gesture dismisses at most once,
						// even if the movement test below rejects it.
						s_dismissKeyboardPointer = null;

						var topLevel = TopLevel.GetTopLevel(container);

						// Treat the release as a tap only if it ended within the platform's tap
						// threshold of where the press began — any larger movement was a drag.
						var tapSize = Application.Current?.PlatformSettings?.GetTapSize(e.Pointer.Type) ?? new Size(4, 4);
						// With the fallback 4x4 size, a press at (10,10) and a release at (13,12)
						// move by 3 and 2, so the gesture is a tap. A release at (20,10) moves 10
						// in X and is treated as a drag.
						var releasePoint = e.GetPosition(container);
						if (Math.Abs(releasePoint.X - s_dismissKeyboardPressPoint.X) > tapSize.Width
								|| Math.Abs(releasePoint.Y - s_dismissKeyboardPressPoint.Y) > tapSize.Height)
								return;

						topLevel?.FocusManager?.ClearFocus();

						// Marking the release handled keeps later handlers that ignore handled
						// events from also acting on it.
						e.Handled = true;
						e.Pointer.Capture(container);
				}
		
    public static void SetAvoidKeyboard(Control obj, bool value)
    {
        obj.SetValue(AvoidKeyboardProperty, value);
    }
    public static bool GetAvoidKeyboard(Control obj)
    {
        return obj.GetValue(AvoidKeyboardProperty);
    }


    public static void SetSafeAreaEdges(Control obj, ViewportInsetEdges value)
    {
        obj.SetValue(SafeAreaEdgesProperty, value);
    }
    public static ViewportInsetEdges GetSafeAreaEdges(Control obj)
    {
        return obj.GetValue(SafeAreaEdgesProperty);
    }



    public static void SetDismissKeyboardOnOutsideTap(Control obj, bool value)
    {
        obj.SetValue(DismissKeyboardOnOutsideTapProperty, value);
    }
    public static bool GetDismissKeyboardOnOutsideTap(Control obj)
    {
        return obj.GetValue(DismissKeyboardOnOutsideTapProperty);
    }
    
    /// <summary>
    /// Disposing the old avoider restores the margin it added before any new avoider measures.
    /// False leaves no avoider attached.
    /// </summary>
    private static void OnAvoidKeyboardChanged(Control control, AvaloniaPropertyChangedEventArgs args)
    {
        control.GetValue(KeyboardAvoiderProperty)?.Dispose();
        control.SetValue(KeyboardAvoiderProperty,
            args.GetNewValue<bool>() ? new KeyboardAvoider(control) : null);
    }

    /// <summary>
    /// None removes padding altogether. Any other value builds a padder that handles only the
    /// flagged edges.
    /// </summary>
    private static void OnSafeAreaEdgesChanged(Control control, AvaloniaPropertyChangedEventArgs args)
    {
        var edges = args.GetNewValue<ViewportInsetEdges>();

        control.GetValue(SafeAreaPadderProperty)?.Dispose();
        control.SetValue(SafeAreaPadderProperty, edges == ViewportInsetEdges.None ? null : new SafeAreaPadder(control, edges));
    }

    /// <summary>
    /// Raises the control's bottom margin by the part of its bounds that the open input pane
    /// covers.
    /// </summary>
    private sealed class KeyboardAvoider : IDisposable
    {
        private readonly Control _control;
        private IInputPane? _inputPane;
        /// <summary>
        /// The amount currently added to Margin.Bottom. Subtracting it before adding a new value
        /// keeps the control's own margin intact.
        /// </summary>
        private double _appliedInset;

        public KeyboardAvoider(Control control)
        {
            _control = control;
            _control.AttachedToVisualTree += OnAttachedToVisualTree;
            _control.DetachedFromVisualTree += OnDetachedFromVisualTree;

            // The root visual is the last piece of the tree to be established, so wait for it
            // before subscribing; attach events cover the case where it isn't ready yet.
            if (_control.GetVisualRoot() is not null)
                Subscribe();
        }

        private void OnAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) => Subscribe();

        private void OnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) => Unsubscribe();

        /// <summary>
        /// On top levels that have no input pane, this does nothing, and no inset is ever applied.
        /// </summary>
        private void Subscribe()
        {
            _inputPane = TopLevel.GetTopLevel(_control)?.InputPane;
            if (_inputPane is null)
                return;

            _inputPane.StateChanged += InputPaneOnStateChanged;

            // Caller may attach while the keyboard is already up.
            if (_inputPane.State == InputPaneState.Open)
                ApplyInset(_inputPane.OccludedRect);
        }

        /// <summary>
        /// Removing the inset here means a detached control keeps only its own margin.
        /// </summary>
        private void Unsubscribe()
        {
            if (_inputPane is not null)
                _inputPane.StateChanged -= InputPaneOnStateChanged;

            _inputPane = null;
            RemoveInset();
        }

        private void InputPaneOnStateChanged(object? sender, Avalonia.Controls.Platform.InputPaneStateEventArgs e)
        {
            // EndRect is the pane's rectangle once its transition ends. Any state other than Open
            // removes the inset.
            if (e.NewState == InputPaneState.Open)
            {
                ApplyInset(e.EndRect);
                BringFocusedElementIntoView();
            }
            else
            {
                RemoveInset();
            }
        }

        /// <summary>
        /// Example: the control sits at top-level Y 100 with height 600, so its bottom is at 700.
        /// With no inset applied and the pane's top at 500, the inset is 700 + 0 - 500 = 200, and
        /// the clamp to [0, 600] leaves 200.
        /// </summary>
        private void ApplyInset(Rect occludedRect)
        {
            var topLevel = TopLevel.GetTopLevel(_control);
            // An empty or missing pane rectangle is treated as a closed keyboard.
            if (topLevel is null || occludedRect.Height <= 0)
            {
                RemoveInset();
                return;
            }

            var toTopLevel = _control.TransformToVisual(topLevel);
            // If the control cannot be mapped into the top level, the inset applied so far is left
            // as it is.
            if (toTopLevel is null)
                return;

            // Measure against the unpadded bounds so repeated applications don't compound.
            var controlBounds = new Rect(_control.Bounds.Size).TransformToAABB(toTopLevel.Value);
            var inset = controlBounds.Bottom + _appliedInset - occludedRect.Top;

            // The lower bound of 0 covers a pane that lies entirely below the control. The upper
            // bound stops the margin from growing past the control's unpadded height.
            SetInset(Math.Clamp(inset, 0, controlBounds.Height + _appliedInset));
        }

        private void RemoveInset() => SetInset(0);

        /// <summary>
        /// Equal values return early. Otherwise the margin change swaps the old inset for the new
        /// one on the bottom edge only, and the other edges stay as they were.
        /// </summary>
        private void SetInset(double inset)
        {
            if (inset == _appliedInset)
                return;

            var margin = _control.Margin;
            _control.Margin = new Thickness(margin.Left, margin.Top, margin.Right, margin.Bottom - _appliedInset + inset);
            _appliedInset = inset;
        }

        /// <summary>
        /// Posted at Loaded priority, this scrolls only a focused element that lies inside this
        /// control.
        /// </summary>
        private void BringFocusedElementIntoView()
        {
            // The margin applies at arrange time, so defer until the next layout pass.
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                if (TopLevel.GetTopLevel(_control)?.FocusManager?.GetFocusedElement() is Control focused
                    && _control.IsVisualAncestorOf(focused))
                {
                    focused.BringIntoView();
                }
            }, Avalonia.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Unhooks the tree events and the pane, leaving the control with its original margin.
        /// </summary>
        public void Dispose()
        {
            _control.AttachedToVisualTree -= OnAttachedToVisualTree;
            _control.DetachedFromVisualTree -= OnDetachedFromVisualTree;
            Unsubscribe();
        }
    }

    /// <summary>
    /// Adds the chosen edges of the platform safe-area padding to the control's Padding, or to its
    /// Margin if it has no padding.
    /// </summary>
    private sealed class SafeAreaPadder : IDisposable
    {
        private readonly Control _control;
        private readonly ViewportInsetEdges _edges;
        private IInsetsManager? _insetsManager;
        /// <summary>
        /// Per-edge amounts currently added, kept so each update can replace them exactly.
        /// </summary>
        private Thickness _appliedInset;

        public SafeAreaPadder(Control control, ViewportInsetEdges edges)
        {
            _control = control;
            _edges = edges;
            _control.AttachedToVisualTree += OnAttachedToVisualTree;
            _control.DetachedFromVisualTree += OnDetachedFromVisualTree;

            // The root visual is the last piece of the tree to be established, so wait for it
            // before subscribing; attach events cover the case where it isn't ready yet.
            if (_control.GetVisualRoot() is not null)
                Subscribe();
        }

        private void OnAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) => Subscribe();

        private void OnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) => Unsubscribe();

        private void Subscribe()
        {
            _insetsManager = TopLevel.GetTopLevel(_control)?.InsetsManager;
            if (_insetsManager is null)
                return;

            _insetsManager.SafeAreaChanged += InsetsManagerOnSafeAreaChanged;
            // Applies the current safe area at once rather than waiting for the next change.
            ApplyInset(_insetsManager.SafeAreaPadding);
        }

        private void Unsubscribe()
        {
            if (_insetsManager is not null)
                _insetsManager.SafeAreaChanged -= InsetsManagerOnSafeAreaChanged;

            _insetsManager = null;
            // A default Thickness is zero on every edge, so this removes everything this padder
            // added.
            ApplyInset(default);
        }

        private void InsetsManagerOnSafeAreaChanged(object? sender, SafeAreaChangedArgs e)
            => ApplyInset(e.SafeAreaPadding);

        /// <summary>
        /// Example: with edges Top|Bottom and a safe area of (0,44,0,34), the inset is (0,44,0,34),
        /// and the left and right values are dropped. An existing top padding of 8 then becomes 8 -
        /// 0 + 44 = 52.
        /// </summary>
        private void ApplyInset(Thickness safeArea)
        {
            var inset = new Thickness(
                _edges.HasFlag(ViewportInsetEdges.Left) ? safeArea.Left : 0,
                _edges.HasFlag(ViewportInsetEdges.Top) ? safeArea.Top : 0,
                _edges.HasFlag(ViewportInsetEdges.Right) ? safeArea.Right : 0,
                _edges.HasFlag(ViewportInsetEdges.Bottom) ? safeArea.Bottom : 0);

            if (inset == _appliedInset)
                return;

            var property = PaddingPropertyFor(_control);
            var padding = _control.GetValue(property);
            _control.SetValue(property, padding - _appliedInset + inset);
            _appliedInset = inset;
        }

        /// <summary>
        /// TemplatedControl is matched before Decorator. Controls of neither kind receive the inset
        /// as margin.
        /// </summary>
        private static StyledProperty<Thickness> PaddingPropertyFor(Control control) => control switch
        {
            TemplatedControl => TemplatedControl.PaddingProperty,
            Decorator => Decorator.PaddingProperty,
            _ => Layoutable.MarginProperty,
        };

        /// <summary>
        /// Detaching also zeroes the added padding, so the control gets back the value it had
        /// before the padder.
        /// </summary>
        public void Dispose()
        {
            _control.AttachedToVisualTree -= OnAttachedToVisualTree;
            _control.DetachedFromVisualTree -= OnDetachedFromVisualTree;
            Unsubscribe();
        }
    }
}
