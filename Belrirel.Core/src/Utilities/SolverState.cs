using Serilog;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Scripting;
using Poker.Solvers.UniversalSolver.Solvers;
using Belrirel.Core.Models;

namespace Belrirel.Core.Utilities;

/// <summary>
/// Caches one solver per street (preflop, flop file, turn recalc, river recalc) for a single sim
/// pack. Each postflop solver has its own public base node id, and public ids are mapped to
/// internal ids by trimming that base off and applying the current suit mask.
/// </summary>
public class SolverState : IDisposable
{
    private readonly SimManager _simFileManager;
    private readonly SimManagerFactory _simManagerFactory;
    private readonly ILogger _logger;
    
    private IUniversalSolver? _preflopSolver = null;
    private UpiSolver? _postflopSolver = null;
    private PostflopSimInfo? _currentPostflopSimInfo = null;
    private SimFile? _postflopSimFile = null;
    private string _postflopPublicBaseNodeId = "";

    private UpiSolver? _turnSolver = null;
    private bool _turnWasLocallyRecalculated = false;

    private IUniversalSolver? _riverSolver = null;
    
    public BelrirelSolverOptions SolverOptions { get; private set; }

    public SuitMask SuitMask { get; private set; } = new();

    public StraddleType StraddleType
    {
        get { return (_preflopSolver as HrcUSolver)?.GetStraddleType() ?? StraddleType.None; }
    }

    public string PublicBaseNodeId
    {
        get
        {
            var currentSolver = CurrentSolver;

            if (currentSolver == _postflopSolver) return _postflopPublicBaseNodeId;
            if (currentSolver == _turnSolver) return _turnPublicBaseNodeId;
            if (currentSolver == _riverSolver) return _riverPublicBaseNodeId;
            
            return "r:0";
        }
    }

    private string _turnPublicBaseNodeId = "";

    private string _riverPublicBaseNodeId = "";

    /// <summary>
    /// This value is updated by a solver recalc so you know how much progress has been made
    /// </summary>
    public Progress<float> RecalcProgress { get; private set; } = new Progress<float>();

    public float PreflopSbInChips { get; set; }
    public float PreflopBbInChips { get; set; }
    public float Ante { get; set; }

    public void SetOptions(BelrirelSolverOptions options)
    {
        SolverOptions = options;
    }

    /// <summary>
    /// This method will take a publicNodeId, which contains a suit mask, and convert it to an internal / not masked node id
    /// </summary>
    public string ConvertPublicNodeIdToInternalNodeId(string publicNodeId)
    {
        // The river base is checked before turn and flop because a river public id also starts
        // with the turn and flop bases. Checking the shorter prefix first would strip too little
        // and map to the wrong solver's tree.
        if (!string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) && publicNodeId.StartsWith(_riverPublicBaseNodeId))
        {
            // Swapping the public base for "r:0:" re-roots the id at the solver's own root. The
            // "::" collapse and trim handle the case where the base is followed by ':' or the id
            // equals the base, e.g. base exactly → "r:0".
            var riverNodeId = publicNodeId
                .Replace(_riverPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');
            
            var internalRiverNodeId = SuitMask.ToInternalNodeId(riverNodeId);
            return internalRiverNodeId;
        }

        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) && publicNodeId.StartsWith(_turnPublicBaseNodeId))
        {
            var turnNodeId = publicNodeId
                .Replace(_turnPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');

            var internalTurnNodeId = SuitMask.ToInternalNodeId(turnNodeId);

            return internalTurnNodeId;
        }

        if (!string.IsNullOrWhiteSpace(_postflopPublicBaseNodeId) && publicNodeId.StartsWith(_postflopPublicBaseNodeId))
        {
            var flopNodeId = publicNodeId
                .Replace(_postflopPublicBaseNodeId, "r:0:")
                .Replace("::", ":")
                .Trim(':');

            var internalFlopNodeId = SuitMask.ToInternalNodeId(flopNodeId);

            return internalFlopNodeId;
        }

        return publicNodeId;
    }

    public SolverState(SimPack simPack, SimManagerFactory simManagerFactory, BelrirelSolverOptions solverOptions)
    {
        _simManagerFactory = simManagerFactory;
        SolverOptions = solverOptions;
        _simFileManager = _simManagerFactory.Create();
        SimPack = simPack;
        _logger = Log.Logger.ForContext<SolverState>();
    }
    
    public IUniversalSolver? CurrentSolver { get; set; }
    public SimPack SimPack { get; }
    public bool ForceRecalcOneTime { get; set; } = false;

    public bool IsRecalculating { get; private set; } = false;
    public bool IsPreflopSolver => CurrentSolver == _preflopSolver;
    public bool IsPostflopSolver => CurrentSolver == _postflopSolver;
    public bool IsTurnSolver => CurrentSolver == _turnSolver;
    public bool IsRiverSolver => CurrentSolver == _riverSolver;

    private readonly SemaphoreSlim _solverStateLock = new(1, 1);

    public async Task<IUniversalSolver> GetSolver(string publicNodeId, CancellationToken token)
    {
        // All solver switching runs under one lock so that the cached solvers, base ids and
        // SuitMask are never replaced halfway through by a concurrent request.
        await _solverStateLock.WaitAsync(token);
        try
        {
            var requestedStreet = NodeId.GetStreet(publicNodeId);

            // Any flop-or-later request needs at least one postflop sim. GetPreflopSolver also
            // calls First() on this list when no preflop sim exists.
            if (requestedStreet >= Street.Flop && SimPack.PostflopSimInfos.Count == 0)
            {
                _logger.Error("Trying to access a postflop sim from {SimPackId} at {NodeId} that doesn't exist", SimPack.Id, publicNodeId);
                throw new InvalidOperationException("No postflop sim found");
            }

            if (requestedStreet == Street.Preflop)
            {
                return CurrentSolver = await GetPreflopSolver(token);
            }

            if (!await NeedsRecalcSolver(publicNodeId, token))
            {
                return CurrentSolver = await GetPostflopSolver(publicNodeId, token);
            }
            
            // Recalc solvers read stack sizes, positions and rake from the loaded flop sim, so one
            // must have been selected earlier.
            if (_currentPostflopSimInfo == null)
            {
                _logger.Error("Postflop SimInfo was null for {SimPackId} at {NodeId}", SimPack.Id, publicNodeId);
                throw new InvalidOperationException("Postflop SimInfo is null");
            }

            var simSourceType = _currentPostflopSimInfo.StorageLocation;
            // River spots are only recalculated on their own for cloud sims or when river recalc
            // is enabled. Otherwise a river request is served by the turn recalc tree.
            if (requestedStreet == Street.River)
            {
                if (simSourceType == StorageLocation.Cloud || SolverOptions.UseRecalcOnRiver)
                    return CurrentSolver = await GetRiverRecalcSolver(publicNodeId, token);
            }

            return CurrentSolver = await GetTurnRecalcSolver(publicNodeId, token);
        }
        finally
        {
            _solverStateLock.Release();
        }
    }

    /// <summary>
    /// This method requires a public (suit mask) node id
    /// </summary>
    private async Task<bool> NeedsRecalcSolver(string publicNodeId, CancellationToken token)
    {
        // Any node under the current turn base is served by the recalculated turn solver, even if
        // the flop file would have it.
        if (!string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) && publicNodeId.Contains(_turnPublicBaseNodeId)) 
            return true;
        
        var cardCount = PokerHelper.CARD_REGEX.Matches(publicNodeId).Count;
        var nodeStreet = PokerHelper.GetStreetFromCardCount(cardCount);
        
        if (nodeStreet == Street.Flop) return false;
        if (nodeStreet == Street.Turn && SolverOptions.UseRecalcOnTurn) return true;
        if (nodeStreet == Street.River && SolverOptions.UseRecalcOnRiver) return true;

        // Without a loaded flop solver there is nothing to look the node up in, so a recalc is
        // requested.
        if (_postflopSolver == null)
            return true;

        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        // Turn and river nodes not pre-solved in the stored flop tree fall back to a recalc when
        // TryGetNode returns null.
        return await _postflopSolver.TryGetNode(internalNodeId, token) == null;
    }

    private async Task<IUniversalSolver> GetPreflopSolver(CancellationToken token)
    {
        // With no preflop sim, a preflop tree is built from the preflop lines of the postflop
        // sims. Blinds, stacks and ante come from the first one, assuming all share them. This
        // branch rebuilds the tree on every call instead of reusing the cache.
        if (SimPack.PreflopSimInfo == null)
        {
            var preflopLines = SimPack.PostflopSimInfos.Select(sim => sim.PreflopLine).ToList();
            var firstPostflopSim = SimPack.PostflopSimInfos.First();
            var sbInChips = firstPostflopSim.SmallBlindInChips;
            var bbInChips = firstPostflopSim.BigBlindInChips;
            var startingStacksInBb = firstPostflopSim.StartingStacksInBb;
            var ante = firstPostflopSim.Ante;

            _preflopSolver = new PreflopTreeSolver(preflopLines, SimPack.TableSize, sbInChips, bbInChips, ante, startingStacksInBb, StraddleType.None);
            PreflopSbInChips = sbInChips;
            PreflopBbInChips = bbInChips;
            Ante = ante;
            return _preflopSolver;
        }
            
        if (_preflopSolver != null) return _preflopSolver;
        var simType = SimPack.PreflopSimInfo.SimFileType;
        
        _preflopSolver = simType switch
        {
            SimFileType.HrcSol => new HrcUSolver(_simManagerFactory, SimPack.PreflopSimInfo),
            SimFileType.PioSol => new UpiSolver(SolverOptions.PioSolverExePath, simType),
            SimFileType.JESolver => new UpiSolver(SolverOptions.JesolverExePath, simType),
            SimFileType.BelrirelPost => throw new InvalidOperationException("BelrirelPost is not a valid solver for preflop"),
            SimFileType.NodeIdTree => throw new InvalidOperationException("NodeIdTree is not a valid solver for preflop"),
            _ => throw new InvalidOperationException("No solvers for this file type"),
        };
            
        var preflopSimFile = _simFileManager.GetSimFile(SimPack.PreflopSimInfo, null);
        await _preflopSolver.LoadSim(preflopSimFile, token);
        PreflopSbInChips = SimPack.PreflopSimInfo.SmallBlindInChips;
        PreflopBbInChips = SimPack.PreflopSimInfo.BigBlindInChips;
        Ante = SimPack.PreflopSimInfo.Ante;
        return _preflopSolver;
    }

    private async Task<IUniversalSolver> GetPostflopSolver(string publicNodeId, CancellationToken token)
    {
        var boardCards = NodeId.GetBoardCards(publicNodeId);
        var publicRequestedFlop = string.Join("", boardCards.Take(3));
        var flopIndex = publicNodeId.IndexOf(publicRequestedFlop, StringComparison.Ordinal);
        // The preflop line is everything before the flop cards, minus the one separator character
        // just before them.
        var preflopNodeId = publicNodeId[..(flopIndex - 1)];

        var simInfo = SimPack.PostflopSimInfos.First(s => s.PreflopLine == preflopNodeId);

        // The loaded flop solver is reused only when it belongs to the same sim and the request
        // lies under its public flop base.
        if (_postflopSolver != null && simInfo.Id == _currentPostflopSimInfo?.Id && publicNodeId.StartsWith(_postflopPublicBaseNodeId))
            return _postflopSolver;

        var availableBoards = SimManager.GetAvailableBoards(simInfo).Keys.ToList();
        // A stored sim exists only for canonical boards, so the requested flop is matched to an
        // isomorphic available board. The mask generated below maps between the two.
        var internalFlop = PokerHelper.GetSimilarBoardFromList(publicRequestedFlop, availableBoards);
        
        var simFile = _simFileManager.GetSimFile(simInfo, internalFlop);
        var solver = simInfo.SimFileType switch
        {
            SimFileType.PioSol => new UpiSolver(SolverOptions.PioSolverExePath, simInfo.SimFileType),
            SimFileType.JESolver => new UpiSolver(SolverOptions.JesolverExePath, simInfo.SimFileType),
            _ => throw new Exception("No solvers for this file type"),
        };

        await solver.LoadSim(simFile, token);
        // Touching the root right after loading, before any state is swapped, means a failed load
        // leaves the previous solver and mask in place.
        await solver.GetNode("r:0", token);
            
        SuitMask = SuitMask.Generate(internalFlop, publicRequestedFlop);
        // The public base ends at the last flop card. Later public ids are re-rooted relative to
        // this prefix.
        _postflopPublicBaseNodeId = publicNodeId[..(flopIndex + publicRequestedFlop.Length)];
        _currentPostflopSimInfo = simInfo;
        _postflopSimFile = simFile;
        _postflopSolver?.Dispose();
        _postflopSolver = solver;
        return _postflopSolver;
    }

    private async Task<IUniversalSolver> GetTurnRecalcSolver(string publicNodeId, CancellationToken token)
    {
        var boardCards = NodeId.GetBoardCards(publicNodeId);

        if (_turnSolver != null && 
            !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) &&
            publicNodeId.Contains(_turnPublicBaseNodeId) && 
            ForceRecalcOneTime == false)
        {
            return _turnSolver;
        }

        // A forced recalc is consumed by exactly one rebuild.
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }

        // Index 3 is the turn card, so the node id must carry at least four board cards.
        var publicTurnCard = boardCards[3];
        var turnIndex = publicNodeId.IndexOf(publicTurnCard, StringComparison.Ordinal);
        var baseNodeId = publicNodeId[..(turnIndex + publicTurnCard.Length)];
        
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(baseNodeId);
        // Board cards are translated into the stored sim's suits so the new solve matches the
        // ranges taken from the flop tree.
        var internalFlopAndTurn = SuitMask.ToInternalCards(NodeId.GetBoardCards(baseNodeId));

        UpiSolver? solver = null;
            
        if (_postflopSolver == null)
        {
            _logger.Error("Attempting to recalculte turn with null postflop solver for {SimInfoId} at {NodeId}", _currentPostflopSimInfo?.Id, publicNodeId);
            throw new InvalidOperationException("No postflop solver found");
        }

        // PioSolver is preferred when both paths are set. The local solver type does not depend on
        // the sim's own file type.
        if(!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            solver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.PioSol);
        else if(!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            solver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.JESolver);

        if (solver == null)
            throw new InvalidOperationException("There is no local solver to recalculate the turn with");

        // This flag is reset when the recalculation ends, whether it succeeds, throws or is cancelled.
        IsRecalculating = true;
        try
        {
            var scriptConfig = await BuildScriptConfiguration(internalNodeId, _postflopSolver, internalFlopAndTurn, token);

            var script = ScriptGenerator.GenerateScript(scriptConfig);

            var currentPosition = new List<AbsolutePosition>(2)
            {
                _currentPostflopSimInfo!.Position1,
                _currentPostflopSimInfo.Position2
            };

            // The same token is passed for both cancellation parameters of SolveScript.
            await solver.SolveScript(script, _currentPostflopSimInfo.BigBlindInChips, _currentPostflopSimInfo.TableSize,
                currentPosition, RecalcProgress, token, token);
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
        
        _turnSolver?.Dispose();
        _turnSolver = solver;
        _turnPublicBaseNodeId = baseNodeId;
        return _turnSolver;
    }

    private async Task<IUniversalSolver> GetRiverRecalcSolver(string publicNodeId, CancellationToken token)
    {
        if (_riverSolver != null && 
            !string.IsNullOrWhiteSpace(_riverPublicBaseNodeId) &&
            publicNodeId.Contains(_riverPublicBaseNodeId) &&
            ForceRecalcOneTime == false)
        {
            return _riverSolver;
        }
        
        if (ForceRecalcOneTime)
        {
            ForceRecalcOneTime = false;
        }
        
        var boardCards = NodeId.GetBoardCards(publicNodeId);
        var publicRiverCard = boardCards[4];
        var riverIndex = publicNodeId.IndexOf(publicRiverCard, StringComparison.Ordinal);
        var publicBaseNodeId = publicNodeId[..(riverIndex + publicRiverCard.Length)];
        
        var internalNodeId = ConvertPublicNodeIdToInternalNodeId(publicNodeId);
        var internalFlopTurnRiver = SuitMask.ToInternalCards(boardCards);

        IUniversalSolver? solver = null;
        if(!string.IsNullOrWhiteSpace(SolverOptions.PioSolverExePath))
            solver = new UpiSolver(SolverOptions.PioSolverExePath, SimFileType.PioSol);
        else if(!string.IsNullOrWhiteSpace(SolverOptions.JesolverExePath))
            solver = new UpiSolver(SolverOptions.JesolverExePath, SimFileType.JESolver);

        if (solver == null)
            throw new InvalidOperationException("There is no local solver to recalculate the river with");

        // A river recalc starts from the turn recalc tree when the node lies under its base, otherwise
        // from the flop tree. The null-forgiving operator assumes one of them is loaded.
        var previousNodeSolver = _turnSolver != null && !string.IsNullOrWhiteSpace(_turnPublicBaseNodeId) && publicNodeId.StartsWith(_turnPublicBaseNodeId) ? _turnSolver : _postflopSolver;
        var scriptConfig = await BuildScriptConfiguration(internalNodeId, previousNodeSolver!, internalFlopTurnRiver, token);
        var script = ScriptGenerator.GenerateScript(scriptConfig);

        var currentPosition = new List<AbsolutePosition>(2)
        {
            _currentPostflopSimInfo!.Position1,
            _currentPostflopSimInfo.Position2
        };

        IsRecalculating = true;
        try
        {
            await solver.SolveScript(script, _currentPostflopSimInfo.BigBlindInChips, _currentPostflopSimInfo.TableSize,
                currentPosition, RecalcProgress, token, token);
        }
        catch
        {
            solver.Dispose();
            throw;
        }
        
        IsRecalculating = false;
        _riverSolver?.Dispose();
        _riverPublicBaseNodeId = publicBaseNodeId;
        return _riverSolver = solver;
    }

    private async Task<ScriptConfiguration> BuildScriptConfiguration(string internalNodeId, UpiSolver previousSolver, string internalCards, CancellationToken token)
    {
        if(_currentPostflopSimInfo == null)
        {
            _logger.Error("No postflop sim info found");
            throw new InvalidOperationException("No postflop sim info found");
        }

        var bettingConfigurations = SolverOptions
            .RecalcConfiguration
            .BettingConfigurations
            .Select(UpiBettingConfiguration.MapToUniversalSolverBettingConfiguration)
            .ToList();
        
        // The previous node is the internal id with its last ':'-separated segment removed.
        // Ranges, pot and stacks for the new street are read there, so the id passed in must
        // contain at least one ':' or the slice throws.
        var previousNodeId = internalNodeId[..internalNodeId.LastIndexOf(':')];
        
        var previousNode = await previousSolver.GetNode(previousNodeId, token);

        AbsolutePosition villainPosition;
        AbsolutePosition hrcHeroPosition;

        // Heads-up tables always use Btn as the in-position hero and Bb as villain. Otherwise the
        // larger position value is treated as in position, so this relies on the AbsolutePosition
        // enum order matching who acts last postflop.
        if(_currentPostflopSimInfo.TableSize == 2)
        {
            hrcHeroPosition = AbsolutePosition.Btn;
            villainPosition = AbsolutePosition.Bb;
        }
        else 
        {
            hrcHeroPosition = (_currentPostflopSimInfo.Position1 > _currentPostflopSimInfo.Position2 ? _currentPostflopSimInfo.Position1 : _currentPostflopSimInfo.Position2);
            villainPosition = hrcHeroPosition == _currentPostflopSimInfo.Position1 ? _currentPostflopSimInfo.Position2 : _currentPostflopSimInfo.Position1;
        }
        
        var oopRangeDictionary = await previousSolver.GetPlayerRangeAtNode(villainPosition, previousNodeId, token);
        var oopRange = oopRangeDictionary.Values.ToArray();

        var ipRangeDictionary = await previousSolver.GetPlayerRangeAtNode(hrcHeroPosition, previousNodeId, token);
        var ipRange = ipRangeDictionary.Values.ToArray();

        var cards = PokerHelper.GetCardsFromString(internalCards);
        var heroStack = previousNode.PlayerStacks[hrcHeroPosition];

        var script = new ScriptConfiguration
        {
            BettingConfigurations = bettingConfigurations,
            OopRange = oopRange,
            IpRange = ipRange,
            Boards = new List<List<string>>(1) { cards },
            StartingPot = previousNode.TotalPot,
            StartingEffStack = heroStack,
            MinBetInChips = _currentPostflopSimInfo.BigBlindInChips,
            RakePercentOfPot = _currentPostflopSimInfo.Rake,
            RakeCapInChips = _currentPostflopSimInfo.RakeCap,
            SaveType = SaveType.ConfigFile,
            Threads = SolverOptions.Threads,
            Accuracy = cards.Count == 4 ? SolverOptions.AccuracyTurn : SolverOptions.AccuracyRiver,
            GoSeconds = cards.Count == 4 ? SolverOptions.GoSecondsTurn : SolverOptions.GoSecondsRiver,
            IsFirstBetADonk = UniversalPokerInterface.Helpers.WouldNextBetBeADonk(internalNodeId, false),
            MinPercentBetSizeDiff = SolverOptions.RecalcConfiguration.SizeMergingThreshold
        };

        return script;
    }
    
    public void Dispose()
    {
        // Every cached solver is disposed and cleared, including CurrentSolver, which only ever
        // points at one of them.
        _preflopSolver?.Dispose();
        _postflopSolver?.Dispose();
        _turnSolver?.Dispose();
        _riverSolver?.Dispose();
        _preflopSolver = null;
        _postflopSolver = null;
        _turnSolver = null;
        _riverSolver = null;
        CurrentSolver = null;
    }
} 
