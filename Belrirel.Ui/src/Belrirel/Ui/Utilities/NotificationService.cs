/*
 * Talks to the notifications endpoint with the authenticated HTTP client: a paged GET, a POST to
 * create a notification, and two POSTs to mark notifications seen. The reads and the mark-seen
 * calls go through Send, which parses the JSON reply into a Result and disposes the request
 * afterwards. Create uses SendForResultAsync and returns only success or an ApiError.
 */
using System.Net.Http.Json;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Notifications;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Reads, creates and marks the signed-in user's notifications through the API.
/// </summary>
public sealed class NotificationService(IHttpClientFactory httpClientFactory) : INotificationService
{
    private const string NotificationsEndpoint = "v2/notifications";

    public Task<Result<GetNotificationsResponse, ApiError>> GetNotificationsAsync(
        GetNotificationsRequest request,
        CancellationToken cancellationToken = default)
    {
        // Seen is optional, and the seen filter is added only when it has a value. For example,
        // page 2, page size 20 and Seen false give "?pageSize=20&page=2&seen=false".
        var query = $"?pageSize={request.PageSize}&page={request.Page}";
        if (request.Seen is { } seen)
            query += $"&seen={(seen ? "true" : "false")}";

        // This message is not disposed here; Send takes it over and disposes it.
        var message = ApiHttpRequestBuilder.Build(NotificationsEndpoint + query, HttpMethod.Get);
        return Send<GetNotificationsResponse>(message, cancellationToken);
    }

    public async Task<Result<ApiError>> CreateNotificationAsync(
        CreateNotificationRequest request,
        CancellationToken cancellationToken = default)
    {
        using var message = ApiHttpRequestBuilder.Build(NotificationsEndpoint, HttpMethod.Post);
        message.Content = JsonContent.Create(request);
        return await httpClientFactory.CreateAuthenticatedClient()
            .SendForResultAsync(message, cancellationToken)
            .ConfigureAwait(false);
    }

    public Task<Result<bool, ApiError>> MarkNotificationsSeenAsync(
        IEnumerable<Guid> notificationIds,
        CancellationToken cancellationToken = default)
    {
        var message = ApiHttpRequestBuilder.Build($"{NotificationsEndpoint}/seen", HttpMethod.Post);
        // The ids are copied into an array before the body is built, so a lazy sequence is
        // enumerated only once, here.
        message.Content = JsonContent.Create(new MarkNotificationsAsSeenRequest { NotificationIds = notificationIds.ToArray() });
        return Send<bool>(message, cancellationToken);
    }

    public Task<Result<bool, ApiError>> MarkAllNotificationsSeenAsync(CancellationToken cancellationToken = default)
    {
        var message = ApiHttpRequestBuilder.Build($"{NotificationsEndpoint}/seen/all", HttpMethod.Post);
        return Send<bool>(message, cancellationToken);
    }

    private async Task<Result<T, ApiError>> Send<T>(HttpRequestMessage message, CancellationToken cancellationToken)
    {
        // Disposing after the await keeps the message alive until the response is read, and it is
        // still disposed if the call throws.
        using (message)
        {
            return await httpClientFactory.CreateAuthenticatedClient()
                .RequestJsonAsync<T>(message, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
