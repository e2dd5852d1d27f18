using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Belrirel.Results;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Belrirel.Core.Solving;
using Poker.Enums;
using Belrirel.Ui.Features.Sims.Services;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Solves a turn or river spot in the cloud. A solve starts from one of three places: a library node,
/// a flop solve node or another custom turn solve.
/// </summary>
public sealed partial class CloudTurnRiverSolveService : ICustomSolveService, ISolveNodeService, IInvalidatableCache
{
    private const string SolvesPath = "v3/turn-river-solves";
    private const string LibraryPath = "v3/solver";
    private const string FailureMessage = "Couldn't solve this spot. Try again.";

    private readonly IHttpClientFactory _httpClientFactory;

    private readonly ConcurrentDictionary<Guid, SolveEntry> _solves = new();
    private readonly SolveNodeClient _nodes;
    private readonly SolveNodeClient _libraryNodes;
    private readonly SolveNodeClient _flopSolveNodes;

    public CloudTurnRiverSolveService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
        _nodes = new SolveNodeClient(httpClientFactory, SolvesPath);
        _libraryNodes = new SolveNodeClient(httpClientFactory, LibraryPath);
        _flopSolveNodes = new SolveNodeClient(httpClientFactory, "v3/flop-solves");
    }

    /// <summary>
    /// Submits the solve and polls it to its end.
    /// </summary>
    public async Task<CustomSolve> SolveAsync(SimResolverSetup setup, CustomSolve? continues, CancellationToken ct = default)
    {
        var config = FlopSolveConfigMapper.TryCreateTurnRiver(setup, out var refusal);
        if (config is null)
            throw Failure(setup, new ApiError(ApiErrorKind.BadRequest, refusal));

        // Arm order matters: a flop solve is matched before the street test. A turn continuation
        // submits under the id the parent serves now, not its original id, and keeps the parent's
        // entry so a renewal can rebuild from it. The parent entry is null if that turn solve is
        // not in _solves.
        var (request, parent) = continues switch
        {
            null => (new TurnRiverSolveSubmitRequest(setup.SourcePokerSimId, null, null, setup.BaseNodeId, config), null),
            { IsFlopSolve: true } flop => (new TurnRiverSolveSubmitRequest(null, flop.SolveId, null,
                flop.ToApiNodeId(setup.BaseNodeId), config), null),
            { StartStreet: Street.Turn } turn => (new TurnRiverSolveSubmitRequest(null, null, GetServingSolveId(turn.SolveId),
                turn.ToApiNodeId(setup.BaseNodeId), config),
                _solves.GetValueOrDefault(turn.SolveId)),
            _ => throw new NotSupportedException("A turn or river solve starts from the library sim, a flop solve or a custom turn solve.")
        };

        var view = await SolveToEndAsync(setup, request, parent, ct).ConfigureAwait(false);

        var solve = new CustomSolve(view.Id, setup.StartStreet, setup.BaseNodeId, setup.SourcePokerSimId,
            setup.Board, setup, Continues: continues, ApiRootNodeId: view.RootNodeId);
        // Keyed by the first view's id, which stays the caller's SolveId even after renewals
        // change ApiId.
        _solves[solve.SolveId] = new SolveEntry(solve, request, view, parent);
        return solve;
    }

    /// <summary>
    /// Only solves submitted in this session can be reopened.
    /// </summary>
    public Task<CustomSolve?> ReopenAsync(Guid solveId, CancellationToken ct = default)
        => Task.FromResult<CustomSolve?>(_solves.TryGetValue(solveId, out var entry) ? entry.Solve : null);

    public void Invalidate()
    {
        // After this, ReopenAsync returns null for every earlier solve, and reads pass ids through
        // unrenewed. Each node client's cache is cleared too.
        _solves.Clear();
        _nodes.Forget();
        _libraryNodes.Forget();
        _flopSolveNodes.Forget();
    }

    /// <summary>
    /// One flow-tree node of a cloud turn/river solve, read through the host's flow-node endpoints.
    /// </summary>
    public Task<Result<SolverNodeResponse, ApiError>> GetNodeAsync(Guid solveId, string nodeId, CancellationToken ct = default)
        => ReadSolveAsync<SolverNodeResponse>(solveId, apiId => _nodes.GetNodeAsync(apiId, nodeId, ct), ct);

    public Task<Result<SolverNodeData, ApiError>> GetNodeDataAsync(Guid solveId, string nodeId, string? position, string? include, CancellationToken ct = default)
        => ReadSolveAsync<SolverNodeData>(solveId, apiId => _nodes.GetNodeDataAsync(apiId, nodeId, position, include, ct), ct);

    /// <summary>
    /// Reads against the id the solve currently answers under. A read that finds the solve gone renews it
    /// and reads again under the renewed id.
    /// </summary>
    private async Task<Result<T, ApiError>> ReadSolveAsync<T>(Guid solveId,
        Func<Guid, Task<Result<T, ApiError>>> read, CancellationToken ct)
    {
        // A solve not submitted this session, or dropped by Invalidate, is read under the given id
        // with no renewal.
        if (!_solves.TryGetValue(solveId, out var entry))
            return await read(solveId).ConfigureAwait(false);

        var apiId = entry.ApiId;
        var result = await read(apiId).ConfigureAwait(false);
        // A renewal may have swapped the serving id while this read was in flight. The result then
        // came from the retired solve, so it is read again under the current id.
        if (!result.IsError) return entry.ApiId == apiId ? result : await read(entry.ApiId).ConfigureAwait(false);
        if (!IsGone(result.Error)) return result;

        // The id that failed is passed in, so a renewal that already replaced it is reused instead
        // of repeated.
        var (renewedId, renewalError) = await RenewAsync(entry, apiId, ct).ConfigureAwait(false);
        return renewedId is { } id ? await read(id).ConfigureAwait(false) : renewalError!;
    }

    public Task<Result<FlopSolveRecalcSubmission, ApiError>> SubmitRecalcAsync(Guid solveId, string nodeId, CancellationToken ct = default)
        => ReadSolveAsync<FlopSolveRecalcSubmission>(solveId, apiId => _nodes.SubmitRecalcAsync(apiId, nodeId, ct), ct);

    public Task<Result<FlopSolveRecalcJob, ApiError>> GetRecalcAsync(Guid solveId, string jobId, CancellationToken ct = default)
        => ReadSolveAsync<FlopSolveRecalcJob>(solveId, apiId => _nodes.GetRecalcAsync(apiId, jobId, ct), ct);

    /// <summary>The identity the host answers under now - renewed if it said 404 since the request.</summary>
    public Guid GetServingSolveId(Guid solveId) => _solves.TryGetValue(solveId, out var entry) ? entry.ApiId : solveId;

    /// <summary>
    /// A 404 with a solveNotFound refusal marks a solve the host no longer keeps, which this service can
    /// renew from the request it retained.
    /// </summary>
    public static bool IsGone(ApiError error) =>
        error.StatusCode == HttpStatusCode.NotFound && SolveRefusal.Of(error)?.Reason == "solveNotFound";

    /// <summary>
    /// Renews a gone solve exactly once however many calls found it gone together, then settles on the id
    /// the next request answered under. The id is swapped in before the solve is released, so a caller
    /// queued behind this one re-reads against it rather than submitting a second renewal.
    /// </summary>
    private async Task<(Guid? NewId, ApiError? Error)> RenewAsync(SolveEntry entry, Guid goneApiId, CancellationToken ct)
    {
        await entry.Renewal.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            // Another caller renewed this solve while we waited on the gate. Reuse its id rather
            // than submitting the request a second time.
            if (entry.ApiId != goneApiId) return (entry.ApiId, null);
            var renewed = await SolveToEndAsync(entry.Solve.Setup, entry.Request, entry.Parent, ct).ConfigureAwait(false);
            // Swapped in before the finally releases the gate, so a caller queued on Renewal sees
            // the new ApiId at the check above.
            entry.Serving = renewed;
            // Drops cached nodes of the retired id. Entries under the new id are not touched.
            _nodes.Forget(goneApiId);
            return (renewed.Id, null);
        }
        catch (SolverLoadException thrown) when (thrown.ApiError is { } error)
        {
            return (null, error);
        }
        finally
        {
            entry.Renewal.Release();
        }
    }

    /// <summary>
    /// Submits the request and polls the solve until it completes or fails.
    /// </summary>
    private async Task<TurnRiverSolveView> SolveToEndAsync(SimResolverSetup setup,
        TurnRiverSolveSubmitRequest request, SolveEntry? parent, CancellationToken ct)
    {
        var view = await SubmitAsync(setup, request, parent, ct).ConfigureAwait(false);
        int failedPolls = 0;
        ApiError? cause = null;

        while (view.Status != "completed")
        {
            if (view.Status == "failed")
                throw Failure(setup, new ApiError(ApiErrorKind.Server, view.Error ?? FailureMessage));

            // Any status other than completed or failed waits. The delay comes from the server's
            // hint and the last poll error.
            await Task.Delay(SolveNodeClient.PollDelay(view.PollAfterMs, cause), ct).ConfigureAwait(false);

            var polled = await _nodes.ReadAsync(
                $"{SolvesPath}/{view.Id}",
                TurnRiverSolveJsonContext.Default.TurnRiverSolveView, ct).ConfigureAwait(false);
            // A good poll resets both the failure count and the delay cause, so only consecutive
            // failures count toward giving up.
            if (!polled.IsError) { view = polled.Value; cause = null; failedPolls = 0; continue; }

            // A cancelled poll ends the solve as cancellation, not as a solve failure.
            if (polled.Error.Kind == ApiErrorKind.ClientCanceled)
                throw new OperationCanceledException(polled.Error.Details, ct);
            // PollAgain takes the failure count by ref and decides whether this error ends
            // polling. The error then shapes the next delay.
            if (!SolveNodeClient.PollAgain(polled.Error, ref failedPolls))
                throw Failure(setup, polled.Error);
            cause = polled.Error;
        }

        return view;
    }

    /// <summary>
    /// Renews the parent solve or fails with the renewal's own error.
    /// </summary>
    private async Task<Guid> RenewParentAsync(SimResolverSetup setup, SolveEntry parent, Guid goneParentId, CancellationToken ct)
    {
        var (id, error) = await RenewAsync(parent, goneParentId, ct).ConfigureAwait(false);
        // RenewAsync returns either an id or an error, so the fallback only covers the nullable
        // type.
        return id ?? throw Failure(setup, error ?? new ApiError(ApiErrorKind.Server, FailureMessage));
    }

    /// <summary>
    /// One narrowing POST. Exactly one of the pair is non-null on success: the view, or the turn node whose
    /// recalculation the server named and withheld.
    /// </summary>
    private async Task<(TurnRiverSolveView? View, string? PrerequisiteNodeId)> PostAsync(
        SimResolverSetup setup, TurnRiverSolveSubmitRequest request, CancellationToken ct)
    {
        var client = _httpClientFactory.CreateAuthenticatedClient();
        try
        {
            using var httpRequest = ApiHttpRequestBuilder.BuildWithJsonContent(
                SolvesPath, HttpMethod.Post, request, TurnRiverSolveJsonContext.Default.TurnRiverSolveSubmitRequest);
            using var response = await client.SendAsync(httpRequest, ct).ConfigureAwait(false);
            var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                // A refusal that names a turn node to recalculate is handled by this service, not the UI.
                var problem = SolveNodeClient.ReadProblem(body);
                // A named prerequisite node is returned rather than thrown, so the caller can
                // recalculate it and retry.
                if (problem?.PrerequisiteNodeId is { } node)
                    return (null, node);
                var message = SolveNodeClient.DescribeRecalcRefusal(response.StatusCode, problem, body) ?? FailureMessage;
                var refusal = SolveRefusal.From(problem);
                throw Failure(setup, StatusCodeMapper.ToError(response, message, refusal));
            }
            // A body of JSON null deserializes to null and is reported as a schema violation.
            var view = JsonSerializer.Deserialize(body, TurnRiverSolveJsonContext.Default.TurnRiverSolveView)
                ?? throw new JsonException("The solve was empty.");
            return (view, null);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
        {
            throw Failure(setup, new ApiError(ApiErrorKind.Network, FailureMessage, null, null, ex));
        }
        catch (JsonException ex)
        {
            throw Failure(setup, new ApiError(ApiErrorKind.Serialization, FailureMessage, null, null, ex));
        }
    }

    /// <summary>
    /// Recalculates the turn node the server named as a prerequisite, on the flop solve or the library sim
    /// the request starts from, and waits for that job to finish.
    /// </summary>
    private async Task SolveTurnAsync(SimResolverSetup setup, TurnRiverSolveSubmitRequest request,
        string turnNodeId, CancellationToken ct)
    {
        // A flop solve id takes precedence. Otherwise the request must carry a PokerSimId, which
        // holds for library starts but not for turn continuations.
        var (spot, spotId) = request.FlopSolveId is { } flopSolveId
            ? (_flopSolveNodes, flopSolveId)
            : (_libraryNodes, request.PokerSimId!.Value);

        var submission = Unwrap(setup, await spot.SubmitRecalcAsync(spotId, turnNodeId, ct).ConfigureAwait(false));
        // A submission without a job cannot be awaited, so it counts as a failed solve.
        if (submission.Job is not { } job)
            throw Failure(setup, new ApiError(ApiErrorKind.Server, FailureMessage));

        await spot.AwaitRecalcAsync(spotId, job, error => Failure(setup, error), ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the value, or throws: a cancelled call as cancellation, any other error as a solve failure.
    /// </summary>
    private static T Unwrap<T>(SimResolverSetup setup, Result<T, ApiError> result)
    {
        if (result.IsError)
        {
            if (result.Error.Kind == ApiErrorKind.ClientCanceled)
                throw new OperationCanceledException(result.Error.Details);
            throw Failure(setup, result.Error);
        }
        return result.Value;
    }

    /// <summary>
    /// Any start street other than River is tagged as a turn solve.
    /// </summary>
    private static SolverLoadException Failure(SimResolverSetup setup, ApiError error) =>
        new(error.Details, error)
        {
            Operation = setup.StartStreet == Street.River ? SolverLoadOperation.RiverRecalc : SolverLoadOperation.TurnRecalc,
            NodeId = setup.BaseNodeId,
            PokerSimId = setup.SourcePokerSimId,
        };

    /// <summary>
    /// A solve this service submitted, with the request that rebuilds it and the view it currently answers
    /// under. Renewal is a gate one request crosses at a time.
    /// </summary>
    private sealed class SolveEntry(CustomSolve solve, TurnRiverSolveSubmitRequest request, TurnRiverSolveView serving, SolveEntry? parent)
    {
        public CustomSolve Solve { get; } = solve;
        public TurnRiverSolveSubmitRequest Request { get; } = request;

        /// <summary>The entry of the solve this one continues from, if any.</summary>
        public SolveEntry? Parent { get; } = parent;

        public TurnRiverSolveView Serving { get; set; } = serving;
        public Guid ApiId => Serving.Id;
        /// <summary>
        /// Capacity one: at most one renewal per entry runs at a time.
        /// </summary>
        public SemaphoreSlim Renewal { get; } = new(1, 1);
    }
}
