using System;
using System.Globalization;
using Belrirel.Api.Contracts.Common;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request to create a Stripe checkout session.
/// </summary>
public record CreateCheckoutSessionRequest(
    string? CustomerId,
    string UserEmail,
    string PaymentMethod,
    bool IsTrial,
    bool IsDiscountBestForUsOffer,
    bool IsVipStrong,
    bool IsReferral,
    bool IsCleanStrategy,
    PriceUsdBeforeDiscount? PriceUsdBeforeDiscount,
    DateTime? BillingCycleAnchorUtc,
    string CheckoutReturnUrl,
    string? CheckoutCancelUrl = null
) : RequestBase;

/// <summary>
/// Structured price token for Winback discount amount.
/// </summary>
public readonly record struct PriceUsdBeforeDiscount(decimal Value)
{
    /// <inheritdoc />
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
