/*
 * Request and response for intro offer eligibility keyed by an App Store original transaction id,
 * returning package type and flag.
 */
using Belrirel.Api.Contracts.AppStore.Models;

namespace Belrirel.Api.Contracts.AppStore;

public class CheckIntroOfferEligibilityRequest
{
    public string OriginalTransactionId { get; set; } = null!;
}

public class CheckIntroOfferEligibilityResponse
{
    public string PackageType { get; set; } = null!;
    public bool IsEligible { get; set; }
}
