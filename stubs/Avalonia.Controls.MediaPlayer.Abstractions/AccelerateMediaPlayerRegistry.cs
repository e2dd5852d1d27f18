// Stand-in for Avalonia.Controls.MediaPlayer.Abstractions, which no registry here serves: holds the factory that makes media players.
namespace Avalonia.Controls.MediaPlayer.Abstractions;

public static class AccelerateMediaPlayerRegistry
{
    private static Func<IMediaPlayer>? _factory;

    /// <summary>
    /// A later registration replaces an earlier one.
    /// </summary>
    public static void RegisterFactory(Func<IMediaPlayer> factory) => _factory = factory;
}
