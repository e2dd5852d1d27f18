namespace Belrirel.Core.AppStorePayments.Models;

/// <summary>
/// Server-side validation response from Apple receipt verification
/// </summary>
public class IosReceiptValidationResponse
{
    /// <summary>Whether the receipt is valid</summary>
    public bool IsValid { get; set; }

    /// <summary>When the subscription expires (if applicable)</summary>
    public DateTime? ExpiresAt { get; set; }

    /// <summary>The purchased product ID</summary>
    public string? ProductId { get; set; }

    /// <summary>The transaction ID</summary>
    public string TransactionId { get; set; } = null!;
}
