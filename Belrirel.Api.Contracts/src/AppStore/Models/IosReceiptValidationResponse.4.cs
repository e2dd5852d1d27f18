/*
 * Reports a receipt check: plan and status, whether validation was skipped, an optional access end
 * time, product and transaction ids, intro-offer eligibility and the receipt blob.
 */
using System;

namespace Belrirel.Api.Contracts.AppStore.Models;

public class IosReceiptValidationResponse
{
    public string Plan { get; set; } = default!;
    public string Status { get; set; } = default!;
    public bool ValidationSkipped { get; set; }
    public DateTimeOffset? AccessUntil { get; set; }
    public string? ProductId { get; set; }
    public string? TransactionId { get; set; }
    public bool IsEligibleForIntroOffer { get; set; }
    public string? ReceiptBlob { get; set; }
}
