namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// What a clickable toast body or action button does when clicked.
/// </summary>
public enum ToastActionKind
{
    /// <summary>Open an absolute URL in the system browser.</summary>
    OpenUrl,

    /// <summary>Enter a dashboard destination.</summary>
    Navigate,

    /// <summary>Dispatch a main-view command.</summary>
    Invoke,
}
