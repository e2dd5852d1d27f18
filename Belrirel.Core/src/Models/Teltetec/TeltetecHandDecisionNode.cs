/*
 * Describes one hero decision on a hand's path: the choices offered, the correct one, and the
 * random number and explanation used when a pick is scored.
 */
namespace Belrirel.Core.Models.Teltetec;

public class TeltetecHandDecisionNode
{
    public Guid Id { get; set; }
    /// <summary>
    /// Full node id.
    /// </summary>
    public string NodeId { get; set; } = "";
    public int RandomNumber { get; set; }
    public List<TeltetecActionOption> ActionOptions { get; set; } = [];
    public string Explanation { get; set; } = "";
    /// <summary>
    /// Must equal the NodeId of one entry in ActionOptions, or evaluating any pick fails.
    /// </summary>
    public string CorrectNodeId { get; set; } = "";
    public Dictionary<string, string> ConceptUrls { get; set; } = [];
}
