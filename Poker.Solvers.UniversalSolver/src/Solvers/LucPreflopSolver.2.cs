/*
 * Adapts a preflop sim reader to the universal solver interface. LoadSim accepts only a
 * LucPreflopLoadInput: it stores the load info, builds a reader over the input's Source and calls
 * GetAllNodeIdsAsync once so the reader's lookup is filled before any query. Every later query
 * goes through Reader, which throws until a load has succeeded. Reader nodes and strategies are
 * turned into the shared Node and PlayerActionOption models. Chips put out, remaining stacks and
 * the last action are rebuilt from the node id, the sim metadata (seat count, blinds, ante,
 * straddle type) and the starting stacks.
 */
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.LucFiles.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Poker.Solvers.UniversalSolver.Solvers
{
    public class LucPreflopSolver : BaseSolver, IUniversalSolver
    {
        #region Properties/Fields

        /// <summary>
        /// Null until LoadSim accepts an input, and replaced on each successful load.
        /// </summary>
        private LucPreflopReader? _reader;

        public SolverLoadInfo LoadInfo { get; private set; }

        #endregion

        #region Methods

        public async Task<bool> LoadSim(SolverLoadInput loadInput, CancellationToken token)
        {
            // A mismatched input type returns false and leaves any earlier reader and LoadInfo in
            // place.
            if (loadInput is not LucPreflopLoadInput input) { return false; }
            LoadInfo = input.LoadInfo;
            _reader = new LucPreflopReader(input.Source);
            await _reader.GetAllNodeIdsAsync(token).ConfigureAwait(false); // init lookup dictionary
            return true;
        }
        
        public async Task<Node> GetNode(string id, CancellationToken token)
        {
            // Each conversion fetches metadata and starting stacks from the reader again, so one
            // node costs several reader calls.
            LucPreflopNode lucNode = await Reader.GetNodeAsync(id, token).ConfigureAwait(false);
            return await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
        }
        public async Task<Node?> TryGetNode(string id, CancellationToken token)
        {
            LucPreflopNode? lucNode = await Reader.TryGetNodeAsync(id, token).ConfigureAwait(false);
            // An id the reader does not find gives null, and no conversion is done.
            if (lucNode == null) { return null; }
            return await ConvertLucNodeToNode(lucNode, token).ConfigureAwait(false);
        }

        public async Task<List<Node>> GetNodeChildren(string id, CancellationToken token)
        {
            IReadOnlyList<LucPreflopNode> lucNodes = await Reader.GetNodeChildrenAsync(id, token).ConfigureAwait(false);
            List<Node> children = [];
            // Children are converted one at a time in the reader's order, so the returned list
            // keeps that order.
            foreach (LucPreflopNode lucChild in lucNodes)
                children.Add(await ConvertLucNodeToNode(lucChild, token).ConfigureAwait(false));
            return children;
        }

        public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
        {
            // Uses the same reader call as GetPlayerComboGroupRangeAtNode and differs only in the
            // helper: this one builds the per-combo dictionary, the other the per-group one.
            return ConvertComboGroupFloatsToComboFloatsDict((await Reader.GetPlayerComboGroupRangeAtNodeAsync(playerPosition, id, token).ConfigureAwait(false)).ToList());
        }

        public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string id, CancellationToken token)
        {
            return ConvertComboGroupFloatsToDictionary((await Reader.GetPlayerComboGroupRangeAtNodeAsync(playerPosition, id, token).ConfigureAwait(false)).ToList());
        }

        public async Task<List<PlayerActionOption>?> GetPlayerStrategy(string id, bool isEvIncludingChipsOut, CancellationToken token)
        {
            // Metadata and starting stacks are fetched once here and shared by every option in the
            // loop below.
            LucPreflopMetadata metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);
            IReadOnlyList<LucPreflopActionOption> lucStrategy = await Reader.GetStrategyAsync(id, token).ConfigureAwait(false);
            
            Dictionary<AbsolutePosition, float> startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);

            List<PlayerActionOption> options = new List<PlayerActionOption>();
            foreach (LucPreflopActionOption lucActionOption in lucStrategy)
            {
                // The last action is rebuilt from the option's own NodeId. When it cannot be
                // derived and comes back null, the pot percentage falls back to 0 and the all-in
                // flag to false.
                PlayerAction? lastAction = NodeId.GetLastAction(lucActionOption.NodeId, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType, startingStacks);
                options.Add(new PlayerActionOption()
                {
                    NodeId = lucActionOption.NodeId,
                    PlayerAction = new PlayerAction(lucActionOption.ActionType, lucActionOption.ActionAmount, metadata.BigBlind, lastAction?.PercentOfPot ?? 0, () => lastAction?.IsAllin ?? false),
                    ComboEvs = ConvertComboGroupFloatsToComboFloatsDict(lucActionOption.Evs.ToList()),
                    ComboGroupEvs = ConvertComboGroupFloatsToDictionary(lucActionOption.Evs.ToList()),
                    ComboFrequencies = ConvertComboGroupFloatsToComboFloatsDict(lucActionOption.Frequencies.ToList()),
                    ComboGroupFrequencies = ConvertComboGroupFloatsToDictionary(lucActionOption.Frequencies.ToList()),
                });
            }

            return options;
        }

        public async Task<List<string>> GetAllNodeIds(Street? street, CancellationToken token)
        {
            return (await Reader.GetAllNodeIdsAsync(token).ConfigureAwait(false)).ToList();
        }

        public Task SolveScript(string script, float bbInChips, int tableSize, List<AbsolutePosition> positions, Progress<float> progress, CancellationToken cancelSolveToken, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task<float?> CalcPlayerEv(AbsolutePosition playerPosition, string id, bool isEvIncludingChipsOut, CancellationToken token)
        {
            return Task.FromResult<float?>(null);
        }

        public Task<IReadOnlyDictionary<string, float>?> CalcEv(string id, AbsolutePosition playerPosition, bool isEvIncludingChipsOut, CancellationToken token)
        {
            return Task.FromResult<IReadOnlyDictionary<string, float>?>(null);
        }

        public void Dispose()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every query goes through this guard, which throws InvalidOperationException while no sim
        /// has been loaded.
        /// </summary>
        private LucPreflopReader Reader => _reader ?? throw new InvalidOperationException("No Luc preflop sim loaded.");

        private async Task<Node> ConvertLucNodeToNode(LucPreflopNode lucNode, CancellationToken token)
        {
            LucPreflopMetadata metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);

            // Decision maps to Decision and Chance maps to Split; any other reader type becomes
            // End.
            NodeType nodeType = lucNode.Type switch
            {
                LucPreflopNodeType.Decision => NodeType.Decision,
                LucPreflopNodeType.Chance => NodeType.Split,
                _=> NodeType.End,
            };
            // Seats are derived from the stack count and straddle type. Each seat must be a key in
            // the chips-out table and in the starting stacks, otherwise the indexers throw
            // KeyNotFoundException.
            List<AbsolutePosition> positions = PokerHelper.GetAbsolutePositions(metadata.Stacks.Length, metadata.StraddleType);
            Dictionary<string, Dictionary<AbsolutePosition, List<float>>> playersChipsOutDict = NodeId.GetPlayersChipsOut(lucNode.Id, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType);
            Dictionary<AbsolutePosition, float> chipsOut = new Dictionary<AbsolutePosition, float>();
            foreach (AbsolutePosition position in positions)
            {
                // The chips-out table is keyed by node id and then by position. Only this node's
                // entry and the first value in each seat's list are used.
                chipsOut[position] = playersChipsOutDict[lucNode.Id][position][0];
            }

            Dictionary<AbsolutePosition, float> startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);
            PlayerAction? lastAction = NodeId.GetLastAction(lucNode.Id, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType, startingStacks);
            // A Split node reports a fixed 1755 children instead of counting ChildrenIds, and an
            // End node reports 0. The default arm throws for any other NodeType, which the mapping
            // above never produces.
            int childCount = nodeType switch
            {
                NodeType.Split => 1755,
                NodeType.End => 0,
                NodeType.Decision => lucNode.ChildrenIds.Count,
                _=> throw new InvalidOperationException(),
            };

            // The stacks are computed by a separate helper that fetches metadata and recomputes
            // chips out for the same node.
            Dictionary<AbsolutePosition, float> playerStacks = await GetPlayersStacks(lucNode, token).ConfigureAwait(false);
            return new Node()
            {
                Id = lucNode.Id,
                ActingPlayerPosition = lucNode.Player,
                ChildCount = childCount,
                Type = nodeType,
                PlayerStacks = playerStacks,
                MainPot = lucNode.Pot,
                PlayersChipsOut = chipsOut,
                PlayerAction = lastAction,
            };
        }

        /// <summary>
        /// Works out each seat's remaining stack at the node as its starting stack minus the chips
        /// it has put out there. For example, a starting stack of 100 with 2.5 out leaves 97.5. It
        /// uses the same seat list and first-value rule as ConvertLucNodeToNode, so both methods
        /// agree on chips out.
        /// </summary>
        private async Task<Dictionary<AbsolutePosition, float>> GetPlayersStacks(LucPreflopNode lucNode, CancellationToken token)
        {
            LucPreflopMetadata metadata = await Reader.GetMetadataAsync(token).ConfigureAwait(false);
            Dictionary<AbsolutePosition, float> startingStacks = await Reader.GetStartingStacksAsync(token).ConfigureAwait(false);
            
            List<AbsolutePosition> positions = PokerHelper.GetAbsolutePositions(metadata.Stacks.Length, metadata.StraddleType);
            Dictionary<string, Dictionary<AbsolutePosition, List<float>>> playersChipsOutDict = NodeId.GetPlayersChipsOut(lucNode.Id, metadata.Stacks.Length, metadata.SmallBlind, metadata.BigBlind, metadata.Ante, metadata.StraddleType);

            Dictionary<AbsolutePosition, float> playerStacks = [];
            foreach (AbsolutePosition position in positions)
            {
                playerStacks[position] = startingStacks[position] - playersChipsOutDict[lucNode.Id][position][0];
            }

            return playerStacks;
        }

        #endregion
    }
}
