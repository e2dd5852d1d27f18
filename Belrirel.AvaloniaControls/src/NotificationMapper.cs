using System;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Notifications;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Provides extension methods for mapping SDK <see cref="Notification"/> objects to the UI <see cref="Toast"/> objects.
/// </summary>
internal static class NotificationMapper
{
    /// <summary>
    /// Maps a Belrirel SDK <see cref="Notification"/> to a UI <see cref="Toast"/>.
    /// </summary>
    /// <param name="notification">The Belrirel SDK <see cref="Notification"/> to be converted to a UI <see cref="Toast"/>.</param>
    /// <returns>A UI <see cref="Toast"/> representing the provided SDK <see cref="Notification"/>.</returns>
    public static Toast ToToastWithoutAction(this Belrirel.Api.Contracts.Notifications.Models.Notification notification)
    {
        return new Toast
        {
            Title = notification.Title,
            Message = notification.Message ?? "",
            Pinned = notification.Pinned,
            CanDismiss = notification.CanDismiss,
            Level = notification.Level,
            ActionText = notification.Action?.Text,
            HasAction = notification.Action != null,
            ActionCommand = new RelayCommand(() => { }),
        };
    }
    
    /// <summary>
    /// Maps a SDK <see cref="Notification"/> to a UI <see cref="Toast"/>.
    /// </summary>
    /// <param name="notification">The Belrirel SDK <see cref="Notification"/> to be converted to a UI <see cref="Toast"/>.</param>
    /// <param name="onAction">Callback invoked for <see cref="ToastActionKind.Invoke"/> notification actions (e.g.
    /// confirming a delete). Other action kinds are handled internally by sending a navigation message
    /// (or a message to open the URI in the user's browser).</param>
    /// <returns>A UI <see cref="Toast"/> representing the provided SDK <see cref="Notification"/>.</returns>
    public static Toast ToToast(
        this Belrirel.Api.Contracts.Notifications.Models.Notification notification,
        Action<Belrirel.Api.Contracts.Notifications.Models.Notification, ToastAction>? onAction)
    {
        var toast = ToToastWithoutAction(notification);
        // If the action does not parse, the toast keeps the no-op command.
        if (ToastAction.Parse(notification.Action) is not { } toastAction) return toast;

        // Kinds not handled below also keep the no-op command.
        switch (toastAction.Kind)
        {
            case ToastActionKind.OpenUrl:
                // The message is built once and the same instance is sent on every click.
                var uriMessage = new ToastUriMessage(toastAction.Uri);
                // Only recipients registered on WeakReferenceMessenger.Default receive this
                // message.
                toast.ActionCommand = new RelayCommand(() => WeakReferenceMessenger.Default.Send(uriMessage));
                break;
            case ToastActionKind.Navigate:
                var navMessage = new ToastNavigationMessage(toastAction.Uri);
                toast.ActionCommand = new RelayCommand(() => WeakReferenceMessenger.Default.Send(navMessage));
                break;
            case ToastActionKind.Invoke:
                // When onAction is null, clicking does nothing. The callback receives the original
                // notification together with the parsed action.
                toast.ActionCommand = new RelayCommand(() => onAction?.Invoke(notification, toastAction));
                break;
        }

        return toast;
    }
}
