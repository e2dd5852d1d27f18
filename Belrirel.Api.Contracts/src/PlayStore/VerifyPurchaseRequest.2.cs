/*
 * Request carrying the Play Store purchase token to verify.
 */
using Belrirel.Api.Contracts.PlayStore.Models;

namespace Belrirel.Api.Contracts.PlayStore;

public class VerifyPurchaseRequest
{
    public string PurchaseToken { get; set; } = null!;
}
