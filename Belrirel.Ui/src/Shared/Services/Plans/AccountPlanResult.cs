using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// What reading the account plan returned: the plan, no plan capability on
/// the deployment, or a failure.
/// </summary>
public abstract record AccountPlanResult
{
    /// <summary>
    /// Only the nested records can derive from this, so Available, NotSupported and Failed are the
    /// full set of outcomes and a match over them needs no other case.
    /// </summary>
    private AccountPlanResult()
    {
    }

    /// <summary>The read returned the plan and the capability usage it carries.</summary>
    public sealed record Available(GetAccountPlanResponse Plan) : AccountPlanResult;

    /// <summary>
    /// The deployment has no plan capability: the endpoint is absent.
    /// </summary>
    public sealed record NotSupported : AccountPlanResult;

    /// <summary>
    /// Neither the plan nor the access was confirmed. <see cref="Error"/>
    /// carries the reason, or is <c>null</c> when the account was no longer
    /// signed in by the time the read ran.
    /// </summary>
    public sealed record Failed(ApiError? Error) : AccountPlanResult;

    /// <summary>The plan when the read returned one; <c>null</c> otherwise.</summary>
    public GetAccountPlanResponse? PlanOrNull => this is Available available ? available.Plan : null;
}
