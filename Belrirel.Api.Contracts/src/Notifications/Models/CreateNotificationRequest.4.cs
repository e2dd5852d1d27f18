/*
 * Request body for creating a notification. It holds optional user, status and platform targets,
 * pin and dismiss flags, text, level, scope, and an optional tag, icon, action and expiry. Data
 * annotations cap Title at 200 characters and require Message, capped at 500. Omitted values fall
 * back to Info level, FreeAccount scope, dismissable and unpinned.
 */
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Core;
using System.ComponentModel.DataAnnotations;
#nullable enable

namespace Belrirel.Api.Contracts.Notifications.Models;

public record CreateNotificationRequest
{
    /// <summary>
    /// The only property here with a public setter; every other one is init-only.
    /// </summary>
    public Guid? TargetUserId { get; set; }
    public IReadOnlyCollection<SubscriptionStatus>? TargetStatuses { get; init; }
    public IReadOnlyCollection<NotificationPlatform>? TargetPlatforms { get; init; }
    public bool Pinned { get; init; } = false;
    public bool CanDismiss { get; init; } = true;
    [StringLength( 200 )]
    public string? Title { get; init; }
    [Required]
    [StringLength( 500 )]
    public string Message { get; init; } = "";
    public NotificationLevel Level { get; init; } = NotificationLevel.Info;
    public NotificationScope Scope { get; init; } = NotificationScope.FreeAccount;
    public NotificationTag? Tag { get; init; } = null;
    public string? IconUrl { get; init; } = null;
    public NotificationAction? Action { get; init; } = null;
    public DateTimeOffset? ExpiresAtUtc { get; init; } = null;
}
