/*
 * Ids of notifications to mark as seen; `required` makes callers set it when creating the object.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Notifications.Models;

public record MarkNotificationsAsSeenRequest
{
    [Required]
    public required IReadOnlyCollection<Guid> NotificationIds { get; init; } = [];
}
