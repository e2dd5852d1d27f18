/*
 * Registers a factory that creates XpfMediaPlayer instances with AccelerateMediaPlayerRegistry
 * when the module initializes, before other module code runs.
 */
using Avalonia.Media;
using Avalonia.Controls.MediaPlayer.Abstractions;

namespace Avalonia.Controls.MediaPlayer
{
    internal static class AccelerateInteropInitializer
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        public static void Initialize()
        {
            AccelerateMediaPlayerRegistry.RegisterFactory(() => new XpfMediaPlayer());
        }
    }
}
