/*
 * Asks to verify a purchase by token, product id and a purchase time held as a long.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.PlayStore;

public class VerifyPurchaseRequest
{
    [Required]
    public string PurchaseToken { get; set; } = default!;

    [Required]
    public string ProductId { get; set; } = default!;

    [Required]
    public long PurchaseTime { get; set; }
}
