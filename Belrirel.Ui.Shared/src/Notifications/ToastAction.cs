using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// A notification's action, read from its Url (opened in the browser) or Route: an in-app route,
/// or a toast-action route built by BuildActionRoute that the claiming recipient handles by Key.
/// </summary>
public sealed record ToastAction(ToastActionKind Kind, Uri Uri, string? Key = null)
{
    private const string ActionHost = "toast-action";

    public static Uri BuildActionRoute(string key) => new($"belrirel://{ActionHost}/{Uri.EscapeDataString(key)}");

    /// <summary>
    /// Null when the notification has no action or its address does not parse.
    /// </summary>
    public static ToastAction? Parse(NotificationAction? action)
    {
        if (action is null)
        {
            return null;
        }

        if (!string.IsNullOrWhiteSpace(action.Url))
        {
            return Uri.TryCreate(action.Url, UriKind.Absolute, out var url)
                ? new ToastAction(ToastActionKind.OpenUrl, url)
                : null;
        }

        if (string.IsNullOrWhiteSpace(action.Route) || !Uri.TryCreate(action.Route, UriKind.Absolute, out var route))
        {
            return null;
        }

        return route.Host == ActionHost
            ? new ToastAction(ToastActionKind.Invoke, route, Uri.UnescapeDataString(route.AbsolutePath.TrimStart('/')))
            : new ToastAction(ToastActionKind.Navigate, route);
    }
}
