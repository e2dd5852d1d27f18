namespace Belrirel.Ui.Shared.FeatureFlags;

/// <summary>The canonical feature-flag keys.</summary>
public static class FeatureFlagKeys
{
    /// <summary>The upgrade paywall page.</summary>
    public const string RedesignPaywall = "redesign.paywall";

    /// <summary>The redesigned drills page.</summary>
    public const string RedesignDrills = "redesign.drills";

    /// <summary>Server-pushed notifications.</summary>
    public const string RemoteNotifications = "notifications.remote";

    /// <summary>
    /// Pull hand histories from the connected server (opt-in).
    /// </summary>
    public const string HandHistorySyncPullFromServer = "handhistory.sync.pull";

    /// <summary>
    /// Push hand histories to the connected server (opt-in).
    /// </summary>
    public const string HandHistorySyncPushToServer = "handhistory.sync.push";

    /// <summary>
    /// Pull drill configurations from the connected server (opt-in).
    /// </summary>
    public const string DrillConfigurationsSyncPullFromServer ="drillconfigurations.sync.pull";

    /// <summary>
    /// Push drill configurations to the connected server (opt-in).
    /// </summary>
    public const string DrillConfigurationsSyncPushToServer = "drillconfigurations.sync.push";
}
