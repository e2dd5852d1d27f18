namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// One of the features whose local data is sent to, or replaced from, the cloud.
/// </summary>
/// <remarks>
/// Each feature is controlled independently, through a pair of feature flags: one for uploading its data and one for downloading it. Names them once, rather than as
/// scattered string literals that only agree with each other by convention.
/// </remarks>
public sealed class CloudSyncFeature
{
    /// <summary>Drill hand histories.</summary>
    public static readonly CloudSyncFeature DrillHandHistory =
        new(nameof(DrillHandHistory), "handhistory.sync.push", "handhistory.sync.pull");

    /// <summary>Shared and personal drill configurations.</summary>
    public static readonly CloudSyncFeature DrillConfigurations =
        new(nameof(DrillConfigurations), "drillconfigurations.sync.push", "drillconfigurations.sync.pull");

    /// <summary>
    /// Private, so the two static instances are the only features and can be compared by reference.
    /// A new feature means a new field here with its own pair of flag keys.
    /// </summary>
    private CloudSyncFeature(string name, string uploadFlagKey, string downloadFlagKey)
    {
        Name = name;
        UploadFlagKey = uploadFlagKey;
        DownloadFlagKey = downloadFlagKey;
    }

    /// <summary>A readable name for the feature, used in log output.</summary>
    public string Name { get; }

    /// <summary>The flag that gates sending this feature's local data to the cloud.</summary>
    public string UploadFlagKey { get; }

    /// <summary>The flag that gates replacing this feature's local data from the cloud.</summary>
    public string DownloadFlagKey { get; }

    /// <summary>
    /// Lets a feature go straight into a log message or interpolated string and print its readable
    /// name.
    /// </summary>
    public override string ToString() => Name;
}
