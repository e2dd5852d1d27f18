/*
 * Holds an iOS receipt validation result; the expiry, product and transaction may be absent.
 */
namespace Belrirel.Api.Contracts.AppStore.Models;
public class IosReceiptValidationResponse
{
    public bool IsValid { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string? ProductId { get; set; }
    public string? TransactionId { get; set; }
}
