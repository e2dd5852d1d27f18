using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Notifications.Models;

/// <summary>
/// Response containing unseen user notifications.
/// </summary>
public sealed class GetNotificationsResponse : ResponseBase
{
    /// <summary>
    /// Defaults to an empty array, so having no notifications serializes as [] rather than null.
    /// </summary>
    [Required]
    public NotificationDto[] Notifications { get; init; } = [];
}
