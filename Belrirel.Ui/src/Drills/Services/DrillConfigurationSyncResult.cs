using Belrirel.Ui.Data.Models.Drills;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// What a drill configuration pull did locally.
/// </summary>
/// <param name="Changed">
/// Configurations the app should now show.
/// </param>
/// <param name="DeletedLocalIds">
/// Local ids of configurations deleted on the server that the app should drop.
/// </param>
/// <param name="PushedCount">
/// Local-only configurations uploaded this pass.
/// </param>
public sealed record DrillConfigurationSyncResult(
    IReadOnlyList<DrillConfiguration> Changed,
    IReadOnlyList<Guid> DeletedLocalIds,
    int PushedCount = 0)
{
    /// <summary>
    /// One shared instance for a pull that changed nothing.
    /// </summary>
    public static readonly DrillConfigurationSyncResult Empty = new([], [], 0);
}
