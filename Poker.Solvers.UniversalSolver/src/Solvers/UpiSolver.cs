/*
 * Adapts a solver process driven through the UPI library to the universal solver interface. It
 * translates between the solver's relative seats (IP and OOP) and absolute table positions.
 * LoadSim or SolveScript must run first, because each one builds the relative-to-absolute seat map
 * and the _loadInfo that node conversion, stack and EV methods read. Node queries all pass through
 * ConvertUpiNodeToNode, which works out street chips, main pot, stacks and the last action (with
 * pot fraction and all-in flag) from node IDs and solver data. Strategy, range and EV methods
 * fetch per-combo arrays from the inner solver and map them to combo and combo-group names.
 */
using Poker.Enums;
using Poker.Solvers.Upi.Solvers;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class UpiSolver : BaseSolver, IUniversalSolver
{
    private readonly IUpiSolver _upiSolver;
    private SolverLoadInfo _loadInfo;
    /// <summary>
    /// Maps IP and OOP to the two active absolute seats. Until LoadSim or SolveScript fills it,
    /// every indexer or First lookup on it throws.
    /// </summary>
    private readonly Dictionary<RelativePosition, AbsolutePosition> _absolutePositionLookup = new();
    /// <summary>
    /// Chips each side had invested at the root of a preflop tree. They stay 0 when the root has a
    /// board, and they are passed to GetLastActionLabelFromNodeId with every node ID.
    /// </summary>
    private int _preIpChips;
    private int _preOopChips;
    
    public UpiSolver(string solverExePath, SimFileType simFileType)
    {
        // The file type is only checked here and is not stored. Any other type throws before the
        // inner solver process is created.
        if (simFileType != SimFileType.PioSolver && simFileType != SimFileType.JeSolver)
        {
            throw new ArgumentException("Invalid sim file type", nameof(simFileType));
        }

        _upiSolver = new Poker.Solvers.Upi.Solvers.UpiSolver(solverExePath);
    }
    
    public SolverLoadInfo LoadInfo => _loadInfo;

    public async Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token)
    {
        // A null input throws. Input of any other type returns false before any state is changed.
        _ = loadInput ?? throw new ArgumentNullException(nameof(loadInput));

        if (loadInput is not LocalUpiSolverLoadInput localLoadInput)
        {
            return false;
        }

        _loadInfo = localLoadInput.LoadInfo;

        // Resetting first keeps an earlier load's mapping and baseline from carrying over, and
        // also keeps Dictionary.Add below from throwing on keys that already exist.
        _absolutePositionLookup.Clear();
        _preIpChips = 0;
        _preOopChips = 0;
        var positions = _loadInfo.ActivePlayerPositions;
        if (_loadInfo.IsPreflop)
        {
            if (_loadInfo.TableSize == 2)
            {
                // Heads-up, absolute 0 is taken as IP and 1 as OOP, and ActivePlayerPositions is
                // not read.
                _absolutePositionLookup.Add(RelativePosition.IP, (AbsolutePosition)0);
                _absolutePositionLookup.Add(RelativePosition.OOP, (AbsolutePosition)1);
            }
            else
            {
                // The helper is asked both ways round so each seat gets its own relative position.
                // The two results must differ, because Dictionary.Add throws on a duplicate key.
                var relativePositionForPlayer1 = PokerHelper.GetRelativePositionPreflop(positions[0], positions[1]);
                var relativePositionForPlayer2 = PokerHelper.GetRelativePositionPreflop(positions[1], positions[0]);

                _absolutePositionLookup.Add(relativePositionForPlayer1, positions[0]);
                _absolutePositionLookup.Add(relativePositionForPlayer2, positions[1]);
            }
        }
        else
        {
            if (_loadInfo.TableSize == 2)
            {
                _absolutePositionLookup.Add(RelativePosition.IP, (AbsolutePosition)0);
                _absolutePositionLookup.Add(RelativePosition.OOP, (AbsolutePosition)1);
            }
            else
            {
                // Postflop, the lower absolute value is OOP and the higher is IP. For example,
                // positions 4 and 1 give OOP=1 and IP=4. If both values are equal, both sides map
                // to the same seat.
                _absolutePositionLookup.Add(RelativePosition.OOP, positions[0] < positions[1] ? positions[0] : positions[1]);
                _absolutePositionLookup.Add(RelativePosition.IP, positions[0] > positions[1] ? positions[0] : positions[1]);
            }
        }

        // The root is read after the tree loads whether or not loadResult is true.
        var loadResult = await _upiSolver.LoadTreeAsync(localLoadInput.LocalFilePath, token).ConfigureAwait(false);

        // assign pre flop ips and oop chips
        var preFlopNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);

        // The baseline is recorded only when the root has no board, so postflop trees keep 0 for
        // both sides.
        if (!preFlopNode.Board.Any())
        {
            _preIpChips = preFlopNode.IpChipsInvested;
            _preOopChips = preFlopNode.OopChipsInvested;
        }

        return loadResult;
    }

    public async Task SolveScript(
        string script,
        float bbInChips,
        int tableSize,
        List<AbsolutePosition> positions,
        Progress<float> progress,
        CancellationToken cancelSolveToken,
        CancellationToken token)
    {
        // The solve runs under cancelSolveToken, while the root query runs under token. Cancelling
        // the solve therefore does not cancel the later query.
        await _upiSolver.SolveScriptAsync(script, progress, cancelSolveToken).ConfigureAwait(false);

        var preFlopNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);

        // Unlike LoadSim, the preflop branch here uses the helper even heads-up. The preflop
        // baseline chips are not reset, so they keep the values from the last LoadSim.
        _absolutePositionLookup.Clear();
        if (preFlopNode.IsPreflop)
        {
            var relativePositionForPlayer1 = PokerHelper.GetRelativePositionPreflop(positions[0], positions[1]);
            var relativePositionForPlayer2 = PokerHelper.GetRelativePositionPreflop(positions[1], positions[0]);

            _absolutePositionLookup.Add(relativePositionForPlayer1, positions[0]);
            _absolutePositionLookup.Add(relativePositionForPlayer2, positions[1]);
        }
        else
        {
            if (tableSize == 2)
            {
                _absolutePositionLookup.Add(RelativePosition.IP, (AbsolutePosition)0);
                _absolutePositionLookup.Add(RelativePosition.OOP, (AbsolutePosition)1);
            }
            else
            {
                _absolutePositionLookup.Add(RelativePosition.OOP, positions[0] < positions[1] ? positions[0] : positions[1]);
                _absolutePositionLookup.Add(RelativePosition.IP, positions[0] > positions[1] ? positions[0] : positions[1]);
            }
        }

        // Later reads of TableSize and BigBlindInChips now come from this call's arguments. The
        // first argument is null and the file type is PioSolver whatever was loaded before.
        _loadInfo = new SolverLoadInfo(null, SimFileType.PioSolver, false, tableSize, positions, bbInChips);
    }

    /// <summary>
    /// Both decision types collapse to Decision, and the acting side survives only in
    /// ActingPlayerPosition. SPLIT_NODE maps to Chance.
    /// </summary>
    private static NodeType ConvertUpiNodeType(Poker.Solvers.Upi.Enums.NodeType nodeType)
    {
        // Any value outside the five listed throws ArgumentException.
        return nodeType switch
        {
            Poker.Solvers.Upi.Enums.NodeType.ROOT => NodeType.Root,
            Poker.Solvers.Upi.Enums.NodeType.IP_DEC => NodeType.Decision,
            Poker.Solvers.Upi.Enums.NodeType.OOP_DEC => NodeType.Decision,
            Poker.Solvers.Upi.Enums.NodeType.SPLIT_NODE => NodeType.Chance,
            Poker.Solvers.Upi.Enums.NodeType.END_NODE => NodeType.Terminal,
            _ => throw new ArgumentException("Invalid node type", nameof(nodeType))
        };
    }

    /// <summary>
    /// Gives the total chips each mapped seat has invested in the hand so far, keyed by absolute
    /// seat. The work is synchronous and is wrapped with Task.FromResult. The initializer calls
    /// Add, so IP and OOP must map to different seats.
    /// </summary>
    private Task<Dictionary<AbsolutePosition, float>> GetPlayersChipsInvested(Poker.Solvers.Upi.Models.Node upiNode)
    {
        Dictionary<AbsolutePosition, float> chipsPutOutInvested = new()
        {
            { _absolutePositionLookup[RelativePosition.OOP], upiNode.OopChipsInvested },
            { _absolutePositionLookup[RelativePosition.IP], upiNode.IpChipsInvested }
        };

        return Task.FromResult(chipsPutOutInvested);
    }

    public async Task<Node> GetNode(string id, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        var node = await ConvertUpiNodeToNode(upiNode, token).ConfigureAwait(false);
        return node;
    }

    private async Task<Node> ConvertUpiNodeToNode(Poker.Solvers.Upi.Models.Node upiNode, CancellationToken token)
    {
        var rootOopChipsInvested = 0;
        var rootIpChipsInvested = 0;
        // A node with no board is preflop. It costs an extra root query so the street helper gets
        // the root's invested chips as its baseline. Postflop nodes pass zeros.
        if (upiNode.Board.Count == 0)
        {
            var rootNode = await _upiSolver.ShowNodeAsync("r:0", token).ConfigureAwait(false);
            rootOopChipsInvested = rootNode.OopChipsInvested;
            rootIpChipsInvested = rootNode.IpChipsInvested;
        }

        // The result is keyed by the strings "OOP" and "IP", which are translated to absolute
        // seats just below.
        var chipsInvested = Poker.Solvers.Upi.Helpers.ChipsOutOnCurrentStreet(upiNode.Id, rootOopChipsInvested, rootIpChipsInvested);

        Dictionary<AbsolutePosition, float> chipsPutOut = new()
        {
            { _absolutePositionLookup[RelativePosition.OOP], chipsInvested["OOP"] },
            { _absolutePositionLookup[RelativePosition.IP], chipsInvested["IP"] }
        };

        // MainPot is the node's pot minus everything out on the current street. Flags drops its
        // first six characters and splits the rest on whitespace, staying null when the node has
        // no flags.
        var node = new Node
        {
            Id = upiNode.Id,
            ChildCount = upiNode.ChildCount,
            MainPot = upiNode.CurrentPot - chipsInvested.Values.Sum(),
            Type = ConvertUpiNodeType(upiNode.Type),
            ActingPlayerPosition = upiNode.Type switch
            {
                Poker.Solvers.Upi.Enums.NodeType.OOP_DEC => _absolutePositionLookup[RelativePosition.OOP],
                Poker.Solvers.Upi.Enums.NodeType.IP_DEC => _absolutePositionLookup[RelativePosition.IP],
                _ => null
            },
            Board = upiNode.Board,
            Flags = upiNode.Flags?[6..].Split().ToList(),
            PlayerStacks = await GetPlayersStacks(upiNode, StraddleType.None, token).ConfigureAwait(false),
            PlayersChipsOut = chipsPutOut,
            PlayerAction = null
        };

        // The label is read from the node ID alone. An empty label, such as at the root, leaves
        // PlayerAction null.
        var label = Poker.Solvers.Upi.Helpers.GetLastActionLabelFromNodeId(upiNode.Id, _preOopChips, _preIpChips);
        if (string.IsNullOrWhiteSpace(label))
        {
            return node;
        }

        var splits = label.Split(' ');
        // The first token is parsed case-insensitively, and a name missing from ActionType throws.
        var actionType = (ActionType)Enum.Parse(typeof(ActionType), splits[0], true);
        // Actions up to Check in the enum carry no size. A call counts as all-in only when every
        // mapped seat's stack is all-in.
        if (actionType <= ActionType.Check)
        {
            var impliedIsAllIn = actionType == ActionType.Call &&
                                 _absolutePositionLookup.Values.All(position => PlayerAction.IsStackAllIn(node.PlayerStacks[position], _loadInfo.BigBlindInChips));
            node.PlayerAction = new PlayerAction(actionType, 0, _loadInfo.BigBlindInChips, 0, impliedIsAllIn);
            return node;
        }

        // The size is parsed with float.Parse, so it follows the current culture.
        var actionAmount = splits.Length > 1 ? float.Parse(splits[1]) : 0;
        // The acting seat is the one now facing the action. The bettor is therefore the other
        // entry in chipsPutOut, and a non-decision node here throws at the null-forgiving Value.
        var nextPlayerPos = node.ActingPlayerPosition!.Value;
        var chipsPutOutBeforeLastBet = chipsPutOut.First(x => x.Key != nextPlayerPos);
        var playerChipsOutBeforeBet = chipsPutOutBeforeLastBet.Value - actionAmount;
        var nextPlayerChipsOut = chipsPutOut[node.ActingPlayerPosition!.Value] - playerChipsOutBeforeBet;
        var potBeforeBet = node.TotalPot - actionAmount;
        // For example, say the acting seat has 50 out, the bettor has 150 out, the label amount is
        // 150 and TotalPot is 300. Then the before-bet amount is 0, the next seat's share is 50
        // and potBeforeBet is 150, so the result is (150-0-50)/(150+50) = 0.5.
        var potPercent = (actionAmount - playerChipsOutBeforeBet - nextPlayerChipsOut) / (potBeforeBet + nextPlayerChipsOut);
        // All-in is judged on the bettor's remaining stack, not the acting seat's.
        var isAllIn = PlayerAction.IsStackAllIn(node.PlayerStacks[chipsPutOutBeforeLastBet.Key],
            _loadInfo.BigBlindInChips);

        node.PlayerAction = new PlayerAction(actionType, actionAmount, _loadInfo.BigBlindInChips, potPercent, isAllIn);

        return node;
    }

    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        // Children are converted one at a time, in the order the solver returns them. Each
        // conversion makes its own solver calls.
        var nodes = (await _upiSolver.ShowChildrenAsync(id, token).ConfigureAwait(false)).ToList();
        List<Node> children = new();
        foreach (var node in nodes)
        {
            var child = await ConvertUpiNodeToNode(node, token).ConfigureAwait(false);
            children.Add(child);
        }

        return children;
    }

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        // First throws InvalidOperationException when the position is not one of the two mapped
        // seats.
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var comboWeights = await _upiSolver.ShowRangeAsync(relativePosition, id, token).ConfigureAwait(false);
        var comboWeightsList = comboWeights.ToList();

        var comboNameDictionary = PokerHelper.MapComboFloatsToComboNames(comboWeightsList);

        return comboNameDictionary;
    }

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var comboWeights = (await _upiSolver.ShowRangeAsync(relativePosition, id, token).ConfigureAwait(false)).ToList();
        var comboGroupNameDictionary = PokerHelper.MapComboWeightsToComboGroupNames(comboWeights);

        return comboGroupNameDictionary;
    }

    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        // Only decision nodes have a strategy, and any other node type throws.
        var actingRelativePosition = upiNode.Type switch
        {
            Poker.Solvers.Upi.Enums.NodeType.OOP_DEC => RelativePosition.OOP,
            Poker.Solvers.Upi.Enums.NodeType.IP_DEC => RelativePosition.IP,
            _ => throw new ArgumentException("This node doesn't have a strategy")
        };

        var upiChildren = await _upiSolver.ShowChildrenAsync(id, token).ConfigureAwait(false);
        var strategy = await _upiSolver.ShowStrategyAsync(id, token).ConfigureAwait(false);
        var range = await _upiSolver.ShowRangeAsync(actingRelativePosition, id, token).ConfigureAwait(false);
        // Combo strategies are grouped using the acting side's range so that group frequencies
        // reflect combo weights.
        var comboGroupStrategy = PokerHelper.ConvertComboStrategyToComboGroups(strategy, range);
        var chipsInvested = 0;
        // With the flag set, the acting side's total invested chips are passed to the EV
        // calculation. Otherwise 0 is passed.
        if (isEvIncludingChipsOut)
        {
            chipsInvested = actingRelativePosition == RelativePosition.IP
                ? upiNode.IpChipsInvested
                : upiNode.OopChipsInvested;
        }

        var options = new List<PlayerActionOption>();
        // Index i ties each child to strategy[i] and comboGroupStrategy[i], so the solver must
        // list children and strategy rows in the same order.
        for (var i = 0; i < upiChildren.Length; i++)
        {
            var upiChildNode = upiChildren[i];
            var actionSplit = Poker.Solvers.Upi.Helpers.GetLastActionLabelFromNodeId(upiChildNode.Id, _preOopChips, _preIpChips).Split(' ');
            var actionType = (ActionType)Enum.Parse(typeof(ActionType), actionSplit[0], true);
            var actionAmount = actionSplit.Length > 1 ? float.Parse(actionSplit[1]) : 0;
            // EV is computed once per child for the acting side, at the child's node.
            var actingPlayersEvs = await _upiSolver.CalcEvAsync(actingRelativePosition, upiChildNode.Id, chipsInvested, token).ConfigureAwait(false);
            var comboGroupEvs = PokerHelper.ConvertComboEvsToComboGroups(actingPlayersEvs, range);
            // The child is converted fully only to reuse its all-in flag, pot fraction and big
            // blind. When the child has no action these default to false, 0 and 0.
            var childNode = await ConvertUpiNodeToNode(upiChildNode, token).ConfigureAwait(false);
            var isAllin = childNode.PlayerAction?.IsAllin ?? false;
            var potPercent = childNode.PlayerAction?.PercentOfPot ?? 0;
            var bb = childNode.PlayerAction?.BbInChips ?? 0;
            var po = new PlayerActionOption
            {
                NodeId = upiChildNode.Id,
                PlayerAction = new PlayerAction(actionType, actionAmount, bb, potPercent, isAllin),
                ComboEvs = PokerHelper.MapComboFloatsToComboNames(actingPlayersEvs),
                ComboFrequencies = PokerHelper.MapComboFloatsToComboNames(strategy[i]),
                ComboGroupEvs = PokerHelper.MapComboGroupFloatsToComboGroupNames(comboGroupEvs),
                ComboGroupFrequencies = PokerHelper.MapComboGroupFloatsToComboGroupNames(comboGroupStrategy[i])
            };

            options.Add(po);
        }

        return options;
    }

    public async Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
    {
        return await _upiSolver.ShowAllLines(street, token).ConfigureAwait(false);
    }

    private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(Poker.Solvers.Upi.Models.Node upiNode, StraddleType straddleType, CancellationToken token)
    {
        // The effective stack is used as the starting stack of every seat.
        var startingStack = await _upiSolver.ShowEffectiveStackAsync(token).ConfigureAwait(false);
        var chipsInvested = await GetPlayersChipsInvested(upiNode).ConfigureAwait(false);
        // Every seat for the table size is listed with StraddleType.None, whatever straddleType
        // is. Seats outside the map keep the full stack; for example, with a 1000 stack and 30
        // invested by OOP, OOP's seat gets 970.
        var positions = PokerHelper.GetAbsolutePositions(_loadInfo.TableSize, StraddleType.None);
        var playersStacks = new Dictionary<AbsolutePosition, float>();
        foreach (var position in positions)
        {
            if (!chipsInvested.ContainsKey(position))
            {
                playersStacks[position] = startingStack;
                continue;
            }

            playersStacks[position] = startingStack - chipsInvested[position];
        }

        return playersStacks;
    }

    public async Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var chipsInvested = 0;
        if (isEvIncludingChipsOut)
        {
            chipsInvested = relativePosition == RelativePosition.IP ? upiNode.IpChipsInvested : upiNode.OopChipsInvested;
        }

        var evs = await _upiSolver.CalcEvAsync(relativePosition, id, chipsInvested, token).ConfigureAwait(false);
        var matchups = await _upiSolver.GetMatchupsAsync(relativePosition, id, token).ConfigureAwait(false);

        float potSum = 0;
        float matchupSum = 0;
        // This is a matchup-weighted mean, and matchups must be at least as long as evs. For
        // example, evs 10 and 20 with matchups 1 and 3 give (10+60)/4 = 17.5.
        for (var i = 0; i < evs.Length; i++)
        {
            potSum += evs[i] * matchups[i];
            matchupSum += matchups[i];
        }

        // The method returns 0 when no matchups exist, and it never returns null.
        return matchupSum == 0 ? 0 : potSum / matchupSum;
    }

    public async Task<IReadOnlyDictionary<string, float>> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut, CancellationToken token)
    {
        var upiNode = await _upiSolver.ShowNodeAsync(id, token).ConfigureAwait(false);
        var relativePosition = _absolutePositionLookup.First(x => x.Value == playerPosition).Key;
        var chipsInvested = 0;
        if (isEvIncludingChipsOut)
        {
            chipsInvested = relativePosition == RelativePosition.IP ? upiNode.IpChipsInvested : upiNode.OopChipsInvested;
        }

        // This works like CalcPlayerEv but keeps the per-combo EVs instead of averaging them.
        var evs = await _upiSolver.CalcEvAsync(relativePosition, id, chipsInvested, token).ConfigureAwait(false);
        var evDictionary = PokerHelper.MapComboFloatsToComboNames(evs);
        return evDictionary;
    }

    public static bool IsValidUpiSolverExePath(string path)
    {
        if (path == null)
        {
            return false;
        }

        try
        {
            // A path counts as valid when an inner solver can be created from it and disposed. Any
            // exception, whatever its cause, yields false.
            new Poker.Solvers.Upi.Solvers.UpiSolver(path).Dispose();
            return true;
        }
        catch
        {
            return false;
        }
    }

    public void Dispose()
    {
        // Disposing releases the inner solver that the constructor created.
        _upiSolver.Dispose();
    }

    public async Task<Node?> TryGetNode(string id, CancellationToken token)
    {
        // Only a missing node yields null; conversion errors still throw.
        var nodeResult = await _upiSolver.TryShowNode(id, token).ConfigureAwait(false);
        if (nodeResult == null)
        {
            return null;
        }

        var node = await ConvertUpiNodeToNode(nodeResult, token).ConfigureAwait(false);
        return node;
    }
}
