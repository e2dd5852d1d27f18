namespace Belrirel.Api.Contracts.AppUpdates;

/// <summary>
/// Response containing the current mobile app update metadata from the admin-managed store publishing candidate.
/// Contains information about the latest published version available on app stores.
/// </summary>
public sealed class MobileAppUpdateInfo
{
    /// <summary>
    /// The latest published version available on the app store (e.g., "v1.2.3").
    /// </summary>
    public string LatestVersion { get; init; } = null!;

    /// <summary>
    /// Messages and store URLs are per platform, and each may be null independently.
    /// </summary>
    public string? IosUpdateMessage { get; init; }

    public string? AndroidUpdateMessage { get; init; }

    /// <summary>
    /// Force flags are per platform, so one store can require an update while the other does not.
    /// </summary>
    public bool IsForceIosUpdate { get; init; }

    public bool IsForceAndroidUpdate { get; init; }

    public string? IosStoreUrl { get; init; }

    public string? AndroidStoreUrl { get; init; }
}
