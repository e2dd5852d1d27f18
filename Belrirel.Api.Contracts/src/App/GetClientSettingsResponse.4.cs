/*
 * Bundles client settings as flags, a minutes value and a list of hand counts. Every flag starts
 * false except IsFlopDataEnabled, which starts true, and the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.App;

public class GetClientSettingsResponse
{
    public bool VideoAdFreeTimerEnabled { get; set; }
    public int AdFreeToUsageDurationMinutes { get; set; }
    public bool ProAccessMode { get; set; }
    public bool PromoBannerListEnabled { get; set; }
    public bool PremiumSubscriptionRequired { get; set; }
    public List<int> PromoEligibleUsageHandCounts { get; set; } = [];
    public bool IsFlopDataEnabled { get; set; } = true;
    public bool IsAirbridgeEnabled { get; set; }
    public bool IsUniversalSolverEnabled { get; set; }
}
