/*
 * Notification message and optional link, with an optional user id and role list for targeting.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class CreateNotificationRequest
{
    public string? UserId { get; set; }
    public string Message { get; set; } = null!;
    public string? Link { get; set; }
    public List<string>? Roles { get; set; }
}
