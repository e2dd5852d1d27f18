/*
 * Holds one user answer: the action chosen at a decision node within a hand, with its numeric
 * score and an optional rating.
 */
using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Teltetec.Models;

/// <summary>
/// Mirrors SubmitTeltetecAnswerRequest, adding only the stored Id.
/// </summary>
public class TeltetecUserAnswer
{
    public Guid Id { get; set; }
    public Guid TeltetecId { get; set; }
    public Guid TeltetecHandId { get; set; }
    /// <summary>
    /// Starts as an empty string, so a new instance never holds null here.
    /// </summary>
    public string DecisionNodeId { get; set; } = "";
    public string ChosenAction { get; set; } = "";
    public double Score { get; set; }
    public DecisionRating? Rating { get; set; }
}
