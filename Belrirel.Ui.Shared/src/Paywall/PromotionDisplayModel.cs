using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// One promotion, shaped for the paywall's presentation layer and validated against the wall clock.
/// <para>
/// The server is authoritative for the UTC bounds; this re-check only retires a promotion the
/// client clock says has already lapsed.
/// </para>
/// </summary>
public sealed record PromotionDisplayModel(
    Guid Id,
    string Name,
    DateTimeOffset StartsAt,
    DateTimeOffset EndsAt,
    decimal? PercentOff,
    int? DiscountCycles,
    string Headline,
    string BuyNowCta,
    string TrialCta,
    string TrialWithSaleCta,
    string SwitchToSaleCta,
    string Terms,
    string? PlanKey = null,
    string? Duration = null)
{
    /// <summary>Active for the half-open window [<see cref="StartsAt"/>, <see cref="EndsAt"/>).</summary>
    public bool IsActiveAt(DateTimeOffset utcNow) =>
        utcNow >= StartsAt && utcNow < EndsAt;

    /// <summary>Whether this promotion applies to a plan: an unscoped promotion (null
    /// <see cref="PlanKey"/>) covers every plan.</summary>
    public bool Covers(string planKey) =>
        PlanKey is null
        || (!string.IsNullOrWhiteSpace(PlanKey)
            && string.Equals(PlanKey, planKey, StringComparison.OrdinalIgnoreCase));

    /// <summary>Shapes one contract, or <c>null</c> when absent or not active.</summary>
    public static PromotionDisplayModel? FromContract(
        SubscriptionPromotionV2? promotion,
        DateTimeOffset utcNow)
    {
        if (promotion is null)
            return null;

        // Values pass through unchanged. A null PlanKey makes Covers match every plan, while a
        // blank one matches none.
        var model = new PromotionDisplayModel(
            promotion.Id,
            promotion.Name,
            promotion.StartsAt,
            promotion.EndsAt,
            promotion.PercentOff,
            promotion.DiscountCycles,
            promotion.Headline,
            promotion.BuyNowCta,
            promotion.TrialCta,
            promotion.TrialWithSaleCta,
            promotion.SwitchToSaleCta,
            promotion.Terms,
            promotion.PlanKey,
            promotion.Duration);
        // The window is half-open, so a promotion is dropped once utcNow equals EndsAt. One not
        // yet started also returns null, and StartsAt equal to EndsAt is never active.
        return model.IsActiveAt(utcNow) ? model : null;
    }
}
