/*
 * Describes one node of a solver game tree: board, per-position stacks and chips put out, pot,
 * acting player, action and child count. Street is derived from the number of board cards, and
 * TotalPot depends on Street. Both throw when the board holds any count other than 0, 3, 4 or 5.
 * ChipsOut pairs a current-street amount with a total.
 */
using Poker.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Poker.Solvers.UniversalSolver
{
    public class Node
    {
        public string? Id { get; set; }

        public List<string> Board { get; set; } = new List<string>();

        public Dictionary<AbsolutePosition, float> PlayerStacks { get; set; } = new Dictionary<AbsolutePosition, float>();

        public Dictionary<AbsolutePosition, float> PlayersChipsOut { get; set; } = new Dictionary<AbsolutePosition, float>();

        public float MainPot { get; set; }

        public float TotalPot
        {
            get
            {
                // Postflop, MainPot 10 with chips out of 3 and 3 gives 16. Preflop, MainPot is
                // ignored, so blinds of 0.5 and 1 give 1.5.
                if (Street != Street.Preflop)
                    return MainPot + PlayersChipsOut.Sum(x => x.Value);
                return PlayersChipsOut.Sum(x => x.Value);
            }
        }

        public NodeType Type { get; set; }

        public AbsolutePosition? ActingPlayerPosition { get; set; }

        public PlayerAction PlayerAction { get; set; }

        public int ChildCount { get; set; }

        public List<string>? Flags { get; set; }

        public Street Street
        {
            get
            {
                return Board.Count switch
                {
                    0 => Street.Preflop,
                    3 => Street.Flop,
                    4 => Street.Turn,
                    5 => Street.River,
                    _ => throw new InvalidOperationException("Invalid board count"),
                };
            }
        }
    }

    public class ChipsOut
    {

        public ChipsOut(float currentStreet, float total)
        {
            CurrentStreet = currentStreet;
            Total = total;
        }

        public float CurrentStreet { get; set; }

        public float Total { get; set; }
    }
}
