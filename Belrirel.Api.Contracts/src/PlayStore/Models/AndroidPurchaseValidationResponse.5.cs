/*
 * Result of checking an Android purchase: a validity flag plus optional expiry, product, purchase
 * token and order id.
 */
using System;

namespace Belrirel.Api.Contracts.PlayStore.Models;

public class AndroidPurchaseValidationResponse
{
    public bool IsValid { get; set; }

    public DateTime? ExpiresAt { get; set; }

    public string? ProductId { get; set; }

    public string? PurchaseToken { get; set; }

    public string? OrderId { get; set; }
}
