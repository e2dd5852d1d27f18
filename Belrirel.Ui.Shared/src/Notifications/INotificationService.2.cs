/*
 * Fetches, creates and marks notifications seen through an API; each call returns a Result holding
 * either its value or an ApiError, and accepts an optional cancellation token.
 */
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Notifications;

/// <summary>
/// A claim handler receives a notification and returns a bool.
/// </summary>
public delegate bool NotificationClaimHandler(Notification notification);

public interface INotificationService
{
    Task<Result<GetNotificationsResponse, ApiError>> GetNotificationsAsync(GetNotificationsRequest request, CancellationToken cancellationToken = default);

    Task<Result<Notification, ApiError>> CreateNotificationAsync(CreateNotificationRequest request, CancellationToken cancellationToken = default);

    Task<Result<bool, ApiError>> MarkNotificationsSeenAsync(IEnumerable<Guid> notificationIds, CancellationToken cancellationToken = default);

    Task<Result<bool, ApiError>> MarkAllNotificationsSeenAsync(CancellationToken cancellationToken = default);
}
