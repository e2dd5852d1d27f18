/*
 * Asks whether an intro offer applies to a product and purchase token, both Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.PlayStore;

public class CheckAndroidIntroOfferEligibilityRequest
{
    [Required]
    public string ProductId { get; set; } = default!;

    [Required]
    public string PurchaseToken { get; set; } = default!;
}
