/*
 * Turns a subscription mutation's action and outcome into a test that each later account plan read
 * either meets or does not; any pairing not listed below never passes.
 */
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// What an API response on this device decided must be true before the plans page stops
/// refreshing the account service and changing its own state.
/// </summary>
public static class PlanChangeExpectation
{
    public static Func<GetAccountPlanResponse, bool> For(PlanAction action, SubscriptionMutationResponse response, string? requestedTierId)
    {
        // The server's own target wins; the requested tier is used only when the response names
        // none.
        var target = response.TargetTierId ?? requestedTierId;
        // Example: Cancel with CancelScheduled passes only once the plan is set to cancel and has
        // no pending change left.
        return (action, response.Outcome) switch
        {
            (PlanAction.ChangePlan, SubscriptionMutationOutcome.Changed)
                => plan => IsCurrent(plan, target),
            (PlanAction.ChangePlan, SubscriptionMutationOutcome.Scheduled or SubscriptionMutationOutcome.AlreadyApplied)
                => plan => IsCurrent(plan, target) || IsPending(plan, target),
            (PlanAction.Cancel, SubscriptionMutationOutcome.CancelScheduled or SubscriptionMutationOutcome.AlreadyApplied)
                => plan => plan.IsSetToCancel && plan.PendingChange is null,
            (PlanAction.Resume, SubscriptionMutationOutcome.Resumed or SubscriptionMutationOutcome.AlreadyApplied)
                => plan => !plan.IsSetToCancel && (target is null ? plan.PendingChange is null : IsPending(plan, target)),
            _ => _ => false
        };
    }

    /// <summary>
    /// A null tier never matches, so a plan change with no known target can never be met.
    /// </summary>
    private static bool IsCurrent(GetAccountPlanResponse plan, string? tierId)
        => tierId is not null && string.Equals(plan.CurrentTierId, tierId, StringComparison.Ordinal);

    private static bool IsPending(GetAccountPlanResponse plan, string? tierId)
        => tierId is not null && string.Equals(plan.PendingChange?.TierId, tierId, StringComparison.Ordinal);
}
