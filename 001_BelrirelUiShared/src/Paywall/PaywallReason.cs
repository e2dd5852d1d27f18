namespace Belrirel.Ui.Shared.Paywall;

/// <summary>
/// Sent with a PaywallAction to ReportPaywallActivity. Default is the zero value.
/// </summary>
public enum PaywallReason
{
    Default,
    Teltetec,
    SimBrowser,
    CustomDrills,
    LeaderboardDrills,
    Drills,
    Onboarding,
    AggregatedReports,
    TurnReport,
    SimResolver
}
