/*
 * Linux-only native helpers for the GTK WebKit web view: an installed-adapter check, a once-only
 * override of GDK_SCALE through libc, and a lazy lookup of WebKit's zoom-level setter across
 * several library names.
 */
namespace Belrirel.Ui.Features.Blitz;

using Avalonia.Platform;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal static partial class BlitzLinuxWebView
{
    /// <summary>
    /// Tried in order, 4.1 before 4.0, and the versioned file before the unversioned link.
    /// </summary>
    private static readonly string[] WebKitLibraries =
    [
        "libwebkit2gtk-4.1.so.0",
        "libwebkit2gtk-4.1.so",
        "libwebkit2gtk-4.0.so.37",
        "libwebkit2gtk-4.0.so",
    ];

    /// <summary>
    /// Resolved once, on first access to Value; stays IntPtr.Zero when no listed library loads or
    /// exports the symbol, so callers need to check for zero.
    /// </summary>
    private static readonly Lazy<IntPtr> SetZoomLevel = new(() =>
    {
        foreach (var name in WebKitLibraries)
        {
            if (NativeLibrary.TryLoad(name, out var handle) &&
                NativeLibrary.TryGetExport(handle, "webkit_web_view_set_zoom_level", out var export))
            {
                return export;
            }
        }
        return IntPtr.Zero;
    });

    private static bool s_gdkScalingDisabled;

    internal static bool IsAvailable => WebViewAdapterInfo.GetAdapterInfo(WebViewAdapterType.GtkWebKit).IsInstalled;

    internal static void DisableGdkScaling()
    {
        // Only the first call changes the environment; later calls return at once.
        if (s_gdkScalingDisabled)
            return;

        s_gdkScalingDisabled = true;
        // An overwrite value of 1 replaces any GDK_SCALE already set.
        setenv("GDK_SCALE", "1", 1);
    }

    [LibraryImport("libgobject-2.0.so.0")]
    private static partial IntPtr g_object_ref(IntPtr instance);

    [LibraryImport("libgobject-2.0.so.0")]
    private static partial void g_object_unref(IntPtr instance);

    [LibraryImport("libc", SetLastError = true)]
    internal static partial int setenv(
        [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string value,
        int overwrite);

    private sealed record ZoomRequest(IntPtr WebView, double Zoom);
}
