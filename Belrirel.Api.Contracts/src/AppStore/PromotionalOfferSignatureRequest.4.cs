/*
 * Asks for a promotional offer signature for one promotion and tier.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record PromotionalOfferSignatureRequest(Guid PromotionId, string TierId);
