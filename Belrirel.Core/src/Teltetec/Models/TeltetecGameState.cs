/*
 * Snapshot of one Teltetec decision point: the node, the main and total pots, the big blind in
 * chips, who acts and who acted last with their action, the players, the board cards and the
 * hero's action options.
 */
using Poker;
using Poker.Enums;

namespace Belrirel.Core.Teltetec.Models;

public class TeltetecGameState
{
    public string NodeId { get; set; } = "";
    public float MainPot { get; set; }
    public float TotalPot { get; set; }
    public float BbInChips { get; set; }
    public AbsolutePosition? ActingPlayerPosition { get; set; }
    public AbsolutePosition? LastActingPlayer { get; set; }
    public PlayerAction LastAction { get; set; }
    public int? RandomNumber { get; set; }
    public List<TeltetecGamePlayer> Players { get; set; } = [];
    public List<string> Board { get; set; } = [];
    public List<TeltetecActionOption> HeroActionOptions { get; set; } = [];
}
