/*
 * Carries a promotion id and tier id as an immutable positional record.
 */
namespace Belrirel.Api.Contracts.AppStore;

public record PromotionalOfferSignatureRequest(Guid PromotionId, String TierId);
