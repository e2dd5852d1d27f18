/*
 * Ids of notifications to mark as seen; the list starts empty.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class MarkNotificationsAsSeenRequest
{
    public List<string> Ids { get; set; } = new();
}
