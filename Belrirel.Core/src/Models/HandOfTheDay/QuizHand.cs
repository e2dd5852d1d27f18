/*
 * Defines one quiz hand: the sim pack it uses, the hero's seat and cards, the node span from
 * StartNodeId to EndNodeId, and lists of hero RNG values, explanations and concept links.
 */
using Poker.Enums;

namespace Belrirel.Core.Models.HandOfTheDay;
public class QuizHand
{
    public Guid Id { get; set; }
    public Guid QuizId { get; set; }
    public Guid SimPackId { get; set; }
    public string Intro { get; set; }
    public AbsolutePosition HeroPosition { get; set; }
    public string HeroHand { get; set; }
    public string StartNodeId { get; set; }
    public string EndNodeId { get; set; }
    public List<int> HeroRngs { get; set; }
    public List<string> Explanations { get; set; }
    public Dictionary<string, string> ConceptsUrls { get; set; }
}
