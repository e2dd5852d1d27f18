/*
 * Immutable record bundling a signed promotional offer: product and offer ids, key id, nonce,
 * timestamp, signature and application username.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record PromotionalOfferSignatureResponse(String ProductId,
    String OfferId, 
    String KeyId,
    String Nonce, 
    Int64 Timestamp,
    String Signature, 
    String ApplicationUsername);
