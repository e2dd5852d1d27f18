using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Drills.Agents;

/// <summary>
/// Picks the action for one seat at a drill decision: the learner, a bot or a recorded replay.
/// </summary>
public interface IDrillAgent
{
    bool IsInteractive { get; }

    Task<DrillStrategyOption> ChooseActionAsync(DrillAgentDecisionContext context, CancellationToken ct);
}

/// <summary>
/// The options on offer at the decision. For an opponent's seat it also carries the node, the
/// sim's strategy there, each option's weight over the opponent's range (parallel to Options) and
/// the table settings the opponent behaviour rules read.
/// </summary>
public sealed record DrillAgentDecisionContext(IReadOnlyList<DrillStrategyOption> Options)
{
    public Node? Node { get; init; }
    public List<PlayerActionOption> Strategy { get; init; } = [];
    public List<decimal> Weights { get; init; } = [];
    public OpponentBehaviorContext Behavior { get; init; }
}
