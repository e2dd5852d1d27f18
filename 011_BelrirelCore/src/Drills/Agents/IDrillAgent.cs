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
/// The options on offer at the decision.
/// </summary>
public sealed record DrillAgentDecisionContext(IReadOnlyList<DrillStrategyOption> Options);
