/*
 * Holds one player's state at a point in a game: position, stack, chips out, hole cards, range
 * values per combo and per combo group, and action options. The constructor copies every
 * collection argument, so the player owns its own dictionaries and lists. All properties can still
 * be set afterwards. GameState finds a player by AbsolutePosition to expose its Strategy.
 */
using System.Collections.Generic;
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver
{
    public class GamePlayer
    {
        /// <param name="comboRange">The value of each real combo holding</param>
        /// <param name="comboGroupRange">The value of each combo group holding</param>
        public GamePlayer(
            string name,
            AbsolutePosition position,
            Dictionary<string, float> comboRange,
            Dictionary<string, float> comboGroupRange,
            List<PlayerActionOption> strategy,
            float chipsInStack,
            float chipsOut,
            bool isDealer,
            bool isActingPlayer,
            List<string> cards
        )
        {
            Name = name;
            AbsolutePosition = position;
            // These copies keep later changes to the caller's collections from reaching this
            // player; a null argument makes a copy throw.
            ComboRange = new Dictionary<string, float>(comboRange);
            ComboGroupRange = new Dictionary<string, float>(comboGroupRange);
            Strategy = new List<PlayerActionOption>(strategy);
            ChipsInStack = chipsInStack;
            ChipsOut = chipsOut;
            IsDealer = isDealer;
            IsActingPlayer = isActingPlayer;
            Cards = new List<string>(cards);
        }

        /// <summary>
        /// The value of each real combo holding
        /// </summary>
        public Dictionary<string, float> ComboRange { get; set; } = new Dictionary<string, float>();

        /// <summary>
        /// The value of each combo group holding
        /// </summary>
        public Dictionary<string, float> ComboGroupRange { get; set; } =
            new Dictionary<string, float>();

        /// <summary>
        /// Name, IsDealer and IsActingPlayer have private getters, so outside code can set them but
        /// not read them.
        /// </summary>
        public string Name { set; private get; }

        public AbsolutePosition AbsolutePosition { get; set; }

        public List<PlayerActionOption> Strategy { get; set; } = new List<PlayerActionOption>();

        public float ChipsInStack { get; set; }

        /// <summary>
        /// This is a single float, unlike the two-amount ChipsOut class.
        /// </summary>
        public float ChipsOut { get; set; }

        public bool IsDealer { set; private get; }

        public bool IsActingPlayer { set; private get; }

        public List<string> Cards { get; set; } = new List<string>();
    }
}
