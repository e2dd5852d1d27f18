using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Agents;
using Belrirel.Ui.Features.Drills;

namespace Belrirel.Ui.Features.Drills.Agents;

/// <summary>
/// Interactive decision strategy: the agent blocks at a learner node
/// until they pick one of its offered options.
/// </summary>
public sealed class InteractiveDrillAgent : IDrillAgent
{
    private IReadOnlyList<DrillStrategyOption> _currentOptions = Array.Empty<DrillStrategyOption>();
    private TaskCompletionSource<DrillStrategyOption>? _pendingDecision;

    public bool IsInteractive => true;

    /// <summary>Awaits the learner's next choice among the offered options for this node.</summary>
    public Task<DrillStrategyOption> ChooseActionAsync(DrillAgentDecisionContext context, CancellationToken ct)
    {
        _currentOptions = context.Options;
        // Continuations run asynchronously, so code awaiting the choice does not run inline inside
        // the SubmitChoice call that completes it.
        var tcs = new TaskCompletionSource<DrillStrategyOption>(TaskCreationOptions.RunContinuationsAsynchronously);
        _pendingDecision = tcs;

        if (ct.CanBeCanceled)
        {
            // Cancelling the token ends the wait with a canceled task instead of leaving it
            // pending.
            var registration = ct.Register(() => tcs.TrySetCanceled(ct));
            // The registration is released once the task finishes, whether by choice or by
            // cancellation.
            tcs.Task.ContinueWith(_ => registration.Dispose(), TaskScheduler.Default);
        }

        return tcs.Task;
    }

    /// <summary>Decisions for options not currently on offer are rejected.</summary>
    public bool SubmitChoice(string nodeId)
    {
        var option = _currentOptions.FirstOrDefault(o => o.NodeId == nodeId);
        if (option is null)
        {
            return false;
        }

        // Returns false when the pending decision has already completed or been canceled, so a
        // repeated pick is rejected.
        return _pendingDecision?.TrySetResult(option) == true;
    }
}
