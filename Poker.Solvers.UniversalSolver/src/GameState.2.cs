/*
 * Captures one decision point: node id, players, board cards, main and total pot, the acting and
 * last acting positions, the node type and the last action. The constructor copies the player and
 * board lists but not the GamePlayer objects, so the caller and this state share those objects.
 * PlayerStrategy picks the first player whose AbsolutePosition equals ActingPlayerPosition and
 * returns that player's own Strategy list. If no player matches, it returns a new empty list on
 * each read.
 */
using System.Collections.Generic;
using System.Linq;
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver
{
    public class GameState
    {
        public GameState(
            string nodeId,
            List<GamePlayer> players,
            List<string> board,
            float mainPot,
            float totalPot,
            AbsolutePosition? actingPlayerPos,
            NodeType nodeType,
            AbsolutePosition? lastActingPlayer,
            PlayerAction lastAction,
            float bbInChips
        )
        {
            NodeId = nodeId;
            // A change to a player object shows in both places, but adding or removing players in
            // the caller's list does not.
            Players = new List<GamePlayer>(players);
            Board = new List<string>(board);
            MainPot = mainPot;
            TotalPot = totalPot;
            ActingPlayerPosition = actingPlayerPos;
            NodeType = nodeType;
            LastActingPlayer = lastActingPlayer;
            LastAction = lastAction;
            BbInChips = bbInChips;
        }

        public string NodeId { get; set; } = string.Empty;

        public List<GamePlayer> Players { get; set; } = new List<GamePlayer>();

        public List<string> Board { get; set; } = new List<string>();

        public float MainPot { get; set; }

        public float TotalPot { get; set; }

        public AbsolutePosition? ActingPlayerPosition { get; set; }

        public NodeType NodeType { get; set; }

        public AbsolutePosition? LastActingPlayer { get; set; }

        public PlayerAction LastAction { get; set; }

        public float BbInChips { get; set; }

        /// <summary>
        /// Returns the current player strategy.
        /// Returns an empty list if the there is no such player or the player does not have a strategy.
        /// </summary>
        public List<PlayerActionOption> PlayerStrategy =>
            Players
                .FirstOrDefault(p => p.AbsolutePosition == ActingPlayerPosition)
                ?.Strategy ?? new List<PlayerActionOption>();
    }
}
