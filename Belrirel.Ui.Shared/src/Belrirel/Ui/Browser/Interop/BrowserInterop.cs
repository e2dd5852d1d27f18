/*
 * Lets .NET code running in the browser open windows, reload, read or change the URL, go back,
 * read the user agent, check online status and show alerts. Each partial method is bound to a
 * function of the "utility.js" module, and the runtime generates the marshalling; that module must
 * be loaded through JSHost before any call.
 */
using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;

#pragma warning disable CS1591

namespace Belrirel.Ui.Browser.Interop;

[SupportedOSPlatform("browser")]
public static partial class BrowserInterop
{
    [JSImport("openWindow", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool OpenWindow (string url, string target, string features);

    /// <summary>
    /// Forwards with an empty features string.
    /// </summary>
    public static bool OpenWindow (string url, string target = "_blank") {
        return OpenWindow(url, target, "");
    }

    [JSImport("reload", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool Reload (bool forceReload);

    /// <summary>
    /// Forwards false, asking for a non-forced reload.
    /// </summary>
    public static bool Reload () {
        return Reload(false);
    }

    [JSImport("getCurrentUrl", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial string GetCurrentUrl ();

    [JSImport("setCurrentUrl", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool SetCurrentUrl (string url);

    [JSImport("goBack", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool GoBack ();

    [JSImport("getUserAgent", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial string GetUserAgent ();

    [JSImport("isOnline", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool IsOnline ();

    [JSImport("showAlert", "utility.js")]
    [SupportedOSPlatform("browser")]
    public static partial bool ShowAlert (string message);
}
