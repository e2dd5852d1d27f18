/*
 * Client settings payload: feature flags, string lookup tables, a rake cap, optional data packs
 * and per-key app update descriptors. The non-null dictionaries start as null!, so a response
 * built by hand must fill every one of them. Empty() gives a ready fallback. AppUpdates maps each
 * key to a nullable UpdateDescriptor, so a key can be present with no update data.
 */
namespace Belrirel.Api.Contracts.App;

public class GetClientSettingsResponse
{
    public Dictionary<string, bool> FeatureFlags { get; set; } = null!;
    public Dictionary<string, string> DashboardQuery { get; set; } = null!;
    public Dictionary<string, string> AuthUrls { get; set; } = null!;
    public Dictionary<string, string> GameFormatOptions { get; set; } = null!;
    public int RakeCap { get; set; }
    public Dictionary<string, DataPack>? DataPacks { get; set; }
    public Dictionary<string, UpdateDescriptor?>? AppUpdates { get; set; }

    /// <summary>
    /// Every collection is a new empty instance, so the serialized output has {} rather than null,
    /// and RakeCap is 5, the only non-empty value.
    /// </summary>
    public static GetClientSettingsResponse Empty()
    {
        return new GetClientSettingsResponse
        {
            FeatureFlags = [],
            DashboardQuery = [],
            AuthUrls = [],
            GameFormatOptions = [],
            RakeCap = 5,
            DataPacks = [],
            AppUpdates = []
        };
    }
}

public class UpdateDescriptor
{
    public string? LatestVersion { get; set; }
    public string? MinSupportedVersion { get; set; }

    public bool UpdateAvailable { get; set; }

    /// <summary>iOS: App Store URL (<c>itms-apps://…</c>) or HTTPS product page. Android: deep link / market / site.</summary>
    public string? StoreUrl { get; set; }

    public string? ChangelogUrl { get; set; }

    public string? LatestChangeSummary { get; set; }

    public bool IsRequired { get; set; }
}

public class DataPack
{
    public string PackName { get; set; } = null!;
    public int DataSize { get; set; }
    public List<string>? Manifest { get; set; }
}
