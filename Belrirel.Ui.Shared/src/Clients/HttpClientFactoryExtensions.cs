using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Belrirel.Results;
using Polly.CircuitBreaker;
using Polly.RateLimiting;
using Serilog;

namespace Belrirel.Ui.Shared.Clients;

/// <summary>
/// The named API clients (their base address and resilience are set up where they are
/// registered) and a JSON request that reports every failure as an ApiError instead of throwing.
/// </summary>
public static class HttpClientFactoryExtensions
{
    public const string AuthenticatedClientName = "BelrirelAuthenticated";
    public const string AnonymousClientName = "BelrirelAnonymous";
    public const string AuthenticatedNoRetryClientName = "BelrirelAuthenticatedNoRetry";
    public const string AuthenticatedStreamingClientName = "BelrirelAuthenticatedStreaming";

    public static HttpClient CreateAuthenticatedClient(this IHttpClientFactory factory)
        => factory.CreateClient(AuthenticatedClientName);

    /// <summary>
    /// Without the retry handler, for requests that change state on the server.
    /// </summary>
    public static HttpClient CreateAuthenticatedNoRetryClient(this IHttpClientFactory factory)
        => factory.CreateClient(AuthenticatedNoRetryClientName);

    public static HttpClient CreateAnonymousClient(this IHttpClientFactory factory)
        => factory.CreateClient(AnonymousClientName);

    /// <summary>
    /// Without the retry handler and the client timeout, for responses read as a stream for as
    /// long as the caller's token allows.
    /// </summary>
    public static AuthenticatedStreamingClient CreateAuthenticatedStreamingClient(this IHttpClientFactory factory)
        => new(factory.CreateClient(AuthenticatedStreamingClientName));

    public static Task<Result<T, ApiError>> RequestJsonAsync<T>(
        this HttpClient client, HttpRequestMessage request, JsonTypeInfo<T> typeInfo, CancellationToken token = default)
        => RequestJsonAsync(client, request, (stream, ct) => JsonSerializer.DeserializeAsync(stream, typeInfo, ct), token);

    /// <summary>
    /// Reads the body with the web defaults (camelCase names, case-insensitive).
    /// </summary>
    public static Task<Result<T, ApiError>> RequestJsonAsync<T>(
        this HttpClient client, HttpRequestMessage request, CancellationToken token = default)
        => RequestJsonAsync(client, request, (stream, ct) => JsonSerializer.DeserializeAsync<T>(stream, JsonSerializerOptions.Web, ct), token);

    /// <summary>
    /// For requests whose response has no body to read: the same errors as RequestJsonAsync.
    /// </summary>
    public static async Task<Result<ApiError>> SendResultAsync(
        this HttpClient client, HttpRequestMessage request, CancellationToken token = default)
    {
        var result = await RequestJsonAsync<bool>(client, request, (_, _) => ValueTask.FromResult(true), token).ConfigureAwait(false);
        return result.IsError ? result.Error : Result<ApiError>.Success();
    }

    /// <summary>
    /// The raw response body, with the same errors as RequestJsonAsync; with retryLog a failure is
    /// also written to the log.
    /// </summary>
    public static async Task<Result<byte[], ApiError>> RequestBytesAsync(
        this HttpClient client, HttpRequestMessage request, bool retryLog = false, CancellationToken token = default)
    {
        var result = await RequestJsonAsync<byte[]>(client, request, async (stream, ct) =>
        {
            using var buffer = new MemoryStream();
            await stream.CopyToAsync(buffer, ct).ConfigureAwait(false);
            return buffer.ToArray();
        }, token).ConfigureAwait(false);
        if (retryLog && result.IsError)
            Log.Warning("{Method} {Uri} failed: {Kind} {Details}", request.Method, request.RequestUri, result.Error.Kind, result.Error.Details);
        return result;
    }

    private static async Task<Result<T, ApiError>> RequestJsonAsync<T>(
        HttpClient client, HttpRequestMessage request, Func<Stream, CancellationToken, ValueTask<T?>> read, CancellationToken token)
    {
        try
        {
            using var response = await client.SendAsync(request, token).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return StatusCodeMapper.ToError(response);
            }

            await using var stream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
            var value = await read(stream, token).ConfigureAwait(false);
            if (value is null)
            {
                return new ApiError(ApiErrorKind.Serialization, "The server returned an empty response", response.StatusCode);
            }

            return value;
        }
        catch (JsonException ex)
        {
            return new ApiError(ApiErrorKind.Serialization, "The server response could not be read", Exception: ex);
        }
        catch (OperationCanceledException ex) when (token.IsCancellationRequested)
        {
            return new ApiError(ApiErrorKind.ClientCanceled, "The request was cancelled", Exception: ex);
        }
        catch (RateLimiterRejectedException ex)
        {
            return new ApiError(ApiErrorKind.RateLimit, "Rate limit exceeded", HttpStatusCode.TooManyRequests,
                Exception: new RateLimitExceededException(ex.RetryAfter));
        }
        catch (BrokenCircuitException ex)
        {
            return new ApiError(ApiErrorKind.Server, "The server is not responding", Exception: ex);
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            // A timeout ends as a cancellation that the caller did not ask for.
            return new ApiError(ApiErrorKind.Network, "The server could not be reached", Exception: ex);
        }
    }
}

/// <summary>
/// The streaming API client, to send with HttpCompletionOption.ResponseHeadersRead.
/// </summary>
public sealed record AuthenticatedStreamingClient(HttpClient HttpClient);
