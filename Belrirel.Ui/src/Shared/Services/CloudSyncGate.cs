using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Decides whether cloud sync may run for a given feature.
/// </summary>
/// <remarks>
/// Two things must both hold: the relevant feature flag is on, and the app is pointed at a cloud environment. The environment
/// check is the safety net for scratch mode, which is fully functional offline and must never write to (or read from) the shared cloud database. Every sync service
/// asks this gate rather than duplicating the check.
/// </remarks>
public sealed class CloudSyncGate : ICloudSyncGate
{
    /// <summary>
    /// Flags are read through this service on every check and never cached here, so a flag turned
    /// off remotely stops the next upload or download without a restart.
    /// </summary>
    private readonly FeatureFlagService _featureFlags;

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSyncGate"/> class.
    /// </summary>
    /// <param name="featureFlags">The feature flag service.</param>
    public CloudSyncGate(FeatureFlagService featureFlags)
    {
        // The environment half of each check is static global state, also read on every call. A
        // flag that is on still yields false in scratch mode, and a flag that is off blocks even
        // against production.
        _featureFlags = featureFlags;
    }

    /// <summary>
    /// Determines whether local data may be sent to the cloud for a given feature.
    /// </summary>
    /// <param name="feature">The feature to check.</param>
    /// <returns>
    /// <see langword="true"/> if the upload flag is enabled and the app is connected to a cloud database; otherwise, <see langword="false"/>.
    /// </returns>
    public bool CanUpload(CloudSyncFeature feature) =>
        _featureFlags.IsEnabled(feature.UploadFlagKey) && IsCloudEnvironmentAllowed;

    /// <summary>
    /// Determines whether cloud data may replace local data for a given feature.
    /// </summary>
    /// <param name="feature">The feature to check.</param>
    /// <returns>
    /// <see langword="true"/> if the download flag is enabled and the app is connected to a cloud database; otherwise, <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Kept separate from <see cref="CanUpload"/> so destructive replacement can be enabled or disabled independently of sending data.
    /// </remarks>
    public bool CanDownload(CloudSyncFeature feature) =>
        _featureFlags.IsEnabled(feature.DownloadFlagKey) && IsCloudEnvironmentAllowed;

    /// <summary>
    /// Whether the app is connected to a real cloud database, as opposed to scratch mode.
    /// </summary>
    private static bool IsCloudEnvironmentAllowed =>
        GlobalValues.CurrentApiEnvironment is ApiEnvironment.Staging
            or ApiEnvironment.Production
        || GlobalValues.IsProductionDatabaseInUse;
}
