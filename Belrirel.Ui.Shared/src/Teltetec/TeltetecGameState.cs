using Belrirel.Api.Contracts.Teltetec.Models;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Shared.Teltetec;

/// <summary>
/// One point of a quiz hand as TeltetecGame replays it. Amounts are in big blinds (BbInChips is 1);
/// HeroActionOptions is non-empty only where the hero acts.
/// </summary>
public class TeltetecGameState
{
    public string NodeId { get; set; } = "";
    public List<TeltetecGamePlayer> Players { get; set; } = [];
    public List<string> Board { get; set; } = [];
    public float MainPot { get; set; }
    public float TotalPot { get; set; }
    public float BbInChips { get; set; }
    public AbsolutePosition? ActingPlayerPosition { get; set; }
    public List<TeltetecActionOption> HeroActionOptions { get; set; } = [];
    public AbsolutePosition? LastActingPlayer { get; set; }
    public PlayerAction? LastAction { get; set; }
    /// <summary>
    /// Null away from a hero decision.
    /// </summary>
    public int? RandomNumber { get; set; }
}

/// <summary>
/// One seat at a quiz node; ChipsOut is this street's bet.
/// </summary>
public class TeltetecGamePlayer
{
    public string Name { get; set; } = "";
    public AbsolutePosition AbsolutePosition { get; set; }
    public float ChipsInStack { get; set; }
    public float ChipsOut { get; set; }
    public bool IsDealer { get; set; }
    public bool IsActingPlayer { get; set; }
    public List<string> Cards { get; set; } = [];
}
