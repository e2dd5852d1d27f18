using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Agents;
using Belrirel.Core.Shared;

namespace Belrirel.Ui.Features.Drills.Agents;

/// <summary>
/// Plays an opponent's seat like the sim: each option weighted by the opponent's range, bent by the
/// drill's opponent behaviour, then drawn with a 1–100 roll.
/// </summary>
public sealed class OpponentDrillAgent(OpponentDrillBehavior behavior) : IDrillAgent
{
    public bool IsInteractive => false;

    public Task<DrillStrategyOption> ChooseActionAsync(DrillAgentDecisionContext context, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        var weights = OpponentBehaviorRules.Apply(context.Node!, context.Strategy, context.Weights, behavior,
            context.Behavior);
        var index = DrillGame.ChooseAction(weights, Random.Shared.Next(1, 101), RngMode.HigherIsAggressive);
        return Task.FromResult(context.Options[index]);
    }
}
