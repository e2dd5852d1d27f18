/*
 * Snapshot of the table at one node, built after each replayed action. Pots and stacks are in big
 * blinds, and the hero's options are filled in when it is the hero's turn.
 */
using Poker;
using Poker.Enums;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecGameState
{
    public string NodeId { get; set; } = "";
    public List<TeltetecGamePlayer> Players { get; set; } = [];
    public List<string> Board { get; set; } = [];
    public float MainPot { get; set; }
    /// <summary>
    /// After preflop this adds the current street's bets to MainPot. Preflop it holds only those
    /// bets.
    /// </summary>
    public float TotalPot { get; set; }
    /// <summary>
    /// TeltetecGame sets this to 1, since all amounts are in big blinds.
    /// </summary>
    public float BbInChips { get; set; }
    public AbsolutePosition? ActingPlayerPosition { get; set; }
    public List<TeltetecActionOption> HeroActionOptions { get; set; } = [];
    public AbsolutePosition? LastActingPlayer { get; set; }
    public PlayerAction LastAction { get; set; }
    /// <summary>
    /// -1 when the node is not a hero decision node.
    /// </summary>
    public int RandomNumber { get; set; }
}
