/*
 * Plays media through a VLC player and shows its decoded video in an Avalonia composition custom
 * visual. A static constructor loads the native library once and builds one shared instance from
 * default options. InitializeAsync then creates this backend's player, keeps the video callbacks
 * alive with GCHandles and subscribes to player events. SetMediaSource swaps the player's media
 * and, for file MRLs, sets up a completion source that PrepareAsync waits on until parsing ends.
 * On VLC's side, the format callback sizes a VideoContext and starts the visual handler, the lock
 * callback hands over the pinned pixel buffer, and the display callback copies each frame into a
 * BitmapBuffer, while player events are posted to the UI thread to update properties, buffering,
 * looping and State.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;

internal class VlcCompositionBackend : PlayerBackendBase, IMediaBackend, INotifyPropertyChanged
{
    /// <summary>
    /// Built once in the static constructor. It seeds the shared instance and is also added to each
    /// new media in SetMediaSource when it holds at least one option.
    /// </summary>
    private static readonly string[]? _vlcOptions;
    /// <summary>
    /// Created once per process by the static constructor. InitializeAsync uses it to create this
    /// backend's player.
    /// </summary>
    private static readonly InstanceContainer? _vlcLib;
    private MediaPlayer? _vlcMediaPlayer;
    /// <summary>
    /// Holds the pinned pixel memory VLC decodes into. It is replaced in the format callback and
    /// read by the lock, display and bitmap-copy paths.
    /// </summary>
    private VideoContext? _videoPicture;
    private CompositionCustomVisual? _compositionVisual;
    /// <summary>
    /// Destination for copied frames; its Cursor is passed to the visual handler in the Start
    /// message. It is recreated on the UI thread whenever the video format is negotiated again.
    /// </summary>
    private BitmapBuffer? _videoBitmap;
    private BufferProgressTracker? _bufferProgressTracker;
    /// <summary>
    /// Non-null only when the current media has a file MRL. OnMediaParsed completes it on Done and
    /// cancels it on any other outcome, and PrepareAsync awaits it.
    /// </summary>
    private TaskCompletionSource? _mediaParseTcs;
    /// <summary>
    /// Count that the frame budget is refilled to on each time or position update. While not
    /// Playing, the display callback copies at most this many frames before pausing the handler.
    /// </summary>
    private readonly int _pendingRenders = 10;
    private double _volume = 1.0;
    /// <summary>
    /// Refilled on the UI thread or the event thread and decremented on the decoder thread in
    /// OnVideoOutputDisplay, so it is marked volatile.
    /// </summary>
    private volatile int _pendingRenderFramesCounter;
    /// <summary>
    /// 0 or 1, changed only with Interlocked, so at most one loop restart is queued at a time.
    /// While it is 1, OnStateChanged ignores Stopped and Ended and clears it once the player
    /// reports Playing.
    /// </summary>
    private int _loopRestartPending;
    private TimeSpan? _duration;
    private TimeSpan _position;
    private double? _bufferProgress;
    private bool _isSeekable;
    private bool _isBuffering;
    private bool _isLooping;
    private bool _isChangingState;
    private bool _hasVideo;
    /// <summary>
    /// The delegates are held in fields and pinned by the GCHandles below so the function pointers
    /// given to native code stay valid until Cleanup clears the callbacks and frees the handles.
    /// </summary>
    private LockCallback? _lockCallback;
    private UnlockCallback? _unlockCallback;
    private FrameReadyCallback? _displayCallback;
    private FormatCallback? _formatCallback;
    private CleanupCallback? _cleanupCallback;
    private GCHandle _lockCallbackHandle;
    private GCHandle unlockCallbackHandle;
    private GCHandle _displayCallbackHandle;
    private GCHandle formatCallbackHandle;
    private GCHandle cleanupCallbackHandle;
    private MediaSource? _source;
    public event EventHandler<NaturalSizeChangedEventArgs>? NaturalSizeChanged;
    public event EventHandler<MediaPlayerDurationChangedEventArgs>? DurationChanged;
    public event EventHandler<MediaPlayerErrorEventArgs>? MediaFailed;
    public BackendState PlaybackState => State;
    public MediaPlayerLoadedBehavior TargetLoadedBehavior
    {
        // Write-only. PrepareAsync reads the stored LoadedBehavior to decide whether to start
        // playback by itself.
        set => LoadedBehavior = value;
    }
    public MediaSource? Source
    {
        get => _source;
        // SetProperty raises a change notification for Source when the value changes.
        private set => SetProperty(ref _source, value, nameof(Source));
    }

    public TimeSpan? Duration => _duration;
    public bool IsSeekable => _isSeekable;
    public override double Volume
    {
        // The value is always stored, but it reaches the player only in a live state. It is scaled
        // to an integer percentage by truncation, e.g. 0.355 becomes 35 and 1.0 becomes 100.
        set
        {
            _volume = value;
            if (_isChangingState)
            {
                return;
            }

            // Relies on the order of BackendState: every state from Initialized up to, but not
            // including, Releasing counts as live.
            if (State is >= BackendState.Initialized and < BackendState.Releasing)
            {
                if (_vlcMediaPlayer is null)
                {
                    RaiseError("Backend _vlcMediaPlayer is already null.");
                    return;
                }

                _vlcMediaPlayer.Volume = (int)(_volume * 100);
            }
        }
    }

    /// <summary>
    /// Makes sure the native library is loaded before the shared instance is created from the
    /// default options.
    /// </summary>
    static VlcCompositionBackend()
    {
        if (!NativeLibraryLoader.IsLoaded)
        {
            NativeLibraryLoader.Load();
        }

        _vlcOptions = InstanceContainer.CreateDefaultOptions();
        _vlcLib = new InstanceContainer(_vlcOptions);
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. It works only from states before
    /// Initializing. If player setup throws, the error is reported and State still moves to
    /// Initialized.
    /// </summary>
    public unsafe Task InitializeAsync()
    {
        if (State is BackendState.Initializing or BackendState.Initialized)
        {
            RaiseError("Backend is already initializing or initialized.");
            return Task.CompletedTask;
        }

        if (_vlcLib is null)
        {
            RaiseError("VLC is not initialized.");
            return Task.CompletedTask;
        }

        if (State < BackendState.Initializing)
        {
            State = BackendState.Initializing;
            try
            {
                _vlcMediaPlayer = _vlcLib.CreatePlayer();

                // Each callback is wrapped in a delegate and pinned with a GCHandle before being
                // passed to the player.
                _lockCallback = new LockCallback(OnVideoOutputLock);
                _unlockCallback = new UnlockCallback(OnVideoOutputUnlock);
                _displayCallback = new FrameReadyCallback(OnVideoOutputDisplay);
                _formatCallback = new FormatCallback(OnVideoOutputFormat);
                _cleanupCallback = new CleanupCallback(OnVideoOutputCleanup);
                _lockCallbackHandle = GCHandle.Alloc(_lockCallback);
                unlockCallbackHandle = GCHandle.Alloc(_unlockCallback);
                _displayCallbackHandle = GCHandle.Alloc(_displayCallback);
                formatCallbackHandle = GCHandle.Alloc(_formatCallback);
                cleanupCallbackHandle = GCHandle.Alloc(_cleanupCallback);

                _vlcMediaPlayer.StateChanged += OnStateChanged;
                _vlcMediaPlayer.PositionUpdated += OnPositionChanged;
                _vlcMediaPlayer.Playing += OnPlaying;
                _vlcMediaPlayer.TimeUpdated += OnTimeChanged;
                _vlcMediaPlayer.SeekableUpdated += OnSeekableChanged;
                _vlcMediaPlayer.LengthUpdated += OnDurationChanged;
                _vlcMediaPlayer.PauseAvailabilityChanged += OnPausableChanged;
                _vlcMediaPlayer.MediaHandleChanged += OnMediaChanged;
                _vlcMediaPlayer.Buffering += OnBuffering;

                // The opaque pointer is zero, so the callbacks read instance fields rather than
                // the opaque argument.
                _vlcMediaPlayer.SetVideoCallbacks(_lockCallback, _unlockCallback, _displayCallback, IntPtr.Zero);
                _vlcMediaPlayer.SetVideoFormatCallbacks(_formatCallback, _cleanupCallback);
            }
            catch (Exception ex)
            {
                RaiseError(ex.Message);
            }

            State = BackendState.Initialized;
        }
        else
        {
            RaiseError($"Backend is in an invalid state {State} to call InitializeAsync with.");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// VLC's video-output cleanup hook. The work is deferred to the UI thread, where ResetStates
    /// acts only if the player has reached Stopped or Ended.
    /// </summary>
    private unsafe void OnVideoOutputCleanup(void* opaque)
    {
        Dispatcher.UIThread.Post(ResetStates);
    }

    private void OnPlaying(object? sender, EventArgs eventArgs)
    {
        // Only raises a change notification; no backend field is updated here.
        OnPropertyChanged("IsPlaying");
    }

    private void OnMediaChanged(object? sender, ValueEventArgs<nint> eventArgs)
    {
    }

    /// <summary>
    /// Order matters: unsubscribe from events, stop playback through ParseMediaAsync (which acts
    /// only when Playing or Paused), dispose the visual, then queue Cleanup on the thread pool.
    /// State becomes Uninitialized before Cleanup has run.
    /// </summary>
    public async Task UninitializeAsync()
    {
        if (State is BackendState.Uninitializing or BackendState.Uninitialized)
        {
            RaiseError("Backend is already uninitializing or uninitialized.");
            return;
        }

        State = BackendState.Uninitializing;
        if (_vlcMediaPlayer is null)
        {
            State = BackendState.Uninitialized;
            return;
        }

        _vlcMediaPlayer.StateChanged -= OnStateChanged;
        _vlcMediaPlayer.PositionUpdated -= OnPositionChanged;
        _vlcMediaPlayer.TimeUpdated -= OnTimeChanged;
        _vlcMediaPlayer.SeekableUpdated -= OnSeekableChanged;
        _vlcMediaPlayer.LengthUpdated -= OnDurationChanged;
        _vlcMediaPlayer.PauseAvailabilityChanged -= OnPausableChanged;
        _vlcMediaPlayer.MediaHandleChanged -= OnMediaChanged;
        _vlcMediaPlayer.Buffering -= OnBuffering;

        await ParseMediaAsync();
        _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Dispose, null, default));
        ThreadPool.QueueUserWorkItem(Cleanup);
        State = BackendState.Uninitialized;
    }

    /// <summary>
    /// Synchronous. It rejects null and any type other than the three supported sources, and works
    /// only in a live state.
    /// </summary>
    public void SetMediaSource(MediaSource source)
    {
        if (source == null)
        {
            RaiseError("Source cannot be null.");
            return;
        }

        if (source is not (UriSource or StreamSource or StorageFileSource))
        {
            RaiseError("VLC Backend only supports UriSource, StreamSource and StorageFileSource media sources at the moment.");
            return;
        }

        if (State is >= BackendState.Initialized and < BackendState.Releasing)
        {
            if (_vlcMediaPlayer == null || _vlcLib == null)
            {
                RaiseError("Backend _vlcMediaPlayer is null.");
                return;
            }

            if (State == BackendState.Playing)
            {
                // If playing, it first blocks until ParseMediaAsync has stopped the player,
                // running it on the thread pool so the wait does not depend on the calling
                // thread's context.
                Task.Run(() => ParseMediaAsync()).GetAwaiter().GetResult();
            }

            try
            {
                Media2? newMedia = null;
                // The previous media has its handlers removed, its parsing stopped and is disposed
                // before the replacement is attached.
                var oldMedia = _vlcMediaPlayer.Media;
                if (oldMedia != null)
                {
                    oldMedia.StateChanged -= OnError;
                    oldMedia.ParsedChanged -= OnMediaParsed;
                    oldMedia.ParseStop();
                    oldMedia.Dispose();
                }

                switch (source)
                {
                    case UriSource uriSource:
                        newMedia = _vlcMediaPlayer.Owner.CreateMediaFromPath(uriSource.Source.ToString());
                        break;
                    case StreamSource streamSource:
                        newMedia = _vlcMediaPlayer.Owner.CreateMediaFromStream(streamSource.TargetStream);
                        break;
                    case StorageFileSource storageFileSource:
                        // With the default Priority the file is opened as a read stream and read
                        // synchronously. Any other priority passes the file's string form as a
                        // path.
                        if (storageFileSource.Priority == default)
                        {
                            newMedia = _vlcMediaPlayer.Owner.CreateMediaFromStream(storageFileSource.Source.OpenReadAsync().GetAwaiter().GetResult());
                            break;
                        }

                        var location = storageFileSource.Source.ToString();
                        if (location == null)
                        {
                            RaiseError("StorageFileSource URI is empty.");
                            return;
                        }

                        newMedia = _vlcMediaPlayer.Owner.CreateMediaFromPath(location);
                        break;
                    default:
                        RaiseError("Unsupported source type.");
                        return;
                }

                // Parsing is started here with the network flag and a zero timeout argument; its
                // outcome arrives through OnMediaParsed.
                newMedia.Parse(MediaParseFlags.ParseNetwork, 0);
                if (_vlcOptions is { Length: > 0 })
                {
                    newMedia.AddOptions(_vlcOptions);
                }

                newMedia.StateChanged += OnError;
                newMedia.ParsedChanged += OnMediaParsed;
                _vlcMediaPlayer.Media = newMedia;
                // The old visual is disposed and dropped. A new one is created later, when the
                // format callback calls OpenVideoInTargetVisual.
                _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Dispose, null, default));
                _compositionVisual = null;
                var mrl = newMedia.Mrl;
                if (mrl != null && new Uri(mrl).Scheme == "file")
                {
                    _mediaParseTcs = new TaskCompletionSource();
                }
                else
                {
                    _mediaParseTcs = null;
                }

                State = BackendState.SourceSet;
                // The previous source is disposed before the new one is assigned and announced.
                Source?.Dispose();
                Source = source;
            }
            catch (Exception ex)
            {
                RaiseError(ex.Message);
            }
        }
        else
        {
            RaiseError("The backend is in an invalid state to set a media source.");
        }
    }

    /// <summary>
    /// Accepted only from SourceSet or Stopped. If parsing was cancelled, the await throws and
    /// State stays Preparing. On success the Volume change is raised, State becomes Prepared, and
    /// AutoPlay goes on straight to OpenAsync.
    /// </summary>
    public async Task PrepareAsync()
    {
        switch (State)
        {
            case BackendState.SourceSet:
            case BackendState.Stopped:
                {
                    State = BackendState.Preparing;
                    if (_mediaParseTcs is not null)
                    {
                        await _mediaParseTcs.Task;
                    }

                    OnPropertyChanged(nameof(Volume));
                    State = BackendState.Prepared;
                    // Checks State again after it is set, so playback starts by itself only for
                    // Prepared combined with AutoPlay.
                    switch (State)
                    {
                        case BackendState.Prepared when LoadedBehavior == MediaPlayerLoadedBehavior.AutoPlay:
                            await OpenAsync();
                            break;
                    }

                    break;
                }
            default:
                RaiseError("Cannot prepare in current state.");
                break;
        }
    }

    /// <summary>
    /// Does nothing at or below Initialized or when already Playing. From Prepared, Paused, Stopped
    /// or Ended, Play runs on the thread pool and State becomes Playing at once, without waiting
    /// for Play to return.
    /// </summary>
    public override Task OpenAsync()
    {
        switch (State)
        {
            case <= BackendState.Initialized:
            case BackendState.Playing:
                break;
            case BackendState.Prepared or BackendState.Paused or BackendState.Stopped or BackendState.Ended:
                try
                {
                    Task.Run(() =>
                    {
                        _vlcMediaPlayer!.Play();
                        // After Play returns, a Resume message is posted to the UI thread for the
                        // visual handler.
                        Dispatcher.UIThread.Post(() => _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Resume, null, default)));
                    });
                    State = BackendState.Playing;
                }
                catch (Exception ex)
                {
                    RaiseError(ex.Message);
                }
                break;
            default:
                RaiseError($"Cannot play in current state {State}");
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Resuming is playing again from where playback paused or stopped.
    /// </summary>
    public Task ResumeAsync() => OpenAsync();

    /// <summary>
    /// Despite its name, this stops the player. It acts only when Playing or Paused, calls Stop on
    /// a pool thread unless the player is already Stopped, waits for that, then sets State to
    /// Stopped.
    /// </summary>
    public async Task ParseMediaAsync()
    {
        if (State is not (BackendState.Playing or BackendState.Paused))
        {
            return;
        }

        try
        {
            if (_vlcMediaPlayer is not null)
            {
                var tcs = new TaskCompletionSource();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        if (_vlcMediaPlayer!.State != Phase.Stopped)
                        {
                            _vlcMediaPlayer.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        RaiseError(ex.Message);
                    }
                    finally
                    {
                        // Completed in finally, so the await below ends even when Stop throws.
                        tcs.SetResult();
                    }
                });
                await tcs.Task;
            }

            State = BackendState.Stopped;
        }
        catch (Exception ex)
        {
            RaiseError(ex.Message);
        }
    }

    /// <summary>
    /// Stops first if Playing or Paused, then passes through Releasing back to Initialized. The
    /// player and callbacks are kept, so a new source can be set. A null player leaves State at
    /// Releasing.
    /// </summary>
    public async Task ReleaseAsync()
    {
        switch (State)
        {
            case BackendState.Playing or BackendState.Paused or BackendState.Stopped or BackendState.Ended or BackendState.Stopping:
                {
                    if (State is BackendState.Playing or BackendState.Paused)
                    {
                        await ParseMediaAsync();
                    }

                    State = BackendState.Releasing;
                    try
                    {
                        if (_vlcMediaPlayer is null)
                        {
                            RaiseError("Backend _vlcMediaPlayer is null.");
                            return;
                        }

                        State = BackendState.Initialized;
                    }
                    catch (Exception ex)
                    {
                        RaiseError(ex.Message);
                    }

                    break;
                }
            default:
                RaiseError($"Cannot release in current state {State}");
                break;
        }
    }

    /// <summary>
    /// Gives VLC the pinned buffer address through planes[0] and returns it as the picture pointer
    /// that later reaches the display callback. It returns null when the address is zero, and it
    /// throws when no VideoContext exists yet, so the format callback must have run first.
    /// </summary>
    private unsafe void* OnVideoOutputLock(void* opaque, void** planes)
    {
        if (_videoPicture is not null)
        {
            if (_videoPicture.PixelHandle.AddrOfPinnedObject() == IntPtr.Zero)
            {
                return null;
            }

            return *planes = _videoPicture.PixelHandle.AddrOfPinnedObject().ToPointer();
        }

        throw new InvalidOperationException();
    }

    private unsafe void OnVideoOutputUnlock(void* opaque, void* picture, void** planes)
    {
    }

    /// <summary>
    /// The copy runs on the decoder thread, so the picture is fully read before this returns and
    /// before the decoder reuses or frees the buffer.
    /// </summary>
    private unsafe void OnVideoOutputDisplay(void* opaque, void* picture)
    {
        // When not Playing, frames are copied only while the budget lasts. For example, after a
        // seek while paused the budget is 10: each of those frames posts Resume, the tenth also
        // posts Pause, and later frames are dropped. While Playing, every frame is copied and the
        // budget is untouched.
        if (State != BackendState.Playing && _pendingRenderFramesCounter > 0)
        {
            UpdateBitmap(picture);
            Dispatcher.UIThread.Post(() => _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Resume, null, default)), DispatcherPriority.Render);
            _pendingRenderFramesCounter--;
            if (_pendingRenderFramesCounter == 0)
            {
                Dispatcher.UIThread.Post(() => _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Pause, null, default)), DispatcherPriority.Render);
            }
        }
        else if (State == BackendState.Playing)
        {
            UpdateBitmap(picture);
        }
    }

    /// <summary>
    /// Copies ByteCount bytes from VLC's picture into the locked WriteableBitmap. It does nothing
    /// before the format callback has created both buffers, and any exception is discarded so none
    /// reaches the native caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private unsafe void UpdateBitmap(void* picture)
    {
        try
        {
            if (_videoBitmap is null || _videoPicture is null)
            {
                return;
            }

            // Both locks are released by using in reverse order once the copy ends.
            using var lockStream = _videoBitmap.Lock(_videoPicture.PixelSize, out WriteableBitmap bitmap);
            using var buffer = bitmap.Lock();
            Buffer.MemoryCopy(picture, buffer.Address.ToPointer(), _videoPicture.ByteCount,
                _videoPicture.ByteCount);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Called when VLC settles the output format. It schedules the visual's creation, builds a
    /// VideoContext from the first video track, writes the chroma, size, pitch and line count back
    /// to VLC, and returns the buffer size in bytes.
    /// </summary>
    private unsafe uint OnVideoOutputFormat(void** opaque, byte* chroma, uint* width, uint* height, uint* pitches, uint* lines)
    {
        if (_vlcMediaPlayer is null)
        {
            throw new Exception("_vlcMediaPlayer can't be null here");
        }

        OpenVideoInTargetVisual();

        // The display size comes from the track, with the sample aspect ratio applied to the
        // width, clamped to the frame size, and falling back to the frame size when zero. For
        // example, a 720x576 track with SAR 16/15 gives 768, which is clamped to a 720 frame
        // width.
        var videoTrack = _vlcMediaPlayer.Media?.GetTracks();
        uint dispWidth = 0, dispHeight = 0;
        var frameWidth = *width;
        var frameHeight = *height;
        foreach (var track in videoTrack ?? Array.Empty<MediaTrack>())
        {
            if (track.TrackType == MediaTrackType.Video)
            {
                var videoTrackInfo = (VideoTrack)track;
                dispWidth = videoTrackInfo.Width;
                dispHeight = videoTrackInfo.Height;
                if (videoTrackInfo.SarDen != 0)
                {
                    // Multiplying in long keeps width times SarNum from overflowing uint before
                    // the division.
                    dispWidth = (uint)(dispWidth * (long)videoTrackInfo.SarNum / videoTrackInfo.SarDen);
                }

                _videoPicture?.Dispose();
                _videoPicture = null;
                if (dispWidth > frameWidth)
                {
                    dispWidth = frameWidth;
                }

                if (dispHeight > frameHeight)
                {
                    dispHeight = frameHeight;
                }

                // dispWidth and dispHeight are unsigned, so these tests catch only zero.
                if (dispWidth <= 0)
                {
                    dispWidth = frameWidth;
                }

                if (dispHeight <= 0)
                {
                    dispHeight = frameHeight;
                }

                _videoPicture = new VideoContext((int)frameWidth, (int)frameHeight, (int)dispWidth,
                    (int)dispHeight, FourccCode.Code12);
                break;
            }
        }

        // Media with no video track leaves no context, and the callback throws.
        if (_videoPicture is null)
        {
            throw new Exception(
                "VlcCompositionBackend was not able to initialize the video display context.");
        }

        *(int*)chroma = 0x41524742;

        *width = (uint)_videoPicture.PixelSize.Width;
        *height = (uint)_videoPicture.PixelSize.Height;
        *pitches = (uint)_videoPicture.Stride;
        *lines = (uint)_videoPicture.PixelSize.Height;
        var dispSize = new Size(dispWidth, dispHeight);
        // Runs synchronously on the UI thread, so the decoder thread waits until the natural size
        // is announced, the handler is cleared, a new BitmapBuffer exists and Start has been sent
        // with its cursor and display size.
        Dispatcher.UIThread.Invoke(() =>
        {
            NaturalSizeChanged?.Invoke(this, new NaturalSizeChangedEventArgs(dispSize));
            _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Clear, null, default));
            (_videoBitmap as IDisposable)?.Dispose();
            _videoBitmap = new BitmapBuffer(_videoPicture.Format);
            _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Start, _videoBitmap.Cursor, dispSize));

            SetProperty(ref _hasVideo, true, "HasVideo");
        });
        // Returned only after the UI-thread work above has finished, so _videoBitmap is in place
        // before the first frame is copied.
        return (uint)_videoPicture.ByteCount;
    }

    private void OnPausableChanged(object? sender, ValueEventArgs<bool> eventArgs)
    {
    }

    private void OnDurationChanged(object? sender, ValueEventArgs<TimeSpan> e)
    {
        // Applied on the UI thread, and only while a player exists. It also raises DurationChanged
        // with the same value.
        Dispatcher.UIThread.Post(() =>
        {
            if (_vlcMediaPlayer is not null)
            {
                SetProperty(ref _duration, e.Value, "Duration");
                DurationChanged?.Invoke(this, new MediaPlayerDurationChangedEventArgs(e.Value));
            }
        });
    }

    private void OnSeekableChanged(object? sender, ValueEventArgs<bool> e)
    {
        Dispatcher.UIThread.Post(() =>
        {
            // Updated on the UI thread so change notifications are raised there.
            SetProperty(ref _isSeekable, e.Value, "IsSeekable");
        });
    }

    private void OnTimeChanged(object? sender, ValueEventArgs<TimeSpan> e)
    {
        Dispatcher.UIThread.Post(() =>
        {
            // Position is the player's fraction times the duration; for example, 0.25 of 120 s
            // gives 30 s. This is skipped until a duration is known.
            if (Duration.HasValue && _vlcMediaPlayer is not null)
            {
                SetProperty(ref _position, TimeSpan.FromSeconds(_vlcMediaPlayer.Position * Duration.Value.TotalSeconds), "Position");
            }

            // Each time update refills the frame budget, so seeks while paused still get frames
            // drawn.
            _pendingRenderFramesCounter = _pendingRenders;
        });
    }

    private void OnPositionChanged(object? sender, ValueEventArgs<float> e)
    {
        // Refills the budget directly on the event thread, with no UI hop.
        _pendingRenderFramesCounter = _pendingRenders;
    }

    /// <summary>
    /// Work runs on the UI thread and reads the player's current State when it runs, not the state
    /// in the event arguments.
    /// </summary>
    private void OnStateChanged(object? sender, StateEventArgs e)
    {
        Dispatcher.UIThread.Post(AsyncOp);
        return;

        async void AsyncOp()
        {
            if (_vlcMediaPlayer is null)
            {
                return;
            }

            var playerState = _vlcMediaPlayer.State;
            // While a loop restart is pending, the Stopped and Ended it causes are ignored. The
            // flag is cleared when Playing is seen.
            if (Volatile.Read(ref _loopRestartPending) != 0)
            {
                if (playerState == Phase.Playing)
                {
                    State = BackendState.Playing;
                    Interlocked.Exchange(ref _loopRestartPending, 0);
                    return;
                }

                if (playerState is Phase.Stopped or Phase.Ended)
                {
                    return;
                }
            }

            // When looping at the end, it rewinds if seekable, then stops and plays again on a
            // pool thread. _isLooping is checked again after Stop, so turning looping off during
            // the restart ends playback there.
            if (_isLooping && playerState == Phase.Ended)
            {
                _bufferProgressTracker?.Dispose();
                if (IsSeekable)
                {
                    _vlcMediaPlayer.Position = 0f;
                    SetProperty(ref _position, TimeSpan.Zero, "Position");
                }

                if (Interlocked.CompareExchange(ref _loopRestartPending, 1, 0) == 0)
                {
                    // The player is captured now, so the pool thread uses this player even if the
                    // field changes later.
                    var player = _vlcMediaPlayer;
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        if (player == null)
                        {
                            Interlocked.Exchange(ref _loopRestartPending, 0);
                            return;
                        }

                        try
                        {
                            player.Stop();
                            if (!_isLooping)
                            {
                                Interlocked.Exchange(ref _loopRestartPending, 0);
                                return;
                            }

                            player.Play();
                        }
                        catch (Exception ex)
                        {
                            RaiseError(ex.Message);
                            Interlocked.Exchange(ref _loopRestartPending, 0);
                        }
                    });
                }

                return;
            }

            // Without looping, Stopped or Ended disposes the buffering tracker and runs
            // ParseMediaAsync. Ended then also rewinds when seekable and sets State to Ended.
            if (playerState is Phase.Stopped or Phase.Ended)
            {
                _bufferProgressTracker?.Dispose();
                await ParseMediaAsync();
                if (playerState == Phase.Ended)
                {
                    if (IsSeekable)
                    {
                        _vlcMediaPlayer.Position = 0f;
                        SetProperty(ref _position, TimeSpan.Zero, "Position");
                    }

                    State = BackendState.Ended;
                }
            }
        }
    }

    /// <summary>
    /// Handled on the UI thread. A reading whose integer part is 0 starts a fresh tracker, and 100
    /// or more completes and drops it. Values are truncated, so 99.6 counts as 99 and does not
    /// complete.
    /// </summary>
    private void OnBuffering(object? sender, ProgressEventArgs e)
    {
        Dispatcher.UIThread.Post(() =>
        {
            var cache = e.Percentage;
            if ((int)cache == 0)
            {
                _bufferProgressTracker?.Dispose();
                _bufferProgressTracker = new BufferProgressTracker(OnBufferProgressChanged, ResetBufferingState);
            }

            _bufferProgressTracker?.Report(cache);
            if ((int)cache >= 100)
            {
                _bufferProgressTracker?.Complete();
                _bufferProgressTracker?.Dispose();
                _bufferProgressTracker = null;
            }
        });
    }

    /// <summary>
    /// Maps 0–100 to 0–1 with clamping: 45 gives 0.45 and 130 gives 1. IsBuffering stays true below
    /// 100.
    /// </summary>
    private void OnBufferProgressChanged(double progress)
    {
        Dispatcher.UIThread.Post(() =>
        {
            SetProperty(ref _bufferProgress, Math.Clamp(progress / 100d, 0d, 1d), "BufferProgress");
            SetProperty(ref _isBuffering, progress < 100d, "IsBuffering");
        });
    }

    /// <summary>
    /// Given to the tracker as its reset action; it clears IsBuffering and sets BufferProgress back
    /// to null on the UI thread.
    /// </summary>
    private void ResetBufferingState()
    {
        Dispatcher.UIThread.Post(() =>
        {
            SetProperty(ref _isBuffering, false, "IsBuffering");
            SetProperty(ref _bufferProgress, null, "BufferProgress");
        });
    }

    private void OnMediaParsed(object? sender, ParseEventArgs e)
    {
        // Done completes the parse wait. Every other outcome is reported and then cancels it, so
        // PrepareAsync's await throws.
        switch (e.Kind)
        {
            case MediaParsedStatus.Skipped:
                RaiseError("Media was skipped while parsing.");
                break;
            case MediaParsedStatus.Failed:
                RaiseError("Media failed to parse.");
                break;
            case MediaParsedStatus.Timeout:
                RaiseError("Media timed-out while parsing.");
                break;
            case MediaParsedStatus.Done:
                _mediaParseTcs?.SetResult();
                return;
            default:
                RaiseError("Invaldi media parse status.");
                break;
        }

        _mediaParseTcs?.SetCanceled();
    }

    /// <summary>
    /// Needs Visual to be set. The visual is created on the UI thread without waiting for that work
    /// to finish.
    /// </summary>
    private void OpenVideoInTargetVisual()
    {
        if (Visual is null)
        {
            RaiseError("VLC Backend needs a target visual for video presentation.");
            return;
        }

        Dispatcher.UIThread.InvokeAsync(AddVideoToTargetVisual);
    }

    /// <summary>
    /// Reset state when the video output is cleaned up.
    /// </summary>
    private void ResetStates()
    {
        // Check if STOP event is effectively reached.
        if (_vlcMediaPlayer is not ({ State: Phase.Stopped } or { State: Phase.Ended }))
        {
            return;
        }

        // Reset timeline
        SetProperty(ref _position, TimeSpan.Zero, "Position");
        SetProperty(ref _hasVideo, false, "HasVideo");

        // Tells the visual handler to clear after the position and video flag are reset.
        _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Clear, null, default));
    }

    /// <summary>
    /// Runs on the thread pool after UninitializeAsync. The callbacks are unregistered and the
    /// media released before the player is disposed, and the GCHandles are freed only after that,
    /// so native code has no pointer left to the freed delegates.
    /// </summary>
    private void Cleanup(object? _)
    {
        try
        {
            _vlcMediaPlayer!.Stop();
            _vlcMediaPlayer.SetVideoCallbacks(null, null, null, IntPtr.Zero);
            _vlcMediaPlayer.SetVideoFormatCallbacks(null, null);
            var oldMedia = _vlcMediaPlayer.Media;
            _vlcMediaPlayer.Media = null;
            oldMedia?.ParseStop();
            oldMedia?.Dispose();
            _vlcMediaPlayer.Dispose();
            _vlcMediaPlayer = null;
            // The IsAllocated checks skip any handle that was never allocated, such as after a
            // failed InitializeAsync.
            if (_lockCallbackHandle.IsAllocated)
            {
                _lockCallbackHandle.Free();
            }

            if (unlockCallbackHandle.IsAllocated)
            {
                unlockCallbackHandle.Free();
            }

            if (_displayCallbackHandle.IsAllocated)
            {
                _displayCallbackHandle.Free();
            }

            if (formatCallbackHandle.IsAllocated)
            {
                formatCallbackHandle.Free();
            }

            if (cleanupCallbackHandle.IsAllocated)
            {
                cleanupCallbackHandle.Free();
            }

            (_videoBitmap as IDisposable)?.Dispose();
            _videoPicture?.Dispose();
        }
        catch (Exception ex)
        {
            RaiseError(ex.Message);
        }
    }

    /// <summary>
    /// Disposes any previous visual, then takes the compositor from the element visual of Visual.
    /// It creates a custom visual with a new VideoVisualHandler and attaches it as the element's
    /// child.
    /// </summary>
    private void AddVideoToTargetVisual()
    {
        _compositionVisual?.SendHandlerMessage(new HandlerMessage(HandlerCommand.Dispose, null, default));
        _compositionVisual = null;
        var compositor = ElementComposition.GetElementVisual(Visual)?.Compositor;
        if (compositor is null)
        {
            RaiseError("Compositor can't be null.");
            return;
        }

        _compositionVisual = compositor.CreateCustomVisual(new VideoVisualHandler());
        ElementComposition.SetElementChildVisual(Visual, _compositionVisual);
    }

    /// <summary>
    /// Only the Error phase counts. It is reported through RaiseError and MediaFailed with the same
    /// message, on the UI thread.
    /// </summary>
    private void OnError(object? _, StateEventArgs eventArgs)
    {
        Dispatcher.UIThread.Post(() =>
        {
            if (eventArgs.State == Phase.Error)
            {
                RaiseError("The media source raised an error event.");
                MediaFailed?.Invoke(this, new MediaPlayerErrorEventArgs("The media source raised an error event."));
            }
        });
    }
}
