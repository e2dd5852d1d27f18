using Poker;

using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Shared.Paywall;


/// <summary>
/// A plan's limit on one capability: unlimited, or a per-period step amount where zero means the
/// plan does not grant it. Unknown separates "no data" from a real zero so a gate never guesses.
/// </summary>
public readonly record struct CapabilityLimit( CapabilityLimitKind Kind, int Amount )
{
  /// <summary>
  /// Amount is read only for Finite; the zero here carries no meaning.
  /// </summary>
  public static CapabilityLimit Unknown => new( CapabilityLimitKind.Unknown, 0 );

  /// <summary>
  /// Unlimited beats only Finite; Unlimited against Unlimited, or either side Unknown, is not more.
  /// </summary>
  public static CapabilityLimit Unlimited => new( CapabilityLimitKind.Unlimited, 0 );

  /// <summary>
  /// Any amount is kept, so zero or a negative amount reads as Excluded; Finite(5) is more than
  /// Finite(3).
  /// </summary>
  public static CapabilityLimit Finite( int amount ) => new( CapabilityLimitKind.Finite, amount );

  /// <summary>
  /// The limit a null read means: a null limit is unlimited, anything else is the amount.
  /// </summary>
  public static CapabilityLimit FromContract( int? limit )
    => limit is int amount ? Finite( amount ) : Unlimited;

  /// <summary>
  /// True when this limit grants more than the other; a target that is not a known surplus reads as
  /// not more, so a lift never names a plan that does no better.
  /// </summary>
  public bool IsMoreThan( CapabilityLimit other ) => Kind switch
  {
    CapabilityLimitKind.Unlimited => other.Kind is CapabilityLimitKind.Finite,
    CapabilityLimitKind.Finite when other.Kind is CapabilityLimitKind.Finite => Amount > other.Amount,
    _ => false
  };

  /// <summary>
  /// What the limit grants: Unknown without data, Excluded at zero or below, Included otherwise.
  /// </summary>
  public CapabilityAccess Access => Kind switch
  {
    CapabilityLimitKind.Unknown => CapabilityAccess.Unknown,
    CapabilityLimitKind.Finite when Amount <= 0 => CapabilityAccess.Excluded,
    _ => CapabilityAccess.Included
  };
}
