/*
 * Adapts an HRC cloud solver to the universal solver interface. LoadSim hands the sim's cloud file
 * to the cloud solver, and later queries fetch nodes, children, ranges and strategies from it and
 * translate them into universal Node and PlayerActionOption objects. Every conversion reads the
 * stack count, blinds, ante and straddle type from _hrcCloudSolver.Sim, so a sim must be loaded
 * before node, range or strategy calls. Activation always reports true, EV queries return null,
 * and SolveScript, GetStartingStacks and TryGetNode throw NotSupportedException.
 */
using Belrirel.Core.Sims.Interfaces;
using Poker;
using Poker.Enums;
using Poker.Solvers.Hrc;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Solvers;
using Node = Poker.Solvers.UniversalSolver.Node;
using NodeType = Poker.Solvers.UniversalSolver.NodeType;
using PlayerActionOption = Poker.Solvers.UniversalSolver.PlayerActionOption;

namespace Belrirel.Core.Solving;

public class HrcUniversalSolver(ISimManagerFactory simManagerFactory) : BaseSolver, IUniversalSolver
{
    /// <summary>
    /// Built from the injected factory; it holds the loaded sim that every conversion below reads.
    /// </summary>
    private readonly HrcCloudSolver _hrcCloudSolver = new(simManagerFactory);

    public SimFile? SimFile { get; private set; }

    public Task<bool> IsActivated()
    {
        return Task.FromResult(true);
    }

    public Task<bool> Activate(string license)
    {
        return Task.FromResult(true);
    }

    public async Task<bool> LoadSim(SimFile simFile, CancellationToken token)
    {
        // A null argument throws. SimFile is assigned before the cloud check, so it keeps the
        // argument even when this method returns false.
        SimFile = simFile ?? throw new ArgumentNullException(nameof(simFile));
        // A sim without a cloud file returns false without calling the cloud solver.
        if (SimFile.CloudSimFile == null) return false;
        return await _hrcCloudSolver.LoadSim(SimFile.CloudSimFile, token).ConfigureAwait(false);
    }

    public async Task<Node> GetNode(string id, CancellationToken token)
    {
        var hrcNode = await _hrcCloudSolver.GetNode(id, token).ConfigureAwait(false);
        // Conversion also awaits the starting stacks, because each converted node carries
        // remaining stacks.
        return await ConvertHrcNodetoNode(hrcNode).ConfigureAwait(false);
    }

    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        var hrcNodes = await _hrcCloudSolver.GetNodeChildren(id, token).ConfigureAwait(false);
        var children = new List<Node>();
        // Children are converted one at a time and added in the order the cloud solver returned
        // them.
        foreach (var hrcNode in hrcNodes)
        {
            var node = await ConvertHrcNodetoNode(hrcNode).ConfigureAwait(false);
            children.Add(node);
        }

        return children;
    }

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition,
        string id, CancellationToken token)
    {
        // Same group range as GetPlayerComboGroupRangeAtNode, but expanded into per-combo keys
        // rather than keyed by group.
        var groupRanges = await _hrcCloudSolver.GetPlayerComboGroupRangeAtNode(playerPosition, id, token).ConfigureAwait(false);
        return ConvertComboGroupFloatsToComboFloatsDict(groupRanges);
    }

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id,
        CancellationToken token)
    {
        var groupRanges = await _hrcCloudSolver.GetPlayerComboGroupRangeAtNode(playerPosition, id, token).ConfigureAwait(false);
        return ConvertComboGroupFloatsToDictionary(groupRanges);
    }

    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var hrcStrategy = await _hrcCloudSolver.GetStrategy(id, token).ConfigureAwait(false);
        await _hrcCloudSolver.GetNode(id, token).ConfigureAwait(false);
        var playerActionOptions = new List<PlayerActionOption>();
        foreach (var action in hrcStrategy)
        {
            // The last action depends only on the id, so every option built in this loop gets the
            // same value. When it is null, the pot percentage becomes 0.
            var lastAction = NodeId.GetLastAction(id, _hrcCloudSolver.Sim.Stacks.Length, _hrcCloudSolver.Sim.Sb,
                _hrcCloudSolver.Sim.Bb, _hrcCloudSolver.Sim.Ante, _hrcCloudSolver.Sim.StraddleType);
            // Copies Evs into a new list, and both converters read that list.
            var actionEvs = action.Evs.Select(v => v).ToList();
            var playerActionOption = new PlayerActionOption
            {
                NodeId = action.NodeId,
                PlayerAction = new PlayerAction(action.ActionType, action.ActionAmount, _hrcCloudSolver.Sim.Bb,
                    lastAction?.PercentOfPot ?? 0),
                ComboEvs = ConvertComboGroupFloatsToComboFloatsDict(actionEvs),
                ComboGroupEvs = ConvertComboGroupFloatsToDictionary(actionEvs),
                ComboFrequencies = ConvertComboGroupFloatsToComboFloatsDict(action.Frequencies),
                ComboGroupFrequencies = ConvertComboGroupFloatsToDictionary(action.Frequencies)
            };
            playerActionOptions.Add(playerActionOption);
        }

        return playerActionOptions;
    }

    private async Task<Node> ConvertHrcNodetoNode(Poker.Solvers.Hrc.Node hrcNode)
    {
        // Only Action and Chance map directly. Every other HRC type becomes Terminal, so the
        // throwing arm of the childCount switch is not reached from this mapping.
        var type = hrcNode.Type switch
        {
            Poker.Solvers.Hrc.NodeType.Action => Poker.Solvers.UniversalSolver.NodeType.Action,
            Poker.Solvers.Hrc.NodeType.Chance => Poker.Solvers.UniversalSolver.NodeType.Chance,
            _ => Poker.Solvers.UniversalSolver.NodeType.Terminal
        };
        var playerPositions = PokerHelper.GetAbsolutePositions( _hrcCloudSolver.Sim.Stacks.Length,  _hrcCloudSolver.Sim.StraddleType);
        var playersChipsOutDictionary = NodeId.GetPlayersChipsOut(hrcNode.Id, _hrcCloudSolver.Sim.Stacks.Length,  _hrcCloudSolver.Sim.Sb,  _hrcCloudSolver.Sim.Bb,  _hrcCloudSolver.Sim.Ante,  _hrcCloudSolver.Sim.StraddleType);
        var chipsOut = new Dictionary<AbsolutePosition, float>();
        foreach (var position in playerPositions)
        {
            // The chips-out result is indexed first by node id, then by position, and the first
            // entry for each position is taken.
            chipsOut[position] = playersChipsOutDictionary[hrcNode.Id][position][0];
        }

        // Chance nodes report a fixed 1755 children whatever ChildrenIds holds. Terminal nodes
        // report 0, and action nodes report their child id count.
        var childCount = type switch
        {
            Poker.Solvers.UniversalSolver.NodeType.Chance => 1755,
            Poker.Solvers.UniversalSolver.NodeType.Terminal => 0,
            Poker.Solvers.UniversalSolver.NodeType.Action => hrcNode.ChildrenIds.Count,
            _ => throw new InvalidOperationException()
        };
        var lastAction = NodeId.GetLastAction(hrcNode.Id, _hrcCloudSolver.Sim.Stacks.Length, _hrcCloudSolver.Sim.Sb,
            _hrcCloudSolver.Sim.Bb, _hrcCloudSolver.Sim.Ante, _hrcCloudSolver.Sim.StraddleType);

        var node = new Poker.Solvers.UniversalSolver.Node
        {
            Id = hrcNode.Id,
            ActingPlayerPosition = hrcNode.Player,
            ChildCount = childCount,
            Type = type,
            MainPot = (float)hrcNode.Pot,
            PlayersChipsOut = chipsOut,
            PlayerAction = lastAction,
            PlayerStacks = await GetPlayersStacks(hrcNode).ConfigureAwait(false),
        };
        return node;
    }

    private static Dictionary<AbsolutePosition, float> ConvertPlayerChipsOut(IEnumerable<AbsolutePosition> playersPositions,
    IEnumerable<float> chipsOut)
    {
        // Zip pairs positions with chip values by order and stops at the shorter sequence. A
        // repeated position makes ToDictionary throw ArgumentException.
        return playersPositions
        .Zip(chipsOut, (position, chips) => new { position, chips })
        .ToDictionary(pair => pair.position, pair => pair.chips);
    }

    public Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
    {
        // The street filter and the token are ignored, so all ids come back.
        return _hrcCloudSolver.GetAllNodeIds();
    }

    public Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress,
    CancellationToken cancelSolveToken, CancellationToken token)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Remaining stack per position is the starting stack minus the chips put in at this node. For
    /// example, a starting stack of 100 with 2.5 out gives 97.5.
    /// </summary>
    private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(Poker.Solvers.Hrc.Node hrcNode)
    {
        var startingStacks = await _hrcCloudSolver.GetStartingStacks().ConfigureAwait(false);
        var playerPositions = PokerHelper.GetAbsolutePositions(_hrcCloudSolver.Sim.Stacks.Length, _hrcCloudSolver.Sim.StraddleType);
        var playersChipsOutDictionary = NodeId.GetPlayersChipsOut(hrcNode.Id, _hrcCloudSolver.Sim.Stacks.Length, _hrcCloudSolver.Sim.Sb, _hrcCloudSolver.Sim.Bb, _hrcCloudSolver.Sim.Ante, _hrcCloudSolver.Sim.StraddleType);
        var chipsOut = new Dictionary<AbsolutePosition, float>();
        foreach (var position in playerPositions)
        {
            chipsOut[position] = playersChipsOutDictionary[hrcNode.Id][position][0];
        }

        // chipsOut was filled in playerPositions order, so re-zipping its values with those
        // positions rebuilds the same pairs.
        var playerChipsOut = ConvertPlayerChipsOut(playerPositions, chipsOut.Values.ToList());
        // startingStacks and the chips-out map are paired by enumeration order, not by key. Keys
        // come from startingStacks, so both must list positions in the same order.
        var playerStacks = startingStacks.Zip(playerChipsOut, (startingStack, cO) => new
        {
            startingStack,
            chipsOut = cO
        }).ToDictionary(pair => pair.startingStack.Key, pair => pair.startingStack.Value - pair.chipsOut.Value);
        return playerStacks;
    }
    public Task<Dictionary<AbsolutePosition, float>> GetStartingStacks(CancellationToken token)
    {
        throw new NotSupportedException();
    }
    public void Dispose()
    {
    }
    public Task<Node?> TryGetNode(string id, CancellationToken token)
    {
        throw new NotSupportedException();
    }

    public StraddleType GetStraddleType()
    {
        // Reads the loaded sim, so a sim must be loaded before this is called.
        return _hrcCloudSolver.Sim.StraddleType;
    }

    public Task<float?> CalcPlayerEv(AbsolutePosition position, string nodeId, bool isEvIncludingChipsOut, CancellationToken token)
    {
        return Task.FromResult<float?>(null);
    }

    public Task<IReadOnlyDictionary<string, float>?> CalcEv(string nodeId, AbsolutePosition position, bool isIncludingChipsOut, CancellationToken token)
    {
        return Task.FromResult<IReadOnlyDictionary<string, float>?>(null);
    }

}
