using System.Reflection;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.Ui.Shared;

public static class GlobalValues
{
    /// <summary>
    /// The Lazy is read at once, so this runs at type initialization. It must stay above IsInDev,
    /// because static fields initialize in textual order.
    /// </summary>
    public static readonly string BaseDirectory = new Lazy<string>(() => AppDomain.CurrentDomain.BaseDirectory).Value;
    public static readonly bool IsInDev = new Lazy<bool>(() =>
    {
        // A dev run is detected by its build output folder, such as bin/Debug, matched without
        // regard to case.
        return BaseDirectory.Contains($"bin{Path.DirectorySeparatorChar}debug", StringComparison.OrdinalIgnoreCase)
               || BaseDirectory.Contains($"bin{Path.DirectorySeparatorChar}release", StringComparison.OrdinalIgnoreCase);
    }).Value;

    private const string _storageName = "SoldaNo_Storage";
    private const string _dbBaseName = "soldano";

    /// <summary>
    /// Dev runs keep data next to the binaries. Installed builds keep it under
    /// LocalApplicationData.
    /// </summary>
    private static readonly Lazy<string> _storageDirectory  = new (() =>
        IsInDev
            ? BaseDirectory
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _storageName));

    /// <summary>
    /// This ignores IsInDev, so ProdDbFilePath points at the installed location even from a dev
    /// run.
    /// </summary>
    private static readonly Lazy<string> _sharedStorageDirectory = new (() =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _storageName));

    public static string StorageDirectory       => _storageDirectory.Value;
    public static string SharedStorageDirectory => _sharedStorageDirectory.Value;

    /// <summary>
    /// Which audience this build was compiled for. Determines the DB filename so that
    /// end-user installs (Stable) share the canonical 'soldano.db' and test-track
    /// installs (Insiders, Dev, Local) get their own isolated 'soldano-{slug}.db'
    /// and never touch user data.
    ///
    /// Priority:
    ///   1. Explicit &lt;ReleaseAudience&gt; MSBuild property → embedded as assembly metadata
    ///   2. Fallback: parse the version string (must contain the keyword)
    ///   3. Default to Stable if neither signal is present (legacy builds).
    /// </summary>
    private static readonly Lazy<ReleaseAudience> _dbAudience = new (() =>
    {
        // A dev run is Local even when the assembly declares an audience.
        if (IsInDev) return ReleaseAudience.Local;

        // The program's csproj declares the metadata, so it is read from the entry assembly.
        var declared = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "ReleaseAudience")?.Value;

        // A declared value that is not recognized falls back to Local, not Stable. A mistyped
        // audience therefore never writes to soldano.db.
        if (declared is { Length: > 0 })
            return Enum.TryParse<ReleaseAudience>(declared, ignoreCase: true, out var parsed)
                ? parsed
                : ReleaseAudience.Local;

        var version = SemanticVersion;
        // The checks run in order and the first match wins. For example, '1.3.0-insiders-005'
        // resolves to Insiders.
        if (version.Contains("insiders", StringComparison.OrdinalIgnoreCase)) return ReleaseAudience.Insiders;
        if (version.Contains("qa",       StringComparison.OrdinalIgnoreCase)) return ReleaseAudience.Qa;
        if (version.Contains("preview",  StringComparison.OrdinalIgnoreCase)) return ReleaseAudience.Preview;
        if (version.Contains("dev",      StringComparison.OrdinalIgnoreCase)) return ReleaseAudience.Dev;
        // ReadSemanticVersion's fallback '3.0.0-local' resolves here, so a build without version
        // metadata is never Stable.
        if (version.Contains("local",    StringComparison.OrdinalIgnoreCase)) return ReleaseAudience.Local;
        // Stable is returned only when no keyword appears in the version.
        return ReleaseAudience.Stable;
    });

    public static ReleaseAudience DbAudience => _dbAudience.Value;

    /// <summary>
    /// Database filename without directory - e.g. 'soldano.db' for Stable,
    /// 'soldano-insiders.db' for Insiders, etc. Use <see cref="DbFilePath"/> for
    /// the absolute path.
    /// </summary>
    public static string DbFileName
        => DbAudience.IsProduction()
            ? "soldano.db"
            : $"soldano-{DbAudience.ToSlug()}.db";

    /// <summary>
    /// For an installed Stable build this is SoldaNo_Storage/soldano.db under LocalApplicationData.
    /// An Insiders build uses soldano-insiders.db in the same folder.
    /// </summary>
    public static string DbFilePath => Path.Combine(StorageDirectory, DbFileName);

    /// <summary>
    /// The canonical production database for end users. Always Stable, regardless
    /// of this build's audience.
    /// </summary>
    public static string ProdDbFilePath => Path.Combine(SharedStorageDirectory, "soldano.db");

    /// <summary>
    /// True when this build writes to the user's real production DB.
    /// </summary>
    public static bool IsProductionDatabaseInUse => DbAudience.IsProduction();

    /// <summary>
    /// This is computed at type initialization, which also forces StorageDirectory at that point.
    /// </summary>
    public static readonly string LogDirectory  = new Lazy<string>(() => Path.Combine(StorageDirectory, "logs")).Value;

    /// <summary>
    /// The API base URI this build is actually pointed at right now. Single source of truth for
    /// anything that needs to hit the backend (HTTP clients via UserConfig.Settings.Server.BaseUri,
    /// websocket connections, environment labels, etc.).
    /// </summary>
    public static Uri ActiveApiUri => UserConfig.Settings.Server.BaseUri;

    /// <summary>
    /// The backend environment this build is currently configured against, derived from
    /// <see cref="ActiveApiUri"/>. Use this - not <see cref="IsInDev"/> - to decide whether to do
    /// something that should only touch non-production systems (e.g. fake prompt codes, seed data,
    /// destructive email flushes). Those are server-side decisions and must key off the target
    /// environment, which can be 'local' even on an end-user release build.
    /// </summary>
    public static ApiEnvironment CurrentApiEnvironment =>
        ActiveApiUri == ServerSettings.LocalUri   ? ApiEnvironment.Local :
        ActiveApiUri == ServerSettings.StagingUri ? ApiEnvironment.Staging :
        ApiEnvironment.Production;

    /// <summary>
    /// The CMS base URI this build is actually pointed at right now. Mirrors
    /// <see cref="ActiveApiUri"/>.
    /// </summary>
    public static Uri ActiveCmsUri => UserConfig.Settings.Server.CmsBaseUri;

    // Read from the 'SemanticVersion' assembly metadata ITEM set by the <SemanticVersion>
    // MSBuild property in the client csproj. The version carries semver-style pre-release
    // suffixes (e.g. 1.3.0-insiders-005), so it can't live on the BCL `AssemblyVersion`
    // attribute - that's why we read from metadata instead.
    private static readonly Lazy<string> _semanticVersion = new (ReadSemanticVersion);
    public  static string SemanticVersion        => _semanticVersion.Value;

    // Read from the 'ProductName' assembly metadata ITEM set by the <ProductName> MSBuild
    // property.
    private static readonly Lazy<string> _productName = new (ReadProductName);
    public  static string ProductName             => _productName.Value;

    public static bool IsHeadlessTesting { get; set; } = false;

    public static bool AllowsAnonymousLogin => false;

    /// <summary>
    /// Returns true if build allows developer login (instant play) to be shown. Should preferably
    /// be used to gate behind a check for DeveloperAccessCode/secret prompt via DeveloperTestTools.
    /// </summary>
    public static bool EnableDeveloperLogin => _enableDeveloperLogin.Value;

    /// <summary>
    /// Qa, Preview and Stable builds never allow developer login.
    /// </summary>
    private static readonly Lazy<bool> _enableDeveloperLogin = new (() =>
    {
        if (IsInDev) return true;
        return DbAudience switch
        {
            ReleaseAudience.Insiders or ReleaseAudience.Dev or ReleaseAudience.Local => true,
            _ => false,
        };
    });
    private static string ReadSemanticVersion()
    {
        var declared = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "SemanticVersion")?.Value;
        // An empty metadata value is treated as if it were not declared.
        if (declared is { Length: > 0 }) return declared;
        // Build didn't declare a version - surface a clearly-broken string rather than
        // pretending to know a stable release.
        return $"3.0.0-{"local"}";
    }

    private static string ReadProductName()
    {
        var declared = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())
            .GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "ProductName")?.Value;
        if (declared is { Length: > 0 }) return declared;
        // Default to "SoldaNo" so a build that forgot to declare ProductName still shows
        // a sensible title rather than empty.
        return "SoldaNo";
    }
}
