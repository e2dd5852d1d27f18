/*
 * Resolves a public node id to a solver tree that can answer it, caching one preflop, one flop,
 * one turn and one river solver along with the public id prefix each one covers. GetSolver holds a
 * one-slot semaphore while it reads the street. It then returns the preflop tree, or loads the
 * flop tree for the id's preflop line and flop and tries cloud on-demand recalc, river recalc and
 * turn recalc in that order. Turn and river trees start from ranges, pot and stack read at the
 * parent node of the tier above, so the flop tree and SuitMask must be current first.
 */
using System.Net;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Scripting;
using Poker.Solvers.UniversalSolver.Solvers;
using Belrirel.Results;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using static Poker.Solvers.Upi.Helpers;
using static Poker.PokerHelper;
using Serilog;

namespace Belrirel.Core.Solving;

/// <summary>
/// Only GetSolver takes _solverStateLock; the other public members read and write the cached fields
/// without holding it.
/// </summary>
public class SolverState : IDisposable
{
    /// <summary>
    /// Replaced by SetOptions; GetSolver and the recalc paths read it on every call, so a change
    /// steers the next lookup without evicting cached trees.
    /// </summary>
    public BelrirelSolverOptions SolverOptions { get; private set; }

    /// <summary>
    /// The preflop factory serves LucPre sims. The postflop factory serves flop trees, stored turn
    /// segments, river cloud recalcs and on-demand recalcs. The internal setter lets code in the
    /// same assembly supply another IUniversalSolver.
    /// </summary>
    internal Func<IUniversalSolver> LucPreflopSolverFactory { get; set; } = () => new LucPreflopSolver();
    internal Func<IUniversalSolver> LucPostflopSolverFactory { get; set; } = () => new LucPostflopSolver();

    /// <summary>
    /// Created once from the factory in the constructor; opens the preflop, postflop, river cloud
    /// and on-demand load inputs.
    /// </summary>
    public readonly ISimManager SimManager;
    /// <summary>
    /// Maps between the suits of the requested public flop and the suits of the stored flop. It is
    /// regenerated only when a new flop tree loads and is applied to every internal node id and
    /// board.
    /// </summary>
    public SuitMask SuitMask { get; private set; } = new();
    /// <summary>
    /// Receives progress from local script solves and from the on-demand recalc callback.
    /// </summary>
    public Progress<float> RecalcProgress { get; private set; } = new();

    private readonly ILogger _logger;
    /// <summary>
    /// One slot, so only one GetSolver call at a time can load or swap solvers.
    /// </summary>
    private readonly SemaphoreSlim _solverStateLock = new(1, 1);
    /// <summary>
    /// Each tier is disposed when a new solver replaces it and again in Dispose.
    /// </summary>
    private IUniversalSolver? _preflopSolver = null;
    private IUniversalSolver? _postflopSolver = null;
    /// <summary>
    /// Public id prefix, through the flop cards, that the cached flop tree covers; empty until a
    /// flop tree loads.
    /// </summary>
    private string _postflopPublicBaseNodeId = "";
    /// <summary>
    /// Postflop sim of the loaded flop tree; supplies blinds, rake, table size, straddle and
    /// preflop line to the turn and river tiers.
    /// </summary>
    private PostflopSimInfo? _currentPostflopSimInfo = null;
    private const string SubscriptionRequiredMessage =
        "Subscription required to access this simulation";
    // Root postflop load input, kept so postflop segments can be loaded
    // without reopening the sim through SimManager.
    private LucPostflopLoadInput? _postflopRootLoadInput = null;
    /// <summary>
    /// The turn tier holds a locally solved script, a segment read from the stored sim, or an
    /// on-demand cloud result; its base is the public prefix through the turn card.
    /// </summary>
    private IUniversalSolver? _turnSolver = null;
    private string _turnPublicBaseNodeId = "";
    private bool _turnWasLocallyRecalculated = false;
    // True when the current turn solver came from an on-demand recalc.
    private bool _turnWasOnDemand = false;
    // Recalc configuration captured with the on-demand turn solve; the river
    // on-demand solve falls back to it when no configuration is set.
    private RecalcConfiguration? _turnOnDemandRecalcConfig = null;
    /// <summary>
    /// _riverWasExplicitOnDemand records whether UseOnDemandRecalc was on when an on-demand river
    /// tree was built, so a tree from one mode is not reused under the other.
    /// </summary>
    private IUniversalSolver? _riverSolver = null;
    private bool _riverWasExplicitOnDemand = false;
    /// <summary>
    /// Set by GetSolver to the solver it returns. The Is*Solver checks compare references, so when
    /// CurrentSolver and a tier are both null that check is true.
    /// </summary>
    public IUniversalSolver? CurrentSolver { get; set; }
    public PokerSim PokerSim { get; }
    /// <summary>
    /// One-shot flag: the next turn, river or on-demand lookup skips its cache and rebuilds,
    /// clearing the flag as it does.
    /// </summary>
    public bool ForceRecalcOneTime { get; set; } = false;
    /// <summary>
    /// True while a local script solve runs.
    /// </summary>
    public bool IsRecalculating { get; private set; } = false;
    public bool IsPreflopSolver => CurrentSolver == _preflopSolver;
    public bool IsPostflopSolver => CurrentSolver == _postflopSolver;
    public bool IsTurnSolver => CurrentSolver == _turnSolver;
    public bool IsRiverSolver => CurrentSolver == _riverSolver;

    /// <summary>
    /// Prefix of the public ids covered by CurrentSolver, or r:0 for the preflop tree. With nothing
    /// loaded, CurrentSolver and _postflopSolver are both null, so the first branch returns the
    /// empty flop base.
    /// </summary>
    public string PublicBaseNodeId
    {
        get
        {
            _ = CurrentSolver;

            if (CurrentSolver == _postflopSolver)
            {
                return _postflopPublicBaseNodeId;
            }

            if (CurrentSolver == _turnSolver)
            {
                return _turnPublicBaseNodeId;
            }

            if (CurrentSolver == _riverSolver)
            {
                return _riverPublicBaseNodeId;
            }

            return "r:0";
        }
    }
    private string _riverPublicBaseNodeId = "";

    /// <summary>
    /// Preflop small blind in chips
    /// </summary>
    public float PreflopSbInChips { get; set; }
    /// <summary>
    /// Preflop big blind in chips
    /// </summary>
    public float PreflopBbInChips { get; set; }
    /// <summary>
    /// Bb in chips of the sim
    /// </summary>
    public float PostflopBbInChips { get; set; }
    /// <summary>
    /// Per-player ante in chips
    /// </summary>
    public float Ante { get; set; }

    /// <summary>
    /// SimManager is created here, once per state; no solver loads until GetSolver is called.
    /// </summary>
    public SolverState(PokerSim pokerSim, ISimManagerFactory simManagerFactory,
        BelrirelSolverOptions solverOptions, ILogger logger)
    {
        SolverOptions = solverOptions;
        SimManager = simManagerFactory.Create();
        PokerSim = pokerSim;
        _logger = logger;
    }

    /// <summary>
    /// Swaps the options only; cached solvers stay, and the new values apply from the next
    /// GetSolver call.
    /// </summary>
    public void SetOptions(BelrirelSolverOptions options)
    {
        SolverOptions = options;
    }

    /// <summary>
    /// Maps a public id into the deepest tier whose base it starts with, checking river, then turn,
    /// then flop, so nested bases resolve to the longest. With base B, B:c:b30 becomes r:0::c:b30,
    /// then r:0:c:b30, and B alone trims to r:0. SuitMask then rewrites the suits. An id matching
    /// no base, such as a preflop id, is returned unchanged.
    /// </summary>
    public string ConvertPublicNodeIdToInternalNodeId(string publicNodeId)
    {
        if (!string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) &&
            publicNodeId.StartsWith(_riverPublicBaseNodeId))
        {
            var converted = publicNodeId
                .Replace(_riverPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');

            return SuitMask.ToInternalNodeId(converted);
        }

        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.StartsWith(_turnPublicBaseNodeId))
        {
            var converted = publicNodeId
                .Replace(_turnPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');

            return SuitMask.ToInternalNodeId(converted);
        }

        if (!string.IsNullOrWhiteSpace(_postflopPublicBaseNodeId) &&
            publicNodeId.StartsWith(_postflopPublicBaseNodeId))
        {
            var converted = publicNodeId
                .Replace(_postflopPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');

            return SuitMask.ToInternalNodeId(converted);
        }

        return publicNodeId;
    }
    
    /// <summary>
    /// Returns the solver for a public node id and makes it CurrentSolver. A failure carrying an
    /// ApiError becomes a SolverLoadException, worded for subscription on 401, 402 and 403; other
    /// exceptions from the loaders propagate as thrown.
    /// </summary>
    public async Task<IUniversalSolver> GetSolver(string publicNodeId,
        CancellationToken token)
    {
        // Waited outside the try, so a canceled wait throws without releasing a slot it never
        // took.
        await _solverStateLock.WaitAsync(token).ConfigureAwait(false);
        try
        {
            var street = NodeId.GetStreet(publicNodeId.AsSpan());

            // Tracks the most recent failed tier so the final throw reports that tier's error.
            ApiError? lastError = null;
            var lastOperation = SolverLoadOperation.Unknown;

            // A flop, turn or river id on a sim with no postflop sims is rejected before any load.
            if (street >= Street.Flop && PokerSim.PostflopSimInfos.Count == 0)
            {
                _logger.Error("Trying to access a postflop sim from {PokerSimId} at {NodeId} that doesn't exist",
                    PokerSim.Id, publicNodeId);
                throw new InvalidOperationException("No postflop sim found");
            }
            
            if (street == Street.Preflop)
            {
                var preflopResult = await GetPreflopSolver(token).ConfigureAwait(false);
                if (!preflopResult.IsError)
                {
                    CurrentSolver = preflopResult.Value;
                    return CurrentSolver;
                }

                throw CreateLoadException(
                    preflopResult.Error,
                    SolverLoadOperation.PreflopSim,
                    publicNodeId);
            }

            // False means the id is a flop node or lies in the stored flop tree, so the flop tree
            // alone answers it.
            if (await NeedsRecalcSolver(publicNodeId, token).ConfigureAwait(false) == false)
            {
                var postflopResult = await GetPostflopSolver(publicNodeId, token).ConfigureAwait(false);
                if (!postflopResult.IsError)
                {
                    CurrentSolver = postflopResult.Value;
                    return CurrentSolver;
                }

                throw CreateLoadException(
                    postflopResult.Error,
                    SolverLoadOperation.PostflopSim,
                    publicNodeId,
                    "Subscription required to download more postflop simulations");
            }
            
            // The turn and river tiers read the flop tree of this node's flop and preflop line.
            var flopResult = await GetPostflopSolver(publicNodeId, token).ConfigureAwait(false);
            if (flopResult.IsError)
            {
                throw CreateLoadException(
                    flopResult.Error,
                    SolverLoadOperation.PostflopSim,
                    publicNodeId,
                    "Subscription required to download more postflop simulations");
            }

            // After GetPostflopSolver call, it should be impossible for _currentPostflopSimInfo to be null
            if (_currentPostflopSimInfo == null)
            {
                // If the token is already canceled, cancellation is thrown instead of logging the
                // error.
                token.ThrowIfCancellationRequested();
                _logger.Error("Postflop SimInfo was null for {PokerSimId} at {NodeId}",
                    PokerSim.Id, publicNodeId);
                throw new InvalidOperationException("Postflop SimInfo is null");
            }

            // Turn and river nodes go to the cloud on-demand recalc first when it is enabled
            // (or when a default river follows an on-demand turn). This must run before the
            // storage-location gate below, otherwise such nodes would be recalculated locally.
            if (street >= Street.Turn
                && (SolverOptions.UseOnDemandRecalc || ShouldUseOnDemandForDefaultRiver(street)))
            {
                // A paywall failure is thrown at once. Any other failure stays in lastError, and
                // when on-demand ran only through ShouldUseOnDemandForDefaultRiver, the river and
                // turn branches below can still answer.
                var onDemandResult = await GetOnDemandRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                if (!onDemandResult.IsError)
                {
                    CurrentSolver = onDemandResult.Value;
                    return CurrentSolver;
                }

                lastError = onDemandResult.Error;
                lastOperation = SolverLoadOperation.OnDemandRecalc;

                if (IsPaywallError(lastError))
                {
                    throw CreateLoadException(lastError, lastOperation, publicNodeId, SubscriptionRequiredMessage);
                }
            }

            // It should be possible to skip this storage location check because UseOnDemandRecalc
            // is checked just before this, except that we need to fallback to local recalc if
            // storage is cloud and on demand recalc fails so we can't so easily skip this check
            var storageLocation = _currentPostflopSimInfo.StorageLocation;
            // Checks the flop sim's StorageLocation. With UseOnDemandRecalc on, this and the turn
            // branch are both skipped, so an on-demand failure is thrown from lastError.
            if (!SolverOptions.UseOnDemandRecalc && street == Street.River
                && (storageLocation == StorageLocation.Cloud || SolverOptions.UseRecalcOnRiver))
            {
                var riverResult = await GetRiverRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                if (!riverResult.IsError)
                {
                    CurrentSolver = riverResult.Value;
                    return CurrentSolver;
                }

                lastError = riverResult.Error;
                lastOperation = SolverLoadOperation.RiverRecalc;

                if (IsPaywallError(lastError))
                {
                    throw CreateLoadException(lastError, lastOperation, publicNodeId, SubscriptionRequiredMessage);
                }
            }

            // Turn recalc also serves river ids when the river branch did not run, as on a locally
            // stored sim without UseRecalcOnRiver. It is skipped after a failed river recalc so
            // that error is the one reported.
            if (!SolverOptions.UseOnDemandRecalc && street >= Street.Turn
                && lastOperation != SolverLoadOperation.RiverRecalc)
            {
                var turnResult = await GetTurnRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                if (!turnResult.IsError)
                {
                    CurrentSolver = turnResult.Value;
                    return CurrentSolver;
                }

                lastError = turnResult.Error;
                lastOperation = SolverLoadOperation.TurnRecalc;

                if (IsPaywallError(lastError))
                {
                    throw CreateLoadException(lastError, lastOperation, publicNodeId, SubscriptionRequiredMessage);
                }
            }

            // Throws the error of the last branch tried.
            if (lastError is not null)
            {
                throw CreateLoadException(lastError, lastOperation, publicNodeId, SubscriptionRequiredMessage);
            }

            // For turn and river ids some branch always runs and sets lastError on failure, so
            // only an id that GetStreet places on the flop but NeedsRecalcSolver flagged reaches
            // here.
            _logger.Error("No solver located for the current node: {PokerSimId} at {NodeId}",
                PokerSim.Id, publicNodeId);
            throw new NotSupportedException("No solver located for the current node");
        }
        finally
        {
            _solverStateLock.Release();
        }
    }

    /// <summary>
    /// Unauthorized, PaymentRequired and Forbidden count as paywall errors; a null error does not.
    /// </summary>
    private static bool IsPaywallError(ApiError error)
    {
        return error?.StatusCode is HttpStatusCode.Unauthorized
            or HttpStatusCode.PaymentRequired
            or HttpStatusCode.Forbidden;
    }

    private static bool IsClientCancellation(ApiError error)
    {
        return error.Kind == ApiErrorKind.ClientCanceled;
    }

    /// <summary>
    /// Builds the exception for a failed load. Paywall and client-canceled errors are returned
    /// unlogged. A rate-limit error logs a warning, and anything else logs an error with its kind,
    /// status and details.
    /// </summary>
    private SolverLoadException CreateLoadException(ApiError error, SolverLoadOperation operation, string publicNodeId,
        string paywallMessage = SubscriptionRequiredMessage)
    {
        var exception = new SolverLoadException(
            IsPaywallError(error) ? paywallMessage : "Failed to load solver",
            error)
        {
            Operation = operation,
            NodeId = publicNodeId,
            PokerSimId = PokerSim.Id
        };

        if (IsPaywallError(error) || IsClientCancellation(error))
        {
            return exception;
        }

        if (exception.IsRateLimitError())
        {
            _logger.Warning("Rate limited during {Operation} for {PokerSimId} at {NodeId}",
                operation, PokerSim.Id, publicNodeId);
        }
        else
        {
            _logger.Error(error.Exception, "Failed to load solver during {Operation} for {PokerSimId} at {NodeId}: {Kind} {StatusCode} {Details}",
                operation, PokerSim.Id, publicNodeId, error.Kind, error.StatusCode, error.Details);
        }

        return exception;
    }
    
    /// <summary>
    /// Street comes from counting card tokens in the id. True for an id containing the cached turn
    /// base, any turn or river id under on-demand or the matching recalc option, and turn or river
    /// ids with no flop tree loaded. Otherwise the id is looked up in the flop tree from the
    /// previous call, and true means the node is absent.
    /// </summary>
    private async Task<bool> NeedsRecalcSolver(string publicNodeId, CancellationToken token)
    {
        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.Contains(_turnPublicBaseNodeId))
        {
            // Node is inside the dedicated turn recalc tree.
            return true;
        }
        
        var street = GetStreetFromCardCount(CARD_REGEX.Matches(publicNodeId).Count);
        
        if (street == Street.Flop)
        {
            // We already know we don't have any flops
            return false;
        }
        if (street >= Street.Turn && SolverOptions.UseOnDemandRecalc)
        {
            return true;
        }
        if (street == Street.Turn && SolverOptions.UseRecalcOnTurn)
        {
            return true;
        }
        if (street == Street.River && SolverOptions.UseRecalcOnRiver)
        {
            return true;
        }
        
        // This should only be none for preflop simulations
        if (_postflopSolver == null)
        {
            return true;
        }

        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        return await _postflopSolver.TryGetNode(internalNodeId, token).ConfigureAwait(false) == null;
    }

    /// <summary>
    /// True for a river id after an on-demand turn once the option has been turned off, provided
    /// that turn's configuration was captured. Such rivers stay on the on-demand path, and
    /// BuildOnDemandBettingConfig falls back to the captured configuration.
    /// </summary>
    private bool ShouldUseOnDemandForDefaultRiver(Street street)
    {
        return street == Street.River
            && _turnWasOnDemand
            && !SolverOptions.UseOnDemandRecalc
            && _turnOnDemandRecalcConfig is not null;
    }

    /// <summary>
    /// Build a load input for a postflop segment, derived from the stored root
    /// postflop load input. The lookupKey selects which segment is read.
    /// </summary>
    private LucPostflopLoadInput CreatePostflopSegmentLoadInput(string lookupKey)
    {
        // GetPostflopSolver stores the root with an as-cast, so it is null when the flop input was
        // not a LucPostflopLoadInput.
        if (_postflopRootLoadInput is null)
        {
            throw new InvalidOperationException("No postflop root load input is available.");
        }

        // Keeps the root's source and every load-info field; only the lookup key differs.
        return new LucPostflopLoadInput(
            _postflopRootLoadInput.Source,
            lookupKey,
            new SolverLoadInfo(
                _postflopRootLoadInput.LoadInfo.SimInfoId,
                _postflopRootLoadInput.LoadInfo.FileType,
                _postflopRootLoadInput.LoadInfo.IsPreflop,
                _postflopRootLoadInput.LoadInfo.TableSize,
                _postflopRootLoadInput.LoadInfo.ActivePlayerPositions,
                _postflopRootLoadInput.LoadInfo.BigBlindInChips));
    }

    /// <summary>
    /// Walks the exception and its InnerException chain and takes the first non-null ApiError
    /// exposed through IHasApiError.
    /// </summary>
    private static bool TryExtractApiError(Exception exception, out ApiError apiError)
    {
        for (var current = exception; current is not null; current = current.InnerException)
        {
            if (current is IHasApiError { ApiError: not null } hasApiError)
            {
                apiError = hasApiError.ApiError;
                return true;
            }
        }

        apiError = null!;
        return false;
    }

    /// <summary>
    /// Takes ownership of solver: any exception from LoadSim or afterLoad disposes it. An ApiError
    /// in the exception chain becomes the error result. Anything else, cancellation included unless
    /// it carries an ApiError, is rethrown.
    /// </summary>
    private static async Task<Result<IUniversalSolver, ApiError>> LoadSolver(
        IUniversalSolver solver,
        SolverLoadInput loadInput,
        CancellationToken token,
        Func<IUniversalSolver, CancellationToken, Task>? afterLoad = null)
    {
        try
        {
            await solver.LoadSim(loadInput, token).ConfigureAwait(false);
            if (afterLoad is not null)
            {
                await afterLoad(solver, token).ConfigureAwait(false);
            }

            return new Result<IUniversalSolver, ApiError>(solver);
        }
        catch (Exception exception)
        {
            solver.Dispose();
            if (TryExtractApiError(exception, out var apiError))
            {
                return apiError;
            }

            throw;
        }
    }

    /// <summary>
    /// Sets the preflop blinds and ante together with the tree.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetPreflopSolver(CancellationToken token)
    {
        // Without a dedicated preflop sim, the preflop tree is built from the
        // preflop lines of the postflop sims.
        if (PokerSim.PreflopSimInfo is null)
        {
            // A new PreflopTreeSolver is built on every call in this branch, with no cache check.
            // First below throws when there are no postflop sims.
            var preflopLines = PokerSim.PostflopSimInfos.Select(sim => sim.PreflopLine).ToList();
            // Blinds, ante and starting stacks come from the first postflop sim alone.
            var firstPostflop = PokerSim.PostflopSimInfos.First();
            var preflopSbInChips = firstPostflop.SmallBlind;
            var preflopBbInChips = firstPostflop.BigBlind;
            var startingStacksInBb = firstPostflop.StartingStacksInBb;
            var preflopAnte = firstPostflop.Ante;

            var preflopSolver = new PreflopTreeSolver(
                preflopLines,
                PokerSim.TableSize,
                preflopSbInChips,
                preflopBbInChips,
                preflopAnte,
                startingStacksInBb,
                StraddleType.None);

            _preflopSolver = preflopSolver;
            PreflopSbInChips = preflopSbInChips;
            PreflopBbInChips = preflopBbInChips;
            Ante = preflopAnte;
            return new Result<IUniversalSolver, ApiError>(_preflopSolver);
        }

        // A loaded preflop sim is kept for the life of the state.
        if (_preflopSolver != null)
        {
            return new Result<IUniversalSolver, ApiError>(_preflopSolver);
        }

        var fileType = PokerSim.PreflopSimInfo.FileType;
        
        // Chosen by file type before the sim is opened; LucPost and Tree types are rejected for
        // preflop.
        var solver = fileType switch
        {
            SimFileType.LucPre => LucPreflopSolverFactory(),
            SimFileType.PioSolver => new UpiSolver(SolverOptions.PioSolverExePath,
                fileType),
            SimFileType.JeSolver => new UpiSolver(SolverOptions.JesolverExePath,
                fileType),
            SimFileType.LucPost => throw new InvalidOperationException("BelrirelPost is not a valid solver for preflop"),
            SimFileType.Tree => throw new InvalidOperationException("NodeIdTree is not a valid solver for preflop"),
            _ => throw new InvalidOperationException("No solvers for this file type")
        };
        // An error from opening the sim is returned as is.
        var preflopLoadInputResult = await SimManager.OpenPreflopSim(PokerSim.PreflopSimInfo!, SolverOptions.FeatureContext, token).ConfigureAwait(false);
        if (preflopLoadInputResult.IsError)
        {
            return preflopLoadInputResult.Error;
        }

        var preflopSolverResult = await LoadSolver(solver, preflopLoadInputResult.Value, token).ConfigureAwait(false);
        if (preflopSolverResult.IsError)
        {
            return preflopSolverResult.Error;
        }

        _preflopSolver = preflopSolverResult.Value;
        PreflopSbInChips = PokerSim.PreflopSimInfo!.SmallBlind;
        PreflopBbInChips = PokerSim.PreflopSimInfo!.BigBlind;
        Ante = PokerSim.PreflopSimInfo!.Ante;
        return new Result<IUniversalSolver, ApiError>(_preflopSolver);
    }
    
    /// <summary>
    /// Loads or reuses the flop tree for the id's preflop line and flop. If the id reads preflop
    /// line L, one separator, flop F and the rest, then flopIndex is L.Length + 1, preflopNodeId is
    /// L, and the new base is L, the separator and F.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetPostflopSolver(string publicNodeId,
        CancellationToken token)
    {
        var cards = NodeId.GetBoardCards(publicNodeId);
        var publicRequestedFlop = string.Join("", cards.Take(3));
        var flopIndex = publicNodeId.IndexOf(publicRequestedFlop, StringComparison.Ordinal);
        // Drops the separator before the flop.
        var preflopNodeId = publicNodeId[..(flopIndex - 1)];
        
        // First throws when no postflop sim has this preflop line.
        var simInfo = PokerSim.PostflopSimInfos.First(s => s.PreflopLine == preflopNodeId);
        // Reused only for the same sim and an id inside the cached base.
        if (_postflopSolver != null &&
            simInfo.Id == _currentPostflopSimInfo?.Id &&
            publicNodeId.StartsWith(_postflopPublicBaseNodeId))
        {
            return new Result<IUniversalSolver, ApiError>(_postflopSolver);
        }
        
        var flopsDict = SimManager.GetAvailableFlops(simInfo);
        // Matches the requested flop to one of the sim's stored flops; SuitMask later maps between
        // the two.
        var internalFlop = GetSimilarBoardFromList(publicRequestedFlop, flopsDict.Keys.ToList());
        var loadInputResult = await SimManager.OpenPostflopSim(simInfo, internalFlop!, SolverOptions.FeatureContext, token).ConfigureAwait(false);
        if (loadInputResult.IsError)
        {
            return loadInputResult.Error;
        }
        var loadInput = loadInputResult.Value;
        
        var solver = simInfo.FileType switch
        {
            SimFileType.LucPost => LucPostflopSolverFactory(),
            SimFileType.PioSolver => new UpiSolver(SolverOptions.PioSolverExePath, simInfo.FileType),
            SimFileType.JeSolver => new UpiSolver(SolverOptions.JesolverExePath, simInfo.FileType),
            _ => throw new Exception("No solvers for this file type")
        };
        // Reading the root node right after loading makes a broken tree fail here, so LoadSolver
        // disposes it and returns the error.
        var solverResult = await LoadSolver(solver, loadInput, token, async (loadedSolver, loadToken) =>
        {
            await loadedSolver.GetNode("r:0", loadToken).ConfigureAwait(false);
        }).ConfigureAwait(false);

        if (solverResult.IsError)
        {
            return solverResult.Error;
        }

        solver = solverResult.Value;
        
        // State changes only after a successful load, so a failure leaves the previous tree, mask
        // and base in place. The turn and river caches are not touched.
        SuitMask = SuitMask.Generate(internalFlop!, publicRequestedFlop);
        _postflopPublicBaseNodeId = publicNodeId[..(flopIndex + publicRequestedFlop.Length)];

        _currentPostflopSimInfo = simInfo;
        // Null for inputs that are not Luc postflop, which leaves no root for turn segments.
        _postflopRootLoadInput = loadInput as LucPostflopLoadInput;
        // The old tree is disposed only after the new one has loaded.
        _postflopSolver?.Dispose();
        _postflopSolver = solver;
        PostflopBbInChips = simInfo.BigBlind;
        return new Result<IUniversalSolver, ApiError>(_postflopSolver);
    }

    /// <summary>
    /// Builds the turn tier either by a local script solve from the flop tree or by reading the
    /// turn segment stored in the flop sim. The new base is the public prefix through the turn
    /// card.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetTurnRecalcSolver(string publicNodeId,
        CancellationToken token)
    {
        var cards = NodeId.GetBoardCards(publicNodeId);
        // Matched with Contains, not a prefix test; bypassed once by ForceRecalcOneTime.
        if (_turnSolver != null &&
            !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.Contains(_turnPublicBaseNodeId) &&
            !ForceRecalcOneTime)
        {
            return new Result<IUniversalSolver, ApiError>(_turnSolver);
        }
        
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        // cards[3] is the turn card, so the id needs at least four board cards.
        var turnCard = cards[3];
        var turnIndex = publicNodeId.IndexOf(turnCard, StringComparison.Ordinal);
        var baseNodeId = publicNodeId[..(turnIndex + turnCard.Length)];
        // Relative to the flop base, so the id names the turn node inside the flop tree.
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId, _postflopPublicBaseNodeId);
        // Board mapped through SuitMask into the stored flop's suits.
        var internalBoard = SuitMask.ToInternalCards(cards);

        IUniversalSolver? turnSolver = null;

        // Solves locally when the poker sim is cloud-stored or UseRecalcOnTurn is set; PioSolver
        // wins over JeSolver when both paths are configured.
        if (PokerSim.StorageLocation == StorageLocation.Cloud || SolverOptions.UseRecalcOnTurn)
        {
            _turnWasLocallyRecalculated = true;
            IsRecalculating = true;
            if (_postflopSolver == null)
            {
                _logger.Error("Attempting to recalculate turn with null postflop solver for {SimInfoId} at {NodeId}",
                    _currentPostflopSimInfo?.Id, publicNodeId);
                throw new InvalidOperationException("No postflop solver found");
            }
            if (!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            {
                turnSolver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.PioSolver);
            }
            else if (!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            {
                turnSolver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.JeSolver);
            }

            if (turnSolver is null)
            {
                throw new InvalidOperationException("There is no local solver to recalculate the turn with");
            }

            try
            {
                // The script starts from the ranges, pot and stack at the turn node's parent in
                // the flop tree.
                var turnScript = ScriptGenerator.GenerateScript(
                    await BuildScriptConfiguration(internalNodeId, _postflopSolver, internalBoard,
                        token).ConfigureAwait(false));
            
                var turnPlayerPositions = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo.PreflopLine,
                    _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);
                await turnSolver.SolveScript(turnScript,
                    _currentPostflopSimInfo.BigBlind, _currentPostflopSimInfo.TableSize, turnPlayerPositions,
                    RecalcProgress, token, token).ConfigureAwait(false);
            }
            catch
            {
                // A failed solve disposes the new solver and rethrows; IsRecalculating is cleared
                // either way.
                turnSolver.Dispose();
                throw;
            }
            finally
            {
                IsRecalculating = false;
            }
        }
        else
        {
            _turnWasLocallyRecalculated = false;
            if (_postflopRootLoadInput is null)
            {
                throw new InvalidOperationException("No postflop root load input found");
            }

            // The turn segment is read from the stored postflop sim, so the load input
            // is built directly rather than going through SimManager.
            var turnLoadInput = CreatePostflopSegmentLoadInput(internalNodeId);
            // The internal turn node id serves as the segment's lookup key, and load errors are
            // returned.
            var turnSolverResult = await LoadSolver(LucPostflopSolverFactory(), turnLoadInput, token).ConfigureAwait(false);
            if (turnSolverResult.IsError)
            {
                return turnSolverResult.Error;
            }

            turnSolver = turnSolverResult.Value;
        }

        // The old turn tree is disposed, and the on-demand markers are cleared because this tree
        // did not come from on-demand recalc.
        _turnSolver?.Dispose();
        _turnSolver = turnSolver;
        _turnPublicBaseNodeId = baseNodeId;
        _turnWasOnDemand = false;
        _turnOnDemandRecalcConfig = null;
        return new Result<IUniversalSolver, ApiError>(_turnSolver);
    }

    /// <summary>
    /// Reuses the cached river tree while the node lies inside it, unless ForceRecalcOneTime is
    /// set. Cloud-stored sims use the cloud river recalc unless UseRecalcOnRiver asks for a local
    /// solve. The parent is the turn tree when the node lies inside it, otherwise the flop tree.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetRiverRecalcSolver(string publicNodeId, CancellationToken token)
    {
        // Reused while the id contains the river base, unless ForceRecalcOneTime.
        if (_riverSolver != null &&
            !string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) &&
            publicNodeId.Contains(_riverPublicBaseNodeId) &&
            !ForceRecalcOneTime)
        {
            return new Result<IUniversalSolver, ApiError>(_riverSolver);
        }
        
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        var cards = NodeId.GetBoardCards(publicNodeId);
        // cards[4] is the river card, and the base runs through it.
        var riverCard = cards[4];
        var riverIndex = publicNodeId.IndexOf(riverCard, StringComparison.Ordinal);
        var publicBaseNodeId = publicNodeId[..(riverIndex + riverCard.Length)];
        // Relative to the parent tree, so under a covering turn tree the id holds only the river
        // step.
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId,
            GetOnDemandParentSolver(Street.River, publicNodeId).BaseNodeId);
        var internalBoard = SuitMask.ToInternalCards(cards);

        IUniversalSolver? solver = null;
        
        // The cloud path lets the river cloud recalc build the tree remotely.
        if (_currentPostflopSimInfo!.StorageLocation == StorageLocation.Cloud
            && !SolverOptions.UseRecalcOnRiver)
        {
            var cloudResult = await GetRiverCloudSolver(internalNodeId, internalBoard, token)
                .ConfigureAwait(false);
            if (cloudResult.IsError)
            {
                return cloudResult;
            }

            solver = cloudResult.Value;
        }
        else {
            
            if (!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            {
                solver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.PioSolver);
            }
            else if (!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            {
                solver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.JeSolver);
            }

            if (solver is null)
            {
                throw new InvalidOperationException("There is no local solver to recalculate the turn with");
            }

            try
            {
                // Same parent rule as for internalNodeId, so the node id and the tree it is read
                // from agree.
                var parentSolver = GetOnDemandParentSolver(Street.River, publicNodeId).Solver;
                var riverScript = ScriptGenerator.GenerateScript(
                    await BuildScriptConfiguration(internalNodeId, parentSolver,
                            internalBoard, token)
                        .ConfigureAwait(false));
            
                var riverPlayerPositions = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo.PreflopLine,
                    _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);
                // Here IsRecalculating covers only the solve itself, not the script building.
                IsRecalculating = true;
                await solver.SolveScript(riverScript,
                    _currentPostflopSimInfo.BigBlind, _currentPostflopSimInfo.TableSize, riverPlayerPositions,
                    RecalcProgress, token,
                    token).ConfigureAwait(false);
            }
            catch
            {
                solver.Dispose();
                throw;
            }
            finally
            {
                IsRecalculating = false;
            }
        }

        // Replaces and disposes the previous river tree; _riverWasExplicitOnDemand is left as it
        // was.
        _riverSolver?.Dispose();
        _riverSolver = solver;
        _riverPublicBaseNodeId = publicBaseNodeId;
        return new Result<IUniversalSolver, ApiError>(solver);
    }

    /// <summary>
    /// The parent node id drops the last colon-separated step, so r:0:a:b gives r:0:a. Both ranges,
    /// the pot and the in-position player's stack are read at that parent node. A four-card board
    /// selects the turn accuracy and time limit, and any other count selects the river ones.
    /// </summary>
    private async Task<ScriptConfiguration> BuildScriptConfiguration(string internalNodeId,
        IUniversalSolver previousSolver, string internalCards,
        CancellationToken token)
    {
        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found");
            throw new InvalidOperationException("No postflop sim info found");
        }
        var previousNodeId = internalNodeId[..internalNodeId.LastIndexOf(':')];
        var previousNode = await previousSolver.GetNode(previousNodeId, token).ConfigureAwait(false);

        // RecalcConfiguration must be set; every betting configuration in it is mapped.
        var bettingConfigurations = SolverOptions.RecalcConfiguration!.BettingConfigurations
            .Select(UpiBettingConfiguration.MapToUniversalSolverBettingConfiguration).ToList();

        var (ipPos, oopPos) = GetIpOopPositions();
        var oopCombos = await previousSolver.GetPlayerRangeAtNode(oopPos, previousNodeId, token).ConfigureAwait(false);
        var oopRange = oopCombos.Values.ToArray();
        var ipCombos = await previousSolver.GetPlayerRangeAtNode(ipPos, previousNodeId, token).ConfigureAwait(false);
        var ipRange = ipCombos.Values.ToArray();

        var cardsList = GetCardsFromString(internalCards);
        var effectiveStack = previousNode.PlayerStacks[ipPos];

        var isFirstBetPrevStreetADonk = WouldNextBetBeADonk(internalNodeId, false);
        return new ScriptConfiguration
        {
            BettingConfigurations = bettingConfigurations,
            OopRange = oopRange,
            IpRange = ipRange,
            Boards = [cardsList],
            StartingPot = previousNode.TotalPot,
            StartingEffStack = effectiveStack,
            MinBetInChips = _currentPostflopSimInfo.BigBlind,
            RakePercentOfPot = _currentPostflopSimInfo.RakePercent,
            RakeCapInChips = _currentPostflopSimInfo.RakeCap,
            SaveType = SaveType.Flop,
            Threads = SolverOptions.Threads,
            Accuracy = cardsList.Count == 4 ? SolverOptions.AccuracyTurn : SolverOptions.AccuracyRiver,
            GoSeconds = cardsList.Count == 4 ? SolverOptions.GoSecondsTurn : SolverOptions.GoSecondsRiver,
            IsFirstBetADonk = isFirstBetPrevStreetADonk,
            MinPercentBetSizeDiff = SolverOptions.RecalcConfiguration.SizeMergingThreshold
        };
    }

    /// <summary>
    /// Sends the parent node's ranges, pot, in-position stack and internal river board to the river
    /// cloud recalc, then loads the result into a new Luc postflop solver; the caller caches it.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetRiverCloudSolver(string internalNodeId,
        string internalBoard,
        CancellationToken token)
    {
        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found");
            throw new InvalidOperationException("No postflop sim info found");
        }

        var previousInternalNodeId = internalNodeId[..internalNodeId.LastIndexOf(':')];
        // An id relative to the turn tree holds only the river card; one relative to the flop
        // tree also holds the turn card.
        var previousSolver = CARD_REGEX.Matches(internalNodeId).Count < 2
            ? _turnSolver ?? _postflopSolver
            : _postflopSolver;
        // GetSolver loads the flop tree before any river path, which keeps previousSolver set
        // here.
        var previousNode = await previousSolver!.GetNode(previousInternalNodeId, token).ConfigureAwait(false);

        var (ipPos, oopPos) = GetIpOopPositions();
        var oopCombos = await previousSolver.GetPlayerRangeAtNode(oopPos, previousInternalNodeId, token).ConfigureAwait(false);
        var oopRange = oopCombos.Values.ToArray();
        var ipCombos = await previousSolver.GetPlayerRangeAtNode(ipPos, previousInternalNodeId, token).ConfigureAwait(false);
        var ipRange = ipCombos.Values.ToArray();
        var effectiveStack = previousNode.PlayerStacks[ipPos];
        
        var info = new RiverSolveInfo(previousNode, _currentPostflopSimInfo.Id, internalBoard,
            ipRange, oopRange, effectiveStack, previousNode.TotalPot);
        
        var loadInputResult = await SimManager.OpenRiverCloudRecalc(_currentPostflopSimInfo, info, token).ConfigureAwait(false);
        if (loadInputResult.IsError)
        {
            return loadInputResult.Error;
        }

        var solverResult = await LoadSolver(LucPostflopSolverFactory(), loadInputResult.Value, token).ConfigureAwait(false);
        if (solverResult.IsError)
        {
            return solverResult.Error;
        }

        return new Result<IUniversalSolver, ApiError>(solverResult.Value);
    }

    /// <summary>
    /// On-Demand cloud recalc. Routes to the river recalc (parented off turn, with a fallback to
    /// the original postflop) or the turn recalc (parented off the original postflop). Cached
    /// on the appropriate tier so subsequent gets on the same street return the cached solver.
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetOnDemandRecalcSolver(string publicNodeId, CancellationToken token)
    {
        // Street comes from the card count, four for turn and five for river. The last card
        // belongs to the current street, and the base runs through its last occurrence in the id.
        var publicCards = NodeId.GetBoardCards(publicNodeId);
        var street = GetStreetFromCardCount(publicCards.Length);
        var publicCurrentStreetCard = publicCards[^1];
        var currentStreetIndex = publicNodeId.LastIndexOf(publicCurrentStreetCard, StringComparison.Ordinal);
        var baseNodeId = publicNodeId[..(currentStreetIndex + publicCurrentStreetCard.Length)];

        // For river, the cached river solver can be reused if it covers this node.
        if (street == Street.River
            && _riverSolver != null
            && !string.IsNullOrWhiteSpace(_riverPublicBaseNodeId)
            && publicNodeId.Contains(_riverPublicBaseNodeId)
            && !ForceRecalcOneTime
            && _riverWasExplicitOnDemand == SolverOptions.UseOnDemandRecalc)
        {
            // River reuse also needs UseOnDemandRecalc to match the setting the river tree was
            // built under.
            return new Result<IUniversalSolver, ApiError>(_riverSolver);
        }

        // A turn tree from any source is reused while it covers the id.
        if (street == Street.Turn
            && _turnSolver != null
            && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId)
            && publicNodeId.Contains(_turnPublicBaseNodeId)
            && !ForceRecalcOneTime)
        {
            return new Result<IUniversalSolver, ApiError>(_turnSolver);
        }

        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found for on-demand recalc");
            throw new InvalidOperationException("No postflop sim info found");
        }

        // For a river id inside the turn tree the parent is the turn tree, otherwise the flop
        // tree.
        var (parentSolver, parentBaseNodeId) = GetOnDemandParentSolver(street, publicNodeId);

        // The internal node id is taken relative to the parent solver's tree.
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId, parentBaseNodeId);
        var previousInternalNodeId = internalNodeId[..internalNodeId.LastIndexOf(':')];
        // Checked after the id conversion, which uses only the base.
        if (parentSolver is null)
        {
            _logger.Error("No previous solver found for on-demand recalc at {NodeId}", publicNodeId);
            throw new InvalidOperationException("No previous solver found for on-demand recalc");
        }
        var previousNode = await parentSolver.GetNode(previousInternalNodeId, token).ConfigureAwait(false);

        var (ipPos, oopPos) = GetIpOopPositions();
        var oopCombos = await parentSolver.GetPlayerRangeAtNode(oopPos, previousInternalNodeId, token).ConfigureAwait(false);
        var oopRange = oopCombos.Values.ToArray();
        var ipCombos = await parentSolver.GetPlayerRangeAtNode(ipPos, previousInternalNodeId, token).ConfigureAwait(false);
        var ipRange = ipCombos.Values.ToArray();

        // Board cards are mapped into the stored flop's suits before being sent.
        var internalCards = SuitMask.ToInternalCards(publicCards);
        var effectiveStack = previousNode.PlayerStacks[ipPos];
        var isFirstBetPrevStreetADonk = WouldNextBetBeADonk(internalNodeId, false);

        // Bet-size merging is fixed at 12 percent here rather than read from the options.
        var onDemandBet = BuildOnDemandBettingConfig();
        var solveInfo = new OnDemandSolveInfo(
            SimId: _currentPostflopSimInfo.Id,
            Board: internalCards,
            IpRange: ipRange,
            OopRange: oopRange,
            EffectiveStack: effectiveStack,
            StartingPot: previousNode.TotalPot,
            IsFirstBetADonk: isFirstBetPrevStreetADonk,
            MinPercentBetSizeDiff: 12.0f,
            BettingConfigurations: new List<OnDemandBettingConfiguration> { onDemandBet });

        // Progress<float>.Report is an explicit interface member, hence the cast; cloud progress
        // is forwarded into RecalcProgress.
        var loadInputResult = await SimManager.OpenOnDemandRecalc(
                _currentPostflopSimInfo, solveInfo,
                p => ((IProgress<float>)RecalcProgress).Report(p),
                token).ConfigureAwait(false);
        if (loadInputResult.IsError)
        {
            return loadInputResult.Error;
        }

        var solverResult = await LoadSolver(LucPostflopSolverFactory(), loadInputResult.Value, token).ConfigureAwait(false);
        if (solverResult.IsError)
        {
            return solverResult.Error;
        }

        var recalcSolver = solverResult.Value;

        // A turn result is marked on-demand and captures the current RecalcConfiguration for later
        // rivers; a river result records the mode it was built under.
        if (street == Street.Turn)
        {
            _turnSolver?.Dispose();
            _turnSolver = recalcSolver;
            _turnPublicBaseNodeId = baseNodeId;
            _turnWasOnDemand = true;
            _turnWasLocallyRecalculated = false;
            _turnOnDemandRecalcConfig = SolverOptions.RecalcConfiguration;
        }
        else
        {
            _riverSolver?.Dispose();
            _riverSolver = recalcSolver;
            _riverPublicBaseNodeId = baseNodeId;
            _riverWasExplicitOnDemand = SolverOptions.UseOnDemandRecalc;
        }
        return new Result<IUniversalSolver, ApiError>(recalcSolver);
    }

    /// <summary>
    /// Returns the parent tree and its public base, which later serve as the tree and the base that
    /// the id is made relative to.
    /// </summary>
    private (IUniversalSolver? Solver, string BaseNodeId) GetOnDemandParentSolver(Street street, string publicNodeId)
    {
        if (street == Street.River
            && _turnSolver != null
            && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId)
            && publicNodeId.StartsWith(_turnPublicBaseNodeId, StringComparison.Ordinal))
        {
            return (_turnSolver, _turnPublicBaseNodeId);
        }

        return (_postflopSolver, _postflopPublicBaseNodeId);
    }

    /// <summary>
    /// Maps an id relative to a given base: with base B, B:c:b30 gives r:0:c:b30 and B alone gives
    /// r:0, and then SuitMask rewrites the suits. An empty base or an id outside it falls back to
    /// the tier search of the one-argument overload.
    /// </summary>
    private string ConvertPublicNodeIdToInternalNodeId(string publicNodeId, string publicBaseNodeId)
    {
        if (string.IsNullOrWhiteSpace(publicBaseNodeId)
            || !publicNodeId.StartsWith(publicBaseNodeId, StringComparison.Ordinal))
        {
            return ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        }

        var remainder = publicNodeId[publicBaseNodeId.Length..].TrimStart(':');
        var internalNodeId = string.IsNullOrWhiteSpace(remainder)
            ? "r:0"
            : $"r:0:{remainder}";
        return SuitMask.ToInternalNodeId(internalNodeId);
    }

    private OnDemandBettingConfiguration BuildOnDemandBettingConfig()
    {
        // Falls back to the configuration captured with the on-demand turn solve when
        // no recalc configuration is set.
        var config = SolverOptions.RecalcConfiguration
            ?? _turnOnDemandRecalcConfig;
        // Only the first betting configuration is used; throws when neither the options nor the
        // captured turn configuration provide one.
        var bc = config?.BettingConfigurations?.FirstOrDefault()
            ?? throw new InvalidOperationException(
                "BuildOnDemandBettingConfig called without a RecalcConfiguration or stored turn config");

        // A single unbounded SPR band, so the cloud builds one tree.
        return new OnDemandBettingConfiguration
        {
            SprRangeStart = 0f,
            SprRangeEnd = float.MaxValue,
            AllinThresholdStartingStack = bc.AllinThresholdStartingStack,
            AllinThresholdCurrentStack = bc.AllinThresholdCurrentStack,
            AddAllinIfLessThanPercentOfPot = bc.AddAllinIfLessThanPercentOfPot,
            IpAddAllinFlop = bc.IpAddAllinFlop,
            IpAddAllinTurn = bc.IpAddAllinTurn,
            IpAddAllinRiver = bc.IpAddAllinRiver,
            OopAddAllinFlop = bc.OopAddAllinFlop,
            OopAddAllinTurn = bc.OopAddAllinTurn,
            OopAddAllinRiver = bc.OopAddAllinRiver,
            IpTurnBetSizes = bc.IpTurnBetSizes,
            IpTurnRaiseSizes = bc.IpTurnRaiseSizes,
            IpRiverBetSizes = bc.IpRiverBetSizes,
            IpRiverRaiseSizes = bc.IpRiverRaiseSizes,
            OopTurnBetSizes = bc.OopTurnBetSizes,
            OopTurnRaiseSizes = bc.OopTurnRaiseSizes,
            OopTurnDonkSizes = bc.OopTurnDonkSizes,
            OopRiverBetSizes = bc.OopRiverBetSizes,
            OopRiverRaiseSizes = bc.OopRiverRaiseSizes,
            OopRiverDonkSizes = bc.OopRiverDonkSizes,
            BettingCapTurn = bc.BettingCapTurn,
            BettingCapRiver = bc.BettingCapRiver
        };
    }

    /// <summary>
    /// Heads-up, the small blind is in position postflop. Otherwise the first two active players at
    /// the preflop line are compared, and the one with the greater AbsolutePosition is in position.
    /// </summary>
    private (AbsolutePosition IpPos, AbsolutePosition OopPos) GetIpOopPositions()
    {
        // Needs a loaded flop sim. Heads-up, SB is returned in position without reading the
        // preflop line.
        if (_currentPostflopSimInfo!.TableSize == 2)
        {
            return (AbsolutePosition.SB, AbsolutePosition.BB);
        }

        var players = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo.PreflopLine,
            _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);

        // Only the first two active players are compared, so the line must leave at least two.
        var ipPos = players[0] > players[1] ? players[0] : players[1];
        var oopPos = players[0] > players[1] ? players[1] : players[0];
        return (ipPos, oopPos);
    }

    /// <summary>
    /// Disposes the tiers deepest first, then the lock; CurrentSolver points at one of these and is
    /// not disposed separately.
    /// </summary>
    public void Dispose()
    {
        _riverSolver?.Dispose();
        _turnSolver?.Dispose();
        _postflopSolver?.Dispose();
        _preflopSolver?.Dispose();
        _solverStateLock.Dispose();
    }
}
