/*
 * Carries an account's plan state to the client as init-only properties filled by an object
 * initializer.
 */
using System;

namespace Belrirel.Api.Contracts.Account.Plans;

public sealed class GetAccountPlanResponse
{
    /// <summary>
    /// The null! defaults only quiet nullable warnings, so these strings stay null unless the
    /// initializer sets them.
    /// </summary>
    public string Status { get; init; } = null!;
    public string PlanKey { get; init; } = null!;
    public string Title { get; init; } = null!;
    public bool IsFree { get; init; }
    public bool IsTrialing { get; init; }
    public bool IsTrialEligible { get; init; }
    public bool RenewsAutomatically { get; init; }
    public string LegalUrl { get; init; } = null!;
    public DateTime? PlanEndDate { get; init; }
}
