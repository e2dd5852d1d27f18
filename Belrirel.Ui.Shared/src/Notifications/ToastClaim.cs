using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// A recipient's answer to a toast: whether it takes it, and the callback for the toast's
/// inline action.
/// </summary>
public readonly record struct ToastClaim(bool Claimed, Action<Notification, ToastAction>? OnAction)
{
    public static ToastClaim None => default;

    public static ToastClaim Claim(Action<Notification, ToastAction>? onAction = null) => new(true, onAction);
}
