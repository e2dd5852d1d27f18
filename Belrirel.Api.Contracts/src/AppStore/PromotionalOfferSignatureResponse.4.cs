/*
 * Returns the parts of a signed promotional offer as strings, including the key identifier, nonce
 * and timestamp.
 */
namespace Belrirel.Api.Contracts.AppStore;

public class PromotionalOfferSignatureResponse
{
    public string OfferIdentifier { get; set; } = default!;
    public string KeyIdentifier { get; set; } = default!;
    public string Nonce { get; set; } = default!;
    public string Signature { get; set; } = default!;
    public string Timestamp { get; set; } = default!;
}
