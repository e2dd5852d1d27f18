/*
 * One hero decision at NodeId: intro text, the ActionOptions offered, a RandomNumber, a
 * CorrectNodeId, three explanation texts and concept URLs keyed by string. Strings and collections
 * start empty.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecHeroDecision
{
    public string NodeId { get; set; } = "";
    public string Intro { get; set; } = "";
    public int RandomNumber { get; set; }
    public List<TeltetecActionOption> ActionOptions { get; set; } = [];
    public string Explanation { get; set; } = "";
    public string QuickHit { get; set; } = "";
    public string FullDeal { get; set; } = "";
    public string CorrectNodeId { get; set; } = "";
    public Dictionary<string, string> ConceptUrls { get; set; } = [];
}
