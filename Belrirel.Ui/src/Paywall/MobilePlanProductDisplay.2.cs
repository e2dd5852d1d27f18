using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Display-ready plan offer. Every price and label is a preformatted string and stays empty, not
/// null, when it does not apply.
/// </summary>
public sealed class MobilePlanProductDisplay : ObservableObject
{
    public string Id { get; init; } = string.Empty;

    public string ProductIdentifier { get; init; } = string.Empty;

    public string? GooglePlanIdentifier { get; init; }

    public string DisplayName { get; init; } = string.Empty;

    public string Price { get; init; } = string.Empty;

    /// <summary>Struck-through price shown as strikethrough when <see cref="HasSalePrice"/> is true.</summary>
    public string StruckRegularPrice { get; init; } = string.Empty;

    /// <summary>When true the plan is discounted; the sale price is highlighted and savings shown.</summary>
    public bool HasSalePrice { get; init; }

    /// <summary>
    /// Effective price after any regular + promotional discount (e.g. "$64.99").
    /// </summary>
    public string EffectivePrice { get; init; } = string.Empty;

    public string EffectivePriceDescription { get; init; } = string.Empty;

    public string Period { get; init; } = string.Empty;

    /// <summary>Effective per-period price, e.g. "$0.84/mo" or "$62.99/yr".</summary>
    public string EffectivePeriodPrice { get; init; } = string.Empty;

    /// <summary>"Save 20%" badge, or empty string if no badge applies.</summary>
    public string Badge { get; set; } = string.Empty;

    public string TrialDescription { get; set; } = string.Empty;

    /// <summary>Billing savings vs the non-discounted term ("Save $15.00") or promo headline ("50% off the first 2 months").</summary>
    public string SavingsDescription { get; set; } = string.Empty;

    public bool IsSelected { get; set; }

    // Computed properties for compact horizontal-scatter card layout
    public bool ShowTrialBadge => !string.IsNullOrWhiteSpace(Badge);
    /// <summary>
    /// Case-insensitive substring match on Period, so "1 yr" or "Yearly" gets brass. Any other
    /// period, including an empty one, gets teal.
    /// </summary>
    public string BadgeBackground => Period.Contains("yr", StringComparison.OrdinalIgnoreCase) || Period.Contains("year", StringComparison.OrdinalIgnoreCase)
        ? "#C89B3C" // Brass for annual
        : "#3D8A7D"; // Teal for monthly/other
    /// <summary>
    /// The month check runs first, so any Period containing "mo" reads "per month" even if it also
    /// names a year. Example: "12 mo" gives "per month". With no match the result is empty.
    /// </summary>
    public string PeriodDisplay => Period.Contains("mo", StringComparison.OrdinalIgnoreCase) || Period.Contains("month", StringComparison.OrdinalIgnoreCase)
        ? "per month"
        : Period.Contains("yr", StringComparison.OrdinalIgnoreCase) || Period.Contains("year", StringComparison.OrdinalIgnoreCase)
            ? "per year"
            : string.Empty;
}
