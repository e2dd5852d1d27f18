/*
 * One hero decision point: its node and intro text, the offered actions, the explanation, the node
 * id of the correct choice, and concept URLs keyed by string.
 */
namespace Belrirel.Core.Teltetec.Models;

public class TeltetecHeroDecision
{
    public int RandomNumber { get; set; } = 0;
    public string NodeId { get; set; } = "";
    public string Intro { get; set; } = "";
    public List<TeltetecActionOption> ActionOptions { get; set; } = [];
    public string Explanation { get; set; } = "";
    public string CorrectNodeId { get; set; } = "";
    public Dictionary<string, string> ConceptUrls { get; set; } = [];
}
