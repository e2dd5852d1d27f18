/*
 * Describes an app update for one platform: version and build strings, optional version codes and
 * minimum supported versions, a store link, a release channel and a ForceUpdate flag. Non-nullable
 * strings use default!, so they hold null until assigned.
 */
using System;

namespace Belrirel.Api.Contracts.AppUpdates;

public class MobileAppUpdateInfo
{
    public string Platform { get; set; } = default!;
    public string Version { get; set; } = default!;
    public string? VersionCode { get; set; }
    public string? CurrentVersionCode { get; set; }
    public string CurrentBuildVersion { get; set; } = default!;
    public string? MinimumSupportedVersion { get; set; }
    public string? MinimumSupportedBuildVersion { get; set; }
    public bool ForceUpdate { get; set; }
    public string StoreUrl { get; set; } = default!;
    public string ReleaseChannel { get; set; } = default!;
}
