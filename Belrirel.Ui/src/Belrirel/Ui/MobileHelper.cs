namespace Belrirel.Ui;

/// <summary>
/// The store state of the mobile builds: whether an app update is required or recommended (and
/// where to get it), and the store's intro-offer eligibility. The store checks that set it belong
/// to the mobile builds; a desktop run has no store update and no intro offer to hold.
/// </summary>
public static class MobileHelper
{
    public static bool HasRequiredUpdate { get; private set; }

    public static bool HasRecommendedUpdate { get; private set; }

    public static Uri? UpdateUri { get; private set; }

    public static event EventHandler? UpdateStatusChanged;

    /// <summary>
    /// Forgets the store's cached intro-offer eligibility; a desktop run caches none.
    /// </summary>
    public static void InvalidateIntroOfferEligibility()
    {
    }
}
