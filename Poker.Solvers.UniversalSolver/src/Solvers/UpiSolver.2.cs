/*
 * Adapts a UPI-style solver to the universal solver interface. The backend is either an external
 * solver process for Pio and Jesolver files or an in-process raw solver for BelrirelPost files.
 * LoadSim or SolveScript must run first. Each rebuilds the map from relative positions (IP/OOP) to
 * the two absolute seats and sets the loaded sim file, and every later query reads both. Solver
 * nodes are converted by taking the current-street chips and the last action label from the node
 * ID, and then pricing sized actions against the pot. Strategy and EV queries combine the
 * children, strategy, range and EV calls into per-combo and per-combo-group maps keyed by combo
 * names.
 */
using Poker.Enums;
using Poker.Solvers.Upi.Enums;
using Poker.Solvers.Upi.Models;
using Poker.Solvers.Upi.Solvers;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class UpiSolver : BaseSolver, IUniversalSolver
{
    /// <summary>
    /// Holds exactly the two active seats, keyed IP and OOP, and is cleared and refilled on every
    /// load or solve. Dictionary.Add throws if both seats resolve to the same relative position.
    /// Lookups from seat back to relative position use First, which throws for a seat that is not
    /// in the map.
    /// </summary>
    private readonly Dictionary<RelativePosition, AbsolutePosition> _absolutePositionLookup = new();
    private readonly IUpiSolver _upiSolver;
    /// <summary>
    /// Stays null until LoadSim or SolveScript runs; node conversion and stack calculation read its
    /// BigBlindInChips and TableSize.
    /// </summary>
    private SimFile _loadedSimFile;
    /// <summary>
    /// Root chips invested for IP and OOP on preflop trees, passed to the action-label parser; zero
    /// for postflop trees and never updated by SolveScript.
    /// </summary>
    private int _preIpChips;
    private int _preOopChips;

    public UpiSolver(string solverExePath, SimFileType simFileType)
    {
        // Pio and Jesolver files run through an external solver process. BelrirelPost uses the raw
        // in-process solver.
        if (simFileType != SimFileType.PioSolver && simFileType != SimFileType.Jesolver)
            throw new ArgumentException("Invalid sim file type", nameof(simFileType));
        _upiSolver = new Upi.Solvers.UpiSolver(solverExePath, null);
    }

    /// <summary>
    /// Only BelrirelPost files are accepted here; they are served by the in-process UpiSolverRaw.
    /// </summary>
    public UpiSolver(SimFileType simFileType)
    {
        if (simFileType != SimFileType.BelrirelPost)
            throw new ArgumentException("Invalid sim file type", nameof(simFileType));
        _upiSolver = new UpiSolverRaw();
    }

    public SimFile SimFile => _loadedSimFile;

    /// <summary>
    /// Resets all per-tree state before building the position map, so a failed load does not leave
    /// the previous tree's seats or chips behind.
    /// </summary>
    public async Task<bool> LoadSim(SimFile simFile, CancellationToken token)
    {
        _loadedSimFile = simFile;
        _absolutePositionLookup.Clear();
        _preIpChips = 0;
        _preOopChips = 0;

        var activePlayerPositions = _loadedSimFile.ActivePlayerPositions;
        if (_loadedSimFile.IsPreflop)
        {
            // Heads-up, SB is always mapped to IP and BB to OOP, both here and on later streets,
            // whatever ActivePlayerPositions holds.
            if (_loadedSimFile.TableSize == 2)
            {
                _absolutePositionLookup.Add(RelativePosition.IP, AbsolutePosition.SB);
                _absolutePositionLookup.Add(RelativePosition.OOP, AbsolutePosition.BB);
            }
            else
            {
                // Each seat's preflop relative position is computed against the other seat, in
                // both argument orders.
                var firstRelativePosition = PokerHelper.GetRelativePositionPreflop(activePlayerPositions[0], activePlayerPositions[1]);
                var secondRelativePosition = PokerHelper.GetRelativePositionPreflop(activePlayerPositions[1], activePlayerPositions[0]);
                _absolutePositionLookup.Add(firstRelativePosition, activePlayerPositions[0]);
                _absolutePositionLookup.Add(secondRelativePosition, activePlayerPositions[1]);
            }
        }
        else // Non-preflop (Flop, Turn, River)
        {
            if (_loadedSimFile.TableSize == 2)
            {
                _absolutePositionLookup.Add(RelativePosition.IP, AbsolutePosition.SB);
                _absolutePositionLookup.Add(RelativePosition.OOP, AbsolutePosition.BB);
            }
            else
            {
                // Postflop with more than two seats, the seat with the smaller AbsolutePosition
                // value becomes OOP and the larger becomes IP; equal values would map both to the
                // same seat.
                _absolutePositionLookup.Add(RelativePosition.OOP,
                    activePlayerPositions[0] < activePlayerPositions[1] ? activePlayerPositions[0] : activePlayerPositions[1]);
                _absolutePositionLookup.Add(RelativePosition.IP,
                    activePlayerPositions[0] > activePlayerPositions[1] ? activePlayerPositions[0] : activePlayerPositions[1]);
            }
        }

        // Belrirel trees are loaded from bytes held in memory. Every other file type is loaded from
        // the local file path.
        switch (simFile.FileType)
        {
            case SimFileType.BelrirelPost:
                var successLoading = await _upiSolver.LoadTreeAsync(simFile.SolveBytes, token).ConfigureAwait(false);
                // "r:0" is the root node ID used throughout; the root is read right after loading
                // to capture its invested chips.
                var firstNodeBelrirel = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);
                // An empty board at the root marks a preflop tree.
                if (!firstNodeBelrirel.Board.Any())
                {
                    // Chips invested at the root are kept only for preflop trees. They shift the
                    // action labels parsed from node IDs. On postflop trees they stay at zero.
                    _preIpChips = firstNodeBelrirel.IpChipsInvested;
                    _preOopChips = firstNodeBelrirel.OopChipsInvested;
                }
                return successLoading;
            default:
                var successDefault = await _upiSolver.LoadTreeAsync(simFile.LocalFilePath, token).ConfigureAwait(false);
                var firstNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);
                if (!firstNode.Board.Any())
                {
                    _preIpChips = firstNode.IpChipsInvested;
                    _preOopChips = firstNode.OopChipsInvested;
                }
                return successDefault;
        }
    }

    /// <summary>
    /// Unlike LoadSim, this does not set _preIpChips or _preOopChips.
    /// </summary>
    public async Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress,
        CancellationToken cancelSolveToken, CancellationToken token)
    {
        // The solve itself is cancelled through cancelSolveToken, while the root query that
        // follows uses the general token.
        await _upiSolver.SolveScriptAsync(script, progress, cancelSolveToken).ConfigureAwait(false);
        var rootNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);
        _absolutePositionLookup.Clear();
        // Whether the tree is preflop is read from the solved root node, because there is no sim
        // file yet. Unlike LoadSim, heads-up preflop also goes through GetRelativePositionPreflop
        // here.
        if (rootNode.IsPreflop)
        {
            var firstRelativePosition = PokerHelper.GetRelativePositionPreflop(positions[0], positions[1]);
            var secondRelativePosition = PokerHelper.GetRelativePositionPreflop(positions[1], positions[0]);
            _absolutePositionLookup.Add(firstRelativePosition, positions[0]);
            _absolutePositionLookup.Add(secondRelativePosition, positions[1]);
        }
        else
        {
            if (tableSize == 2)
            {
                _absolutePositionLookup.Add(RelativePosition.IP, AbsolutePosition.SB);
                _absolutePositionLookup.Add(RelativePosition.OOP, AbsolutePosition.BB);
            }
            else
            {
                _absolutePositionLookup.Add(RelativePosition.OOP,
                    positions[0] < positions[1] ? positions[0] : positions[1]);
                _absolutePositionLookup.Add(RelativePosition.IP,
                    positions[0] > positions[1] ? positions[0] : positions[1]);
            }
        }
        // The sim file built here is marked as a PioSolver file whichever constructor created this
        // instance, and it becomes the loaded sim for later queries.
        var simFile = new SimFile(positions, bbInChips, false, tableSize, SimFileType.PioSolver);
        _loadedSimFile = simFile;
    }

    /// <summary>
    /// Both IP and OOP decision nodes collapse to the single Decision type; any other value throws
    /// ArgumentException.
    /// </summary>
    private static NodeType ConvertUpiNodeType(Upi.Enums.NodeType nodeType) => nodeType switch
    {
        Upi.Enums.NodeType.Root => NodeType.Root,
        Upi.Enums.NodeType.IpDecisionNode => NodeType.Decision,
        Upi.Enums.NodeType.OopDecisionNode => NodeType.Decision,
        Upi.Enums.NodeType.ChanceNode => NodeType.Split,
        Upi.Enums.NodeType.TerminalNode => NodeType.End,
        _ => throw new ArgumentException("Invalid node type", nameof(nodeType)),
    };

    /// <summary>
    /// Returns the invested chips keyed by absolute seat through the position map, wrapped in an
    /// already completed task.
    /// </summary>
    private Task<Dictionary<AbsolutePosition, float>> GetPlayersChipsInvested(Upi.Models.Node upiNode)
    {
        return Task.FromResult(new Dictionary<AbsolutePosition, float>
        {
            [_absolutePositionLookup[RelativePosition.OOP]] = upiNode.OopChipsInvested,
            [_absolutePositionLookup[RelativePosition.IP]] = upiNode.IpChipsInvested,
        });
    }

    /// <summary>
    /// Fetches one node by ID and converts it, including the extra solver calls that conversion
    /// makes.
    /// </summary>
    public async Task<Node> GetNode(string id, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        return await ConvertUpiNodeToNode(upiNode, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Builds a universal Node. It derives current-street chips from the node ID, takes stacks from
    /// the effective stack, and takes the last action from the ID label; sized actions are then
    /// priced against the pot.
    /// </summary>
    private async Task<Node> ConvertUpiNodeToNode(Upi.Models.Node upiNode, CancellationToken token)
    {
        int callAmount = 0;
        int checkAmount = 0;
        // On preflop nodes (empty board), the root's OOP and IP invested chips are passed to the
        // street-chip parser. Postflop, both values stay 0.
        if (upiNode.Board.Count == 0)
        {
            var upiRootNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);
            callAmount = upiRootNode.OopChipsInvested;
            checkAmount = upiRootNode.IpChipsInvested;
        }

        // The indexers below throw if the result lacks an "OOP" or "IP" key.
        Dictionary<string, int> chipsOutOnCurrentStreet =
            Upi.Helpers.ChipsOutOnCurrentStreet(upiNode.Id, callAmount, checkAmount);

        var playerChipsOut = new Dictionary<AbsolutePosition, float>
        {
            [_absolutePositionLookup[RelativePosition.OOP]] = chipsOutOnCurrentStreet["OOP"],
            [_absolutePositionLookup[RelativePosition.IP]] = chipsOutOnCurrentStreet["IP"],
        };

        // MainPot excludes both players' chips on the current street. Flags drops its first six
        // characters and splits the rest on whitespace; null Flags stays null.
        var node = new Node
        {
            Id = upiNode.Id,
            ChildCount = upiNode.ChildCount,
            MainPot = upiNode.CurrentPot - chipsOutOnCurrentStreet.Values.Sum(),
            PlayerStacks = await GetPlayersStacks(upiNode, StraddleType.None, token).ConfigureAwait(false),
            Type = ConvertUpiNodeType(upiNode.Type),
            PlayersChipsOut = playerChipsOut,
            ActingPlayerPosition = upiNode.Type switch
            {
                Upi.Enums.NodeType.OopDecisionNode => _absolutePositionLookup[RelativePosition.OOP],
                Upi.Enums.NodeType.IpDecisionNode => _absolutePositionLookup[RelativePosition.IP],
                _ => null,
            },
            Board = upiNode.Board,
            Flags = upiNode.Flags?[6..].Split().ToList(),
            PlayerAction = null,
        };

        // Parse last action from node ID
        var lastActionLabel = Upi.Helpers.GetLastActionLabelFromNodeId(upiNode.Id, _preOopChips, _preIpChips);
        // Nodes whose ID yields no action label, such as the root, are returned with a null
        // PlayerAction.
        if (string.IsNullOrWhiteSpace(lastActionLabel))
        {
            return node;
        }

        var parts = lastActionLabel.Split(' ');
        // The first word of the label is parsed case-insensitively as an ActionType; an unknown
        // word throws.
        var actionType = (ActionType)Enum.Parse(typeof(ActionType), parts[0], true);

        // Action types ordered at or before Allin carry no size; the stored amount and percent of
        // pot are both 0.
        if (actionType <= ActionType.Allin)
        {
            node.PlayerAction = new PlayerAction(actionType, 0, _loadedSimFile.BigBlindInChips, 0f, false);
            return node;
        }

        // The second word of the label, when present, is the action size. It is parsed with the
        // current culture.
        var actionSize = parts.Length > 1 ? float.Parse(parts[1]) : 0;
        // This is the player to act at this node, the responder to the action just taken. .Value
        // throws InvalidOperationException if the node has no acting player, for example a chance
        // or terminal node.
        var nextPlayerPos = node.ActingPlayerPosition!.Value;
        // Example: responder out 10, other player out 40, size 30, TotalPot 100. Then amountToCall
        // = 40 - 30 = 10 and the stack term = 10 - 10 = 0. The pot is 100 - 30 = 70, so
        // percentOfPot = (30 - 10 - 0) / (70 + 0) ≈ 0.286.
        var amountToCall = playerChipsOut.First(x => x.Key != nextPlayerPos).Value - actionSize;
        var stackOfActingPlayer = playerChipsOut[nextPlayerPos] - amountToCall;
        var pot = node.TotalPot - actionSize;
        var percentOfPot = ((actionSize - amountToCall - stackOfActingPlayer) / (pot + stackOfActingPlayer));
        node.PlayerAction = new PlayerAction(actionType, actionSize, _loadedSimFile.BigBlindInChips, percentOfPot, false);
        return node;
    }

    /// <summary>
    /// Children are converted one at a time. Each conversion queries the effective stack, and
    /// preflop conversions also query the root, so a node with many children costs several solver
    /// round-trips.
    /// </summary>
    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        var upiChildren = (await _upiSolver.ShowChildrenAsync(id, token).ConfigureAwait(false)).ToList();
        var children = new List<Node>();
        foreach (var upiChildNode in upiChildren)
        {
            children.Add(await ConvertUpiNodeToNode(upiChildNode, token).ConfigureAwait(false));
        }
        return children;
    }

    /// <summary>
    /// Maps the seat back to IP/OOP, then converts the solver's per-combo frequencies into a
    /// dictionary keyed by combo name.
    /// </summary>
    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var comboFrequencies = (await _upiSolver.ShowRangeAsync(relativePosition, id, token).ConfigureAwait(false)).ToList();
        return PokerHelper.MapComboFloatsToComboNames(comboFrequencies);
    }

    /// <summary>
    /// Same lookup as GetPlayerRangeAtNode, but the frequencies are aggregated into combo groups.
    /// </summary>
    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id,
        CancellationToken token)
    {
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var comboFrequencies = await _upiSolver.ShowRangeAsync(relativePosition, id, token).ConfigureAwait(false);
        var comboGroupFrequencies = PokerHelper.MapComboWeightsToComboGroupNames(comboFrequencies);
        return comboGroupFrequencies;
    }

    /// <summary>
    /// Child i is paired with strategy row i and with combo-group strategy row i, so the rows
    /// follow the order in which ShowChildrenAsync returns the children.
    /// </summary>
    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        // Only IP or OOP decision nodes have a strategy; root, chance and terminal nodes throw
        // ArgumentException.
        var actingRelativePosition = upiNode.Type switch
        {
            Upi.Enums.NodeType.OopDecisionNode => RelativePosition.OOP,
            Upi.Enums.NodeType.IpDecisionNode => RelativePosition.IP,
            _ => throw new ArgumentException("This node doesn't have a strategy"),
        };
        var upiChildren = await _upiSolver.ShowChildrenAsync(id, token).ConfigureAwait(false);
        var strategy = await _upiSolver.ShowStrategyAsync(id, token).ConfigureAwait(false);
        var range = await _upiSolver.ShowRangeAsync(actingRelativePosition, id, token).ConfigureAwait(false);
        var comboGroupStrategy = PokerHelper.ConvertComboStrategyToComboGroups(strategy, range);
        // With isEvIncludingChipsOut, the acting player's chips invested at this node are passed
        // to the EV calculation; otherwise 0 is passed.
        var chipsInvested = 0;
        if (isEvIncludingChipsOut)
        {
            chipsInvested = actingRelativePosition == RelativePosition.IP ? upiNode.IpChipsInvested : upiNode.OopChipsInvested;
        }
        var options = new List<PlayerActionOption>();
        for (var i = 0; i < upiChildren.Length; i++)
        {
            var upiChildNode = upiChildren[i];
            var lastActionLabel = Upi.Helpers.GetLastActionLabelFromNodeId(upiChildNode.Id, _preOopChips, _preIpChips);
            var parts = lastActionLabel.Split(' ');
            var type = (ActionType)Enum.Parse(typeof(ActionType), parts[0], true);
            var actionAmount = parts.Length > 1 ? float.Parse(parts[1]) : 0;
            // EVs are computed at each child node for the player who acts here, then grouped by
            // combo group using that player's range at the parent.
            var actingPlayersEvs = await _upiSolver.CalcEvAsync(actingRelativePosition, upiChildNode.Id, chipsInvested, token)
                .ConfigureAwait(false);
            var comboGroupEvs = PokerHelper.ConvertComboEvsToComboGroups(actingPlayersEvs, range);

            var node = await ConvertUpiNodeToNode(upiChildNode, token).ConfigureAwait(false);
            var optionToAdd = new PlayerActionOption
            {
                NodeId = upiChildNode.Id,
                PlayerAction = new PlayerAction(type, actionAmount, node.PlayerAction?.BbInChips ?? 0f, node.PlayerAction?.PercentOfPot ?? 0f, false),
                ComboEvs = PokerHelper.MapComboFloatsToComboNames(actingPlayersEvs),
                ComboFrequencies = PokerHelper.MapComboFloatsToComboNames(strategy[i]),
                ComboGroupEvs = PokerHelper.MapComboGroupFloatsToComboGroupNames(comboGroupEvs),
                ComboGroupFrequencies = PokerHelper.MapComboGroupFloatsToComboGroupNames(comboGroupStrategy[i]),
            };
            options.Add(optionToAdd);
        }
        return options;
    }

    /// <summary>
    /// Passes the optional street filter straight to the solver.
    /// </summary>
    public async Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
    {
        return await _upiSolver.ShowAllLines(street, token).ConfigureAwait(false);
    }

    /// <summary>
    /// Stacks are produced for every seat at the table. Seats outside the position map keep the
    /// full effective stack, and the two active seats have their invested chips subtracted.
    /// Example: effective 1000 with 25 invested gives 975.
    /// </summary>
    private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(Upi.Models.Node upiNode, StraddleType straddleType, CancellationToken token)
    {
        var startingStack = await _upiSolver.ShowEffectiveStackAsync(token).ConfigureAwait(false);
        var chipsInvested = await GetPlayersChipsInvested(upiNode).ConfigureAwait(false);
        var activePlayerPositions = PokerHelper.GetAbsolutePositions(_loadedSimFile.TableSize, StraddleType.None);
        var playerStacks = new Dictionary<AbsolutePosition, float>();
        foreach (var absolutePosition in activePlayerPositions)
        {
            if (!chipsInvested.ContainsKey(absolutePosition))
            {
                playerStacks[absolutePosition] = startingStack;
            }
            else
            {
                playerStacks[absolutePosition] = startingStack - chipsInvested[absolutePosition];
            }
        }

        return playerStacks;
    }

    /// <summary>
    /// Returns the frequency-weighted mean of per-combo EVs, using matchup counts as weights.
    /// Example: EVs [2, 4] with weights [1, 3] give (2 + 12) / 4 = 3.5. A zero total weight returns
    /// 0.
    /// </summary>
    public async Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var node = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var chipsInvested = 0;
        if (isEvIncludingChipsOut)
        {
            chipsInvested = relativePosition == RelativePosition.IP ? node.IpChipsInvested : node.OopChipsInvested;
        }
        var evs = await _upiSolver.CalcEvAsync(relativePosition, id, chipsInvested, token).ConfigureAwait(false);
        var frequencies = await _upiSolver.GetMatchupsAsync(relativePosition, id, token).ConfigureAwait(false);
        float evsTimesFrequenciesSum = 0;
        float totalFrequencies = 0;
        for (var i = 0; i < evs.Length; i++)
        {
            evsTimesFrequenciesSum += evs[i] * frequencies[i];
            totalFrequencies += frequencies[i];
        }

        return totalFrequencies == 0 ? 0 : evsTimesFrequenciesSum / totalFrequencies;
    }

    /// <summary>
    /// Same chips-invested rule as CalcPlayerEv, but the per-combo EVs are returned keyed by combo
    /// name without averaging.
    /// </summary>
    public async Task<IReadOnlyDictionary<string, float>> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut,
        CancellationToken token)
    {
        var node = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var chipsInvested = 0;
        if (isEvIncludingChipsOut)
        {
            chipsInvested = relativePosition == RelativePosition.IP ? node.IpChipsInvested : node.OopChipsInvested;
        }
        var evs = await _upiSolver.CalcEvAsync(relativePosition, id, chipsInvested, token).ConfigureAwait(false);
        return PokerHelper.MapComboFloatsToComboNames(evs);
    }

    /// <summary>
    /// A path counts as valid only if an external solver can be constructed on it and disposed
    /// without any exception; a null path returns false at once.
    /// </summary>
    public static bool IsValidUpiSolverExePath(string path)
    {
        if (path is null) return false;

        try
        {
            new Upi.Solvers.UpiSolver(path, null).Dispose();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null when the solver finds no node with this ID, instead of throwing as GetNode
    /// does.
    /// </summary>
    public async Task<Node> TryGetNode(string id, CancellationToken token)
    {
        var upiNode = await _upiSolver.TryShowNode(id, token).ConfigureAwait(false);
        if (upiNode is null) return null;
        return await ConvertUpiNodeToNode(upiNode, token).ConfigureAwait(false);
    }
}
