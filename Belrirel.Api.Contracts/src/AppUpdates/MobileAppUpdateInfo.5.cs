/*
 * Holds one platform's recommended and minimum app versions and the URL for updating.
 */
namespace Belrirel.Api.Contracts.AppUpdates;

public class MobileAppUpdateInfo
{
    public MobilePlatformType Platform { get; set; }
    public Version RecommendedVersion { get; set; } = null!;
    public Version MinimumVersion { get; set; } = null!;
    public string UpdateUrl { get; set; } = null!;
}
