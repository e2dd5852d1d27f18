/*
 * Wraps a list of notifications, defaulting to an empty list rather than null.
 */
namespace Belrirel.Api.Contracts.Notifications.Models;

public class GetNotificationsResponse
{
    public List<Notification> Notifications { get; set; } = [];
}
