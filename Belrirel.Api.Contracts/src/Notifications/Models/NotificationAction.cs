/*
 * Notification action: display text defaulting to empty, plus optional Url and Route.
 */
namespace Belrirel.Api.Contracts.Notifications.Models;

public class NotificationAction
{
    public string Text { get; set; } = "";
    public string? Url { get; set; }
    public string? Route { get; set; }
}
