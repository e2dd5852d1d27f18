/*
 * Requests a promotional offer signature; the product and offer identifiers are both marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.AppStore;

public class PromotionalOfferSignatureRequest
{
    [Required]
    public string ProductId { get; set; } = default!;

    [Required]
    public string OfferIdentifier { get; set; } = default!;
}
