/*
 * Adapts a LucPreflopReader to IUniversalSolver, serving nodes, ranges and strategies from a Luc
 * preflop sim. LoadSim must run first, because every reading member goes through the Reader
 * property, which throws until a reader exists. Each Luc node becomes a Node in
 * ConvertLucNodeToNode, which recomputes chips out, stacks and the last action from the node id
 * and the sim metadata. The EV methods return null and SolveScript throws NotSupportedException.
 */
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.LucFiles.Models;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class LucPreflopSolver : BaseSolver, IUniversalSolver {
    /// <summary>
    /// Set only by a successful LoadSim, and null until then despite the null-forgiving
    /// initializer.
    /// </summary>
    public SolverLoadInfo LoadInfo { get; private set; } = null!;
    private LucPreflopReader? _reader;

    /// <summary>
    /// Returns false and changes nothing for any input that is not a LucPreflopLoadInput. The
    /// node-id list is read once and discarded, so a read failure propagates out of LoadSim after
    /// LoadInfo and the reader have already been replaced.
    /// </summary>
    public async Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token) {
        if (loadInput is not LucPreflopLoadInput lucPreflopLoadInput)
            return false;
        LoadInfo = lucPreflopLoadInput.LoadInfo;
        _reader = new LucPreflopReader(lucPreflopLoadInput.Source);
        await Reader.GetAllNodeIdsAsync(token).ConfigureAwait(false);
        return true;
    }

    public async Task<Node?> GetNode(string id, CancellationToken token) {
        var lucNode = await Reader.GetNodeAsync(id, token).ConfigureAwait(false);
        var node = await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
        return node;
    }

    /// <summary>
    /// Unlike GetNode, returns null instead of converting when the reader finds no node with this
    /// id.
    /// </summary>
    public async Task<Node?> TryGetNode(string id, CancellationToken token) {
        var lucNode = await Reader.TryGetNodeAsync(id, token).ConfigureAwait(false);
        if (lucNode is null)
            return null;
        var node = await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
        return node;
    }

    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token) {
        var lucNodes = await Reader.GetNodeChildrenAsync(id, token).ConfigureAwait(false);
        var children = new List<Node>();

        foreach (var lucNode in lucNodes) {
            children.Add(await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false));
        }
        return children;
    }

    /// <summary>
    /// Both range methods read the same combo-group range and differ only in the BaseSolver
    /// conversion they apply, per combo here and per group in GetPlayerComboGroupRangeAtNode.
    /// </summary>
    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token) {
        return ConvertComboGroupFloatsToComboFloatsDict((await Reader.GetPlayerComboGroupRangeAtNodeAsync(playerPosition, id, token).ConfigureAwait(false)).ToList());
    }

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token) {
        return ConvertComboGroupFloatsToDictionary((await Reader.GetPlayerComboGroupRangeAtNodeAsync(playerPosition, id, token).ConfigureAwait(false)).ToList());
    }

    /// <summary>
    /// Metadata and starting stacks are fetched once per call and reused for every option;
    /// isEvIncludingChipsOut is not used.
    /// </summary>
    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token) {
        var metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);
        var lucStrategy = await Reader.GetStrategyAsync(id, token).ConfigureAwait(false);
        var startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);

        var strategy = new List<PlayerActionOption>();

        foreach (var lucPlayerActionOption in lucStrategy) {
            // The last action is parsed from the option's own node id; when that yields null, the
            // pot percentage falls back to 0 and the all-in flag to false.
            var powerActionRecord = NodeId.GetLastAction(
                lucPlayerActionOption.NodeId,
                metadata.Stacks.Length,
                metadata.SmallBlind,
                metadata.BigBlind,
                metadata.Ante,
                metadata.StraddleType,
                startingStacks);

            strategy.Add(new PlayerActionOption {
                NodeId = lucPlayerActionOption.NodeId,
                PlayerAction = new PlayerAction(
                    lucPlayerActionOption.ActionType,
                    lucPlayerActionOption.ActionAmount,
                    metadata.BigBlind,
                    powerActionRecord?.PercentOfPot ?? 0,
                    () => powerActionRecord?.IsAllin ?? false),
                ComboEvs = ConvertComboGroupFloatsToComboFloatsDict(lucPlayerActionOption.Evs.ToList()),
                ComboGroupEvs = ConvertComboGroupFloatsToDictionary(lucPlayerActionOption.Evs.ToList()),
                ComboFrequencies = ConvertComboGroupFloatsToComboFloatsDict(lucPlayerActionOption.Frequencies.ToList()),
                ComboGroupFrequencies = ConvertComboGroupFloatsToDictionary(lucPlayerActionOption.Frequencies.ToList()),
            });
        }
        return strategy;
    }

    /// <summary>
    /// The street filter is not applied; every node id from the reader is returned.
    /// </summary>
    public async Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token) {
        return (await Reader.GetAllNodeIdsAsync(token).ConfigureAwait(false)).ToList();
    }

    public Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress, CancellationToken cancelSolveToken, CancellationToken token) {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Neither EV method touches the reader, so both return null even before LoadSim.
    /// </summary>
    public Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token) {
        return Task.FromResult<float?>(null);
    }

    public Task<IReadOnlyDictionary<string, float>?> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut, CancellationToken token) {
        return Task.FromResult<IReadOnlyDictionary<string, float>?>(null);
    }

    public void Dispose() {
    }

    /// <summary>
    /// Any member that reads through this property before LoadSim succeeds throws
    /// InvalidOperationException.
    /// </summary>
    private LucPreflopReader Reader => _reader ?? throw new InvalidOperationException("No Luc preflop sim loaded.");

    private async Task<Node> ConvertLucNodeToNode(LucPreflopNode lucNode, CancellationToken token) {
        var metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);

        // Luc split nodes become chance nodes; end nodes and any unrecognised type become
        // terminal.
        var nodeType = lucNode.Type switch {
            LucPreflopNodeType.Decision => NodeType.Decision,
            LucPreflopNodeType.Split => NodeType.Chance,
            LucPreflopNodeType.End => NodeType.Terminal,
            _ => NodeType.Terminal
        };

        var positions = PokerHelper.GetAbsolutePositions(metadata.Stacks.Length, metadata.StraddleType);
        // Chips out are derived from the node id with table size, blinds, ante and straddle, and
        // each position takes the first value recorded under this node id.
        var chipsOutPerNodePerPlayer = NodeId.GetPlayersChipsOut(lucNode.Id, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType);
        var chipsOut = new Dictionary<AbsolutePosition, float>();
        foreach (var position in positions) {
            chipsOut[position] = chipsOutPerNodePerPlayer[lucNode.Id][position][0];
        }

        var startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);
        var powerActionRecord = NodeId.GetLastAction(
            lucNode.Id,
            metadata.Stacks.Length,
            metadata.SmallBlind,
            metadata.BigBlind,
            metadata.Ante,
            metadata.StraddleType,
            startingStacks);

        // A chance node always reports 1755 children regardless of lucNode.ChildrenIds, and a
        // terminal node reports 0. Only decision nodes use the reader's child list. The throwing
        // arm cannot be reached, because nodeType only takes the three values above.
        var numChildren = nodeType switch {
            NodeType.Chance => 1755,
            NodeType.Terminal => 0,
            NodeType.Decision => lucNode.ChildrenIds.Count,
            _ => throw new InvalidOperationException()
        };

        // MainPot comes from the Luc node itself, while chips out and stacks are recomputed from
        // the id.
        var node = new Node {
            Id = lucNode.Id,
            ActingPlayerPosition = lucNode.Player,
            ChildCount = numChildren,
            Type = nodeType,
            MainPot = lucNode.Pot,
            PlayersChipsOut = chipsOut,
            PlayerStacks = await GetPlayersStacks(lucNode, token).ConfigureAwait(false),
            PlayerAction = powerActionRecord
        };

        return node;
    }

    /// <summary>
    /// Each stack is the starting stack minus the same first chips-out value that
    /// ConvertLucNodeToNode uses, so stack plus chips out always equals the starting stack. For
    /// example, 100 starting with 2.5 out gives 97.5.
    /// </summary>
    private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(LucPreflopNode lucNode, CancellationToken token) {
        var metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);
        var startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);
        var positions = PokerHelper.GetAbsolutePositions(metadata.Stacks.Length, metadata.StraddleType);
        var chipsOutPerNodePerPlayer = NodeId.GetPlayersChipsOut(lucNode.Id, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType);
        var stacks = new Dictionary<AbsolutePosition, float>();
        foreach (var position in positions) {
            stacks[position] = startingStacks[position] - chipsOutPerNodePerPlayer[lucNode.Id][position][0];
        }
        return stacks;
    }
}
