/*
 * Notifications for the client; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class GetNotificationsResponse
{
    public List<NotificationDto> Notifications { get; set; } = new();
}
