/*
 * Mobile app update information: latest and minimum supported versions, store link, and whether an
 * update is available or required.
 */
namespace Belrirel.Api.Contracts.AppUpdates;

public class MobileAppUpdateInfo
{
    public string LatestVersion { get; set; } = null!;
    public string MinSupportedVersion { get; set; } = null!;

    public bool UpdateAvailable { get; set; }

    public string StoreUrl { get; set; } = null!;

    public bool IsRequired { get; set; }
}
