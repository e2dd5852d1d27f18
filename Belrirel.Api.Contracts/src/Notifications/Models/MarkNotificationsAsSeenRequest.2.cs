using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class MarkNotificationsAsSeenRequest : IValidatableObject
{
    /// <summary>
    /// Specific notification IDs to mark as seen. If provided, only these notifications will be marked as seen.
    /// </summary>
    public Guid[]? NotificationIds { get; set; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // The pattern fails for both a null array and an empty one, so either is rejected.
        if (NotificationIds is not { Length: > 0 })
            yield return new ValidationResult(
                "Either NotificationIds must be provided and non-empty",
                [nameof(NotificationIds)]);
    }
}
