namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// How a toast dispatches its action.
/// </summary>
public enum ToastActionKind
{
    /// <summary>Opens the URL in the user's browser.</summary>
    OpenUrl,

    /// <summary>Navigates within the app.</summary>
    Navigate,

    /// <summary>Invokes an action.</summary>
    Invoke
}
