/*
 * Plays sounds through MediaPlayer instances and reuses stopped players from a small pool.
 * PlaySound takes a pooled player or creates one, sets its volume from user settings, adds it to
 * the active list under a lock, and then loads the sound cache's file path. Playback completion,
 * StopSound, StopAllSounds and a failed preparation all remove the player from the active list and
 * pass it to StopAndPool. StopAndPool stops and releases the player, then either pools it or
 * uninitializes it. DisposeAsync blocks new playback, stops everything, and tears down the pooled
 * players.
 */
using Avalonia.Media;

using Belrirel.Ui.Shared.UserConfiguration;

using Serilog;

using System.Collections.Concurrent;

namespace Belrirel.AvaloniaControls.SoundPlayer;

public sealed class MediaPlayerSoundPlayer(ISoundCache soundCache) : ISoundPlayer, IAsyncDisposable
{
    private ISoundCache _soundCache = soundCache;
    /// <summary>
    /// Holds the players that are currently playing. Event handlers and the stop methods change
    /// this list, so every access goes through _playersLock.
    /// </summary>
    private readonly List<MediaPlayer> _activePlayers = [];
    private readonly Lock _playersLock = new();

    // Pre-allocated MediaPlayer instances for faster response
    private readonly ConcurrentBag<MediaPlayer> _playerPool = [];
    private readonly int _maxPoolSize = 5;
    private bool _disposed;

    public async Task<ISound?> PlaySound(Sound sound)
    {
        // Returns null instead of playing when sound is disabled in user settings or after
        // disposal.
        if (!UserConfig.Settings.Sound.IsEnabled || _disposed)
            return null;
        try
        {
            string soundFilePath = _soundCache.GetSoundPath(sound);

            // If the pool is empty, TryTake leaves player null, so a new one is created.
            // isFromPool then controls both handler subscription and initialization.
            bool isFromPool = _playerPool.TryTake(out MediaPlayer? player);
            player ??= new MediaPlayer();

            // Pooled players already carry these handlers, so subscribing again would make each
            // completion run the handler more than once.
            if (!isFromPool)
            {
                // Subscribe to player events once, when the player is first created
                player.MediaPlaybackCompleted += async (sender, args) =>
                {
                    using (_playersLock.EnterScope())
                    {
                        _activePlayers.Remove(player);
                    }

                    await StopAndPool(player).ConfigureAwait(false);
                };

                player.ErrorOccurred += (sender, args) =>
                {
                    Log.Information("MediaPlayer encountered an error: {Message}", args.Message);

                    // On error the player only leaves the active list. It is not stopped or
                    // returned to the pool here.
                    using (_playersLock.EnterScope())
                    {
                        _activePlayers.Remove(player);
                    }
                };
            }

            // Apply current volume setting to all played sounds
            player.Volume = UserConfig.Settings.Sound.Volume / 100f;

            using (_playersLock.EnterScope())
            {
                // The player is added before preparation, so a stop request made during PlayAsync
                // can still find it.
                _activePlayers.Add(player);
            }

            // Play the sound
            await PlayAsync(player, soundFilePath, needsInitialization: !isFromPool).ConfigureAwait(false);
            return new PlayingSound(sound, player);
        }
        catch (Exception ex)
        {
            // This also catches the exception that PlayAsync rethrows, so callers see null rather
            // than a fault.
            Log.Error(ex, "Failed to play sound {Sound} with MediaPlayer", sound);
        }

        return null;
    }

    public async Task StopSound(ISound sound)
    {
        // Sounds not created by PlaySound carry no player, so they are ignored.
        if (sound is not PlayingSound playingSound)
            return;

        using (_playersLock.EnterScope())
        {
            _activePlayers.Remove(playingSound.Player);
        }

        await StopAndPool(playingSound.Player).ConfigureAwait(false);
    }

    public async Task StopAllSounds()
    {
        MediaPlayer[] playersToStop;
        using (_playersLock.EnterScope())
        {
            // Takes a snapshot and clears the list inside the lock. The awaited stops run
            // afterwards, outside it.
            playersToStop = _activePlayers.ToArray();
            _activePlayers.Clear();
        }

        foreach (var player in playersToStop)
        {
            await StopAndPool(player).ConfigureAwait(false);
        }
    }

    private async Task StopAndPool(MediaPlayer player)
    {
        // Stopping and releasing first lets a pooled player be reused without InitializeAsync,
        // because PlayAsync skips initialization for pooled players.
        await player.StopAsync().ConfigureAwait(false);
        await player.ReleaseAsync().ConfigureAwait(false);

        // Return to pool if not full
        if (_playerPool.Count < _maxPoolSize)
        {
            _playerPool.Add(player);
        }
        else
        {
            // Dispose excess players
            await player.UnInitialize().ConfigureAwait(false);
        }
    }

    private async Task PlayAsync(MediaPlayer player, string filePath, bool needsInitialization)
    {
        try
        {
            // Initialize the player only if it's new
            if (needsInitialization)
            {
                await player.InitializeAsync().ConfigureAwait(false);
            }

            // Auto-play loaded behaviour starts playback once the source is prepared.
            player.LoadedBehavior = MediaPlayerLoadedBehavior.AutoPlay;

            // Set the media source and prepare it
            player.Source = new UriSource(new Uri(filePath));
            // With AutoPlay set just above, preparing the source also starts playback.
            await player.PrepareAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
            // A failed player is removed and recycled, then the exception is rethrown to
            // PlaySound.
            using (_playersLock.EnterScope())
            {
                _activePlayers.Remove(player);
            }

            // Return to pool on error
            await StopAndPool(player).ConfigureAwait(false);
            throw;
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_disposed)
            return;

        // The flag is set first so that PlaySound calls made during shutdown return null.
        _disposed = true;
        await StopAllSounds().ConfigureAwait(false);

        // Dispose pooled players
        while (_playerPool.TryTake(out MediaPlayer? player))
        {
            await player.ReleaseAsync().ConfigureAwait(false);
            await player.UnInitialize().ConfigureAwait(false);
        }
    }
}

/// <summary>
/// Custom ISound implementation that holds the player reference.
/// </summary>
internal class PlayingSound(Sound sound, MediaPlayer player) : ISound
{
    public Sound Sound { get; } = sound;
    public MediaPlayer Player { get; } = player;
}
