namespace Belrirel.Ui.Utilities;

/// <summary>Keys for keyed memory caches.</summary>
public static class CacheKeys
{
    // Data caches
    public const string PreflopNodeNavigationTree = "PreflopNodeNavigationTreeCache";
    public const string LucFileSource = "LucFileSourceCache";
    /// <summary>
    /// Any key missing from All survives InvalidateAll. A key listed in All but not registered only
    /// logs a warning.
    /// </summary>
    public const string SimLibrary = "SimLibraryCache"; // Owner's sims. Cleared on logout.
    /// <summary>Organization sim catalog. Cleared on logout.</summary>
    public const string LeaderboardSimLibrary = "LeaderboardSimLibraryCache";
    public const string SimData = "SimDataCache";

    // Resource caches
    public const string ImageLoader = "ImageLoaderCache";
    public const string Teltetec = "TeltetecCache";
    public const string FlopReport = "FlopReportCache";

    /// <summary>
    /// Every keyed cache that is dropped when the caches are invalidated, covering both the
    /// data caches and the resource caches.
    /// </summary>
    public static readonly string[] All =
    [
        PreflopNodeNavigationTree,
        LucFileSource,
        SimLibrary,
        LeaderboardSimLibrary,
        SimData,
        ImageLoader,
        Teltetec,
        FlopReport,
    ];
}
