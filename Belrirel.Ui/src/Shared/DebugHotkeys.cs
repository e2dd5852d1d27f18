/*
 * Adds window hotkeys in debug builds. F1 to F5 switch the window to preset sizes or maximise it,
 * F8 logs the user out, and F9 and F10 toggle the static failure and latency flags on
 * NetworkDebugHandler.
 */
using System.Diagnostics;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Ui.Utilities.UserSessions;
using Belrirel.Ui.Utilities;
using Avalonia.Input;

namespace Belrirel.Ui.Features.Shared;

public static class DebugHotkeys
{
    /// <summary>
    /// Calls to this method compile only where DEBUG is defined at the call site, so other builds
    /// never attach the handler.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AddDebugHotkeyListener(Window window)
    {
        window.KeyDown += DebugKeyDown;
    }

    /// <summary>
    /// It is async void because it is an event handler, so exceptions from the awaited logout
    /// cannot be observed by any caller.
    /// </summary>
    private static async void DebugKeyDown(object? sender, KeyEventArgs e)
    {
        if (sender is not Window window)
        {
            return;
        }

        // Uses the physical key location, so the bindings do not depend on the keyboard layout.
        var key = e.PhysicalKey;

        // Minimums are cleared on every key press, handled or not, so the preset sizes below are
        // never clamped.
        window.MinWidth = 0;
        window.MinHeight = 0;

        if (key == PhysicalKey.F1)
        {
            window.WindowState = WindowState.Normal;
            window.Width = 360;
            window.Height = 460;
        }
        else if (key == PhysicalKey.F2)
        {
            window.WindowState = WindowState.Normal;
            window.Width = 360;

            // Height 920 seems good
            if (window.ExtendClientAreaTitleBarHeightHint == -1)
            {
                window.Height = 920;
            }
            else
            {
                window.Height = 920 + window.ExtendClientAreaTitleBarHeightHint;
            }
        }
        else if (key == PhysicalKey.F3)
        {
            window.WindowState = WindowState.Normal;
            window.Width = 900;
            window.Height = 800;
        }
        else if (key == PhysicalKey.F4)
        {
            window.WindowState = WindowState.Normal;
            window.Width = 1000;
            window.Height = 800;
        }
        else if (key == PhysicalKey.F5)
        {
            window.WindowState = WindowState.Maximized;
        }
        else if (key == PhysicalKey.F8)
        {
            // Resolved from the default service locator on demand, and it throws if no session
            // manager is registered.
            var userSessionManager = Ioc.Default.GetRequiredService<UserSessionManager>();

            await userSessionManager.Logout(CancellationToken.None);
        }
        else if (key == PhysicalKey.F9)
        {
            NetworkDebugHandler.IsFailureEnabled = !NetworkDebugHandler.IsFailureEnabled;
        }
        else if (key == PhysicalKey.F10)
        {
            NetworkDebugHandler.IsLatencyEnabled = !NetworkDebugHandler.IsLatencyEnabled;
        }
    }
}
