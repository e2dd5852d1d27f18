using System.ComponentModel.DataAnnotations;
using FastEndpoints;
using Belrirel.Core.ApiContracts;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to change the active subscription plan on the current Stripe subscription.
/// </summary>
/// <param name="TargetTierId">Canonical subscription tier identifier to move to.</param>
/// <param name="OperationId">Client-generated idempotency key for retries after transport or app restarts.</param>
/// <param name="ConfirmedChargeNow">Required when the backend returns a non-zero immediate charge estimate.</param>
public record ChangeSubscriptionPlanRequest(
    string TargetTierId,
    Guid OperationId,
    bool ConfirmedChargeNow = false
) : IBelrirelApiRequest;
