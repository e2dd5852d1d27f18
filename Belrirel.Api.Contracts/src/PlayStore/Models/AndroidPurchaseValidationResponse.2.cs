/*
 * Play purchase check result; the status starts at None and the expiration date is optional.
 */
using Belrirel.Server.Subscriptions.Enums;

namespace Belrirel.Api.Contracts.PlayStore.Models;

public class AndroidPurchaseValidationResponse
{
    public SubscriptionStatus Status { get; set; } = SubscriptionStatus.None;
    public DateTime? ExpirationDate { get; set; }
}
