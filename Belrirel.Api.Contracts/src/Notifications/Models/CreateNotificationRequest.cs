using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Notifications.Models;

/// <summary>
/// Request for admin creation of a notification.
/// </summary>
public sealed class CreateNotificationRequest(
    NotificationTypeDto? NotificationType,
    Belrirel.Core.NotificationTemplate NotificationTemplate
) : RequestBase
{
    /// <summary>
    /// Optional explicit notification type override.
    /// If null in admin create flow, API infers this from the notification template.
    /// </summary>
    [DefaultValue(null)]
    public NotificationTypeDto? NotificationType { get; init; } = NotificationType;

    /// <summary>
    /// The primary-constructor parameters only seed these init properties, so an object initializer
    /// can still replace either value.
    /// </summary>
    [Required]
    public Belrirel.Core.NotificationTemplate NotificationTemplate { get; init; } = NotificationTemplate;
}
