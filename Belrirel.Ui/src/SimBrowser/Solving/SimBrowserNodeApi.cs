using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser.Solving;

/// <summary>How a node was played out: found in the tree, missing from it, or a solved-on-write node.</summary>
public enum PlayLineFromNodeResult
{
    Found,
    NodeNotFound,
    SolveResult
}

/// <summary>Whether a node can be shown now, or is still being worked on.</summary>
public enum IsReadyCheck
{
    Ready,
    NotReady
}

/// <summary>Whether a node's data is in memory yet.</summary>
public enum CalculationState
{
    NotCalculated,
    Calculated
}

/// <summary>What the browser reads of node ids and game states beyond the tree itself.</summary>
public static class SimBrowserNodeExtensions
{
    extension(NodeId)
    {
        /// <summary>Whether the node id is a line of a sim tree, which always starts at its root "r".</summary>
        public static bool IsSim(string nodeId) => nodeId == "r" || nodeId.StartsWith("r:");

        /// <summary>Turn and river nodes are the ones solved on demand (the on-demand sizings are turn and river only).</summary>
        public static bool IsSolvedOnDemand(string nodeId) => NodeId.GetStreet(nodeId) >= Street.Turn;

        /// <summary>The betting actions of a node id, with its board card segments left out: "r:0:c:AsKd2c:b50" gives "r:0:c:b50".</summary>
        public static string ExtractBettingAction(string nodeId) =>
            string.Join(":", nodeId.Split(':').Where(segment => !PokerHelper.CARD_REGEX.IsMatch(segment)));
    }

    extension(GameState)
    {
        /// <summary>A state with no players, board or actions: a node with nothing to show.</summary>
        public static GameState Empty =>
            new(string.Empty, [], [], 0, 0, null, default, null, new PlayerAction(default, 0, 0, 0), 0);

        /// <summary>A node that was never resolved: nothing to show for it, under the solve's infoset.</summary>
        public static GameState CreateUnresolved(string infosetDir, bool isOnDemand) =>
            new(infosetDir, [], [], 0, 0, null, default, null, new PlayerAction(default, 0, 0, 0), 0);
    }

    extension(GameState gameState)
    {
        /// <summary>The acting player's actions.</summary>
        public List<PlayerActionOption> BettingActions => gameState.PlayerStrategy ?? [];

        /// <summary>The acting player's actions as text, empty where nobody acts (a dead end).</summary>
        public string AvailableActionsDescription =>
            string.Join(", ", gameState.BettingActions.Select(option => option.PlayerAction.ToString()));
    }
}
