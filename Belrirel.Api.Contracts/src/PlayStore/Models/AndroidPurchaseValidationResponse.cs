namespace Belrirel.Api.Contracts.PlayStore.Models;

/// <summary>
/// Response containing Android/Google Play subscription validation result from Play Developer API.
/// </summary>
public class AndroidPurchaseValidationResponse
{
    /// <summary>
    /// Indicates whether the subscription purchase is valid and active.
    /// </summary>
    public bool IsValid { get; init; }
}
