using Avalonia.Interactivity;

namespace Belrirel.AvaloniaControls;

/// <summary>Raised when a dialog opens or closes; carries the dialog's data context.</summary>
public class DialogEventArgs : RoutedEventArgs
{
    public DialogEventArgs(RoutedEvent routedEvent, object? source, object? dataContext)
        : base(routedEvent, source)
    {
        DataContext = dataContext;
    }

    public object? DataContext { get; }
}
