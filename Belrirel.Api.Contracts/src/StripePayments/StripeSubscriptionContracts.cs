namespace Belrirel.Api.Contracts.StripePayments;

public class CreateCheckoutSessionRequest
{
    public string PaymentMethodType { get; set; } = null!;
    public string PriceId { get; set; } = null!;
    public string? PromotionalOfferId { get; set; } = null!;
    public decimal AmountToCharge { get; set; }
}

public class CreateCheckoutSessionResponse
{
    public string PaymentProcessor { get; set; } = null!;
    public string PaymentSessionClientSecret { get; set; } = null!;
    public string CustomerId { get; set; } = null!;
    /// <summary>
    /// EphemeralKey is optional, unlike the other three fields.
    /// </summary>
    public string? EphemeralKey { get; set; }
}

public class CreateBillingPortalSessionResponse
{
    public string RedirectUrl { get; set; } = null!;
}

public class ChangeSubscriptionPlanRequest
{
    public decimal AmountCharged { get; set; }
    public string PriceId { get; set; } = null!;
    /// <summary>
    /// Non-nullable here, unlike the optional PromotionalOfferId on CreateCheckoutSessionRequest.
    /// </summary>
    public string PromotionalOfferId { get; set; } = null!;
}

/// <summary>
/// Client sends this when a balance/past-due SubscriptionSchedule exists (Sale-first, trial switch, or
/// any mutation path that detects a brand-new schedule waiting to be paid and released).
/// After a successful Stripe response (200 or 200 + pendingRequiresAction), the client
/// attempts to pay the latest invoice and re-calls this endpoint until no schedule exists.
/// </summary>
public class SubscriptionOperationRequest
{
    /// <summary>
    /// Only the payment method type is sent, and the request names no schedule.
    /// </summary>
    public string PaymentMethodType { get; set; } = null!;
}

public class SubscriptionMutationResponse
{
    /// <summary>
    /// Every field except UpgradedSuccessfully is optional and stays null when not set.
    /// </summary>
    public bool UpgradedSuccessfully { get; set; }
    public string? PaymentClientSecret { get; set; } // Client secret for payment
    public string? StripeCustomerId { get; set; }    // Return customer ID
    public string? EphemeralKey { get; set; }        // Return ephemeral key
    public string? SetupClientSecret { get; set; }   // For setup intents
    public string? PaymentRevisionId { get; set; }
    /// <summary>
    /// There are two separate idempotency keys, one for the amend payment and one for the upsell
    /// payment.
    /// </summary>
    public string? PaymentIdempotencyKey_Amend { get; set; }
    public string? PaymentIdempotencyKey_Upsell { get; set; }
    public string? UpsellInvoiceId { get; set; }          // invoice id for poll fallback when PI lacks invoice field
    /// <summary>
    /// Inline-payment outcome: client must poll
    /// <c>SubscriptionStatusEndpoint</c> for the canonical server state.
    /// Values: <c>"amended"</c> (today-amend payment), <c>"upsold"</c> (upsell payment),
    /// <c>"requires_action"</c> (3DS / SCA pending on <see cref="PaymentClientSecret"/>).
    /// </summary>
    public string? PaymentSettlement { get; set; }
}
