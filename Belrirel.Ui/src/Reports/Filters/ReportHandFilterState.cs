using Belrirel.Ui.Features.Reports.Services;

namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>
/// Hand-result filter: welke made hand(s) en/of welk vervolg-project (draw)
/// het eindresultaat mag hebben. Twee onafhankelijk te combineren groepen.
/// </summary>
public sealed record ReportHandFilterState
{
    /// <summary>Leeg = géén made-filter actief.</summary>
    public IReadOnlySet<ReportMadeCategory> Made { get; init; } = new HashSet<ReportMadeCategory>();

    /// <summary>Leeg = géén draw-filter actief.</summary>
    public IReadOnlySet<ReportDrawCategory> Draw { get; init; } = new HashSet<ReportDrawCategory>();

    /// <summary>
    /// Bij beide groepen gevuld: true = OF (made óf draw matcht), false = EN.
    /// Met één groep leeg is deze vlag niet relevant.
    /// </summary>
    public bool CombineWithOr { get; init; }

    public bool IsEmpty => Made.Count == 0 && Draw.Count == 0;

    public bool HasBothGroups => Made.Count > 0 && Draw.Count > 0;

    public bool Equals(ReportHandFilterState? other)
    {
        if (other is null)
        {
            return false;
        }

        // Sets compare by content, not by reference. CombineWithOr only counts when both groups
        // are filled, because with one group empty the flag does not change the result.
        return Made.SetEquals(other.Made)
            && Draw.SetEquals(other.Draw)
            && (!HasBothGroups || CombineWithOr == other.CombineWithOr);
    }

    /// <summary>
    /// Only the counts are hashed, so states with equal contents but different sets or set order
    /// still hash alike, and the ignored CombineWithOr cannot split them.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Made.Count, Draw.Count);

    public static readonly ReportHandFilterState Empty = new();
}
