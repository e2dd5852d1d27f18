/*
 * Holds the recommended and minimum app versions and the update link for one mobile platform, and
 * converts that platform between its enum value and the lowercase string used in routes.
 */
namespace Belrirel.Core.AppUpdates;

public class MobileAppUpdateInfo
{
    public MobilePlatformType Platform { get; set; }
    public Version RecommendedVersion { get; set; } = null!;
    public Version MinimumVersion { get; set; } = null!;
    public string UpdateUrl { get; set; } = null!;
}

public enum MobilePlatformType
{
    Ios,
    Android,
    AndroidSideLoaded,
}

public static class MobilePlatformTypeConstants
{

    public const string Ios = "ios";
    public const string Android = "android";
    public const string AndroidSideLoaded = "android-side-loaded";

    /// <summary>
    /// Matches the exact, case-sensitive constant strings only; any other text, such as "iOS", an
    /// empty string or null, reaches the discard arm and throws ArgumentOutOfRangeException.
    /// </summary>
    public static MobilePlatformType GetTypeFromString(string platform) =>
        platform switch
        {
            Ios => MobilePlatformType.Ios,
            Android => MobilePlatformType.Android,
            AndroidSideLoaded => MobilePlatformType.AndroidSideLoaded,
            _ => throw new ArgumentOutOfRangeException(nameof(platform), platform, null)
        };
}

public static class MobilePlatformTypeExtensions
{
    /// <summary>
    /// Inverse of GetTypeFromString, so every named value round-trips; an undefined value cast from
    /// an integer throws instead.
    /// </summary>
    public static string ToRouteString(this MobilePlatformType platform) =>
        platform switch
        {
            MobilePlatformType.Ios => MobilePlatformTypeConstants.Ios,
            MobilePlatformType.Android => MobilePlatformTypeConstants.Android,
            MobilePlatformType.AndroidSideLoaded => MobilePlatformTypeConstants.AndroidSideLoaded,
            _ => throw new ArgumentOutOfRangeException(nameof(platform), platform, null)
        };
}
