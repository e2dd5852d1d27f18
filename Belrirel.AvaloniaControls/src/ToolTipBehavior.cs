/*
 * Lets a tap open a TextBlock's tip, for touch input where hovering is unavailable. Setting
 * ShowWhenTapped hooks Tapped, and a tap either opens the regular ToolTip or shows the tip content
 * in a shared Flyout, depending on a static flag. All state is static, so at most one tap-opened
 * tooltip is tracked across the application. Opening a new one closes the previous one, and a tap
 * reaching the TopLevel closes the tracked one.
 */
namespace Belrirel.AvaloniaControls
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Input;
    using Avalonia.Interactivity;

    public static class ToolTipBehavior
    {
        private static bool _preferToolTip = true;

        /// <summary>
        /// The control whose ToolTip was last opened by a tap; this is what a root tap or the next
        /// tap closes.
        /// </summary>
        private static Control? _currentToolTipControl = null;

        /// <summary>
        /// One Flyout is shared by every target; its Content is swapped in on each show and cleared
        /// on close.
        /// </summary>
        private static Flyout _toolTipFlyout = new Flyout();

        public static readonly AttachedProperty<bool> ShowWhenTappedProperty =
           AvaloniaProperty.RegisterAttached<TextBlock, TextBlock, bool>("ShowWhenTapped", false);

        public static void SetShowWhenTapped(TextBlock obj, bool value) => obj.SetValue(ShowWhenTappedProperty, value);
        public static bool GetShowWhenTapped(TextBlock obj) => obj.GetValue(ShowWhenTappedProperty);

        static ToolTipBehavior()
        {
            ShowWhenTappedProperty.Changed.AddClassHandler<Control>((sender, args) =>
            {
                OnShowWhenTapped(sender, args);
            });
        }

        private static void OnShowWhenTapped(Control sender, AvaloniaPropertyChangedEventArgs e)
        {
            var value = e.NewValue;

            if (value is bool isEnabled && isEnabled)
            {
                sender.Tapped += TargetControlTapped;
            }
            else
            {
                sender.Tapped -= TargetControlTapped;
            }
        }

        private static void TargetControlTapped(object? sender, TappedEventArgs e)
        {
            var textBlock = sender as Control;
            if (textBlock == null) return;

            if (_preferToolTip)
            {
                ShowToolTipFor(textBlock);
            }
            else
            {
                ShowFlyoutToolTipFor(textBlock);
            }

            // Marking the tap handled keeps handlers registered without handledEventsToo from
            // reacting to it further up the route.
            e.Handled = true;
        }

        private static void OnRootTapped(object? sender, TappedEventArgs e)
        {
            if (sender is not TopLevel) return;
            
            // if the only tooltip in the application is open, dismiss it anyway
            if (_currentToolTipControl != null)
            {
                CloseToolTipFor(_currentToolTipControl);
            }
        }

        private static void ShowToolTipFor(Control control)
        {
            if (_currentToolTipControl != null)
            {
                CloseToolTipFor(_currentToolTipControl);
                _currentToolTipControl = null;
            }

            ToolTip.SetIsOpen(control, true);

            _currentToolTipControl = control;
            
            // subscribe to root tapped events
            TopLevel? rootControl = TopLevel.GetTopLevel(control);
            if (rootControl != null)
            {
                // handledEventsToo lets taps that some other control already handled, such as a
                // button press, still dismiss the tooltip.
                rootControl.AddHandler(InputElement.TappedEvent, OnRootTapped, RoutingStrategies.Bubble, handledEventsToo: true);
            }
        }

        private static void CloseToolTipFor(Control control)
        {
            ToolTip.SetIsOpen(control, false);
            
            // unsubscribe from the root control
            TopLevel? rootControl = TopLevel.GetTopLevel(control);
            if (rootControl != null)
            {
                // Pairs with the AddHandler in ShowToolTipFor, so closing the previous tooltip
                // before opening the next keeps a single root handler when both share a TopLevel.
                rootControl.RemoveHandler(InputElement.TappedEvent, OnRootTapped);
            }
        }

        private static void ShowFlyoutToolTipFor(Control control)
        {
            object? tip = ToolTip.GetTip(control);
            if (tip == null) return;

            _toolTipFlyout.Content = tip;
            _toolTipFlyout.ShowAt(control);
            // The Closed handler is attached on each show and detached in OnToolTipFlyoutClosed,
            // so each show leaves at most one attached.
            _toolTipFlyout.Closed += OnToolTipFlyoutClosed;
        }

        internal static void OnToolTipFlyoutClosed(object? sender, EventArgs e)
        {
            // Clearing Content releases the tip object from the shared flyout once it closes.
            _toolTipFlyout.Content = null;
            _toolTipFlyout.Closed -= OnToolTipFlyoutClosed;
        }
    }
}
