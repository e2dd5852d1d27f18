/*
 * Bundles one solver node's snapshot: its id, the players, board cards, pot sizes, whose turn it
 * is, node type, the previous action and the big blind's chip value. The constructor copies the
 * player and board lists, but the GamePlayer objects themselves stay shared with the caller.
 * PlayerStrategy looks up the acting player's strategy in Players again on each read.
 */
using Poker;
using Poker.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Poker.Solvers.UniversalSolver
{
    public class GameState
    {
        public GameState(string nodeId, List<GamePlayer> players, List<string> board, float mainPot,
            float totalPot, AbsolutePosition? actingPlayerPos, NodeType nodeType, AbsolutePosition? lastActingPlayer,
            PlayerAction lastAction, float bbInChips)
        {
            NodeId = nodeId;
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

        /// <summary>
        /// When ActingPlayerPosition is null or no player sits at it, a fresh empty list comes
        /// back, so anything added to it is lost.
        /// </summary>
        public List<PlayerActionOption> PlayerStrategy => Players.FirstOrDefault(p => p.AbsolutePosition == ActingPlayerPosition)?.Strategy
            ?? new List<PlayerActionOption>();

        public AbsolutePosition? ActingPlayerPosition { get; set; }

        public NodeType NodeType { get; set; }

        public AbsolutePosition? LastActingPlayer { get; set; }

        public PlayerAction LastAction { get; set; }

        public float BbInChips { get; set; }
    }
}
