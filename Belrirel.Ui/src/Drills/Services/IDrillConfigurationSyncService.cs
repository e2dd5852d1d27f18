using Belrirel.Ui.Data.Models.Drills;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// Moves drill configurations between the local database and the cloud.
/// </summary>
public interface IDrillConfigurationSyncService
{
    /// <summary>
    /// Creates the configuration in the cloud and marks the local row synced.
    /// </summary>
    Task SyncConfigurationToCloudAsync(DrillConfiguration config, CancellationToken ct = default);

    /// <summary>
    /// Updates the cloud copy, or creates it when the configuration was never uploaded.
    /// </summary>
    Task UpdateConfigurationInCloudAsync(DrillConfiguration config, CancellationToken ct = default);

    Task DeleteConfigurationFromCloudAsync(Guid serverConfigId, CancellationToken ct = default);

    /// <summary>
    /// Uploads every unsynced local configuration, then pulls the cloud's changes.
    /// </summary>
    Task<DrillConfigurationSyncResult> SyncAsync(CancellationToken ct = default);
}
