/*
 * Notification API calls: fetch, create, and mark seen either by id or all at once. Each call
 * returns a Result that carries ApiError on failure, and the fetch and mark calls also carry a
 * value. Every cancellation token is optional.
 */
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Notifications;

public interface INotificationService
{
    Task<Result<GetNotificationsResponse, ApiError>> GetNotificationsAsync(
        GetNotificationsRequest request,
        CancellationToken cancellationToken = default);

    Task<Result<ApiError>> CreateNotificationAsync(
        CreateNotificationRequest request,
        CancellationToken cancellationToken = default);

    Task<Result<bool, ApiError>> MarkNotificationsSeenAsync(
        IEnumerable<Guid> notificationIds,
        CancellationToken cancellationToken = default);

    Task<Result<bool, ApiError>> MarkAllNotificationsSeenAsync(
        CancellationToken cancellationToken = default);
}
