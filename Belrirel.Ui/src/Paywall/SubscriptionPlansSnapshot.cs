namespace Belrirel.Ui.Features.Paywall;

using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Ui.Shared.Paywall;

// The paywall's server-backed read, resolved into what the dialogs actually render: the active
// tiers plus any live flash sale (parsed + copy-built, or dropped if expired). Everything comes
// from /plans — sale prices, the strike-through, the active banner, the duration — so there is
// no client-side price arithmetic left to drift. The whole UI consumes this one shape.
public sealed record SubscriptionPlansSnapshot(
  IReadOnlyList<SubscriptionTierV2> Tiers,
  bool IsFreeTrialEligible,
  PromotionDisplayModel Promotion,        // resolved single promo (<= /v2/plans) or null
  SubscriptionSaleV2 LegacySale,          // unparsed contract — only the single-promo build's tag
  IReadOnlyList<PlanSummaryV2> Plans = null,       // <= /v2/plans
  IReadOnlyList<PromotionDisplayModel> Promotions = null)  // <= /v2/plans
{
  // An active sale = any / the soonest-ending live one / the single promo / the unparsed legacy
  // contract — whichever build populated it. All null when the tier is full price.
  public DateTimeOffset? SaleEndsAt => Promotions is null
    ? Promotion?.EndsAt ?? LegacySale?.EndsAt
    : Promotions.Count == 0 ? null : Promotions.Min(p => p.EndsAt);
  /// <summary>
  /// In list shape, an empty list means no sale even if the single-promo fields are set.
  /// </summary>
  public bool HasActiveSale => Promotions is not null ? Promotions.Count > 0 : Promotion is not null || LegacySale is not null;
  // Every promo currently discounting a plan. The one promo slot can never carry two overlapping
  // sales, so a second sale was invisible — this is what lets every UI path honour all of them.
  public IReadOnlyList<PromotionDisplayModel> LivePromotions => Promotions ?? (Promotion is not null ? [Promotion] : []);
  /// <summary>
  /// In list shape, a tier with no PromotionId gets null. In the legacy shape, every tier gets the
  /// single promotion.
  /// </summary>
  public PromotionDisplayModel PromotionOf(SubscriptionTierV2 tier) => Promotions is null
    ? Promotion
    : tier.PromotionId is Guid id ? Promotions.FirstOrDefault(p => p.Id == id) : null;
  // The promo a single plan option shows: one whose PlanKey covers it, or else one tagged for
  // every plan (PlanKey null). The legacy paths keep the snapshot's single promotion.
  public PromotionDisplayModel PromotionForPlan(string planKey) => Promotions is not null
    ? Promotions.FirstOrDefault(p => p.PlanKey is not null && p.Covers(planKey))
      ?? Promotions.FirstOrDefault(p => p.PlanKey is null)
    : Promotion;
  // The strike-through badge's duration word — same offer-tied word as the banner, nothing copied.
  public string SaleDurationOf(SubscriptionTierV2 tier) => Promotions is not null
    ? PromotionOf(tier)?.Duration
    : LegacySale?.Duration;

  /// <summary>
  /// Every expiry check uses this one instant, so a promo and its tiers can't disagree about being
  /// live.
  /// </summary>
  public static SubscriptionPlansSnapshot FromResponse(GetSubscriptionPlansResponseV2 response, DateTimeOffset utcNow)
  {
    // Unconfigured billing: no tiers means this client can't offer a plan, so both dialogs'
    // "no tiers" empty state shows and skips nothing. Detect it structurally.
    if (response.Tiers is null)
      return new(
        Tiers: Array.Empty<SubscriptionTierV2>(),
        IsFreeTrialEligible: response.IsFreeTrialEligible,
        Promotion: null,
        LegacySale: null,
        Plans: response.Plans,
        // An empty list on list-shape responses, null otherwise.
        Promotions: response.Promotions is null ? null : Array.Empty<PromotionDisplayModel>());

    // Multi-promotion build: the listing is the builder's whole truth, so each promotion
    // resolves through its own copy rule and the flags strip to it — a promotion's prices can
    // never surface unless the server listed it live.
    if (response.Promotions is { } listed)
      return FromListedPromotions(response, listed, utcNow);

    // Single-promo build: the promo and tag resolve independently (the server validates each on
    // its own, ends-at included), so the independent ends-at check hides a still-flagged tier.
    var promo = PromotionDisplayModel.FromContract(response.Promotion, utcNow);
    // The sale counts only while utcNow is strictly before EndsAt, so exactly at EndsAt it is
    // already dropped.
    var sale = response.Sale is { } s && utcNow < s.EndsAt ? s : null;
    // Sale fields are stripped only when neither the promo nor the sale is live. If either is
    // live, every tier passes through unchanged.
    return new(
      Tiers: promo is null && sale is null
        ? response.Tiers.Select(t => t with { SaleBasePrice = null, SaleDisplayPrice = null, SaleRedeemUrl = null }).ToList()
        : response.Tiers,
      IsFreeTrialEligible: response.IsFreeTrialEligible,
      Promotion: promo,
      LegacySale: sale,
      Plans: response.Plans);
  }

  static SubscriptionPlansSnapshot FromListedPromotions(GetSubscriptionPlansResponseV2 response, List<SubscriptionPromotionV2> listed, DateTimeOffset utcNow)
  {
    var live = new List<PromotionDisplayModel>();
    foreach (var p in listed)
    {
      // A null result drops the promotion, so it never reaches the live list.
      var live1 = PromotionDisplayModel.FromContract(p, utcNow);
      // Duplicate ids keep only the first listing, and server order is preserved, so
      // PromotionForPlan's first-match lookup picks the earliest listed promo.
      if (live1 is not null && live.All(q => q.Id != live1.Id)) live.Add(live1);
    }
    // A tier tagged with a promo that didn't survive is stripped of its sale prices and its
    // PromotionId, so PromotionOf returns null for it.
    var liveIds = new HashSet<Guid>(live.Select(p => p.Id));
    return new(
      Tiers: response.Tiers.Select(t => t.PromotionId is { } id && liveIds.Contains(id)
        ? t
        : t with { SaleBasePrice = null, SaleDisplayPrice = null, SaleRedeemUrl = null, PromotionId = null }).ToList(),
      IsFreeTrialEligible: response.IsFreeTrialEligible,
      Promotion: null,
      LegacySale: null,
      Plans: response.Plans,
      Promotions: live);
  }
}
