/*
 * Holds one player's snapshot for a game node: position, stack, chips put out, float weights keyed
 * by combo and by combo group, a strategy of action options and card strings. The constructor
 * copies each collection argument into a new list or dictionary, so later edits to the caller's
 * collections don't reach this player. The PlayerActionOption objects inside the strategy are
 * still shared with the caller.
 */
using Poker.Enums;
using System.Collections.Generic;

namespace Poker.Solvers.UniversalSolver
{
    public class GamePlayer
    {
        private string name;
        private bool isDealer;
        private bool isActingPlayer;

        /// <summary>
        /// Passing null for any collection argument makes its copy constructor throw
        /// ArgumentNullException, so no player is built.
        /// </summary>
        public GamePlayer(string name, AbsolutePosition position, Dictionary<string, float> comboRange, Dictionary<string, float> comboGroupRange, List<PlayerActionOption> strategy, float chipsInStack, float chipsOut, bool isDealer, bool isActingPlayer, List<string> cards)
        {
            Name = name;
            AbsolutePosition = position;
            ComboRange = new Dictionary<string, float>(comboRange);
            ComboGroupRange = new Dictionary<string, float>(comboGroupRange);
            Strategy = new List<PlayerActionOption>(strategy);
            ChipsInStack = chipsInStack;
            ChipsOut = chipsOut;
            IsDealer = isDealer;
            IsActingPlayer = isActingPlayer;
            Cards = new List<string>(cards);
        }

        public string Name { set { name = value; } }

        public Dictionary<string, float> ComboRange { get; set; } = new Dictionary<string, float>();

        public Dictionary<string, float> ComboGroupRange { get; set; } = new Dictionary<string, float>();

        public AbsolutePosition AbsolutePosition { get; set; }

        public float ChipsInStack { get; set; }

        public float ChipsOut { get; set; }

        public bool IsDealer { set { isDealer = value; } }
        public List<PlayerActionOption> Strategy { get; set; } = new List<PlayerActionOption>();
        public bool IsActingPlayer { set { isActingPlayer = value; } }
        public List<string> Cards { get; set; } = new List<string>();
    }
}
