namespace Belrirel.Ui.Shared.UserConfiguration;

/// <summary>
/// The user-facing environment label (Production / Staging / Local / &lt;host&gt;) for the
/// configured backend URI.
/// </summary>
public static class ApiEnvironmentInfo
{
    /// <summary>
    /// Host label. Falls back to the raw host for custom URIs that don't match any of the
    /// three preset URIs.
    /// </summary>
    public static string Label
    {
        get
        {
            var uri = UserConfig.Settings.Server.BaseUri;

            // Each preset is matched by Uri equality, so a custom URI that differs from a preset
            // only by port or path gets no preset label.
            if (uri == Configs.ServerSettings.ProductionUri) return "Production";
            if (uri == Configs.ServerSettings.StagingUri)    return "Staging";
            if (uri == Configs.ServerSettings.LocalUri)      return "Local";

            // Only the host is kept, so custom servers differing only by port or scheme show the
            // same label.
            return uri.Host;
        }
    }

    /// <summary>True when the configured server is not the production one.</summary>
    public static bool IsNonProduction => !UserConfig.Settings.Server.IsProduction;
}
