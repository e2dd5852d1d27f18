using System;
using System.Linq;

using Poker;

using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// One read of the account's plan and the plan catalog, with the client's flag that says whether a
/// badge may be drawn at all. Built by the shells from the two source reads.
/// </summary>
public sealed record PlanAccessSnapshot(
  string? PlanKey,
  bool GrantsAccess,
  PlanCatalog? Catalog,
  bool PlansEnabled );

/// <summary>
/// Decides what a locked control shows, from a snapshot of the account's plan and the plan
/// catalog.
/// </summary>
public static class PlanAccessPolicy
{
  /// <summary>
  /// The badge a plan-gated action wears, by capability and the plan that grants it.
  /// </summary>
  public static PlanBadge BadgeForCapability( PlanAccessSnapshot snapshot, string capability )
  {
    // With plans off, the badge reduces to one subscription check: Pro unless access is granted.
    if ( !snapshot.PlansEnabled )
      return SubscriptionBadge( snapshot );

    // No catalog means no plan to name, so no badge rather than a guess.
    if ( snapshot.Catalog is not PlanCatalog catalog )
      return PlanBadge.None;

    var current = PlanResolution.Resolve( snapshot.PlanKey, snapshot.GrantsAccess, catalog );

    // Only Excluded earns a badge; Unknown and Included both show none, so missing data never
    // prompts an upgrade.
    if ( PlanCatalogPolicy.AccessOf( catalog, current, capability ) != CapabilityAccess.Excluded )
      return PlanBadge.None;

    var target = PlanCatalogPolicy.PlanThatLifts( catalog, current, capability );

    // No plan lifts the capability, so there is nothing to sell.
    return target is null ? PlanBadge.None : PlanBadges.Of( target.Key );
  }

  /// <summary>
  /// The badge an action gated to one plan wears, from that plan's key.
  /// </summary>
  public static PlanBadge BadgeForMinimumPlan( PlanAccessSnapshot snapshot, string minimumPlanKey )
  {
    if ( !snapshot.PlansEnabled )
      return SubscriptionBadge( snapshot );

    var catalog = snapshot.Catalog;

    // A minimum the catalog does not list gives no badge.
    if ( catalog?.Find( minimumPlanKey ) is not PlanSummaryV2 minimum )
      return PlanBadge.None;

    var current = PlanResolution.Resolve( snapshot.PlanKey, snapshot.GrantsAccess, catalog );

    // An unranked current plan, or one already at or above the minimum, shows nothing; current
    // rank 1 against minimum 2 goes on to badge.
    if ( current.Rank is not int rank || rank >= minimum.Rank )
      return PlanBadge.None;

    // First sellable plan reaching the minimum, in SellablePlans order; with minimum 2 and
    // sellable ranks 1, 3, 4, the rank 3 plan.
    var target = PlanCatalogPolicy.SellablePlans( catalog )
      .FirstOrDefault( plan => plan.Rank >= minimum.Rank );

    return target is null ? PlanBadge.None : PlanBadges.Of( target.Key );
  }

  static PlanBadge SubscriptionBadge( PlanAccessSnapshot snapshot )
    => snapshot.GrantsAccess ? PlanBadge.None : PlanBadge.Pro;
}

/// <summary>
/// Maps a plan key to the badge it wears on gated actions, so every surface reads the catalog the
/// same way rather than keeping its own list of the ladder.
/// </summary>
public static class PlanBadges
{
  /// <summary>
  /// The key of the top plan, the one badged Max.
  /// </summary>
  public const string MaxPlanKey = "max";

  /// <summary>
  /// The badge a plan wears; Pro for every plan below the top.
  /// </summary>
  public static PlanBadge Of( string planKey )
    => string.Equals( planKey, MaxPlanKey, StringComparison.Ordinal )
      ? PlanBadge.Max
      : PlanBadge.Pro;
}
