using Poker;

namespace Belrirel.Api.Contracts.Teltetec.Models;

/// <summary>A single selectable action option derived from visible request-tree actions.</summary>
public class TeltetecActionOption
{
    /// <summary>
    /// The numeric solver-tree node ID for the actor at this decision point.
    /// </summary>
    public required string NodeId { get; set; }

    /// <summary>The concrete request-tree action (Fold, Check, Call, Bet, or Raise).</summary>
    public required PlayerAction Action { get; set; }

    /// <summary>Action probability from the solution, normalized to 0–1 within this decision point.</summary>
    public required float Frequency { get; set; }

    /// <summary>Learner-facing expected value in big blinds for this answer.</summary>
    public float Ev { get; set; }
}
