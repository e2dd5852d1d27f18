/*
 * Validated body for creating a user notification: a non-empty title and message capped at 200 and
 * 1000 characters, and nullable ids so that an omitted id fails Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class CreateNotificationRequest
{
    [Required(AllowEmptyStrings = false)]
    [StringLength(200)]
    public string Title { get; set; } = null!;

    [Required(AllowEmptyStrings = false)]
    [StringLength(1000)]
    public string Message { get; set; } = null!;

    [Required]
    public Guid? UserProfileId { get; set; }

    [Required]
    public Guid? NotificationTypeId { get; set; }

    [Required]
    public Guid? NotificationSubTypeId { get; set; }

}
