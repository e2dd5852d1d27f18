/*
 * Request carrying a Play Store purchase token and a sandbox flag.
 */
namespace Belrirel.Api.Contracts.PlayStore;

public class LinkSubscriptionRequest
{
    public string PurchaseToken { get; set; } = null!;
    public bool IsSandbox { get; set; }
}
