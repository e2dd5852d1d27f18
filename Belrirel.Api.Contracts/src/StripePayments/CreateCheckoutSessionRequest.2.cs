using System.Collections.Generic;

namespace Belrirel.Api.Contracts.StripePayments;

/// <summary>
/// Request for creating a Stripe checkout session
/// </summary>
public class CreateCheckoutSessionRequest
{
    /// <summary>
    /// Nullable, so an omitted price reaches the handler as null.
    /// </summary>
    public string? PriceId { get; set; }
    public string? AutomaticTax { get; set; }
    public bool UseTrial { get; set; }
    /// <summary>
    /// Binds as 0 when omitted, regardless of UseTrial.
    /// </summary>
    public int TrialDays { get; set; }
    public bool Hidden { get; set; }
    public string? PromotionCode { get; set; }
    public string? SuccessContent { get; set; }
    public bool GlobalCouponAllowed { get; set; }
    /// <summary>
    /// Exact Stripe coupon IDs this checkout will honor. Forwarded to the backend so the
    /// subscription can be recorded against the specific promotion campaign that
    /// delivered the coupon (not just the product). Null/empty for checkouts without
    /// campaign attribution.
    /// </summary>
    public List<string>? CouponIds { get; set; }
}
