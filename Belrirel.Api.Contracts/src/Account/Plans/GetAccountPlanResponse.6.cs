/*
 * Describes an account's plan, subscription state, pending change and capability usage as one
 * immutable record built through its constructor. The tier id, period end and pending change are
 * omitted from serialized JSON when null, not written as null.
 */
using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account.Models;

namespace Belrirel.Api.Contracts.Account.Plans;

public record GetAccountPlanResponse(
    AccountPlanV2 Plan,
    SubscriptionStatus SubscriptionStatus,
    SubscriptionSource SubscriptionSource,

    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? CurrentTierId,

    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    DateTime? CurrentPeriodEndUtc,

    bool IsSetToCancel,

    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    PendingPlanChangeV2? PendingChange,

    bool CanChangeFromThisPlatform,

    PlanManagementProvider ManagementProvider,

    List<PlanCapabilityUsageV2> Capabilities);
