/*
 * Talks to the solve service over HTTP for one solves path: it reads nodes and node data, submits
 * node recalculations and polls their jobs until they end. GET reads go through ReadAsync, which
 * keeps each path's last ETag and value in a small cache and returns the stored value on a 304,
 * and Forget drops cached reads for all solves or for one. Reads and recalc submission report
 * handled HTTP, cancellation and JSON failures as ApiError results. AwaitRecalcAsync instead
 * throws through the caller's failure factory. PollAgain and PollDelay set how many transient
 * failures a poll tolerates and how long it waits between reads.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Belrirel.Results;
using Belrirel.Ui.Data.V2Migration;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Polly.CircuitBreaker;
using Polly.Timeout;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.Sims.Services;

internal sealed class SolveNodeClient(
    IHttpClientFactory httpClientFactory,
    string solvesPath)
{
    public const string RecalcFailureMessage = "Couldn't solve this spot. Try again.";
    public const string UnavailableMessage = "Solving isn't available right now.";
    /// <summary>
    /// This is the number of consecutive transient poll failures at which a recalc poll gives up
    /// (see PollAgain).
    /// </summary>
    public const int MaxFailedPolls = 3;

    // The fallback covers a reply without pollAfterMs.
    const int FallbackPollMs = 1000;
    /// <summary>
    /// Upper bound on any poll wait, whether it comes from a server hint or a Retry-After.
    /// </summary>
    const int MaxPollMs = 10000;
    /// <summary>
    /// When the cache holds this many entries, Remember empties it entirely before adding the next
    /// one.
    /// </summary>
    const int MaxRememberedReads = 64;
    const string NodeInclude = "table,actions,navigation,evSummary,actingData";
    /// <summary>
    /// Keyed by the full request path including its query, so the same node read with a different
    /// include is cached separately.
    /// </summary>
    readonly ConcurrentDictionary<string, RememberedRead> _reads = new();

    sealed record RememberedRead(string ETag, object Value);

    public void Forget() => _reads.Clear();

    public void Forget(Guid solveId)
    {
        // Every cached read whose path begins with this solve's prefix is removed, which covers
        // node, data and recalc job reads.
        string scope = $"{solvesPath}/{solveId}";
        foreach (string key in _reads.Keys)
        {
            if (key.StartsWith(scope, StringComparison.Ordinal))
                _reads.TryRemove(key, out _);
        }
    }

    public Task<Result<SolverNodeResponse, ApiError>> GetNodeAsync(
        Guid solveId,
        string nodeId,
        CancellationToken ct
    ) =>
        ReadAsync(
            $"{solvesPath}/{solveId}/node?id={Uri.EscapeDataString(nodeId)}&include={NodeInclude}",
            FlopSolveJsonContext.Default.SolverNodeResponse,
            ct
        );

    public Task<Result<SolverNodeData, ApiError>> GetNodeDataAsync(
        Guid solveId,
        string nodeId,
        string position,
        string include,
        CancellationToken ct
    ) =>
        ReadAsync(
            $"{solvesPath}/{solveId}/node/data?id={Uri.EscapeDataString(nodeId)}" +
                $"&position={Uri.EscapeDataString(position)}&include={include}",
            FlopSolveJsonContext.Default.SolverNodeData,
            ct
        );

    public async Task<Result<FlopSolveRecalcSubmission, ApiError>> SubmitRecalcAsync(
        Guid solveId,
        string nodeId, 
        CancellationToken ct)
    {
        try
        {
            using var request = ApiHttpRequestBuilder.BuildWithJsonContent(
                $"{solvesPath}/{solveId}/node/recalc",
                HttpMethod.Post,
                new FlopSolveRecalcRequest(nodeId, NodeInclude),
                FlopSolveJsonContext.Default.FlopSolveRecalcRequest,
                ApiRetry.None
            );
            using var response = await httpClientFactory.CreateAuthenticatedClient()
                .SendAsync(request, ct)
                .ConfigureAwait(false);
            // The body is read before the status check because both the refusal path and the job
            // parse need it.
            string body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                // An empty body or one that is not a problem document yields null, and the message
                // then falls back to the raw body text unless the status is 503.
                FlopSolveProblem? problem = ReadProblem(body);
                // The one refusal the client recovers from by itself.
                if (problem?.PrerequisiteNodeId is { } missing)
                    return new FlopSolveRecalcSubmission(null, missing);
                return StatusCodeMapper.ToError(
                    response,
                    DescribeRecalcRefusal(response.StatusCode, problem, body),
                    SolveRefusal.From(problem)
                );
            }

            // A JSON null body throws here so that it is reported as a serialization error like
            // any malformed job.
            FlopSolveRecalcJob job =
                JsonSerializer.Deserialize(body, FlopSolveJsonContext.Default.FlopSolveRecalcJob)
                ?? throw new JsonException("The job was empty.");
            return new FlopSolveRecalcSubmission(job, null);
        }
        catch (OperationCanceledException ex) when (ct.IsCancellationRequested)
        {
            // Only cancellation through the caller's token counts as client cancellation; other
            // cancellations, such as HttpClient timeouts, fall to the next handler as network
            // errors.
            return new ApiError(ApiErrorKind.ClientCanceled, ex.Message, null, null, ex);
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            return new ApiError(ApiErrorKind.Network, RecalcFailureMessage, null, null, ex);
        }
        catch (JsonException ex)
        {
            return new ApiError(ApiErrorKind.Serialization, RecalcFailureMessage, null, null, ex);
        }
    }

    public Task<Result<FlopSolveRecalcJob, ApiError>> GetRecalcAsync(
        Guid solveId,
        string jobId,
        CancellationToken ct
    ) =>
        ReadAsync(
            $"{solvesPath}/{solveId}/node/recalc/{Uri.EscapeDataString(jobId)}",
            FlopSolveJsonContext.Default.FlopSolveRecalcJob,
            ct
        );

    public Task<FlopSolveRecalcJob?> AwaitRecalcAsync(
        Guid solveId,
        FlopSolveRecalcJob job,
        Func<ApiError, Exception> failure,
        CancellationToken ct
    ) =>
        AwaitRecalcAsync(job, (jobId, token) => GetRecalcAsync(solveId, jobId, token), failure, ct);

    /// <summary>
    /// Polls until the job reports completed and returns that job, or returns null once a job read
    /// comes back 404. A failed job, and any read error that PollAgain refuses, is thrown through
    /// failure, and a read cancelled by the caller becomes OperationCanceledException.
    /// </summary>
    public static async Task<FlopSolveRecalcJob?> AwaitRecalcAsync(
        FlopSolveRecalcJob job,
        Func<string, CancellationToken, Task<Result<FlopSolveRecalcJob, ApiError>>> readJob,
        Func<ApiError, Exception> failure,
        CancellationToken ct
    )
    {
        int failedPolls = 0;
        ApiError? lastFailedRead = null;
        // A job that is already completed on entry returns with no delay or read.
        while (job.Status != "completed")
        {
            switch (job.Status)
            {
                case "failed":
                    throw failure(new ApiError(
                        ApiErrorKind.Unspecified,
                        job.Error ?? RecalcFailureMessage
                    ));
            }

            // After a failed read the job is unchanged, so its old PollAfterMs hint is reused
            // unless the failure carries a rate-limit Retry-After.
            await Task.Delay(PollDelay(job.PollAfterMs, lastFailedRead), ct).ConfigureAwait(false);
            var read = await readJob(job.JobId, ct).ConfigureAwait(false);
            if (read is { IsError: false, Value: var next })
            {
                // A good read resets the count, so only consecutive transient failures reach
                // MaxFailedPolls.
                lastFailedRead = null;
                failedPolls = 0;
                job = next;
                continue;
            }

            // Gone is a terminal miss, not an error.
            if (read.Error.StatusCode is HttpStatusCode.NotFound)
                return null;
            if (read.Error.Kind == ApiErrorKind.ClientCanceled)
                throw new OperationCanceledException(read.Error.Details, ct);
            if (!PollAgain(read.Error, ref failedPolls))
                throw failure(read.Error);
            // Kept so that the next PollDelay can honour a rate-limit window from this failure.
            lastFailedRead = read.Error;
        }
        return job;
    }

    // A dropped connection and a 5xx retry; anything else fails the solve.
    public static bool PollAgain(ApiError error, ref int failedPolls)
    {
        if (!IsTransientPollFailure(error))
            return false;
        // With MaxFailedPolls at 3, the first and second consecutive transient failures poll again
        // and the third gives up.
        return ++failedPolls < MaxFailedPolls;
    }

    // A 429 waits out the window in force, not one fixed step per poll.
    public static TimeSpan PollDelay(int? pollAfterMs, ApiError? failedRead = null)
    {
        if (failedRead?.Exception is RateLimitExceededException { RetryAfter: { } retryAfter } &&
            retryAfter.TotalMilliseconds > 0)
        {
            // For example, a 30-second Retry-After waits 10 seconds, and then the next read
            // decides.
            return TimeSpan.FromMilliseconds(Math.Min(retryAfter.TotalMilliseconds, MaxPollMs));
        }

        // A hint of 250 waits 250 ms, 25000 is capped at 10000, and null, 0 or a negative value
        // waits FallbackPollMs.
        int ms = pollAfterMs is int hinted and > 0 ? Math.Min(hinted, MaxPollMs) : FallbackPollMs;
        return TimeSpan.FromMilliseconds(ms);
    }

    public async Task<Result<T, ApiError>> ReadAsync<T>(
        string path,
        System.Text.Json.Serialization.Metadata.JsonTypeInfo<T> typeInfo,
        CancellationToken ct
    ) where T : class
    {
        try
        {
            var client = httpClientFactory.CreateAuthenticatedClient();
            using var request = ApiHttpRequestBuilder.Build(path, HttpMethod.Get);
            // The conditional header is sent only when an ETag was stored for this exact path.
            var remembered = _reads.GetValueOrDefault(path);
            if (remembered is not null)
                request.Headers.TryAddWithoutValidation("If-None-Match", remembered.ETag);
            using var response = await client
                .SendAsync(request, ct)
                .ConfigureAwait(false);

            // A 304 with no stored value of type T is not a success status, so it falls through to
            // the error branch below.
            if (response.StatusCode is HttpStatusCode.NotModified &&
                remembered?.Value is T stored)
            {
                return stored;
            }

            if (!response.IsSuccessStatusCode)
            {
                string body = await response.Content
                    .ReadAsStringAsync(ct)
                    .ConfigureAwait(false);
                return StatusCodeMapper.ToError(
                    response,
                    ErrorResponse.ExtractDisplayMessage(body),
                    SolveRefusal.From(ReadProblem(body))
                );
            }

            var value = await response.Content
                .ReadFromJsonAsync(typeInfo, ct)
                .ConfigureAwait(false);

            // A JSON null literal deserializes to null and is reported as a serialization error
            // rather than cached.
            if (value is null)
            {
                return new ApiError(
                    ApiErrorKind.Serialization,
                    "Received invalid response from server",
                    response.StatusCode
                );
            }

            Remember(path, response, value);

            return value;
        }
        catch (OperationCanceledException ex) when (ct.IsCancellationRequested)
        {
            return new ApiError(
                ApiErrorKind.ClientCanceled,
                ex.Message,
                null,
                null,
                ex
            );
        }
        catch (Exception ex) when (
            ex is HttpRequestException
                or OperationCanceledException
                or TimeoutRejectedException
                or BrokenCircuitException)
        {
            return new ApiError(
                ApiErrorKind.Network,
                ex.Message,
                null,
                null,
                ex
            );
        }
        catch (JsonException ex)
        {
            return new ApiError(
                ApiErrorKind.Serialization,
                ex.Message,
                null,
                null,
                ex
            );
        }
    }

    public static FlopSolveProblem? ReadProblem(string body)
    {
        // Returns null for an empty body or one that is not valid problem JSON, so callers can
        // pass any error body.
        if (string.IsNullOrWhiteSpace(body))
            return null;
        try
        {
            return JsonSerializer.Deserialize(body, FlopSolveJsonContext.Default.FlopSolveProblem);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Network and Server kinds count as transient, as does any status of 500 or above whatever its
    /// kind.
    /// </summary>
    static bool IsTransientPollFailure(ApiError error) =>
        error.Kind is ApiErrorKind.Network or ApiErrorKind.Server ||
        error.StatusCode is { } status && (int)status >= 500;

    void Remember(string path, HttpResponseMessage response, object value)
    {
        // Responses without an ETag are never cached, so those paths are fetched in full every
        // time.
        var tag = response.Headers.ETag;
        if (tag is null)
            return;
        // Clearing the whole cache keeps it bounded without tracking age, and the next reads for
        // the dropped paths are simply sent without If-None-Match.
        if (_reads.Count >= MaxRememberedReads)
            _reads.Clear();
        _reads[path] = new RememberedRead(tag.ToString(), value);
    }

    // Named causes first; status groups only where the server cannot say more.
    public static string DescribeRecalcRefusal(
        HttpStatusCode status,
        FlopSolveProblem? problem,
        string body
    ) => problem?.Reason switch
    {
        "noDecisions" => "No decisions left on this runout.",
        "lineNotPlayed" => "This line is never played in the solution.",
        "rakeNotSupported" => "Turn and river solves don't support rake yet.",
        "invalidSolveData" => "This spot can't be solved.",
        _ when status == HttpStatusCode.ServiceUnavailable => UnavailableMessage,
        _ => ErrorResponse.ExtractDisplayMessage(body)
    };
}
