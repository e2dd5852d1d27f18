/*
 * Reports a purchase check: plan and status, whether validation was skipped, whether the purchase
 * was acknowledged, an optional access end time, product and transaction ids and intro-offer
 * eligibility.
 */
using System;

namespace Belrirel.Api.Contracts.PlayStore.Models;

public class AndroidPurchaseValidationResponse
{
    public string Plan { get; set; } = default!;
    public string Status { get; set; } = default!;
    public bool ValidationSkipped { get; set; }
    public DateTimeOffset? AccessUntil { get; set; }
    public bool PurchaseAcknowledged { get; set; }
    public string? ProductId { get; set; }
    public string? TransactionId { get; set; }
    public bool IsEligibleForIntroOffer { get; set; }
}
