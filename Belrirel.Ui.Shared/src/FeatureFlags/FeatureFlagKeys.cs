/*
 * String keys for feature flags, with dotted names grouped by area. Several flags come in pairs.
 * Some have an org-only key beside the base key. Hand history sync and drill configuration sync
 * each have separate pull and push keys.
 */
namespace Belrirel.Ui.Shared.FeatureFlags;

public static class FeatureFlagKeys
{
    public const string RedesignPaywall = "redesign.paywall";

    public const string Blitz = "drills.blitz";
    /// <summary>
    /// Every org-only key is its base key's string followed by the suffix .org-only.
    /// </summary>
    public const string BlitzOrgOnly = "drills.blitz.org-only";

    public const string AggregatedReports = "reports.aggregated";
    public const string AggregatedReportsOrgOnly = "reports.aggregated.org-only";

    public const string TurnReport = "reports.turn";
    public const string TurnReportOrgOnly = "reports.turn.org-only";

    public const string FlopSolver = "solver.flop";
    public const string FlopSolverOrgOnly = "solver.flop.org-only";

    public const string RemoteNotifications = "notifications.remote";

    public const string SalesIosTrialWithSale = "sales.ios-trial-with-sale";

    public const string PricingPlans = "payments.pricing-plans";

    public const string AndroidPlanUpgrades = "payments.android-plan-upgrades";

    /// <summary>
    /// Pull and push are separate keys, so each sync direction can be switched on its own.
    /// </summary>
    public const string HandHistorySyncPullFromServer = "handhistory.sync.pull";
    public const string HandHistorySyncPushToServer = "handhistory.sync.push";

    public const string DrillConfigurationsSyncPullFromServer = "drillconfigurations.sync.pull";
    public const string DrillConfigurationsSyncPushToServer = "drillconfigurations.sync.push";
}
