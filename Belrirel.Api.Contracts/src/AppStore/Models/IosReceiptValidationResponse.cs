namespace Belrirel.Api.Contracts.AppStore.Models;

/// <summary>
/// Response containing the raw JSON response from Apple's App Store Server API for iOS receipt verification.
/// This response indicates whether the purchase is valid, provides subscription status details,
/// and includes any error information if the verification fails.
/// </summary>
public class IosReceiptValidationResponse
{
    /// <summary>
    /// Indicates whether the purchase is valid and active.
    /// True if the purchase has been validated successfully with Apple's App Store Server API.
    /// </summary>
    public bool IsValid { get; init; }
}
