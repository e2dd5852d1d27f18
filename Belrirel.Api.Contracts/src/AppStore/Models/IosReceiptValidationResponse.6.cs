/*
 * iOS receipt validation result; ExpiresAt may be null, and both IDs start null until assigned.
 */
namespace Belrirel.Api.Contracts.AppStore.Models;

public class IosReceiptValidationResponse
{
    public bool IsValid { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public string ProductId { get; set; } = null!;
    public string TransactionId { get; set; } = null!;
}
