using System;
using System.Collections.Generic;
using System.Linq;

using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Shared.Paywall;


/// <summary>
/// The plan catalog a paywall read from: the paid plans a client may sell (the top plan included), kept
/// distinct from the account's current plan.
/// </summary>
public sealed class PlanCatalog
{
  public PlanCatalog( IReadOnlyList<PlanSummaryV2> plans )
  {
    // Blank keys are dropped, and a duplicate key keeps its first row in input order; tied ranks
    // also keep input order since OrderBy is stable.
    Plans = plans
      .Where( plan => !string.IsNullOrWhiteSpace( plan.Key ) )
      .GroupBy( plan => plan.Key, StringComparer.Ordinal )
      .Select( group => group.First() )
      .OrderBy( plan => plan.Rank )
      .ToList();
  }

  /// <summary>
  /// The paid plans, ordered by rank.
  /// </summary>
  public IReadOnlyList<PlanSummaryV2> Plans { get; }

  /// <summary>
  /// A catalog over the given plans, or null when the server returned none.
  /// </summary>
  public static PlanCatalog? From( IReadOnlyList<PlanSummaryV2>? plans )
    => plans is null ? null : new PlanCatalog( plans );

  /// <summary>
  /// The plan with a key, when the catalog lists it.
  /// </summary>
  public PlanSummaryV2? Find( string? key )
    => key is null ? null : Plans.FirstOrDefault( plan => string.Equals( plan.Key, key, StringComparison.Ordinal ) );

  /// <summary>
  /// A plan's limit on a capability, Unknown where the plan does not list it.
  /// </summary>
  public static CapabilityLimit LimitOf( PlanSummaryV2? plan, string capability )
  {
    // A null plan, null capability list or unlisted capability all give Unknown; a listed entry
    // with a null limit gives Unlimited.
    var matched = plan?.Capabilities?.FirstOrDefault( c => string.Equals( c.Capability, capability, StringComparison.Ordinal ) );

    return matched is null ? CapabilityLimit.Unknown : CapabilityLimit.FromContract( matched.Limit );
  }

  /// <summary>
  /// The account's limit on a capability, Unknown when the rows carry no entry for it. On the top
  /// plan a capability the source lists may still carry no amount, which reads as Unlimited.
  /// </summary>
  public static CapabilityLimit LimitOf( IReadOnlyList<PlanCapabilityUsageV2>? capabilities, string capability )
  {
    // Same rule as the plan overload, over the account's usage rows instead of a catalog plan.
    var matched = capabilities?.FirstOrDefault( c => string.Equals( c.Capability, capability, StringComparison.Ordinal ) );

    return matched is null ? CapabilityLimit.Unknown : CapabilityLimit.FromContract( matched.Limit );
  }
}
