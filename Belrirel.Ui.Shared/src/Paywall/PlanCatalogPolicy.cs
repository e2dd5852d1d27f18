using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// Pure catalog policy: which plans the client will sell, and which plan to suggest moving up to
/// for a capability-gated hit. Pure functions over (catalog, current plan) so unit tests pin the
/// rules without a container or renderer.
/// </summary>
public static class PlanCatalogPolicy
{
    /// <summary>
    /// A blank or missing plan key counts as the base tier "pro", so a tier without a key still
    /// lands on a plan.
    /// </summary>
    public static string PlanKeyOf(SubscriptionTierV2 tier) =>
        !string.IsNullOrWhiteSpace(tier.PlanKey) ? tier.PlanKey : "pro";

    /// <summary>
    /// A tier the client will put on a card: a purchasable, non-free plan from the catalog.
    /// Without a catalog only the base tier qualifies.
    /// </summary>
    public static bool IsSellableTier(SubscriptionTierV2 tier, PlanCatalog? catalog)
    {
        var key = PlanKeyOf(tier);
        // With no catalog there is nothing to check purchasability against, so only the base tier
        // is sold and every other key is withheld.
        if (catalog is null) return key == "pro";
        var plan = catalog.Find(key);
        return plan is not null && plan.IsPurchasable && !IsFreePlan(plan);
    }

    public static IReadOnlyList<PlanSummaryV2> SellablePlans(PlanCatalog catalog)
        => catalog.Plans.Where(p => p.IsPurchasable && !IsFreePlan(p)).ToList();

    /// <summary>
    /// The first offered plan whose limit for <paramref name="capability"/> is higher than the
    /// account's CURRENT allowance. The account's own capability rows are evaluated before the
    /// catalog. Returns null when nothing is higher.
    /// </summary>
    /// <param name="currentCapabilities">account-specific CURRENT limits; the catalog's plan row
    /// is only a fallback for a capability these omit.</param>
    public static PlanSummaryV2? PlanThatLifts(
        PlanCatalog catalog, ResolvedPlan current, string capability,
        IReadOnlyList<PlanCapabilityUsageV2>? currentCapabilities = null,
        bool higherOnly = false,
        Func<PlanSummaryV2, bool>? isOffered = null)
    {
        // With higherOnly, an unranked current plan cannot be compared by rank, so no plan
        // qualifies.
        if (higherOnly && current.Rank is null) return null;

        var currentLimit = CurrentLimit(catalog, current, capability, currentCapabilities);

        // Candidates come in ascending rank and never include the current plan, so this picks the
        // lowest-ranked other plan whose limit beats the current one.
        return Candidates(catalog, current, higherOnly, isOffered)
            .FirstOrDefault(p => PlanCatalog.LimitOf(p, capability).IsMoreThan(currentLimit));
    }

    /// <summary>Every offered plan above the current plan's rank (empty when unranked).</summary>
    public static IReadOnlyList<PlanSummaryV2> HigherPlans(
        PlanCatalog catalog, ResolvedPlan current, Func<PlanSummaryV2, bool>? isOffered = null)
        => current.Rank is null
            ? []
            : Candidates(catalog, current, higherOnly: true, isOffered).ToList();

    /// <summary>The plan the catalog should highlight when nothing pins the choice: the first
    /// non-free plan that is offered.</summary>
    public static PlanSummaryV2? DefaultHighlight(
        PlanCatalog catalog, Func<PlanSummaryV2, bool>? isOffered = null)
        => catalog.Plans.FirstOrDefault(p => !IsFreePlan(p) && IsOffered(p, isOffered));

    /// <summary>Whether <paramref name="capability"/> is in force, on, or metered. The account's
    /// own capability list is authoritative; the catalog's plan row is only a fallback for a
    /// capability the account list doesn't enumerate.</summary>
    public static CapabilityAccess AccessOf(
        PlanCatalog catalog, ResolvedPlan current, string capability,
        IReadOnlyList<PlanCapabilityUsageV2>? currentCapabilities = null)
        => CurrentLimit(catalog, current, capability, currentCapabilities).Access;

    /// <summary>The account's real limit: its own capability rows when present, else the
    /// catalog plan row as a last resort.</summary>
    private static CapabilityLimit CurrentLimit(
        PlanCatalog catalog, ResolvedPlan current, string capability,
        IReadOnlyList<PlanCapabilityUsageV2>? currentCapabilities)
    {
        var limit = PlanCatalog.LimitOf(currentCapabilities, capability);
        // Only an Unknown result (no entry) from the account rows falls back to the catalog row.
        // Any other kind wins even when the catalog row is higher. With no catalog, Unknown is
        // returned as is.
        return limit.Kind != CapabilityLimitKind.Unknown || catalog is null ? limit : PlanCatalog.LimitOf(catalog.Find(current.Key), capability);
    }

    /// <summary>
    /// Free and current plans (keys compared case-insensitively) are always excluded. With
    /// higherOnly, the rank must be strictly greater, so a plan of equal rank is never suggested.
    /// </summary>
    private static IEnumerable<PlanSummaryV2> Candidates(
        PlanCatalog catalog, ResolvedPlan current, bool higherOnly,
        Func<PlanSummaryV2, bool>? isOffered) =>
        catalog.Plans.Where(p =>
                !IsFreePlan(p)
                && !string.Equals(p.Key, current.Key, StringComparison.OrdinalIgnoreCase)
                && IsOffered(p, isOffered)
                && (!higherOnly || (current.Rank is { } rank && p.Rank > rank)))
            .OrderBy(p => p.Rank);

    /// <summary>
    /// A supplied predicate replaces the purchasable check rather than adding to it.
    /// </summary>
    private static bool IsOffered(PlanSummaryV2 plan, Func<PlanSummaryV2, bool>? isOffered) =>
        isOffered?.Invoke(plan) ?? plan.IsPurchasable;

    /// <summary>
    /// Free is recognised by key alone, ignoring case.
    /// </summary>
    private static bool IsFreePlan(PlanSummaryV2 plan) =>
        string.Equals(plan.Key, "free", StringComparison.OrdinalIgnoreCase);
}
