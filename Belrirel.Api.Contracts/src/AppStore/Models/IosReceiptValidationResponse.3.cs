namespace Belrirel.Api.Contracts.AppStore.Models;

/// <summary>
/// Response from iOS receipt validation
/// </summary>
public record IosReceiptValidationResponse(
    bool IsValid,
    string IsSandbox,
    string? ProductId,
    System.DateTime? ExpirationDate,
    string Message);
