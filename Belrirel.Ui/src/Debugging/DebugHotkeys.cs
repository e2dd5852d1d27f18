/*
 * Attaches a KeyDown handler to the given window; because of the Conditional attribute, calls
 * compile away unless the calling build defines DEBUG.
 */
using System.Diagnostics;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.Controls;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Debugging;

public static class DebugHotkeys
{
    [Conditional("DEBUG")]
    public static void AddDebugHotkeyListener(Window targetWindow)
    {
        targetWindow.KeyDown += async (sender, e) =>
        {
        }; // End of hotkey handler
    }
}
