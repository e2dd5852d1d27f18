/*
 * Maps MobilePlatformType values to and from three lowercase strings. GetTypeFromString parses a
 * string and ToRouteString formats a value, and both use the same constants, so a round trip
 * returns the input. An unknown string or enum value throws ArgumentOutOfRangeException.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.AppUpdates;

public static class MobilePlatformTypeConstants
{
    public const string Ios = "ios";
    public const string Android = "android";
    public const string AndroidSideLoaded = "android-side-loaded";

    /// <summary>
    /// Matching is exact and case-sensitive, so "iOS" throws instead of mapping to Ios. A null
    /// argument matches no constant, falls to the discard arm and throws.
    /// </summary>
    public static MobilePlatformType GetTypeFromString(string platform)
    {
        return platform switch
        {
            Ios => MobilePlatformType.Ios,
            Android => MobilePlatformType.Android,
            AndroidSideLoaded => MobilePlatformType.AndroidSideLoaded,
            _ => throw new ArgumentOutOfRangeException(nameof(platform), platform, null)
        };
    }
}

public static class MobilePlatformTypeExtensions
{
    public static string ToRouteString(this MobilePlatformType platform) =>
        platform switch
        {
            MobilePlatformType.Ios => MobilePlatformTypeConstants.Ios,
            MobilePlatformType.Android => MobilePlatformTypeConstants.Android,
            MobilePlatformType.AndroidSideLoaded =>
                MobilePlatformTypeConstants.AndroidSideLoaded,
            _ => throw new ArgumentOutOfRangeException(nameof(platform), platform, null)
        };
}
