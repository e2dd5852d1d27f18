using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// Recipient that can receive a toast.
/// </summary>
public interface INotificationRecipient
{
    /// <summary>
    /// Tag an incoming notification must carry to be claimed by this recipient.
    /// </summary>
    NotificationTag? ClaimTag { get; }

    /// <summary>
    /// Whether this recipient can claim a notification that carries no tag at all.
    /// </summary>
    bool CanClaimUntaggedNotifications { get; }

    /// <summary>
    /// Called to determine whether the recipient can claim a toast.
    /// </summary>
    ToastClaim Claim(Notification notification);
}
