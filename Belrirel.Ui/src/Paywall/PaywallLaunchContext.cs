using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Context for a paywall launch: the blocked capability, whether the launch
/// was a refusal, the plan to highlight, the account's plan and whether the
/// offer should be lifted.
/// </summary>
public sealed record PaywallLaunchContext(
    /// <summary>The protected action that was blocked.</summary>
    string? Capability,
    /// <summary>
    /// True when the paywall was triggered by a refusal rather than a navigation.
    /// </summary>
    bool IsRefusal,
    /// <summary>
    /// The plan key to highlight, or null when none is given.
    /// </summary>
    string? HighlightPlanKey,
    /// <summary>
    /// The account's plan at the moment of launch, or null when it is not known.
    /// </summary>
    GetAccountPlanResponse? AccountPlan,
    /// <summary>
    /// True when the launch should lift the offer.
    /// </summary>
    bool RequiresLiftingOffer = false)
{
    /// <summary>
    /// Context with no capability, no refusal, no highlight, no account plan
    /// and no offer lift.
    /// </summary>
    public static PaywallLaunchContext None { get; } =
        new(null, false, null, null);
}
