using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account.Plans;

/// <summary>
/// Provider that currently owns management for a plan.
/// </summary>
public enum PlanManagementProvider
{
    /// <summary>
    /// Members have no explicit values, so inserting or reordering them renumbers every later
    /// member wherever the integer form is stored or sent.
    /// </summary>
    None,
    Stripe,
    AppStore,
    GooglePlay,
    External,
}

/// <summary>Usage state survives null measurements without looking like a pass/fail.</summary>
public enum CapabilityUsageState
{
    /// <summary>
    /// Unmetered and Unavailable let null counters be reported without being read as zero or as an
    /// exceeded limit.
    /// </summary>
    Measured,
    Unmetered,
    Unavailable,
}

/// <summary>
/// Compact per-plan metadata: plan key, display name and rank.
/// </summary>
public record AccountPlanV2(
    string Key,
    string Name,
    int Rank);

/// <summary>
/// Compact pending plan change. <see cref="PlanKey"/> and <see cref="TierId"/>
/// are omitted from the JSON when null.
/// </summary>
public record PendingPlanChangeV2(
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? PlanKey,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    string? TierId,
    DateTime EffectiveAtUtc,
    bool IsResolved);

/// <summary>
/// Compact plan-capability usage projection.
/// The counters <c>Limit</c>, <c>Used</c> and <c>Remaining</c> may be <c>null</c>;
/// how they are read depends on <see cref="UsageState"/>.
/// </summary>
public record PlanCapabilityUsageV2(
    string Capability,
    string Unit,
    string Window,
    int? Limit,
    int? Used,
    int? Remaining,
    DateTime? ResetTimeUtc,
    CapabilityUsageState UsageState);
