using Belrirel.Api.Contracts.AppUpdates;

namespace Belrirel.Api.Contracts.App;

/// <summary>
/// Lightweight version check response for mobile clients.
/// Returns minimum version requirements without triggering RevenueCat API calls.
/// </summary>
public record GetClientSettingsResponse(
    MobileAppUpdateInfo? Ios,
    MobileAppUpdateInfo? Android,
    bool CacheEnabled,
    string CacheType = "firestore");
