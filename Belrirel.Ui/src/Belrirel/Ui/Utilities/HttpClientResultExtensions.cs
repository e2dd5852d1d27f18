using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;

namespace Belrirel.Ui.Utilities;

public static class HttpClientResultExtensions
{
    /// <summary>
    /// Sends a request whose answer has no body. A failure status, a failed send or a cancellation
    /// comes back as the ApiError instead of being thrown.
    /// </summary>
    public static async Task<Result<ApiError>> SendForResultAsync(
        this HttpClient client, HttpRequestMessage request, CancellationToken token = default)
    {
        try
        {
            using var response = await client.SendAsync(request, token).ConfigureAwait(false);
            return response.IsSuccessStatusCode
                ? Result<ApiError>.Success()
                : StatusCodeMapper.ToError(response);
        }
        catch (OperationCanceledException ex) when (token.IsCancellationRequested)
        {
            return new ApiError(ApiErrorKind.ClientCanceled, "The request was cancelled", Exception: ex);
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            return new ApiError(ApiErrorKind.Network, "The server could not be reached", Exception: ex);
        }
    }
}
