/*
 * Describes one recorded hand: blind sizes in chips, starting stacks, the hero's cards and the
 * full action path. It also lists the hero decision nodes on that path where TeltetecGame stops to
 * score a pick.
 */
using Poker.Enums;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecHand
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public Guid SimPackId { get; set; }
    
    public StraddleType StraddleType { get; set; }
    public float SbInChipsPreflop { get; set; }
    public float BbInChipsPreflop { get; set; }
    /// <summary>
    /// Used together with the preflop big blind when the node id is converted to big blinds.
    /// </summary>
    public float BbInChipsPostflop { get; set; }
    public float AnteInChips { get; set; }
    
    public AbsolutePosition HeroPosition { get; set; }
    /// <summary>
    /// Only the preflop part of the node id.
    /// </summary>
    public string StartNodeId { get; set; } = "";
    /// <summary>
    /// Full node id.
    /// </summary>
    public string EndNodeId { get; set; } = "";
    public string Intro { get; set; } = "";
    /// <summary>
    /// In chips, one per seat in the order PokerHelper.GetAbsolutePositions returns. Its count sets
    /// the number of players.
    /// </summary>
    public List<float> StartingStacks { get; set; } = [];
    public string HeroHand { get; set; } = "";
    public List<TeltetecHandDecisionNode> HeroNodes { get; set; } = [];
}
