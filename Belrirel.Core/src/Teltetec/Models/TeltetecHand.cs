/*
 * One hand in a Teltetec quiz. It links the quiz and the poker sim by id, gives the blinds, ante
 * and starting stacks in chips, the end node ids, the hero's position and cards, and the hero
 * decisions to be answered.
 */
using Poker.Enums;

namespace Belrirel.Core.Teltetec.Models;

public class TeltetecHand
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public Guid PokerSimId { get; set; }
    public StraddleType StraddleType { get; set; }
    public string EndNodeId { get; set; } = "";
    public string ExternalEndNodeId { get; set; } = "";
    public float SbInChips { get; set; }
    public float BbInChips { get; set; }
    public float AnteInChips { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public List<float> StartingStacks { get; set; } = [];
    public string HeroHand { get; set; } = "";
    public List<TeltetecHeroDecision> HeroDecisions { get; set; } = [];
}
