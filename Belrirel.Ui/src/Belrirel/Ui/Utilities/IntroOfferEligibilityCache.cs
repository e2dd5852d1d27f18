using Belrirel.Ui.Shared.Utilities;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Clears the cached intro-offer eligibility result when the caches are invalidated, so a stale
/// answer does not outlive a session.
/// </summary>
public sealed class IntroOfferEligibilityCache : IInvalidatableCache
{
    /// <summary>
    /// Reached by AppCacheInvalidator whenever this type is resolved as an IInvalidatableCache
    /// service.
    /// </summary>
    public void Invalidate() => MobileHelper.InvalidateIntroOfferEligibility();
}
