using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Belrirel.Results;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Features.Sims.Services;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Hosted <see cref="IFlopSolveService"/>: queues a custom solve on the server, reads its node
/// tree and betting lines back, and cancels a queued or running solve.
/// <para>
/// Submitting is idempotent per attempt. The id is minted once and sent with every retry of the
/// same spot, so a client that timed out after the server had already queued it finds that solve
/// again rather than queueing it twice. A changed spot mints a fresh id.
/// </para>
/// </summary>
public sealed class CloudFlopSolveService : IFlopSolveService, ISolveNodeService, IInvalidatableCache
{
    internal const string SolvesPath = "v3/flop-solves";

    private const string GenericFailureMessage = "Couldn't queue this solve. Try again.";

    public const string NoAccessMessage = "Your current plan doesn't include custom solves.";

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly SolveNodeClient _nodes;

    /// <summary>Solves this client has queued, so the page can be reopened into one without another fetch.</summary>
    private readonly ConcurrentDictionary<Guid, CustomSolve> _solves = new();

    /// <summary>
    /// The attempt that has not reached an answer yet, so a network drop between the request and
    /// the response reuses its id rather than queueing the solve twice. Null once any response
    /// came back.
    /// </summary>
    private (string Config, Guid Id)? _unanswered;

    public CloudFlopSolveService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
        // Node reads go under the same solves path, through the same factory.
        _nodes = new SolveNodeClient(httpClientFactory, SolvesPath);
    }

    public async Task<FlopSolveSubmission> SubmitAsync(SimResolverSetup setup, CancellationToken ct = default)
    {
        // A setup that can't be mapped returns its blocker without sending anything and leaves
        // _unanswered as it was.
        var config = FlopSolveConfigMapper.TryCreate(setup, out var blocker);
        if (config is null)
        {
            return new FlopSolveSubmission(null, blocker);
        }

        // The serialized config is what identifies the spot. The same text reuses the kept id, and
        // any change mints a new one.
        var payload = JsonSerializer.Serialize(config, FlopSolveJsonContext.Default.FlopSolveConfig);
        var solveId = _unanswered is { } attempt && attempt.Config == payload
            ? attempt.Id
            : Guid.NewGuid();
        // This is stored before sending, so any failure before a response arrives keeps the id for
        // the next submit.
        _unanswered = (payload, solveId);

        var client = _httpClientFactory.CreateAuthenticatedClient();

        try
        {
            using var request = ApiHttpRequestBuilder.BuildWithJsonContent(
                SolvesPath,
                HttpMethod.Post,
                new SubmitFlopSolveRequest(solveId, config),
                FlopSolveJsonContext.Default.SubmitFlopSolveRequest,
                ApiRetry.Default);
            using var response = await client.SendAsync(request, ct).ConfigureAwait(false);
            // The body is read before the attempt is cleared, so a drop while reading it still
            // counts as unanswered.
            var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
            // Any status, including a refusal, counts as an answer. Submitting the same spot again
            // after this mints a new id.
            _unanswered = null;

            if (!response.IsSuccessStatusCode)
            {
                return new FlopSolveSubmission(null, DescribeRefusal(response.StatusCode, body));
            }

            // A body of JSON null ends in the JsonException catch and is shown as the generic
            // failure. By then the attempt has already been cleared.
            var view = JsonSerializer.Deserialize(body, FlopSolveJsonContext.Default.FlopSolveView)
                       ?? throw new JsonException("The solve was empty.");
            var solve = new CustomSolve(
                view.Id,
                Poker.Enums.Street.Flop,
                setup.BaseNodeId,
                setup.SourcePokerSimId,
                setup.Board,
                setup,
                ApiRootNodeId: view.RootNodeId);
            // Only a new spot takes its seats from the response. Other solves keep the seats
            // CustomSolve was built with.
            if (setup.IsNewSpot)
            {
                solve = solve.SeatedAt(SolveSeats.HeadsUp, SolveSeats.For(view.Seats, SolveSeats.HeadsUp));
            }

            // Keyed by the solve's own id as built from the response, which is what Reopen is
            // asked for.
            _solves[solve.SolveId] = solve;

            return new FlopSolveSubmission(solve, null);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Only the caller's own cancellation propagates. Other cancellations, such as a client
            // timeout, fall to the next catch and show as a failure.
            throw;
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException or JsonException)
        {
            // Connection lost or reply unreadable: whether the server queued it is unknown. The
            // kept attempt id makes a second submit a replay of this one.
            return new FlopSolveSubmission(null, GenericFailureMessage);
        }
    }

    /// <summary>
    /// Only solves submitted through this instance since the last Invalidate are found. Any other
    /// id gives null.
    /// </summary>
    public CustomSolve? Reopen(Guid solveId)
    {
        return _solves.GetValueOrDefault(solveId);
    }

    public void Invalidate()
    {
        _solves.Clear();
        _nodes.Forget();
        // Dropping the pending attempt means no submit after an invalidate reuses an older id.
        _unanswered = null;
    }

    public Task<Result<FlopSolveListResponse, ApiError>> ListAsync(CancellationToken ct = default)
    {
        return _nodes.ReadAsync(SolvesPath, FlopSolveJsonContext.Default.FlopSolveListResponse, ct);
    }

    public Task<Result<FlopSolveView, ApiError>> GetAsync(Guid solveId, CancellationToken ct = default)
    {
        return _nodes.ReadAsync($"{SolvesPath}/{solveId}", FlopSolveJsonContext.Default.FlopSolveView, ct);
    }

    public Task<Result<FlopSolveConfig, ApiError>> GetConfigAsync(Guid solveId, CancellationToken ct = default)
    {
        return _nodes.ReadAsync($"{SolvesPath}/{solveId}/config", FlopSolveJsonContext.Default.FlopSolveConfig, ct);
    }

    public async Task<Result<FlopSolveView, ApiError>> CancelAsync(Guid solveId, CancellationToken ct = default)
    {
        var client = _httpClientFactory.CreateAuthenticatedClient();
        using var request = ApiHttpRequestBuilder.Build($"{SolvesPath}/{solveId}/cancel", HttpMethod.Post, ApiRetry.None);

        return await client.RequestJsonAsync(request, FlopSolveJsonContext.Default.FlopSolveView, ct).ConfigureAwait(false);
    }

    public async Task<Result<FlopSolveView, ApiError>> RenameAsync(Guid solveId, string label, CancellationToken ct = default)
    {
        var client = _httpClientFactory.CreateAuthenticatedClient();
        using var request = ApiHttpRequestBuilder.BuildWithJsonContent(
            $"{SolvesPath}/{solveId}",
            HttpMethod.Patch,
            new UpdateFlopSolveRequest(label),
            FlopSolveJsonContext.Default.UpdateFlopSolveRequest,
            ApiRetry.None);

        return await client.RequestJsonAsync(request, FlopSolveJsonContext.Default.FlopSolveView, ct).ConfigureAwait(false);
    }

    public Task<Result<SolverNodeResponse, ApiError>> GetNodeAsync(Guid solveId, string nodeId, CancellationToken ct = default)
    {
        return _nodes.GetNodeAsync(solveId, nodeId, ct);
    }

    public Task<Result<SolverNodeData, ApiError>> GetNodeDataAsync(Guid solveId, string nodeId, string position, string include, CancellationToken ct = default)
    {
        return _nodes.GetNodeDataAsync(solveId, nodeId, position, include, ct);
    }

    public Task<Result<FlopSolveRecalcSubmission, ApiError>> SubmitRecalcAsync(Guid solveId, string nodeId, CancellationToken ct = default)
    {
        return _nodes.SubmitRecalcAsync(solveId, nodeId, ct);
    }

    public Task<Result<FlopSolveRecalcJob, ApiError>> GetRecalcAsync(Guid solveId, string jobId, CancellationToken ct = default)
    {
        return _nodes.GetRecalcAsync(solveId, jobId, ct);
    }

    /// <summary>
    /// Turns a refused submit into the line the page shows.
    /// </summary>
    public static string DescribeRefusal(HttpStatusCode status, string body)
    {
        // A 403 always maps to the plan message, whatever the body says.
        if (status == HttpStatusCode.Forbidden)
        {
            return NoAccessMessage;
        }

        if (status == HttpStatusCode.BadRequest)
        {
            // A 400 shows the server's own message when one can be extracted.
            return ErrorResponse.ExtractDisplayMessage(body) ?? "The server couldn't read these settings.";
        }

        // This may be null, in which case a 422 gives the generic line and a 429 gives the busy
        // line.
        var problem = SolveNodeClient.ReadProblem(body);

        // A 429 with reason tooManyActiveSolves and Active 3 reads "You already have 3 solves
        // running". If neither Active nor Limit is sent, the count shows 0.
        return (int)status switch
        {
            (int)HttpStatusCode.UnprocessableEntity => problem?.Reason switch
            {
                "overBudget" => "This spot is too big to solve. Reduce sizes, caps or stack.",
                "emptyTree" => problem.Detail ?? "These sizes produce no betting lines. Add all-in or raise sizes, or lower the bet caps.",
                "treeTooLarge" => problem.Detail ?? "These sizes make too many betting lines. Reduce sizes or caps.",
                "simSpotMismatch" => problem.Detail ?? "That sim has no heads-up flop with these two players there.",
                _ => GenericFailureMessage
            },
            (int)HttpStatusCode.TooManyRequests when problem?.Reason == "tooManyActiveSolves" =>
                $"You already have {problem.Active ?? problem.Limit ?? 0} solves running. Wait for one to finish or cancel it.",
            (int)HttpStatusCode.TooManyRequests => "The estimator is busy. Try again in a few seconds.",
            (int)HttpStatusCode.ServiceUnavailable => "Solving isn't available right now.",
            _ => GenericFailureMessage
        };
    }
}
