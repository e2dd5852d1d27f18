/*
 * Answers tree, range, strategy and EV queries for a loaded Luc postflop sim on behalf of the
 * universal solver interface. LoadSim must run first: it maps the two relative seats (OOP, IP) to
 * absolute table positions and loads one segment, either from a file source by lookup key or from
 * compressed bytes. Every query goes through Segment, which throws until a segment is loaded. Raw
 * nodes become Node objects in ConvertLucNodeToNode, which derives the chips put out this street,
 * the main pot, the stacks and the sizing of the last action from the node id and the segment.
 * Solving scripts is not supported.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Poker;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.LucFiles.Models;
using Poker.Solvers.Upi;

namespace Poker.Solvers.UniversalSolver.Solvers;

public class LucPostflopSolver : BaseSolver, IUniversalSolver
{
    /// <summary>
    /// Maps OOP and IP to table seats; filled by LoadSim. Reverse lookups use First over the
    /// values, which throws InvalidOperationException if the asked position is not one of the two
    /// mapped seats.
    /// </summary>
    private readonly Dictionary<RelativePosition, AbsolutePosition> _absolutePositionLookup = new();

    #region Properties

    public SolverLoadInfo LoadInfo { get; private set; }
    private LucPostflopFile? _file;
    private LucPostflopSegment? _segment;

    /// <summary>
    /// Guards every query so that calls made before a successful load fail with a clear message
    /// instead of a null reference.
    /// </summary>
    private LucPostflopSegment Segment => _segment
        ?? throw new InvalidOperationException("No Luc postflop sim loaded.");

    #endregion

    #region Methods

    public async Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token)
    {
        // All previous state is cleared first, so an unrecognised input type leaves no stale
        // segment behind, although the position mapping is still rebuilt.
        LoadInfo = loadInput.LoadInfo;
        _file = null;
        _segment = null;
        _absolutePositionLookup.Clear();

        IReadOnlyList<AbsolutePosition> activePlayerPositions = LoadInfo.ActivePlayerPositions;

        // Heads-up, the small blind acts last postflop, so SB is IP and BB is OOP.
        if (LoadInfo.TableSize == 2)
        {
            _absolutePositionLookup[RelativePosition.IP] = AbsolutePosition.SB;
            _absolutePositionLookup[RelativePosition.OOP] = AbsolutePosition.BB;
        }
        else
        {
            // Otherwise the first two active positions are compared by enum value: the smaller one
            // becomes OOP and the larger one IP. At least two active positions are required.
            _absolutePositionLookup[RelativePosition.OOP] = activePlayerPositions[0] < activePlayerPositions[1] ? activePlayerPositions[0] : activePlayerPositions[1];
            _absolutePositionLookup[RelativePosition.IP] = activePlayerPositions[0] > activePlayerPositions[1] ? activePlayerPositions[0] : activePlayerPositions[1];
        }

        if (loadInput is LucPostflopLoadInput input)
        {
            _file = new LucPostflopFile(input.Source);
            // Only the segment named by the lookup key is read from the file source.
            _segment = await _file.LoadSegmentAsync(input.LookupKey, token).ConfigureAwait(false);
            return true;
        }
        else if (loadInput is LucPostflopSegmentLoadInput singleSegmentLoadInput)
        {
            // A single segment is built straight from its compressed bytes, with no file object
            // kept.
            _segment = LucPostflopSegment.FromCompressedBytes(singleSegmentLoadInput.SegmentBytes.ToArray());
            return true;
        }

        return false;
    }

    public async Task<Node> GetNode(string id, CancellationToken token)
    {
        LucPostflopNode lucNode = await Segment.GetNodeAsync(id, token).ConfigureAwait(false);
        return await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
    }

    public async Task<Node?> TryGetNode(string id, CancellationToken token)
    {
        LucPostflopNode? lucNode = await Segment.TryGetNodeAsync(id, token).ConfigureAwait(false);
        // A missing node is returned as null rather than converted.
        return lucNode == null ? null : await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
    }

    public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
    {
        IReadOnlyList<LucPostflopNode> lucChildren = await Segment.GetNodeChildrenAsync(id, token).ConfigureAwait(false);
        // Children are converted one at a time, in the order the segment returns them.
        List<Node> children = [];
        foreach (LucPostflopNode lucChild in lucChildren)
            children.Add(await ConvertLucNodeToNode(lucChild, token).ConfigureAwait(false));
        return children;
    }

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        // Translates the table seat back to OOP/IP, then names each per-combo weight by its combo.
        RelativePosition relativePostion = _absolutePositionLookup.First(pair => pair.Value == playerPosition).Key;
        float[] weights = await Segment.GetRangeAsync(relativePostion, id, token).ConfigureAwait(false);
        return PokerHelper.MapComboFloatsToComboNames(weights);
    }

    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
    {
        RelativePosition relativePostion = _absolutePositionLookup.First(pair => pair.Value == playerPosition).Key;
        float[] weights = await Segment.GetRangeAsync(relativePostion, id, token).ConfigureAwait(false);
        // Same range as above, but the weights are combined into combo-group totals.
        return PokerHelper.MapComboWeightsToComboGroupNames(weights);
    }

    /// <summary>
    /// The public strategy call always includes EVs.
    /// </summary>
    public Task<List<PlayerActionOption>> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        return BuildPlayerStrategy(id, true, isEvIncludingChipsOut, token);
    }

    /// <summary>
    /// Builds one option per child action. It relies on strategy[i] and comboGroupStrategy[i]
    /// lining up with lucChildren[i] by index.
    /// </summary>
    private async Task<List<PlayerActionOption>> BuildPlayerStrategy(string id, bool includeEvs, bool isEvIncludingChipsOut, CancellationToken token)
    {
        LucPostflopNode lucNode = await Segment.GetNodeAsync(id, token).ConfigureAwait(false);
        // Only OOP or IP decision nodes carry a strategy; any other node type throws.
        RelativePosition actingRelativePosition = lucNode.Type switch
        {
            LucPostflopNodeType.OopDecision => RelativePosition.OOP,
            LucPostflopNodeType.IpDecision => RelativePosition.IP,
            _ => throw new ArgumentException("This node does not have a strategy.", nameof(id)),
        };
        IReadOnlyList<LucPostflopNode> lucChildren = await Segment.GetNodeChildrenAsync(id, token).ConfigureAwait(false);
        float[][] strategy = await Segment.GetStrategyAsync(id, token).ConfigureAwait(false);
        float[] range = await Segment.GetRangeAsync(actingRelativePosition, id, token).ConfigureAwait(false);

        // The acting player's range weights the per-combo frequencies when they are merged into
        // combo groups.
        List<List<float>> comboGroupStrategy = PokerHelper.ConvertComboStrategyToComboGroups(strategy, range);

        int chipsInvestedToCalcEv = 0;
        // When EVs should count chips already put out, the acting player's chips invested at this
        // parent node are passed to the EV calculation; otherwise 0 is passed.
        if (includeEvs && isEvIncludingChipsOut)
            chipsInvestedToCalcEv = actingRelativePosition == RelativePosition.IP
                ? lucNode.IpChipsInvested
                : lucNode.OopChipsInvested;

        List<PlayerActionOption> options = [];

        for (int i = 0; i < lucChildren.Count; i++)
        {
            LucPostflopNode lucChild = lucChildren[i];
            // The child's last action label is split into a type and an optional amount, for
            // example "bet 50" gives Bet and 50, while a label with a single token gets amount 0.
            string[] actionArray = Helpers.GetLastActionLabelFromNodeId(lucChild.Id, 0, 0).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            ActionType actionType = Enum.Parse<ActionType>(actionArray[0], true);
            float actionAmount = actionArray.Length > 1 ? float.Parse(actionArray[1]) : 0f;

            Dictionary<string, float> comboEvs = [];
            Dictionary<string, float> comboGroupEvs = [];
            if (includeEvs)
            {
                // EVs are computed at the child node for the player who chose that action.
                float[] evs = await Segment.CalcEvAsync(actingRelativePosition, lucChild.Id, chipsInvestedToCalcEv, token).ConfigureAwait(false);
                comboEvs = PokerHelper.MapComboFloatsToComboNames(evs);
                comboGroupEvs = PokerHelper.MapComboGroupFloatsToComboGroupNames(PokerHelper.ConvertComboEvsToComboGroups(evs, range));
            }

            Node childNode = await ConvertLucNodeToNode(lucChild, token).ConfigureAwait(false);

            options.Add(new PlayerActionOption
            {
                NodeId = lucChild.Id,
                PlayerAction = new PlayerAction(actionType, actionAmount, childNode.PlayerAction?.BbInChips ?? 0f, childNode.PlayerAction?.PercentOfPot ?? 0f, childNode.PlayerAction?.IsAllin ?? false),
                ComboEvs = comboEvs,
                ComboFrequencies = PokerHelper.MapComboFloatsToComboNames(strategy[i]),
                ComboGroupEvs = comboGroupEvs,
                ComboGroupFrequencies = PokerHelper.MapComboGroupFloatsToComboGroupNames(comboGroupStrategy[i])
            });
        }

        return options;
    }

    public async Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
    {
        IReadOnlyList<string> allIds = await Segment.GetAllNodeIdsAsync(street, token).ConfigureAwait(false);
        return allIds.ToList();
    }

    public Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress, CancellationToken cancelSolveToken, CancellationToken token)
    {
        // Building trees from scripts is not possible with this backend.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the player's overall EV as a matchup-weighted average of per-combo EVs. For example,
    /// EVs [2, 4] with matchups [1, 3] give (2 + 12) / 4 = 3.5. A zero matchup total returns 0
    /// instead of dividing by zero.
    /// </summary>
    public async Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token)
    {
        LucPostflopNode lucNode = await Segment.GetNodeAsync(id, token).ConfigureAwait(false);
        RelativePosition relativePosition = _absolutePositionLookup.First(pair => pair.Value == playerPosition).Key;

        int chipsInvsted = 0;
        if (isEvIncludingChipsOut)
            chipsInvsted = relativePosition == RelativePosition.IP
                ? lucNode.IpChipsInvested
                : lucNode.OopChipsInvested;

        float[] evs = await Segment.CalcEvAsync(relativePosition, id, chipsInvsted, token).ConfigureAwait(false);
        float[] matchups = await Segment.GetMatchupsAsync(relativePosition, id, token).ConfigureAwait(false);

        float weightedEv = 0f, totalMatchups = 0f;
        for (int i = 0; i < evs.Length; i++)
        {
            weightedEv += evs[i] * matchups[i];
            totalMatchups += matchups[i];
        }

        return totalMatchups == 0f ? 0f : weightedEv / totalMatchups;
    }
    

    /// <summary>
    /// Returns the per-combo EVs unweighted and keyed by combo name. The chips-out handling matches
    /// CalcPlayerEv.
    /// </summary>
    public async Task<IReadOnlyDictionary<string, float>> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut, CancellationToken token)
    {
        LucPostflopNode lucNode = await Segment.GetNodeAsync(id, token).ConfigureAwait(false);
        RelativePosition relativePosition = _absolutePositionLookup.First(pair => pair.Value == playerPosition).Key;

        int chipsInvsted = 0;
        if (isEvIncludingChipsOut)
            chipsInvsted = relativePosition == RelativePosition.IP
                ? lucNode.IpChipsInvested
                : lucNode.OopChipsInvested;

        float[] evs = await Segment.CalcEvAsync(relativePosition, id, chipsInvsted, token).ConfigureAwait(false);
        return PokerHelper.MapComboFloatsToComboNames(evs);
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Builds a Node from a raw Luc node. Chips out, last action and pot fraction are all derived
    /// from the node id through the helper methods.
    /// </summary>
    private async Task<Node> ConvertLucNodeToNode(LucPostflopNode lucNode, CancellationToken token)
    {
        // Chips out on the current street, keyed "OOP"/"IP", are re-keyed below by absolute seat.
        Dictionary<string, int> chipsOutWithoutBlinds = Helpers.ChipsOutOnCurrentStreet(lucNode.Id, 0, 0);
        Dictionary<AbsolutePosition, float> chipsOut = new()
        {
            [_absolutePositionLookup[RelativePosition.OOP]] = chipsOutWithoutBlinds["OOP"],
            [_absolutePositionLookup[RelativePosition.IP]] = chipsOutWithoutBlinds["IP"]
        };

        Node node = new()
        {
            Id = lucNode.Id,
            ChildCount = lucNode.ChildCount,
            MainPot = (lucNode.CurrentPot - chipsOutWithoutBlinds.Values.Sum()),
            Type = lucNode.Type switch
            {
                LucPostflopNodeType.Root => NodeType.Root,
                LucPostflopNodeType.OopDecision => NodeType.Decision,
                LucPostflopNodeType.IpDecision => NodeType.Decision,
                LucPostflopNodeType.Split => NodeType.Chance,
                _ => NodeType.Terminal
            },
            ActingPlayerPosition = lucNode.Type switch
            {
                LucPostflopNodeType.OopDecision => _absolutePositionLookup[RelativePosition.OOP],
                LucPostflopNodeType.IpDecision => _absolutePositionLookup[RelativePosition.IP],
                _ => null
            },
            Board = lucNode.Board,
            Flags = string.IsNullOrWhiteSpace(lucNode.Flags) ? [] : lucNode.Flags[6..].Split().ToList(),
            PlayerStacks = await GetPlayersStacks(lucNode, token).ConfigureAwait(false),
            PlayersChipsOut = chipsOut,
        };

        string lastActionLabel = Helpers.GetLastActionLabelFromNodeId(lucNode.Id, 0, 0);
        if (!string.IsNullOrWhiteSpace(lastActionLabel))
        {
            string[] actionArray = lastActionLabel.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            ActionType actionType = Enum.Parse<ActionType>(actionArray[0], true);

            // Action types ordered before Bet carry no amount. A call counts as all-in only when
            // both active players' stacks are all-in at this node.
            if (actionType < ActionType.Bet)
            {
                bool isAllin = actionType == ActionType.Call
                    && _absolutePositionLookup.Values.All(position => PlayerAction.IsStackAllIn(node.PlayerStacks[position], LoadInfo.BigBlindInChips));

                node.PlayerAction = new PlayerAction(actionType, 0f, LoadInfo.BigBlindInChips, 0, isAllin);
            }
            else
            {
                float actionAmount = actionArray.Length > 1 ? float.Parse(actionArray[1]) : 0f;

                // For bets and raises, the player to act at this node is taken as the one facing
                // the action, and the other active player as the one who made it.
                AbsolutePosition nextPlayerPosition = node.ActingPlayerPosition!.Value;
                KeyValuePair<AbsolutePosition, float> previouslyActingPlayerPair = chipsOut.First(pair => pair.Key != nextPlayerPosition);

                // This reconstructs the sizing as a fraction of the pot before the action. For
                // example, a bet of 50 with the bettor at 50 out, the facing player at 0 out and
                // node.TotalPot 150 gives a previous raise of 0, a pot before the action of 100
                // and a fraction of 50 / 100 = 0.5.
                float previousReraiseSize = previouslyActingPlayerPair.Value - actionAmount;
                float nextPlayerTotalChipsOut = chipsOut[node.ActingPlayerPosition!.Value] - previousReraiseSize;
                float totalPotBeforeAction = node.TotalPot - actionAmount;
                float ofPreviousPot = (actionAmount - previousReraiseSize - nextPlayerTotalChipsOut) / (totalPotBeforeAction + nextPlayerTotalChipsOut);
                // The all-in flag follows the stack of the player who made the bet or raise.
                bool isAllin = PlayerAction.IsStackAllIn(node.PlayerStacks[previouslyActingPlayerPair.Key], LoadInfo.BigBlindInChips);
                node.PlayerAction = new PlayerAction(actionType, actionAmount, LoadInfo.BigBlindInChips, ofPreviousPot, isAllin);
            }
        }

        return node;
    }

    /// <summary>
    /// Gives every seat at the table the effective stack. The two active seats then have their
    /// chips invested at this node subtracted; for example, an effective stack of 1000 with OOP
    /// invested 200 leaves OOP at 800.
    /// </summary>
    private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(LucPostflopNode lucNode, CancellationToken token)
    {
        int effectiveStack = await Segment.GetEffectiveStackAsync(token).ConfigureAwait(false);
        List<AbsolutePosition> orderByLowestStackPosition = PokerHelper.GetAbsolutePositions(LoadInfo.TableSize);
        Dictionary<AbsolutePosition, float> playerStacks = [];
        foreach (AbsolutePosition position in orderByLowestStackPosition)
        {
            if (!_absolutePositionLookup.ContainsValue(position))
            {
                playerStacks[position] = effectiveStack;
                continue;
            }

            playerStacks[position] = position == _absolutePositionLookup[RelativePosition.OOP]
                ? effectiveStack - lucNode.OopChipsInvested
                : effectiveStack - lucNode.IpChipsInvested;
        }
        return playerStacks;
    }

    #endregion
}
