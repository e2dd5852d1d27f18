/*
 * Mutable model of one decision in a hand being built. TeltetecDecisionSummary reads it to make a
 * display snapshot.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public class TeltetecDecision
{
    public int? RandomNumber { get; set; }
    public string NodeId { get; set; } = "";
    /// <summary>
    /// Must equal one option's NodeId, or the summary shows "(unknown)".
    /// </summary>
    public string CorrectNodeId { get; set; } = "";
    public string Intro { get; set; } = "";
    public string QuickHit { get; set; } = "";
    public string Explanation { get; set; } = "";
    public List<TeltetecActionOption> ActionOptions { get; set; } = [];
}
