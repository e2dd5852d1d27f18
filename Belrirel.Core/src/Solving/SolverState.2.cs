/*
 * Picks, loads and caches the solver that serves a public node id on preflop, flop, turn and
 * river, and maps public node ids to the internal ids those solvers use. GetSolver holds a
 * semaphore and reads the street from the id. It then tries, in order, the preflop solver, a
 * stored flop solver, an on-demand recalc, and a river or turn recalc, and turns
 * subscription-related HTTP statuses into SolverLoadException. Each turn or river solver starts
 * from the ranges, pot and stacks that an earlier-street solver reports at the parent node. That
 * start feeds either a local Pio or Jes solve or bytes fetched through SimManager. The per-street
 * base prefixes and the SuitMask set during loading are the shared state that id conversion and
 * every cache check rely on, so a flop solver has to be loaded before a turn or river solver can
 * be built.
 */
using System.Diagnostics.CodeAnalysis;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Results;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Scripting;
using Poker.Solvers.UniversalSolver.Solvers;
using Poker.Solvers.Upi;
using Serilog;

namespace Belrirel.Core.Solving;

public class SolverState : IDisposable
{
    /// <summary>
    /// Created once by the factory in the constructor. Every sim file, street byte range and cloud
    /// or on-demand recalc request in this class goes through it.
    /// </summary>
    public readonly ISimManager SimManager;
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly ILogger _logger;
    /// <summary>
    /// Cached preflop solver. It stays null until GetPreflopSolver assigns one, and it is reset to
    /// null when the preflop file fetch fails so the next call retries.
    /// </summary>
    private IUniversalSolver? _preflopSolver;
    /// <summary>
    /// Flop solver. A new one replaces and disposes this one only after the new one has loaded, so
    /// a failed load leaves the previous solver usable.
    /// </summary>
    private UpiSolver? _postflopSolver;
    /// <summary>
    /// Sim info of the loaded flop solver. GetSolver throws when it is still null after the flop
    /// step, and the recalc paths read blinds, rake, table size and preflop line from it.
    /// </summary>
    private PostflopSimInfo? _currentPostflopSimInfo;
    /// <summary>
    /// Flop sim file. Its CloudSimFile lookup table supplies the byte range of a stored turn when
    /// the turn is not solved locally.
    /// </summary>
    private SimFile? _postflopSimFile;
    private UpiSolver? _turnSolver;
    private bool _turnWasLocallyRecalculated;
    /// <summary>
    /// Set only when GetOnDemandRecalcSolver stores a turn, and cleared by GetTurnRecalcSolver.
    /// Together with the stored config below, it routes a later river request to on-demand recalc.
    /// </summary>
    private bool _turnWasOnDemand;
    private RecalcConfiguration? _turnOnDemandRecalcConfig;
    private IUniversalSolver? _riverSolver;
    /// <summary>
    /// Value of UseOnDemandRecalc when the river solver was stored by an on-demand load. The
    /// on-demand cache reuses that river only while the option still has this value.
    /// </summary>
    private bool _riverWasExplicitOnDemand;
    public BelrirelSolverOptions SolverOptions { get; private set; }
    /// <summary>
    /// Each base id is the public id up to and including the last card of its street. Empty means
    /// no solver for that street is loaded, which every check tests with IsNullOrWhiteSpace.
    /// </summary>
    private string _postflopPublicBaseNodeId = "";
    /// <summary>
    /// Maps the requested board onto the board the sim was solved for. It is regenerated on each
    /// flop load and reused to map turn and river cards and ids.
    /// </summary>
    public SuitMask SuitMask { get; private set; } = new();
    private string _turnPublicBaseNodeId = "";
    private string _riverPublicBaseNodeId = "";
    /// <summary>
    /// Receives progress from local turn and river solves and, through RecalcProgressMethod, from
    /// on-demand recalcs.
    /// </summary>
    public Progress<float> RecalcProgress { get; private set; } = new();

    /// <summary>
    /// Count of one, so only one GetSolver call runs at a time and two loads cannot interleave
    /// their updates to the solver fields and prefixes. Other public members do not take it.
    /// </summary>
    private readonly SemaphoreSlim _solverStateLock = new(1, 1);

    public SolverState(PokerSim pokerSim, ISimManagerFactory simManagerFactory, BelrirelSolverOptions solverOptions,
        ILogger logger)
    {
        _simManagerFactory = simManagerFactory;
        SolverOptions = solverOptions;
        SimManager = _simManagerFactory.Create();
        PokerSim = pokerSim;
        _logger = logger;
    }

    public IUniversalSolver? CurrentSolver { get; set; }
    public PokerSim PokerSim { get; }
    /// <summary>
    /// One-shot flag. The next turn, river or on-demand load skips its cache and recalculates, then
    /// clears the flag.
    /// </summary>
    public bool ForceRecalcOneTime { get; set; }
    /// <summary>
    /// True while a local Pio or Jes solve runs for a turn or river.
    /// </summary>
    public bool IsRecalculating { get; private set; }

    /// <summary>
    /// These are reference comparisons, so when CurrentSolver and the compared field are both null
    /// the result is true.
    /// </summary>
    public bool IsPreflopSolver => CurrentSolver == _preflopSolver;
    public bool IsPostflopSolver => CurrentSolver == _postflopSolver;
    public bool IsTurnSolver => CurrentSolver == _turnSolver;
    public bool IsRiverSolver => CurrentSolver == _riverSolver;

    public string PublicBaseNodeId
    {
        get
        {
            _ = CurrentSolver;
            // Returns the prefix of whichever held solver CurrentSolver is. The preflop solver, or
            // any solver not held in these fields, yields "r:0".
            return CurrentSolver == _postflopSolver ? _postflopPublicBaseNodeId :
                CurrentSolver == _turnSolver ? _turnPublicBaseNodeId :
                CurrentSolver == _riverSolver ? _riverPublicBaseNodeId : "r:0";
        }
    }

    public float PreflopSbInChips { get; set; }
    public float PreflopBbInChips { get; set; }
    public float PostflopBbInChips { get; set; }
    public float Ante { get; set; }

    public void SetOptions(BelrirelSolverOptions options)
    {
        SolverOptions = options;
    }

    /// <summary>
    /// Uses the most specific matching prefix: river, then turn, then flop. The prefix is replaced
    /// with "r:0:", doubled colons collapse, and colons at either end are trimmed before SuitMask
    /// rewrites the cards. Example: an id equal to the flop prefix becomes "r:0:" and then "r:0",
    /// and prefix + ":x" becomes "r:0::x" and then "r:0:x". An id under no prefix, such as a
    /// preflop id, comes back unchanged.
    /// </summary>
    public string ConvertPublicNodeIdToInternalNodeId(string publicNodeId)
    {
        // On one line the river prefix extends the turn prefix, which extends the flop prefix, so
        // the longest is tested first. Otherwise a river node would be mapped relative to the turn
        // solver.
        if (!string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) && publicNodeId.StartsWith(_riverPublicBaseNodeId))
        {
            var tempNodeId = publicNodeId.Replace(_riverPublicBaseNodeId, "r:0:").Replace("::", ":").Trim(':');
            tempNodeId = SuitMask.ToInternalNodeId(tempNodeId);
            return tempNodeId;
        }

        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) && publicNodeId.StartsWith(_turnPublicBaseNodeId))
        {
            var tempNodeId = publicNodeId.Replace(_turnPublicBaseNodeId, "r:0:").Replace("::", ":").Trim(':');
            tempNodeId = SuitMask.ToInternalNodeId(tempNodeId);
            return tempNodeId;
        }

        if (!string.IsNullOrWhiteSpace(_postflopPublicBaseNodeId) &&
            publicNodeId.StartsWith(_postflopPublicBaseNodeId))
        {
            var tempNodeId = publicNodeId.Replace(_postflopPublicBaseNodeId, "r:0:").Replace("::", ":").Trim(':');
            tempNodeId = SuitMask.ToInternalNodeId(tempNodeId);
            return tempNodeId;
        }

        return publicNodeId;
    }

    /// <summary>
    /// Attempts run in a fixed order and each one returns on success. A 401, 402 or 403 status from
    /// any attempt throws SolverLoadException at once, while other errors are kept in lastError and
    /// the next attempt runs. If nothing succeeds, the last kept error becomes a
    /// SolverLoadException; with no error at all, NotSupportedException is thrown.
    /// </summary>
    public async Task<IUniversalSolver> GetSolver(string publicNodeId, CancellationToken token)
    {
        // The lock is held across every await below, including long local solves, so concurrent
        // callers wait. The finally block releases it even when an attempt throws.
        await _solverStateLock.WaitAsync(token).ConfigureAwait(false);
        try
        {
            var street = NodeId.GetStreet(publicNodeId);
            ApiError? lastError = null;
            // A flop-or-later id needs at least one postflop sim info, because every later-street
            // solver derives from a flop solver.
            if (street >= Street.Flop && PokerSim.PostflopSimInfos.Count == 0)
            {
                _logger.Error("Trying to access a postflop sim from {PokerSimId} at {NodeId} that doesn't exist",
                    PokerSim.Id, publicNodeId);
                throw new InvalidOperationException("No postflop sim found");
            }

            if (street == Street.Preflop)
            {
                var preflopSolver = await GetPreflopSolver(token).ConfigureAwait(false);
                if (!preflopSolver.IsError)
                {
                    CurrentSolver = preflopSolver.Value;
                    return CurrentSolver;
                }

                // A preflop error without a subscription status does not return here. Control
                // continues into the postflop steps, and the error is reported at the end only if
                // nothing else succeeds.
                lastError = preflopSolver.Error;
                if (lastError?.StatusCode is System.Net.HttpStatusCode.Unauthorized
                    or System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.PaymentRequired)
                {
                    throw new SolverLoadException("Subscription required to access this simulation", lastError);
                }
            }


            //Start by trying to load a previously solved flop sim
            var needsRecalcSolver = await NeedsRecalcSolver(publicNodeId, token).ConfigureAwait(false);
            // False means the flop solver itself can serve the id, as for every flop node or a
            // turn or river node already present in the loaded flop tree.
            if (!needsRecalcSolver)
            {
                var postFlopSolver = await GetPostflopSolver(publicNodeId, token).ConfigureAwait(false);
                if (!postFlopSolver.IsError)
                {
                    CurrentSolver = postFlopSolver.Value;
                    return CurrentSolver;
                }

                lastError = postFlopSolver.Error;
                if (lastError?.StatusCode is System.Net.HttpStatusCode.Unauthorized
                    or System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.PaymentRequired)
                {
                    // Explicit payment requirements are surfaced immediately. Keep
                    // ordinary missing-sim responses on the local recalc fallback path.
                    throw new SolverLoadException("Subscription required to download more postflop simulations",
                        lastError);
                }
            }

            // A canceled token throws OperationCanceledException here before the missing-sim-info
            // error is logged.
            if (_currentPostflopSimInfo is null)
            {
                token.ThrowIfCancellationRequested();
                _logger.Error("Postflop SimInfo was null for {PokerSimId} at {NodeId}", PokerSim.Id, publicNodeId);
                throw new InvalidOperationException("Postflop SimInfo is null");
            }

            //One-shot on-demand recalc for turn and river when the user has "Always recalculate on demand" on.
            //Runs independently of which file is loaded.
            if (street >= Street.Turn)
            {
                // On-demand recalc is used when the option is on, or for a river lying below a
                // turn that was itself loaded on demand.
                if (SolverOptions.UseOnDemandRecalc || ShouldUseOnDemandForDefaultRiver(street))
                {
                    var onDemandSolver = await GetOnDemandRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                    if (!onDemandSolver.IsError)
                    {
                        CurrentSolver = onDemandSolver.Value;
                        return CurrentSolver;
                    }
                    // With UseOnDemandRecalc on, both branches below are skipped, so a
                    // non-subscription failure here ends in the final SolverLoadException. In the
                    // default-river case the river branch below still runs.
                    lastError = onDemandSolver.Error;
                    if (lastError?.StatusCode is System.Net.HttpStatusCode.Unauthorized
                        or System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.PaymentRequired)
                    {
                        throw new SolverLoadException("Subscription required to access this simulation", lastError);
                    }
                }
            }

            //Don't add auto recalc here, sims stored locally are opened here
            var storageLocation = _currentPostflopSimInfo.StorageLocation;
            // A river is recalculated when the sim lives in the cloud or river recalc is on. A
            // local river without UseRecalcOnRiver falls to the next branch and is served by the
            // turn recalc solver for that id's turn card.
            if (!SolverOptions.UseOnDemandRecalc && street == Street.River
                                                 && (storageLocation == StorageLocation.Cloud ||
                                                     SolverOptions.UseRecalcOnRiver))
            {
                var riverSolver = await GetRiverRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                if (!riverSolver.IsError)
                {
                    CurrentSolver = riverSolver.Value;
                    return CurrentSolver;
                }

                lastError = riverSolver.Error;
                if (lastError?.StatusCode is System.Net.HttpStatusCode.Unauthorized
                    or System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.PaymentRequired)
                {
                    throw new SolverLoadException("Subscription required to access this simulation", lastError);
                }
            }
            else if (!SolverOptions.UseOnDemandRecalc && street >= Street.Turn)
            {
                var turnSolver = await GetTurnRecalcSolver(publicNodeId, token).ConfigureAwait(false);
                if (!turnSolver.IsError)
                {
                    CurrentSolver = turnSolver.Value;
                    return CurrentSolver;
                }

                lastError = turnSolver.Error;
                if (lastError?.StatusCode is System.Net.HttpStatusCode.Unauthorized
                    or System.Net.HttpStatusCode.Forbidden or System.Net.HttpStatusCode.PaymentRequired)
                {
                    throw new SolverLoadException("Subscription required to access this simulation", lastError);
                }
            }

            if (lastError is not null)
            {
                throw new SolverLoadException("Failed to load solver", lastError);
            }

            _logger.Error("No solver located for the current node: {PokerSimId} at {NodeId}", PokerSim.Id, publicNodeId);
            throw new NotSupportedException("No solver located for the current node");
        }
        finally
        {
            _solverStateLock.Release();
        }
    }

    /// <summary>
    /// Returns true when a turn or river solver must serve the id and false when the flop solver
    /// can. Any id containing the current turn prefix counts as a recalc, so the cached turn solver
    /// is reused.
    /// </summary>
    private async Task<bool> NeedsRecalcSolver(string publicNodeId, CancellationToken token)
    {
        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) && publicNodeId.Contains(_turnPublicBaseNodeId))
        {
            return true;
        }

        // The street comes from counting card matches in the id. Three cards give the flop, which
        // never needs a recalc.
        var count = PokerHelper.CARD_REGEX.Matches(publicNodeId).Count;
        var street = PokerHelper.GetStreetFromCardCount(count);
        if (street == Street.Flop)
        {
            return false;
        }

        //Always recalc on demand is always a recalc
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

        // With no flop solver loaded there is nothing to look the node up in.
        if (_postflopSolver is null)
        {
            return true;
        }

        // False only when the loaded flop tree already holds the node, for example a turn node
        // inside a full flop file.
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        var node = await _postflopSolver.TryGetNode(internalNodeId, token).ConfigureAwait(false);
        return node is null;
    }

    private bool ShouldUseOnDemandForDefaultRiver(Street street)
    {
        // True only for a river when the last turn load was on-demand, the always-on-demand option
        // is now off, and that turn's config was stored. This keeps the river below an on-demand
        // turn consistent with it.
        return street == Street.River
               && _turnWasOnDemand
               && !SolverOptions.UseOnDemandRecalc
               && _turnOnDemandRecalcConfig is not null;
    }

    private async Task<Result<IUniversalSolver, ApiError>> GetPreflopSolver(CancellationToken token)
    {
        // Without a preflop sim, a PreflopTreeSolver is built from the preflop line of every
        // postflop sim, using blinds, ante and stacks from the first one. First throws on an empty
        // list. This branch comes before the cache check, so each call builds a new tree.
        if (PokerSim.PreflopSimInfo is null)
        {
            var flops = PokerSim.PostflopSimInfos.Select(sim => sim.PreflopLine).ToList();
            var firstFlop = PokerSim.PostflopSimInfos.First();
            PreflopSbInChips = firstFlop.SmallBlind;
            PreflopBbInChips = firstFlop.BigBlind;
            var startingStacks = firstFlop.StartingStacksInBb;
            Ante = firstFlop.Ante;
            var solver = new PreflopTreeSolver(flops, PokerSim.TableSize, PreflopSbInChips, PreflopBbInChips, Ante,
                startingStacks, StraddleType.None);
            _preflopSolver = solver;
            return new Result<IUniversalSolver, ApiError>(_preflopSolver);
        }

        // A loaded preflop solver is reused without fetching its file again.
        if (_preflopSolver is not null)
        {
            return new Result<IUniversalSolver, ApiError>(_preflopSolver);
        }

        var fileType = PokerSim.PreflopSimInfo.FileType;
        // The solver is assigned before the file is fetched. If the fetch fails, it is cleared so
        // the next call tries again.
        _preflopSolver = fileType switch
        {
            SimFileType.Hrc => new HrcUniversalSolver(_simManagerFactory),
            SimFileType.Pio => new UpiSolver(SolverOptions.PioSolverExePath!, fileType),
            SimFileType.Jes => new UpiSolver(SolverOptions.JesolverExePath!, fileType),
            SimFileType.BelrirelPost => throw new InvalidOperationException("BelrirelPost is not a valid solver for preflop"),
            SimFileType.NodeIdTree => throw new InvalidOperationException(
                "NodeIdTree is not a valid solver for preflop"),
            _ => throw new InvalidOperationException("No solvers for this file type")
        };
        var simFile = await SimManager
            .GetSimFile(PokerSim.PreflopSimInfo, "", SolverOptions.FeatureContext, token)
            .ConfigureAwait(false);
        if (simFile.IsError)
        {
            _preflopSolver = null;
            return simFile.Error;
        }

        await _preflopSolver.LoadSim(simFile.Value, token).ConfigureAwait(false);
        // Blinds and ante are copied only after a successful load, so a failed fetch keeps the
        // earlier values.
        PreflopSbInChips = PokerSim.PreflopSimInfo.SmallBlind;
        PreflopBbInChips = PokerSim.PreflopSimInfo.BigBlind;
        Ante = PokerSim.PreflopSimInfo.Ante;

        return new Result<IUniversalSolver, ApiError>(_preflopSolver);
    }

    /// <summary>
    /// Sets up the Flop Solver
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetPostflopSolver(string publicNodeId,
        CancellationToken token)
    {
        // The flop is the first three board cards joined. The preflop line is the id before the
        // flop with the single separator character in front of the flop dropped. It must equal
        // some sim's PreflopLine, or First throws.
        var boardCards = NodeId.GetBoardCards(publicNodeId);
        var boardFlop = string.Join("", boardCards.Take(3));
        var boardFlopStartInd = publicNodeId.IndexOf(boardFlop, StringComparison.Ordinal);
        var preflopNodeId = publicNodeId.Substring(0, boardFlopStartInd - 1);
        var simInfo =
            PokerSim.PostflopSimInfos.First(s =>
                s.PreflopLine == preflopNodeId);
        // The solver is reused only when the same sim is requested and the id lies under the
        // current flop prefix. Another sim or another flop reloads.
        if (_postflopSolver != null && simInfo.Id == _currentPostflopSimInfo?.Id &&
            publicNodeId.StartsWith(_postflopPublicBaseNodeId))
        {
            return _postflopSolver;
        }

        // The sim need not hold the exact flop. GetSimilarBoardFromList picks one of the available
        // flops, and SuitMask later maps the requested flop onto it.
        var availableFlops = SimManager.GetAvailableFlops(simInfo);
        var flops = availableFlops.Keys.ToList();
        var board = PokerHelper.GetSimilarBoardFromList(boardFlop, flops);

        var simFile = await SimManager.GetSimFile(simInfo, board, SolverOptions.FeatureContext, token)
            .ConfigureAwait(false);
        if (simFile.IsError)
        {
            return simFile.Error;
        }

        var fileType = simInfo.FileType;
        var postflopSolver = fileType switch
        {
            SimFileType.BelrirelPost => new UpiSolver(fileType),
            SimFileType.Pio => new UpiSolver(SolverOptions.PioSolverExePath!, fileType),
            SimFileType.Jes => new UpiSolver(SolverOptions.JesolverExePath!, fileType),
            _ => throw new Exception("No solvers for this file type")
        };

        //Get cloud flop
        if (fileType == SimFileType.BelrirelPost)
        {
            // BelrirelPost files are loaded in sections. The "flop" lookup entry gives the offset
            // and length of the flop bytes, which are fetched and set as SolveBytes before
            // loading.
            if (simFile.Value.CloudSimFile is null)
            {
                throw new InvalidOperationException("Cloud sim file is null");
            }

            var flop = simFile.Value.CloudSimFile.LookupTable["flop"];
            var flopResult = await SimManager
                .GetPostflopStreetBytes(flop.Offset, flop.Length, simFile.Value.CloudSimFile, token)
                .ConfigureAwait(false);
            if (flopResult.IsError)
            {
                return flopResult.Error;
            }

            simFile.Value.SolveBytes = flopResult.Value;
        }

        // No field changes until LoadSim and the root fetch have finished. Every earlier error
        // return therefore leaves the previous flop solver, prefix and SuitMask in place.
        await postflopSolver.LoadSim(simFile.Value, token).ConfigureAwait(false);
        var root = await postflopSolver.GetNode("r:0", token).ConfigureAwait(false);
        SuitMask = SuitMask.Generate(board, boardFlop);
        // The flop prefix runs through the last flop character, so the turn and river ids of this
        // flop all start with it.
        _postflopPublicBaseNodeId = publicNodeId.Substring(0, boardFlopStartInd + boardFlop.Length);
        _currentPostflopSimInfo = simInfo;
        _postflopSimFile = simFile.Value;
        _postflopSolver?.Dispose();
        _postflopSolver = postflopSolver;
        PostflopBbInChips = simInfo.BigBlind;
        return _postflopSolver;
    }

    /// <summary>
    /// Sets up the Turn solver from the flop solver or the cloud
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetTurnRecalcSolver(string publicNodeId,
        CancellationToken token)
    {
        // Builds the turn solver either by solving locally from the flop solver's ranges at the
        // parent node or by loading the turn section stored in the flop's cloud file. A cached
        // turn solver is returned when the id contains its prefix, unless the one-shot flag is
        // set.
        var boardCards = NodeId.GetBoardCards(publicNodeId);
        if (_turnSolver is not null && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.Contains(_turnPublicBaseNodeId) && !ForceRecalcOneTime)
        {
            return _turnSolver;
        }

        // Clearing the flag here makes a forced recalc apply to this one load only.
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        // boardCards[3] is the turn card. The prefix ends after its first occurrence in the id, so
        // the cache covers every node below that card.
        var turnCard = boardCards[3];
        var turnCardIndex = publicNodeId.IndexOf(turnCard, StringComparison.Ordinal);
        var publicBaseNodeId = publicNodeId.Substring(0, turnCardIndex + turnCard.Length);
        // The id is mapped relative to the flop prefix, which the flop solver and the lookup
        // table use.
        var previousInternalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId, _postflopPublicBaseNodeId);
        var internalBoard = SuitMask.ToInternalCards(boardCards);
        UpiSolver? upiSolver = null;
        // Local sims, or the turn recalc option, solve on this machine. The Pio path is preferred
        // when both solver paths are set.
        if (PokerSim.StorageLocation == StorageLocation.Local || SolverOptions.UseRecalcOnTurn)
        {
            _turnWasLocallyRecalculated = true;
            IsRecalculating = true;

            if (_postflopSolver is null)
            {
                _logger.Error("Attempting to recalculate turn with null postflop solver for {SimInfoId} at {NodeId}",
                    _currentPostflopSimInfo?.Id, publicNodeId);
                throw new InvalidOperationException("No postflop solver found");
            }

            if (!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            {
                upiSolver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.Pio);
            }
            else if (!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            {
                upiSolver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.Jes);
            }

            if (upiSolver is null)
            {
                throw new InvalidOperationException("There is no local solver to recalculate the turn with");
            }

            // The parent of previousInternalNodeId in the flop solver gives the ranges, pot and
            // stack the turn solve starts from.
            var upiScript = await BuildScriptConfiguration(previousInternalNodeId, _postflopSolver, internalBoard, token)
                .ConfigureAwait(false);
            var script = ScriptGenerator.GenerateScript(upiScript);
            var storedCurrentPlayers = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo!.PreflopLine,
                _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);

            await upiSolver.SolveScript(script, _currentPostflopSimInfo.BigBlind, _currentPostflopSimInfo.TableSize,
                    storedCurrentPlayers,
                    RecalcProgress,
                    token, token)
                .ConfigureAwait(false);
            IsRecalculating = false;
        }
        else
        {
            // Cloud path: the flop cloud file's lookup table, keyed by the internal turn node id,
            // gives the byte range of that turn's stored solve.
            _turnWasLocallyRecalculated = false;
            var isCloudFile =
                _postflopSimFile?.CloudSimFile is not null;
            if (!isCloudFile)
            {
                throw new InvalidOperationException("No postflop sim file found");
            }

            var internalNodeId = previousInternalNodeId;
            var offset =
                _postflopSimFile!.CloudSimFile!.LookupTable[internalNodeId];
            var turnResult = await SimManager
                .GetPostflopStreetBytes(offset.Offset, offset.Length, _postflopSimFile.CloudSimFile!, token)
                .ConfigureAwait(false);
            if (turnResult.IsError)
            {
                return turnResult.Error;
            }

            var storedCurrentPlayers = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo!.PreflopLine,
                _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);
            // The fetched bytes are wrapped in a BelrirelPost SimFile that reuses the flop file's
            // metadata and the active players of the preflop line.
            var turnSimFile =
                new SimFile(_postflopSimFile.CloudSimFile, _postflopSimFile.SimInfoId, SimFileType.BelrirelPost, false,
                    _postflopSimFile.TableSize, storedCurrentPlayers, _postflopSimFile.BigBlindInChips)
                {
                    SolveBytes = turnResult.Value
                };
            upiSolver = new UpiSolver(SimFileType.BelrirelPost);
            await upiSolver.LoadSim(turnSimFile, token).ConfigureAwait(false);
        }

        // The on-demand markers are cleared so a following river is not routed to on-demand recalc
        // by ShouldUseOnDemandForDefaultRiver.
        _turnSolver?.Dispose();
        _turnSolver = upiSolver;
        _turnPublicBaseNodeId = publicBaseNodeId;
        _turnWasOnDemand = false;
        _turnOnDemandRecalcConfig = null;
        return _turnSolver;
    }

    /// <summary>
    /// Sets up the River solver and loads the previous turn from memory
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetRiverRecalcSolver(string publicNodeId,
        CancellationToken token)
    {
        //If this is the previous river solver, don't recalc
        if (_riverSolver is not null && !string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) &&
            publicNodeId.Contains(_riverPublicBaseNodeId) &&
            !ForceRecalcOneTime)
        {
            return new Result<IUniversalSolver, ApiError>(_riverSolver);
        }

        // Clearing the flag here makes a forced recalc apply to this one load only.
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        var boardCards = NodeId.GetBoardCards(publicNodeId);
        // boardCards[4] is the fifth board card, the river card, even though the local is named
        // turnCard. The river prefix ends after it.
        var turnCard = boardCards[4];
        var turnCardIndex = publicNodeId.IndexOf(turnCard, StringComparison.Ordinal);
        var publicBaseNodeId = publicNodeId.Substring(0, turnCardIndex + turnCard.Length);
        // The single-argument conversion picks the most specific loaded prefix, which is the turn
        // prefix when the river lies under the loaded turn.
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        var internalBoard = SuitMask.ToInternalCards(boardCards);

        IUniversalSolver? upiSolver = null;
        // A cloud sim without river recalc gets its river solved through SimManager. Every other
        // case solves locally, in the same way as the turn path.
        if (_currentPostflopSimInfo!.StorageLocation == StorageLocation.Cloud && !SolverOptions.UseRecalcOnRiver)
        {
            var result = await GetRiverCloudSolver(internalNodeId, internalBoard, token).ConfigureAwait(false);
            if (result.IsError)
            {
                return result;
            }

            upiSolver = result.Value;
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            {
                upiSolver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.Pio);
            }
            else if (!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            {
                upiSolver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.Jes);
            }

            if (upiSolver is null)
            {
                throw new InvalidOperationException("There is no local solver to recalculate the turn with");
            }

            // The river starts from the turn solver when the node lies under its prefix, otherwise
            // from the flop solver.
            var previousSolver = _turnSolver is not null && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
                                 publicNodeId.StartsWith(_turnPublicBaseNodeId, StringComparison.Ordinal)
                ? _turnSolver
                : _postflopSolver;
            var upiScript = await BuildScriptConfiguration(internalNodeId, previousSolver!, internalBoard, token)
                .ConfigureAwait(false);
            var script = ScriptGenerator.GenerateScript(upiScript);
            var storedCurrentPlayers = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo.PreflopLine,
                _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);

            // Unlike the turn path, IsRecalculating is set only around the solve call itself.
            IsRecalculating = true;
            await upiSolver.SolveScript(script, _currentPostflopSimInfo.BigBlind, _currentPostflopSimInfo.TableSize,
                    storedCurrentPlayers, RecalcProgress, token, token)
                .ConfigureAwait(false);
            IsRecalculating = false;
        }

        // _riverWasExplicitOnDemand keeps its previous value when a river is stored here.
        _riverSolver?.Dispose();
        _riverSolver = upiSolver;
        _riverPublicBaseNodeId = publicBaseNodeId;

        return new Result<IUniversalSolver, ApiError>(upiSolver);
    }

    /// <summary>
    /// Creates the script for a local solve from the previous street's solver. Betting sizes come
    /// from RecalcConfiguration. Ranges, pot and the IP player's stack at the parent node form the
    /// starting point.
    /// </summary>
    private async Task<ScriptConfiguration> BuildScriptConfiguration(string internalNodeId, UpiSolver previousSolver,
        string internalCards, CancellationToken token)
    {
        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found");
            throw new InvalidOperationException("No postflop sim info found");
        }

        var bettingConfigurations = SolverOptions.RecalcConfiguration.BettingConfigurations
            .Select(UpiBettingConfiguration.MapToUniversalSolverBettingConfiguration).ToList();
        // The parent node id drops the last ':'-separated segment, for example "r:0:a:b" gives
        // "r:0:a". An id with no ':' makes LastIndexOf return -1, and Substring then throws.
        var previousNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
        var previousNode = await previousSolver.GetNode(previousNodeId, token).ConfigureAwait(false);
        var (ipPos, oopPos) = GetIpOopPositions();
        var oopRangeNullable = await previousSolver.GetPlayerRangeAtNode(oopPos, previousNodeId, token)
            .ConfigureAwait(false);
        var oopRange = oopRangeNullable.Values.ToArray();
        var ipRange = (await previousSolver.GetPlayerRangeAtNode(ipPos, previousNodeId, token).ConfigureAwait(false))
            .Values.ToArray();
        var cardList = PokerHelper.GetCardsFromString(internalCards);
        // The IP player's stack at the parent node is used as the effective stack.
        var startingEffStack = previousNode.PlayerStacks[ipPos];
        var upiScript = new ScriptConfiguration
        {
            BettingConfigurations = bettingConfigurations,
            OopRange = oopRange,
            IpRange = ipRange,
            Boards = [cardList],
            StartingPot = previousNode.TotalPot,
            StartingEffStack = startingEffStack,
            MinBetInChips = _currentPostflopSimInfo.BigBlind,
            RakePercentOfPot = _currentPostflopSimInfo.RakePercent,
            RakeCapInChips = _currentPostflopSimInfo.RakeCap,
            SaveType = SaveType.None,
            Threads = SolverOptions.Threads,
            Accuracy = cardList.Count == 4 ? SolverOptions.AccuracyTurn : SolverOptions.AccuracyRiver,
            GoSeconds = cardList.Count == 4 ? SolverOptions.GoSecondsTurn : SolverOptions.GoSecondsRiver,
            IsFirstBetADonk = Helpers.WouldNextBetBeADonk(internalNodeId, false),
            MinPercentBetSizeDiff = SolverOptions.RecalcConfiguration.SizeMergingThreshold
        };

        return upiScript;
    }

    /// <summary>
    /// Sets up the river solver and loads it from the cloud
    /// </summary>
    private async Task<Result<IUniversalSolver, ApiError>> GetRiverCloudSolver(string internalNodeId,
        string internalBoard, CancellationToken token)
    {
        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found");
            throw new InvalidOperationException("No postflop sim info found");
        }

        // The parent node is derived as in BuildScriptConfiguration. Unlike the local river path,
        // this uses the turn solver whenever one exists, regardless of prefix, and falls back to
        // the flop solver.
        var previousNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
        var previousSolver = _turnSolver ?? _postflopSolver;
        var previousNode = await previousSolver!.GetNode(previousNodeId, token).ConfigureAwait(false);
        var (ipPos, oopPos) = GetIpOopPositions();
        var oopRangeNullable = await previousSolver.GetPlayerRangeAtNode(oopPos, previousNodeId, token)
            .ConfigureAwait(false);
        var oopRange = oopRangeNullable.Values.ToArray();
        var ipRange = (await previousSolver.GetPlayerRangeAtNode(ipPos, previousNodeId, token).ConfigureAwait(false))
            .Values.ToArray();
        var effectiveStack = previousNode.PlayerStacks[ipPos];
        var solveInfo =
            new RiverSolveInfo(previousNode, _currentPostflopSimInfo.Id, internalBoard, ipRange, oopRange,
                effectiveStack, previousNode.TotalPot);
        // SimManager returns the solved river as a sim file, which is loaded into a BelrirelPost
        // solver.
        var simFileNullable = await SimManager.GetRiverCloudRecalc(_currentPostflopSimInfo, solveInfo, token)
            .ConfigureAwait(false);
        if (simFileNullable.IsError)
        {
            return simFileNullable.Error;
        }

        var riverSimFile = new UpiSolver(SimFileType.BelrirelPost);
        await riverSimFile.LoadSim(simFileNullable.Value, token).ConfigureAwait(false);
        return riverSimFile;
    }

    private async Task<Result<IUniversalSolver, ApiError>> GetOnDemandRecalcSolver(string publicNodeId,
        CancellationToken token)
    {
        // Requests a turn or river solve from SimManager and loads the result. The street comes
        // from the board card count, and the prefix ends after the last board card, found with
        // LastIndexOf.
        var boardCards = NodeId.GetBoardCards(publicNodeId);
        var street = PokerHelper.GetStreetFromCardCount(boardCards.Length);
        var lastBoardCard = boardCards[^1];
        var lastBoardCardIndex = publicNodeId.LastIndexOf(lastBoardCard, StringComparison.Ordinal);
        var publicBaseNodeId = publicNodeId.Substring(0, lastBoardCardIndex + lastBoardCard.Length);

        //Repeat on-demand recalc queries hit the in-memory cache
        if (street == Street.River && _riverSolver is not null && !string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) &&
            publicNodeId.Contains(_riverPublicBaseNodeId) && !ForceRecalcOneTime
            && _riverWasExplicitOnDemand == SolverOptions.UseOnDemandRecalc)
        {
            //Don't reuse a river loaded as "default of on-demand turn" when the user just turned Always-recalc on
            return new Result<IUniversalSolver, ApiError>(_riverSolver);
        }

        // A cached turn is reused when the id contains its prefix, unless the one-shot flag is
        // set.
        if (street == Street.Turn && _turnSolver is not null && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.Contains(_turnPublicBaseNodeId) && !ForceRecalcOneTime)
        {
            return _turnSolver;
        }

        // Clearing the flag here makes a forced recalc apply to this one load only.
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        if (_currentPostflopSimInfo is null)
        {
            _logger.Error("No postflop sim info found for on-demand recalc");
            throw new InvalidOperationException("No postflop sim info found");
        }

        // The internal id is mapped relative to the parent solver's own prefix. Its parent node,
        // the id with the last segment dropped, supplies ranges, pot and stack.
        var (parentSolver, parentPublicBaseNodeId) = GetOnDemandParentSolver(street, publicNodeId);
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId, parentPublicBaseNodeId);
        var parentInternalNodeId = internalNodeId.Substring(0, internalNodeId.LastIndexOf(':'));
        if (parentSolver is null)
        {
            _logger.Error("No previous solver found for on-demand recalc at {NodeId}", publicNodeId);
            throw new InvalidOperationException("No previous solver found for on-demand recalc");
        }

        var previousNode = await parentSolver.GetNode(parentInternalNodeId, token).ConfigureAwait(false);
        var (ipPos, oopPos) = GetIpOopPositions();
        var oopRangeNullable = await parentSolver.GetPlayerRangeAtNode(oopPos, parentInternalNodeId, token)
            .ConfigureAwait(false);
        var oopRange = oopRangeNullable.Values.ToArray();
        var ipRange = (await parentSolver.GetPlayerRangeAtNode(ipPos, parentInternalNodeId, token)
            .ConfigureAwait(false)).Values.ToArray();
        var internalBoard = SuitMask.ToInternalCards(boardCards);
        var isFirstBetADonk = Helpers.WouldNextBetBeADonk(internalNodeId, false);
        var onDemandConfig = BuildOnDemandBettingConfig();
        var solveInfo = new OnDemandSolveInfo(
            _currentPostflopSimInfo.Id,
            internalBoard,
            ipRange,
            oopRange,
            previousNode.PlayerStacks[ipPos],
            previousNode.TotalPot,
            isFirstBetADonk,
            12,
            [onDemandConfig]);

        // Progress is relayed into RecalcProgress through RecalcProgressMethod.
        var simFileResult = await SimManager
            .GetOnDemandRecalc(_currentPostflopSimInfo, solveInfo, RecalcProgressMethod, token)
            .ConfigureAwait(false);
        if (simFileResult.IsError)
        {
            return simFileResult.Error;
        }

        var simFile = simFileResult.Value;
        var upiSolver = new UpiSolver(SimFileType.BelrirelPost);

        // When the result is a cloud file, only its "turn" or "river" section is fetched and set
        // as SolveBytes before loading.
        if (simFile.CloudSimFile is not null)
        {
            var streetKey = street == Street.River ? "river" : "turn";
            var (offset, length) = simFile.CloudSimFile.LookupTable[streetKey];
            var streetBytesResult = await SimManager
                .GetPostflopStreetBytes(offset, length, simFile.CloudSimFile, token)
                .ConfigureAwait(false);
            if (streetBytesResult.IsError)
            {
                return streetBytesResult.Error;
            }

            simFile.SolveBytes = streetBytesResult.Value;
        }

        await upiSolver.LoadSim(simFile, token).ConfigureAwait(false);
        // A turn stores the option snapshot that ShouldUseOnDemandForDefaultRiver and
        // BuildOnDemandBettingConfig read later. A river stores the option value that the river
        // cache check compares against.
        if (street == Street.Turn)
        {
            _turnSolver?.Dispose();
            _turnSolver = upiSolver;
            _turnPublicBaseNodeId = publicBaseNodeId;
            _turnWasOnDemand = true;
            _turnWasLocallyRecalculated = false;
            _turnOnDemandRecalcConfig = SolverOptions.RecalcConfiguration;
        }
        else
        {
            _riverSolver?.Dispose();
            _riverSolver = upiSolver;
            _riverPublicBaseNodeId = publicBaseNodeId;
            _riverWasExplicitOnDemand = SolverOptions.UseOnDemandRecalc;
        }

        return upiSolver;
    }

    private (IUniversalSolver? solver, string publicBaseNodeId) GetOnDemandParentSolver(Street street,
        string publicNodeId)
    {
        // A river under the loaded turn prefix is solved from the turn solver. Anything else uses
        // the flop solver and prefix, which may be null; the caller checks for that.
        if (street == Street.River && _turnSolver is not null &&
            !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.StartsWith(_turnPublicBaseNodeId, StringComparison.Ordinal))
        {
            return (_turnSolver, _turnPublicBaseNodeId);
        }

        return (_postflopSolver, _postflopPublicBaseNodeId);
    }

    /// <summary>
    /// When the base is empty or not a prefix, this falls back to the most-specific-prefix mapping.
    /// Example: base "P" with id "P:x:y" leaves suffix "x:y" and gives "r:0:x:y", and an id equal
    /// to "P" gives "r:0".
    /// </summary>
    private string ConvertPublicNodeIdToInternalNodeId(string publicNodeId, string publicBaseNodeId)
    {
        //Required for dependent independent branches
        if (string.IsNullOrWhiteSpace(publicBaseNodeId) ||
            !publicNodeId.StartsWith(publicBaseNodeId, StringComparison.Ordinal))
        {
            return ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        }

        var suffix = publicNodeId[publicBaseNodeId.Length..].TrimStart(':');
        var tempNodeId = string.IsNullOrWhiteSpace(suffix) ? "r:0" : "r:0:" + suffix;
        return SuitMask.ToInternalNodeId(tempNodeId);
    }

    private OnDemandBettingConfiguration BuildOnDemandBettingConfig()
    {
        // Takes the first betting config of the current RecalcConfiguration. The stored turn
        // config is used only when the current one is null.
        var firstConfig = (SolverOptions.RecalcConfiguration
                           ?? _turnOnDemandRecalcConfig)?.BettingConfigurations?.FirstOrDefault()
                          ?? throw new InvalidOperationException(
                              "BuildOnDemandBettingConfig called without a RecalcConfiguration or stored turn config");
        return new OnDemandBettingConfiguration
        {
            SprRangeStart = 0,
            SprRangeEnd = float.MaxValue,
            AllinThresholdStartingStack = firstConfig.AllinThresholdStartingStack,
            AllinThresholdCurrentStack = firstConfig.AllinThresholdCurrentStack,
            AddAllinIfLessThanPercentOfPot = firstConfig.AddAllinIfLessThanPercentOfPot,
            IpAddAllinFlop = firstConfig.IpAddAllinFlop,
            IpAddAllinTurn = firstConfig.IpAddAllinTurn,
            IpAddAllinRiver = firstConfig.IpAddAllinRiver,
            OopAddAllinFlop = firstConfig.OopAddAllinFlop,
            OopAddAllinTurn = firstConfig.OopAddAllinTurn,
            OopAddAllinRiver = firstConfig.OopAddAllinRiver,
            IpTurnBetSizes = firstConfig.IpTurnBetSizes,
            IpTurnRaiseSizes = firstConfig.IpTurnRaiseSizes,
            IpRiverBetSizes = firstConfig.IpRiverBetSizes,
            IpRiverRaiseSizes = firstConfig.IpRiverRaiseSizes,
            OopTurnBetSizes = firstConfig.OopTurnBetSizes,
            OopTurnRaiseSizes = firstConfig.OopTurnRaiseSizes,
            OopTurnDonkSizes = firstConfig.OopTurnDonkSizes,
            OopRiverBetSizes = firstConfig.OopRiverBetSizes,
            OopRiverRaiseSizes = firstConfig.OopRiverRaiseSizes,
            OopRiverDonkSizes = firstConfig.OopRiverDonkSizes,
            BettingCapTurn = firstConfig.BettingCapTurn,
            BettingCapRiver = firstConfig.BettingCapRiver
        };
    }

    /// <summary>
    /// Returns the in-position and out-of-position seats of the two postflop players.
    /// </summary>
    private (AbsolutePosition ip, AbsolutePosition oop) GetIpOopPositions()
    {
        // Heads-up, the small blind is in position postflop.
        if (_currentPostflopSimInfo!.TableSize == 2)
        {
            return (AbsolutePosition.SmallBlind, AbsolutePosition.BigBlind);
        }
        
        var currentPlayers = NodeId.GetActivePlayersAtNode(_currentPostflopSimInfo.PreflopLine,
            _currentPostflopSimInfo.TableSize, _currentPostflopSimInfo.StraddleType);
        // Only the first two active players are compared, and the one with the greater
        // AbsolutePosition value is in position.
        var ipPos = currentPlayers[0] > currentPlayers[1] ? currentPlayers[0] : currentPlayers[1];
        var oopPos = currentPlayers[0] > currentPlayers[1] ? currentPlayers[1] : currentPlayers[0];
        return (ipPos, oopPos);
    }

    /// <summary>
    /// Does nothing. The flop, turn and river solvers are disposed only when a newer one replaces
    /// them.
    /// </summary>
    public void Dispose()
    {
    }


    /// <summary>
    /// Progress&lt;T&gt; implements Report explicitly, hence the cast. This method is passed as the
    /// progress callback to the on-demand recalc.
    /// </summary>
    private void RecalcProgressMethod(float p)
    {
        ((IProgress<float>)RecalcProgress).Report(p);
    }
}
