/*
 * Feature areas that can open the paywall, reported with each paywall action.
 */
namespace Belrirel.Ui.Shared.Paywall;

public enum PaywallReason
{
    Default,
    Teltetec,
    SimBrowser,
    CustomDrills,
    LeaderboardDrills,
    Drills
}
