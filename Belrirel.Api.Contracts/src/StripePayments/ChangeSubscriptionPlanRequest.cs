using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to change an account's subscription plan.
/// </summary>
/// <param name="PromotionId">Target subscription promotion identifier.</param>
/// <param name="IsContextWinback">Indicates whether the request originated from a winback experience.</param>
/// <param name="IsContextRenewalReminder">Indicates whether the request originated from a renewal reminder experience.</param>
public record ChangeSubscriptionPlanRequest(
    string PromotionId,
    bool IsContextWinback,
    bool IsContextRenewalReminder
) : RequestBase;
