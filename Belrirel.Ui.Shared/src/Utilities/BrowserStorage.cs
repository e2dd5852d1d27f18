using System.Runtime.InteropServices.JavaScript;
using System.Runtime.Versioning;

namespace Belrirel.Ui.Shared.Utilities;

/// <summary>
/// The browser's localStorage, for the browser build. GetItem returns null for a missing key.
/// </summary>
[SupportedOSPlatform("browser")]
public static partial class BrowserStorage
{
    [JSImport("globalThis.localStorage.getItem")]
    public static partial string? GetItem(string key);

    [JSImport("globalThis.localStorage.setItem")]
    public static partial void SetItem(string key, string value);

    [JSImport("globalThis.localStorage.removeItem")]
    public static partial void RemoveItem(string key);
}
