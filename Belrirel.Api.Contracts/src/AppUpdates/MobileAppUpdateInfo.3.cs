namespace Belrirel.Api.Contracts.AppUpdates;

/// <summary>
/// Represents minimum version information for mobile app updates
/// </summary>
/// <param name="MinimumVersion">The minimum required app version (e.g., "1.4.0")</param>
/// <param name="BuildNumber">The minimum required build number</param>
public sealed record MobileAppUpdateInfo(string MinimumVersion, int BuildNumber);
