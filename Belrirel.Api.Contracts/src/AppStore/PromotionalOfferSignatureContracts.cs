/*
 * Request naming a transaction, product and offer; the response returns a hex-encoded public key
 * and signature, a key identifier and a creation timestamp.
 */
using Belrirel.Api.Contracts.AppStore.Models;

namespace Belrirel.Api.Contracts.AppStore;

public class PromotionalOfferSignatureRequest
{
    public string OriginalTransactionId { get; set; } = null!;
    public string ProductId { get; set; } = null!;
    public string OfferId { get; set; } = null!;
}

public class PromotionalOfferSignatureResponse
{
    public string PublicKeyHex { get; set; } = null!;
    public string CryptographicSignatureHex { get; set; } = null!;
    public string KeyIdentifier { get; set; } = null!;
    public long SignatureCreationTimestamp { get; set; }
}
