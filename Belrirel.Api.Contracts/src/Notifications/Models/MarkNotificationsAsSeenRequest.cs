using System;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.Notifications.Models;

/// <summary>
/// Request to mark user notifications as seen.
/// </summary>
public sealed class MarkNotificationsAsSeenRequest(Guid[] notificationIds) : RequestBase
{
    /// <summary>
    /// Notification ids currently displayed/acknowledged by client.
    /// </summary>
    public Guid[] NotificationIds { get; } = notificationIds;
}
