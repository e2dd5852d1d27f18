using Belrirel.Core.Scoring;

namespace Belrirel.Api.Contracts.Teltetec;

/// <summary>
/// Request to record an answer for a hand.
/// </summary>
public record SubmitTeltetecAnswerRequest
{
    /// <summary>The Teltetec ID.</summary>
    public Guid TeltetecId { get; set; }

    /// <summary>The specific Hand ID from the Teltetec's Hands list.</summary>
    public Guid TeltetecHandId { get; set; }

    /// <summary>The specific node ID where the user made decisions.</summary>
    public string DecisionNodeId { get; set; } = "";

    /// <summary>The action taken by the user.</summary>
    public string ChosenAction { get; set; } = "";

    /// <summary>Score from 0 to 1, where 1 = perfect, 0 = garbage.</summary>
    public double Score { get; set; }

    /// <summary>The decision rating, if any.</summary>
    public DecisionRating? Rating { get; set; }
}
