/*
 * Exposes functions from the utility.js JavaScript module to .NET through generated JSImport
 * bindings. The JS results come back as bool or string. Members marked JSImport have their bodies
 * generated from their signatures. The two plain overloads add nothing of their own and only fill
 * in default arguments before calling the imported functions.
 */
using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;

namespace Belrirel.Ui.Browser.Interop;

/// <summary>
/// Provides .NET interop methods for the browser runtime.
/// </summary>
[SupportedOSPlatform("browser")]
public static partial class BrowserInterop
{
    // C# -> JS

    [JSImport("openWindow", "utility.js")]
    public static partial bool OpenWindow(string url, string target, string features);
    /// <summary>
    /// Forwards an empty features string to the imported function.
    /// </summary>
    public static bool OpenWindow(string url, string target = "_blank") => OpenWindow(url, target, "");

    [JSImport("reload", "utility.js")]
    public static partial bool Reload(bool forceReload);
    /// <summary>
    /// Defaults to a reload without forcing.
    /// </summary>
    public static bool Reload() => Reload(false);

    [JSImport("getCurrentUrl", "utility.js")]
    public static partial string GetCurrentUrl();

    [JSImport("setCurrentUrl", "utility.js")]
    public static partial bool SetCurrentUrl(string url);

    [JSImport("goBack", "utility.js")]
    public static partial bool GoBack();

    [JSImport("getUserAgent", "utility.js")]
    public static partial string GetUserAgent();

    [JSImport("isOnline", "utility.js")]
    public static partial bool IsOnline();

    [JSImport("showAlert", "utility.js")]
    public static partial bool ShowAlert(string message);
}
