/*
 * Models each result of a plan change as a fixed set of nested records for callers to match on;
 * cases carry the plan, the server response or a refusal code.
 */
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

public abstract record PlanChangeOutcome
{
    /// <summary>
    /// The private constructor stops types outside this record from deriving, so every case is
    /// nested here.
    /// </summary>
    private PlanChangeOutcome()
    {
    }

    public sealed record Confirmed(GetAccountPlanResponse Plan, SubscriptionMutationOutcome Outcome)
        : PlanChangeOutcome;

    public sealed record RefreshPending(GetAccountPlanResponse Plan, SubscriptionMutationOutcome Outcome)
        : PlanChangeOutcome;

    public sealed record AcceptedPending(SubscriptionMutationResponse Response) : PlanChangeOutcome;

    public sealed record Refused(string Code, string Message) : PlanChangeOutcome;

    public sealed record Undecided : PlanChangeOutcome;

    public sealed record NoSubscription : PlanChangeOutcome;

    public sealed record Busy : PlanChangeOutcome;

    public sealed record Disabled : PlanChangeOutcome;

    public sealed record Invalid : PlanChangeOutcome;

    /// <summary>
    /// Settlement holds a second outcome, so cases can nest.
    /// </summary>
    public sealed record EarlierChangeAccepted(
        PlanAction Action,
        string TargetTierId,
        PlanChangeOutcome Settlement)
        : PlanChangeOutcome
    {
        /// <summary>
        /// Init-only; false unless set when created.
        /// </summary>
        public bool ConfirmedChargeNow { get; init; }
    }
}
