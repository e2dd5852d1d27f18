/*
 * Wraps a playback backend behind a public player object. A static constructor checks once for a
 * usable runtime license. The instance constructor picks a backend and subscribes to its events,
 * and the public members forward commands and settings to it. Backend state changes, property
 * changes, errors and size changes are re-raised with this player as the sender. Errors from the
 * player itself and from the backend both pass through ReportError, which records the last message
 * before raising ErrorOccurred.
 */
#pragma warning disable CA1031

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CynoNor.Licensing;

namespace Avalonia.Media;

public sealed class MediaPlayer : INotifyPropertyChanged
{
    /// <summary>
    /// Runs once before the type is first used; any exception thrown here surfaces as a
    /// TypeInitializationException, and MediaPlayer stays unusable for the rest of the process.
    /// </summary>
    static MediaPlayer()
    {
        var productId = (string)LicensedProduct.ControlsMedia;
        // Fixed build timestamp, compared below against each license's MaximumBuildTimestamp.
        var generatedAtDate = DateTimeOffset.FromUnixTimeSeconds(1760313600);
        var availableLicenses = AvaloniaLicense.LoadAll(null);
        if (availableLicenses.Count == 0)
            throw new TextBase(Strings.MissingKey);
        // Among the licenses that name this product, the one expiring latest wins. A missing
        // expiry is ordered as DateTimeOffset.MinValue, so with two matching licenses, one with an
        // expiry and one without, the one with the expiry is chosen.
        var license = availableLicenses
            .OrderByDescending(l => l.ExpiresAt ?? DateTimeOffset.MinValue)
            .FirstOrDefault(l => l.Products.Any(p => p.Name == productId));
        if(license == null)
            throw new TextBase(Strings.FormatMissingProductKey(productId));
        // Local date check
        if (license.ExpiresAt.HasValue && license.ExpiresAt.Value < DateTimeOffset.UtcNow)
            throw new TextBase(Strings.KeyExpired);
        if (license.MaximumBuildTimestamp.HasValue && license.MaximumBuildTimestamp.Value < generatedAtDate)
            throw new TextBase(Strings.BuildExpired);
        if(license.Products.All(p => p.Name != productId))
            throw new TextHolder(productId);
        // Besides the product entry, the license must also list a "usage:runtime" entry.
        if (license.Products.All(p => p.Name != "usage:runtime"))
            throw new TextBase(Strings.RuntimeKeyTypeExpected);
    }   
    /// <summary>
    /// Occurs when playback reaches end.
    /// </summary>
    public event EventHandler? MediaPlaybackCompleted;
    
    /// <summary>
    /// Set once in the constructor and readonly afterwards; every command and setting is forwarded
    /// to it.
    /// </summary>
    private readonly IMediaBackend _backend;
    
    /// <summary>
    /// Occurs when the natural dimensions of the media have been determined.
    /// </summary>
    private EventHandler<NaturalSizeChangedEventArgs>? NaturalSizeChanged;

    /// <summary>
    /// Re-raises the backend's size notification with the same arguments, but with this player as
    /// the sender.
    /// </summary>
    private void OnBackendNaturalSizeChanged(object? sender, NaturalSizeChangedEventArgs e)
    {
        NaturalSizeChanged?.Invoke(this, e);
    }

    private void OnErrorOccurred(object? sender, MediaPlayerErrorEventArgs e)
    {
        ReportError(e.Message);
    }

    public event EventHandler<MediaPlayerErrorEventArgs>? ErrorOccurred;
    public MediaPlayer()
    {
        // A registered provider is used only when it reports IsAvailable; otherwise a VLC
        // composition backend is created. If the provider's backend does not implement
        // IMediaBackend, the as-cast yields null and the constructor throws.
        _backend = (IBackendProvider.Instance is { IsAvailable: true } backend
            ? backend.CreateBackend() as IMediaBackend
            : new VlcCompositionBackend())
            ?? throw new InvalidOperationException("No available backend for MediaPlayer to use.");
        
        // These subscriptions route every backend notification through this player's handlers.
        _backend.PropertyChanged += OnBackendPlayerPropertyChanged;
        _backend.PlaybackStateChanged += OnStateChanged;
        
        _backend.ErrorRaised += OnErrorOccurred;
        
        _backend.NaturalSizeChanged += OnBackendNaturalSizeChanged;
    }
    
    /// <summary>
    /// Occurs when media preparation has finished.
    /// </summary>
    private EventHandler? MediaPrepared;

    /// <summary>
    /// Occurs when the media playback starts.
    /// </summary>
    private EventHandler? MediaStarted;

    /// <summary>
    /// Occurs when the media playback is paused.
    /// </summary>
    private EventHandler? MediaPaused;

    /// <summary>
    /// Occurs when the media playback is stopped.
    /// </summary>
    private EventHandler? MediaStopped;

    /// <summary>
    /// Maps each backend state to its matching event; a state not listed here, such as Error,
    /// raises nothing.
    /// </summary>
    private void OnStateChanged(object? sender, StateChangedEventArgs e)
    {
        switch (e.NewState)
        {
            case BackendState.Prepared:
                MediaPrepared?.Invoke(this, EventArgs.Empty);
                break;
            case BackendState.Ended:
                MediaPlaybackCompleted?.Invoke(this, EventArgs.Empty);
                break;
            case BackendState.Playing:
                MediaStarted?.Invoke(this, EventArgs.Empty);
                break;
            case BackendState.Paused:
                MediaPaused?.Invoke(this, EventArgs.Empty);
                break;
            case BackendState.Stopped:
                MediaStopped?.Invoke(this, EventArgs.Empty);
                break;
        }
    }
    /// <summary>
    /// Forwards only these ten property names, re-raised with this player as the sender; any other
    /// backend property change is dropped.
    /// </summary>
    private void OnBackendPlayerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Position":
                OnPropertyChanged("Position");
                return;
            case "Statistics":
                OnPropertyChanged("Statistics");
                return;
            case "Volume":
                OnPropertyChanged("Volume");
                return;
            case "IsLoopingEnabled":
                OnPropertyChanged("IsLoopingEnabled");
                return;
            case "IsMuted":
                OnPropertyChanged("IsMuted");
                return;
            case "Duration":
                OnPropertyChanged("Duration");
                return;
            case "IsSeekable":
                OnPropertyChanged("IsSeekable");
                return;
            case "IsBuffering":
                OnPropertyChanged("IsBuffering");
                return;
            case "BufferProgress":
                OnPropertyChanged("BufferProgress");
                return;
            case "HasVideo":
                OnPropertyChanged("HasVideo");
                return;
        }
    }

    /// <summary>
    /// Write-only. A null value is reported as an error and never reaches the backend.
    /// </summary>
    public MediaSource? Source
    {
        set
        {
            if (_backend.PlaybackState == BackendState.Error)
            {
                ReportError("Cannot set Source when the media player is in Error state.");
            }

            SetAndOpenMediaSource(value);
        }
    }

    private string? _lastErrorMessage;

    private string? LastErrorMessage
    {
        set => _lastErrorMessage = value;
    }

    /// <summary>
    /// Write-only pass-through; no range check is made before the backend receives the value.
    /// </summary>
    public double Volume
    {
        set => _backend.Volume = value;
    }

    /// <summary>
    /// Forwards to the backend's TargetLoadedBehavior.
    /// </summary>
    public MediaPlayerLoadedBehavior LoadedBehavior
    {
        set => _backend.TargetLoadedBehavior = value;
    }

    /// <summary>
    /// Stores the message before raising ErrorOccurred; a null message is passed on as an empty
    /// string.
    /// </summary>
    private void ReportError(string message)
    {
        LastErrorMessage = message;
        ErrorOccurred?.Invoke(this, new MediaPlayerErrorEventArgs(message ?? string.Empty));
    }

    [SuppressMessage("Design", "RA0002:Use async/await pattern")]
    public async Task InitializeAsync()
    {
        if (_backend.PlaybackState == BackendState.Error)
        {
            ReportError("Cannot call InitializeAsync when the media player is in Error state.");
        }

        await _backend.InitializeAsync();
    }

    private void SetAndOpenMediaSource(MediaSource? source)
    {
        // Null is the only value rejected here; every other source type goes straight to the
        // backend.
        if (source == null)
        {
            ReportError("Source cannot be null.");
            return;
        }

        // The MediaPlayer has no logic to handle backend-specific sources.
        // It simply forwards the request to the backend.
        _backend.SetMediaSource(source);
    }

    [SuppressMessage("Design", "RA0002:Use async/await pattern")]
    public async Task PrepareAsync()
    {
        if (_backend.PlaybackState == BackendState.Error)
        {
            ReportError("Cannot call PrepareAsync when the media player is in Error state.");
        }

        await _backend.PrepareAsync();
    }

    [SuppressMessage("Design", "RA0002:Use async/await pattern")]
    public async Task StopAsync()
    {
        if (_backend.PlaybackState == BackendState.Error)
        {
            ReportError("Cannot call StopAsync when the media player is in Error state.");
        }

        await _backend.ParseMediaAsync();
    }

    /// <summary>
    /// Releases the MediaPlayer object and uninitializes.
    /// </summary>
    public Task ReleaseAsync()
    {
        // Returns the backend's task directly, so awaiting it waits on the backend's own release.
        return _backend.ReleaseAsync();
    }

    public Task UnInitialize()
    {
        // Forwards to the backend with no state check first.
        return _backend.UninitializeAsync();
    }
    
    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName would supply the name from a property, but every call here passes an
    /// explicit name copied from the backend's event.
    /// </summary>
    private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion
}
