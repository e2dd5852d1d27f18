/*
 * Notification payloads: a fetched list with an optional unseen count, a request that creates one
 * message for a recipient with an optional sender and link, and the ids to mark as seen.
 */
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class GetNotificationsResponse
{
    public List<NotificationsModel> Notifications { get; set; } = new();

    public int? UnseenCount { get; set; }
}

public class CreateNotificationRequest
{
    public string RecipientProfileId { get; set; } = null!;
    public string? SenderProfileId { get; set; }
    public string? LinkType { get; set; }
    public string? LinkValue { get; set; }
    public string Message { get; set; } = null!;
}

public class MarkNotificationsAsSeenRequest
{
    public List<Guid> NotificationIds { get; set; } = null!;
}
