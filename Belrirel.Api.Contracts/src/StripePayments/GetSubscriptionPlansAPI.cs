using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using FastEndpoints;
using Belrirel.Core.ApiContracts;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to retrieve subscription plan configuration, sale banner, active promotion, and trial eligibility.
/// This endpoint is public and does not require authentication.
/// </summary>
public record GetSubscriptionPlansRequest : IBelrirelApiRequest<GetSubscriptionPlansResponse>;

/// <summary>
/// Response containing subscription tier configuration, trial eligibility status,
/// and whether the current user (if authenticated) previously redeemed a promotion with lifetime trial enabled.
/// </summary>
/// <param name="Tiers">List of available subscription tiers with their configuration and pricing information.</param>
/// <param name="IsFreeTrialEligible">Whether the current user is eligible for a free trial.</param>
/// <param name="FreeTrialIneligibleReason">Optional reason why the user is not eligible for the free trial. Omitted from the JSON payload when <see langword="null" /> (the eligible case).</param>
/// <param name="FreeTrialRedeemedOn">Timestamp when the user permanently redeemed a promotion with a lifetime trial. Null if no permanent redemption exists or if user is not authenticated. Omitted from the JSON payload when <see langword="null" />.</param>
public record GetSubscriptionPlansResponse(
    List<SubscriptionTier> Tiers,
    bool IsFreeTrialEligible,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    FreeTrialIneligibleReason? FreeTrialIneligibleReason = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    DateTime? FreeTrialRedeemedOn = null
) : IBelrirelApiResponse;
