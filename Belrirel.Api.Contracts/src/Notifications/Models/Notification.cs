/*
 * Notification as sent to clients. It holds the create request's display fields plus an id, a
 * creation time and a seen flag. CreatedAtUtc defaults to the current UTC time, so a new instance
 * that is never assigned one carries its construction time.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class Notification
{
    public Guid Id { get; set; }
    public string? Title { get; set; }
    public string Message { get; set; } = "";
    public NotificationLevel Level { get; set; } = NotificationLevel.Info;
    /// <summary>
    /// Unlike the create request, where CanDismiss defaults to true, Pinned and CanDismiss both
    /// default to false here.
    /// </summary>
    public bool Pinned { get; set; }
    public bool CanDismiss { get; set; }
    public DateTimeOffset CreatedAtUtc { get; set; } = DateTimeOffset.UtcNow;
    public bool Seen { get; set; }
    public NotificationScope Scope { get; set; }
    public NotificationTag? Tag { get; set; }
    public string? IconUrl { get; set; }
    public NotificationAction? Action { get; set; }
    public DateTimeOffset? ExpiresAtUtc { get; set; }
}
