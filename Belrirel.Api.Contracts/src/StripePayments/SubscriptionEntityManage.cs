using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.StripePayments.Models;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to redeem, refresh, or restore a subscription subscription with platform in the request body.
/// </summary>
public class SubscriptionOperationRequest
{
    /// <summary>
    /// The platform performing the claim request.
    /// </summary>
    public required PaymentPlatform Platform { get; set; }

    /// <summary>
    /// Associates the underlying user's device metadata to the subscription.
    /// </summary>
    public string? DeviceId { get; set; }
}

/// <summary>
/// Response from subscription claim request (redeem, refresh, restore).
/// </summary>
public class SubscriptionMutationResponse
{
    /// <summary>
    /// The subscription operation status determining the outcome of the mutation.
    /// </summary>
    public SubscriptionOperationStatus SubscriptionOperationStatus { get; set; }

    /// <summary>
    /// The subscription ID in our database.
    /// </summary>
    public Guid SubscriptionId { get; init; }

    /// <summary>
    /// The subscription status.
    /// </summary>
    public SubscriptionMutationStatusEnum? Status { get; set; }
}
