/*
 * One hand held in TeltetecQuiz.Hands. It gives the table setup (straddle type, starting stacks,
 * and blinds and ante in chips), the hero's position and cards, the end node ids and the hero's
 * decisions. Strings and lists start empty.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecHand
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public Guid PokerSimId { get; set; }
    public StraddleType StraddleType { get; set; }
    public List<float> StartingStacks { get; set; } = [];
    public float SbInChips { get; set; }
    public float BbInChips { get; set; }
    public float AnteInChips { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public string HeroHand { get; set; } = "";
    public string EndNodeId { get; set; } = "";
    public string ExternalEndNodeId { get; set; } = "";
    public List<TeltetecHeroDecision> HeroDecisions { get; set; } = [];
}
