/*
 * Immutable, value-compared descriptions of a toast: message, level, scope, tag, icon, an optional
 * action and an optional async dismissal callback.
 */
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Features.Shared;

public record ToasterRequest
{
    public Guid? NotificationId { get; init; }
    public required string Message { get; init; }
    public NotificationLevel Level { get; init; } = NotificationLevel.Info;
    public bool Pinned { get; init; }
    /// <summary>
    /// Computed from Pinned rather than stored, so a pinned toast is never dismissible.
    /// </summary>
    public bool IsDismissible => !Pinned;
    public NotificationScope Scope { get; init; }
    public NotificationTag? Tag { get; init; }
    public string? IconUrl { get; init; }
    public ToasterAction? Action { get; init; }
    public Func<CancellationToken, Task>? OnDismissed { get; init; }
    /// <summary>
    /// Set to the current UTC time when the record is created, unless an initializer supplies a
    /// value.
    /// </summary>
    public DateTimeOffset CreatedAt { get; init; } = DateTimeOffset.UtcNow;
}

public record ToasterAction
{
    public required string Text { get; init; }
    public required Func<CancellationToken, Task> Execute { get; init; }
}
