using Belrirel.Ui.Shared.Clients;
using Belrirel.Results;

namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// A paywall presentation, keyed by the refused capability when there is one. A refused request
/// carries that capability and lets the dialog compare plan ranks; a client probe has none and
/// keeps the surface-keyed copy set.
/// </summary>
public sealed record PaywallRequest(
  PaywallReason Reason,
  PaywallLaunchMode Mode = PaywallLaunchMode.Standard,
  string? Capability = null,
  bool IsRefusal = false,
  bool RequiresLiftingOffer = false )
{
  /// <summary>
  /// Builds the request a failed plan-gated call produces.
  /// </summary>
  public static PaywallRequest ForError( PaywallReason reason, ApiError error )
    => PlanRefusals.IsPlanRefusal( error )
      ? new PaywallRequest( reason, Capability: PlanRefusals.CapabilityOf( error ), IsRefusal: true )
      : new PaywallRequest( reason );
}

/// <summary>
/// A Pro promo link handed off before the paywall could present. Set once by the host when its
/// entry pages open, taken by the shell after its host window is up; the launch mode rides along.
/// New is None; None means nothing pending.
/// </summary>
public static class PendingPromoLinkStore
{
  /// <summary>
  /// A sentinel, not a launch mode: TryTake reports nothing pending whenever it reads -1, so no
  /// PaywallLaunchMode may use that value.
  /// </summary>
  const int None = -1;

  /// <summary>
  /// Touched only through Interlocked, so Set and TryTake never tear across threads; a second Set
  /// before a take replaces the first.
  /// </summary>
  static int _pending = None;

  /// <summary>
  /// Records a promo link to take once presentation is possible.
  /// </summary>
  public static void Set( PaywallLaunchMode mode )
    => System.Threading.Interlocked.Exchange( ref _pending, (int)mode );

  /// <summary>
  /// Takes the pending link's launch mode, clearing it; false when there is none.
  /// </summary>
  public static bool TryTake( out PaywallLaunchMode mode )
  {
    // Reading and clearing in one exchange means two racing takers never both get the same link.
    var pending = System.Threading.Interlocked.Exchange( ref _pending, None );
    // Cast even when nothing is pending; callers read mode only on true.
    mode = (PaywallLaunchMode)pending;

    return pending != None;
  }
}
