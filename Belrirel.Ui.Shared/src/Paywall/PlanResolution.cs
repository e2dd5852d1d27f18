using Belrirel.Api.Contracts.Account.Plans;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// The account's effective plan, resolved so a missing key never masquerades as the base tier.
/// </summary>
public sealed record ResolvedPlan(string Key, string? Name, int? Rank)
{
    public bool IsFree => string.Equals(Key, "free", StringComparison.OrdinalIgnoreCase);
}

public static class PlanResolution
{
    /// <summary>
    /// The account's plan when the account reports one; without it the tier comes from the entitlement —
    /// a free account says so, a billed one uses its own catalog entry when the catalog knows the key,
    /// else the base tier. Name/Rank stay null when the catalog has no entry for the resolved key.
    /// </summary>
    public static ResolvedPlan Resolve(
        string? rawKey, bool grantsAccess, PlanCatalog? catalog,
        AccountPlanV2? accountPlan = null)
    {
        // An account-reported key wins outright, even if the catalog does not list it. A blank key
        // falls through to the entitlement.
        if (accountPlan is not null
            && !string.IsNullOrWhiteSpace(accountPlan.Key))
            return new ResolvedPlan(accountPlan.Key,
                NameOrNull(accountPlan.Name), accountPlan.Rank);

        // Without access the plan is always "free", whatever rawKey says. With access, a null,
        // unknown or uncatalogued rawKey falls back to "pro", and so does a missing catalog.
        var key = !grantsAccess
            ? "free"
            : catalog?.Find(rawKey) is not null ? rawKey! : "pro";
        var plan = catalog?.Find(key);
        return plan is not null
            ? new ResolvedPlan(plan.Key, NameOrNull(plan.Name), plan.Rank)
            : new ResolvedPlan(key, Name: null, Rank: null);
    }

    private static string? NameOrNull(string? name) =>
        string.IsNullOrWhiteSpace(name) ? null : name;
}
