using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Agents;

namespace Belrirel.Ui.Features.Drills.Agents;

/// <summary>
/// Plays every seat of a recorded hand again: at each decision it takes the option on the
/// snapshot's line to its ending node.
/// </summary>
public sealed class ReplayDrillAgent(DrillReplaySnapshot snapshot) : IDrillAgent
{
    public bool IsInteractive => false;

    public Task<DrillStrategyOption> ChooseActionAsync(DrillAgentDecisionContext context, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        var endingNodeId = snapshot.EndingNodeId;
        var option = context.Options.FirstOrDefault(o => endingNodeId == o.NodeId || endingNodeId.StartsWith(o.NodeId + ":"))
            ?? throw new InvalidOperationException($"No option at this node lies on the recorded line {endingNodeId}");
        return Task.FromResult(option);
    }
}
