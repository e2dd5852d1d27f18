/*
 * Lists the reasons a paywall can be shown, numbered implicitly from zero in declaration order.
 */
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
    SimResolver,
    TeltetecArchive,
    Global,
    AccountCreationNudge,
    LimitReached,
    AccountPromptAfterLimit,
    GeneratorLocked,
    RelocateLocked,
    FreeSolversLocked,
    CompositionFeaturesLocked,
    ManageSubscription,
    MistakesExceeded,
    Capability,
    GeneralUpgradePrompt,
    FirstAppOpen,
    ManualPaywallButton,
    DrillSolverLeaderboard,
    DrillSolver,
    CustomDrillsGated,
    LeaderboardUsageLimitReached,
    /// <summary>
    /// AggregatedReportLocked is the last value. Adding new members after it keeps the numbers of
    /// earlier members unchanged, while inserting one anywhere else shifts every later number.
    /// </summary>
    AggregatedReportLocked
}
