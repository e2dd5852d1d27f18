namespace Belrirel.Api.Contracts.UsageLimits;

/// <summary>Snapshot of free-tier vs active-subscription cooldown for one feature.</summary>
public class FeatureUsage
{
    public bool IsLocked { get; set; }
    public int RemainingCountDown { get; set; }
    public string AppPurchaseRoute { get; set; } = null!;
    /// <summary>
    /// Non-nullable, so an unlocked feature still carries a date, which is DateTime.MinValue if
    /// never set.
    /// </summary>
    public DateTime EstimatedClearedAt { get; set; }
}

/// <summary>Free-usage lockouts per feature; an empty list means nothing is locked right now.</summary>
public record GetFreeUsageLimitsResponse(
    bool HasActiveSubscription,
    List<FeatureUsage> Features);
