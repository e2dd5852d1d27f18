using System.Runtime.CompilerServices;
using Avalonia.Controls.MediaPlayer.Abstractions;

namespace Avalonia.Controls.MediaPlayer;

/// <summary>
/// Assembly-load hook that registers the XPF-backed media player factory
/// with the Abstractions-level registry.
/// </summary>
internal static class AccelerateInteropInitializer
{
    /// <summary>
    /// Runs once, when this module loads, so the factory is registered before any code in this
    /// assembly executes.
    /// </summary>
    [ModuleInitializer]
    public static void Initialize()
    {
        // Registers a factory rather than an instance, so each request creates a new player.
        AccelerateMediaPlayerRegistry.RegisterFactory(() => new XpfMediaPlayer());
    }
}
