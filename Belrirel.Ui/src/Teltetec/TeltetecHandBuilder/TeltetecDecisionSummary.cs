using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Ui.Shared.Utilities;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

/// <summary>Read-only snapshot of a decision.</summary>
public sealed class TeltetecDecisionSummary
{
    /// <summary>
    /// Comes from the caller of Create, not from the decision.
    /// </summary>
    public required int    Ordinal       { get; init; }
    public required string NodeId        { get; init; }
    public required string CorrectAction { get; init; }
    /// <summary>
    /// A null RandomNumber on the decision becomes 0 here.
    /// </summary>
    public required int    RandomNumber  { get; init; }
    public required string Intro         { get; init; }
    public required string QuickHit      { get; init; }
    public required string Explanation   { get; init; }

    /// <summary>
    /// Whitespace-only text counts as absent, so "  " gives false.
    /// </summary>
    public bool HasIntro       => !string.IsNullOrWhiteSpace(Intro);
    public bool HasQuickHit    => !string.IsNullOrWhiteSpace(QuickHit);
    public bool HasExplanation => !string.IsNullOrWhiteSpace(Explanation);

    /// <summary>
    /// Copies the decision's fields at call time, so later edits to the decision do not change the
    /// summary.
    /// </summary>
    public static TeltetecDecisionSummary Create(TeltetecDecision decision, int ordinal)
        => new TeltetecDecisionSummary
        {
            Ordinal       = ordinal,
            NodeId        = decision.NodeId,
            CorrectAction = DescribeCorrectAction(decision),
            RandomNumber  = decision.RandomNumber ?? 0,
            Intro         = decision.Intro,
            QuickHit      = decision.QuickHit,
            Explanation   = decision.Explanation,
        };

    private static string DescribeCorrectAction(TeltetecDecision decision)
    {
        // If several options share the correct NodeId, the first wins. An empty list or no match
        // falls through to "(unknown)".
        TeltetecActionOption? correct = decision.ActionOptions.FirstOrDefault(o => o.NodeId == decision.CorrectNodeId);
        if (correct is null) return "(unknown)";
        return correct.Action.ToString();
    }
}
