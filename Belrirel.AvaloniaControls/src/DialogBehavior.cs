/*
 * Turns the visibility of a control marked as an inline dialog into routed dialog events. Once
 * IsInlineDialog becomes true, the control's IsVisible observable is watched. Each reported value
 * raises DialogHostLayer's DialogOpenedEvent when visible, or DialogClosedEvent when hidden, from
 * the control itself. The event carries the control's current DataContext, so handlers further up
 * the tree can tell which dialog opened or closed.
 */
namespace Belrirel.AvaloniaControls
{
    using Avalonia;
    using Avalonia.Controls;

    /// <summary>
    /// Helper class for dialog behaviors.
    /// </summary>
    public static class DialogBehavior
    {
        /// <summary>
        /// Defines the attached property for inline dialog mode.
        /// </summary>
        public static readonly AttachedProperty<bool> IsInlineDialogProperty =
            AvaloniaProperty.RegisterAttached<Control, bool>(
                "IsInlineDialog",
                typeof(DialogBehavior),
                defaultValue: false,
                inherits: false);

        static DialogBehavior()
        {
            IsInlineDialogProperty.Changed.AddClassHandler<Control>(OnIsInlineDialogChanged);
        }

        public static bool GetIsInlineDialog(Control control)
        {
            return control.GetValue(IsInlineDialogProperty);
        }

        public static void SetIsInlineDialog(Control control, bool value)
        {
            control.SetValue(IsInlineDialogProperty, value);
        }

        private static void OnIsInlineDialogChanged(Control control, AvaloniaPropertyChangedEventArgs e)
        {
            // Only a true value starts watching visibility; a false value takes no action here.
            if (e.GetNewValue<bool>())
            {
                // Avalonia's GetObservable reports the property's current value on subscription as
                // well as later changes, so a dialog that is already visible when marked raises
                // the opened event straight away.
                control.GetObservable(Visual.IsVisibleProperty)
                       .Subscribe(isVisible => OnIsVisibleChanged(control, isVisible));
            }
        }

        private static void OnIsVisibleChanged(Control control, bool isVisible)
        {
            // The DataContext is read at the moment of the change, so a closed event carries
            // whatever context the control holds while it is being hidden.
            var data = control.DataContext;
            if (isVisible)
            {
                var eventArgs = new DialogEventArgs(DialogHostLayer.DialogOpenedEvent,  // Event type
                                                    control,                            // Source of the event
                                                    data);                              // DataContext
                control.RaiseEvent(eventArgs);
            }
            else
            {
                var eventArgs = new DialogEventArgs(DialogHostLayer.DialogClosedEvent,  // Event type
                                                    control,                            // Source of the event
                                                    data);                              // DataContext
                control.RaiseEvent(eventArgs);
            }
        }
    }
}
