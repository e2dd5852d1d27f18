using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// A UI surface that a notification toast can be delivered toward.
/// </summary>
public interface INotificationRecipient
{
    /// <summary>The tag this surface accepts, or null if it accepts only untagged toasts.</summary>
    NotificationTag? ClaimTag
    {
        get;
    }

    /// <summary>
    /// Whether this surface accepts toasts that carry no tag.
    /// </summary>
    bool CanClaimUntaggedNotifications
    {
        get;
    }

    /// <summary>
    /// Offers the notification to this surface and returns its claim; routing relies on ClaimTag
    /// and CanClaimUntaggedNotifications.
    /// </summary>
    ToastClaim Claim(Notification notification);
}
