namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// One row of the paywall's plan selection list. Rows are equal when their
/// keys are equal.
/// </summary>
public sealed record PlanSelectionItem(
    string Key,
    string Name,
    int Rank,
    bool IsCurrent,
    bool IsSelectable = true,
    // True when a sale is active for this plan.
    bool HasSale = false)
{
    /// <summary>Tier badge for this plan's key.</summary>
    public Belrirel.Ui.Shared.Paywall.PlanBadge Badge => Belrirel.Ui.Shared.Paywall.PlanBadges.Of(Key);

    /// <summary>
    /// Only Key, compared ordinally, decides equality. Rows differing in name, rank or sale state
    /// still count as equal.
    /// </summary>
    public bool Equals(PlanSelectionItem? other) => other is not null && string.Equals(Key, other.Key, StringComparison.Ordinal);
    /// <summary>
    /// Uses the same ordinal comparer as Equals, so equal rows hash alike.
    /// </summary>
    public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Key);
}
