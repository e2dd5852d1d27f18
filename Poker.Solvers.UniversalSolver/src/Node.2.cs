/*
 * Describes a node of a solved tree: its pots, stacks and chips out per position, board cards and
 * the action that led to it. Street is worked out from the board size, and TotalPot from the
 * chips-out map, adding MainPot only after preflop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver
{
    /// <summary>
    /// Represent a node in the solved game tree.
    /// </summary>
    public class Node
    {
        private int _childCount;
        private List<string> _flags;

        public string Id { get; set; }

        public float MainPot { get; set; }

        /// <summary>
        /// On the flop with MainPot 10 and chips out of 2 and 4, TotalPot is 16. Preflop with the
        /// same chips out it is 6, because MainPot is left out.
        /// </summary>
        public float TotalPot =>
            Street != Street.Preflop
                ? MainPot + PlayersChipsOut.Sum(x => x.Value)
                : PlayersChipsOut.Sum(x => x.Value);

        public NodeType Type { get; set; }

        public AbsolutePosition? ActingPlayerPosition { get; set; }

        public PlayerAction PlayerAction { get; set; }

        public int ChildCount
        {
            set => _childCount = value;
        }

        public List<string> Flags
        {
            set => _flags = value;
        }

        /// <summary>
        /// A board of 1, 2 or more than 5 cards throws here, and so does TotalPot, because it reads
        /// Street.
        /// </summary>
        public Street Street =>
            Board.Count switch
            {
                0 => Street.Preflop,
                3 => Street.Flop,
                4 => Street.Turn,
                5 => Street.River,
                _ => throw new InvalidOperationException("Invalid board count"),
            };

        public List<string> Board { get; set; } = new List<string>();

        public Dictionary<AbsolutePosition, float> PlayerStacks { get; set; } =
            new Dictionary<AbsolutePosition, float>();

        public Dictionary<AbsolutePosition, float> PlayersChipsOut { get; set; } =
            new Dictionary<AbsolutePosition, float>();
    }
}
