/*
 * Asks whether an intro offer applies; both ids carry Required for annotation-based validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.AppStore;

public class CheckIntroOfferEligibilityRequest
{
    [Required]
    public string TransactionId { get; set; } = default!;

    [Required]
    public string ProductId { get; set; } = default!;
}
