using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Shared.PlayStore;

/// <summary>
/// Classifies an Android plan change and its replacement behaviour from the user's store-reported
/// position versus the target plan, so the upgrade/downgrade branching cannot drift out of sync.
/// </summary>
/// <remarks>
/// <para>
/// A plan is ordered by product rank first, then cadence length in months; that ordering defines the
/// direction. Same rank AND same cadence yields no change. An upgrade is charged at full price. A
/// downgrade to a different product is deferred, while a downgrade within the same product applies
/// without proration. When changes are not enabled, no replacement behaviour is returned.
/// </para>
/// </remarks>
public static class AndroidPlanChangePolicy
{
    /// <summary>
    /// Determines the direction of a plan change from the user's store-reported position versus the
    /// target plan.
    /// </summary>
    /// <param name="currentRank">The store-reported subscription-product rank.</param>
    /// <param name="currentCadence">The store-reported cadence.</param>
    /// <param name="targetRank">The target product's rank.</param>
    /// <param name="targetCadence">The target cadence.</param>
    /// <returns>
    /// <see cref="AndroidPlanChangeDirection.Upgrade"/> when the target is later, <see cref="AndroidPlanChangeDirection.Downgrade"/> when earlier,
    /// or <see langword="null"/> when no change can be determined.
    /// </returns>
    public static AndroidPlanChangeDirection? DirectionOf(int currentRank, SubscriptionCadence? currentCadence, int targetRank, SubscriptionCadence? targetCadence)
    {
        // Rank outranks cadence. Going from rank 1 yearly to rank 2 monthly is an upgrade, even
        // though the period gets shorter.
        if (targetRank != currentRank)
        {
            return targetRank > currentRank ? AndroidPlanChangeDirection.Upgrade : AndroidPlanChangeDirection.Downgrade;
        }

        // Cadence decides only at equal rank, and only when both cadences resolve to a month
        // count. For example, 1 month to 12 months is an upgrade and 12 to 1 is a downgrade.
        if (currentCadence?.Months() is { } current
            && targetCadence?.Months() is { } target
            && current != target)
        {
            return target > current ? AndroidPlanChangeDirection.Upgrade : AndroidPlanChangeDirection.Downgrade;
        }

        // Same rank with equal or unknown cadence gives no direction, which ReplacementFor maps to
        // null.
        return null;
    }

    /// <summary>
    /// Maps a plan change's direction and product relationship to how Play will bill the new period.
    /// </summary>
    /// <param name="direction">The plan change direction, or <see langword="null"/> when both resolve to no change.</param>
    /// <param name="sameProduct">Whether the current and target plans share one subscription product.</param>
    /// <param name="changesEnabled">Whether plan changes are permitted at all. When false, this returns <see langword="null"/> and the request is blocked.</param>
    /// <returns>The <see cref="AndroidReplacementBehavior"/> to request, or <see langword="null"/> when the change is not permitted or there is no direction.</returns>
    public static AndroidReplacementBehavior? ReplacementFor(AndroidPlanChangeDirection? direction, bool sameProduct, bool changesEnabled)
    {
        // The enabled flag is checked before the direction, so a disabled switch blocks even an
        // upgrade.
        if (!changesEnabled)
        {
            return null;
        }

        // A null direction falls to the default arm and also yields null.
        return direction switch
        {
            // An upgrade is always charged at full price.
            AndroidPlanChangeDirection.Upgrade => AndroidReplacementBehavior.ChargeFullPrice,
            // A downgrade to a different product is deferred; within the same product it applies
            // without proration.
            AndroidPlanChangeDirection.Downgrade
                => !sameProduct
                    ? AndroidReplacementBehavior.Deferred
                    : AndroidReplacementBehavior.WithoutProration,
            _ => (AndroidReplacementBehavior?)null,
        };
    }

    /// <summary>
    /// Resolves whether the current and target plans are the same subscription product — compared as
    /// exact store product ids when both are known, falling back to the plan key.
    /// </summary>
    public static bool IsSameProduct(string? currentProductId, string? currentPlanKey, string? targetProductId, string targetPlanKey) =>
        !string.IsNullOrEmpty(currentProductId) && !string.IsNullOrEmpty(targetProductId)
            ? string.Equals(currentProductId, targetProductId, StringComparison.Ordinal)
            : string.Equals(currentPlanKey, targetPlanKey, StringComparison.Ordinal);
}
