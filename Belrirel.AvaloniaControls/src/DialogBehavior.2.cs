/*
 * Setting IsInlineDialog to true on a control makes it raise DialogHostLayer's opened and closed
 * routed events as its visibility toggles, each carrying the control and its DataContext.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaControls;

public static class DialogBehavior
{
    public static readonly AttachedProperty<bool> IsInlineDialogProperty =
        AvaloniaProperty.RegisterAttached<Control, bool>("IsInlineDialog", typeof(DialogBehavior), false);

    static DialogBehavior()
    {
        IsInlineDialogProperty.Changed.AddClassHandler<Control>(OnIsInlineDialogChanged);
    }

    public static bool GetIsInlineDialog(Control control) => control.GetValue(IsInlineDialogProperty);
    public static void SetIsInlineDialog(Control control, bool value) => control.SetValue(IsInlineDialogProperty, value);

    private static void OnIsInlineDialogChanged(Control control, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.GetNewValue<bool>())
        {
            // Avalonia's GetObservable also emits the current value on subscription, so an already
            // visible control raises an opened event at once.
            control.GetObservable(Visual.IsVisibleProperty).Subscribe(isVisible =>
            {
                OnIsVisibleChanged(control, isVisible);
            });
        }
    }

    private static void OnIsVisibleChanged(Control control, bool isVisible)
    {
        // Read at each change, so a closed event carries whatever DataContext the control has when
        // hidden.
        var dataContext = control.DataContext;

        if (isVisible)
        {
            var openedEvent = new DialogEventArgs(DialogHostLayer.DialogOpenedEvent, control, dataContext);
            control.RaiseEvent(openedEvent);
        }
        else
        {
            var closedEvent = new DialogEventArgs(DialogHostLayer.DialogClosedEvent, control, dataContext);
            control.RaiseEvent(closedEvent);
        }
    }
}
