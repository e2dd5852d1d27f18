using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Account.Models;

namespace Belrirel.Api.Contracts.Account.Claims;

/// <summary>
/// Typed mirror of the per-user <c>app_metadata</c> claim.
/// </summary>
/// <remarks>
/// Every property is optional and omitted from the JSON when null; decoders
/// must tolerate missing keys.
/// </remarks>
public sealed record BelrirelAppMetadata(
    [property: JsonPropertyName(BelrirelAppMetadata.Keys.Roles)]
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string[]? Roles,

    [property: JsonPropertyName(BelrirelAppMetadata.Keys.SubscriptionStatus)]
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? SubscriptionStatus,

    [property: JsonPropertyName(BelrirelAppMetadata.Keys.SubscriptionSource)]
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? SubscriptionSource,

    [property: JsonPropertyName(BelrirelAppMetadata.Keys.Plan)]
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? Plan = null)
{
    /// <summary>
    /// Subscription statuses that grant paid access.
    /// </summary>
    public static readonly IReadOnlyCollection<Models.SubscriptionStatus> AccessGrantingStatuses =
        [
            Models.SubscriptionStatus.Active,
            Models.SubscriptionStatus.Trialing,
            Models.SubscriptionStatus.PastDue,
        ];

    /// <summary>
    /// Whether a subscription status carries any paid access.
    /// </summary>
    public static bool GrantsAccess(Models.SubscriptionStatus status) =>
        AccessGrantingStatuses.Contains(status);

    /// <summary>
    /// The entitlement plan key that should be in effect: <c>"free"</c> for the
    /// free baseline or a non-granting status; the recorded <paramref name="plan"/>
    /// otherwise, falling back to <c>"pro"</c> for a granting status without a
    /// finer-grained plan key.
    /// </summary>
    public static string EffectivePlanKey(Models.SubscriptionStatus status, string? plan)
    {
        // Free, Canceled and Paused always yield "free", even when a plan key is recorded.
        if (!GrantsAccess(status))
        {
            return FreePlanKey;
        }

        // A null, blank or "free" plan under a granting status falls back to "pro" instead of
        // downgrading. The comparison is case-sensitive, so "Free" is returned as given. Examples:
        // Active with null gives "pro"; Canceled with any plan gives "free".
        if (!string.IsNullOrWhiteSpace(plan) && plan != FreePlanKey)
        {
            return plan;
        }

        return ProPlanKey;
    }

    /// <summary>
    /// Const values are compiled into referencing assemblies, so changing them needs those callers
    /// rebuilt.
    /// </summary>
    public const string FreePlanKey = "free";
    public const string ProPlanKey = "pro";

    /// <summary>
    /// These are the JSON property names the record's attributes use; renaming one changes the
    /// claim shape that decoders read.
    /// </summary>
    public static class Keys
    {
        public const string Roles = "roles";
        public const string SubscriptionStatus = "subscription_status";
        public const string SubscriptionSource = "subscription_source";
        public const string Plan = "plan";
    }
}
