/*
 * Wraps a native libVLC media player. Construction creates the player from an InstanceContainer,
 * registers the wrapper in ObjectRegistry under its native pointer, and attaches a
 * NativeEventRelay to a fixed set of event kinds. Each native event then reaches
 * HandleNativeEvent, which turns its payload into managed event arguments and raises the matching
 * event. Play, Stop, Position, State, Volume and Media call straight through to the native
 * pointer, so they expect an undisposed player. Dispose unregisters the wrapper, detaches and
 * disposes the relay, and releases the native player at most once.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal class MediaPlayer : INativeInstance, INativeHandle, IDisposable
{
    private bool disposed;

    private unsafe LibVlcMediaPlayer* nativePointer;

    private readonly NativeEventRelay events;

    private readonly InstanceContainer owner;

    /// <summary>
    /// Backing delegates for the events. HandleNativeEvent invokes each one with a null-conditional
    /// call, so an event with no subscribers is skipped without error.
    /// </summary>
    private EventHandler? Forward;

    private EventHandler? StatsChanged;

    private EventHandler? Backward;

    private EventHandler<StateEventArgs>? MediaStateChanged;

    private EventHandler<ValueEventArgs<nint>>? MediaChanged;

    private EventHandler<ProgressEventArgs>? MediaPlayerBuffering;

    private EventHandler<ValueEventArgs<TimeSpan>>? TimeChanged;

    private EventHandler<ValueEventArgs<float>>? PositionChanged;

    private EventHandler<ValueEventArgs<bool>>? SeekableChanged;

    private EventHandler<ValueEventArgs<bool>>? PausableChanged;

    private EventHandler<ValueEventArgs<int>>? TitleChanged;

    private EventHandler<ResultEventArgs<string>>? SnapshotTaken;

    private EventHandler<ValueEventArgs<int>>? VideoOutChanged;

    private EventHandler<ValueEventArgs<TimeSpan>>? LengthChanged;

    private EventHandler<ValueEventArgs<bool>>? ScrambledChanged;

    private EventHandler<ValueEventArgs<float>>? AudioVolumeChanged;

    private EventHandler<ValueEventArgs<string>>? AudioDeviceChanged;

    private EventHandler<ValueEventArgs<int>>? ChapterChanged;

    private EventHandler? Corked;

    private EventHandler? Uncorked;

    private EventHandler? Muted;

    /// <summary>
    /// Raised right after the Playing state change whenever the native player reports that it is
    /// playing.
    /// </summary>
    public event EventHandler? Playing;

    private EventHandler? Unmuted;

    /// <summary>
    /// Resolves the player's current native media back to its managed wrapper through
    /// ObjectRegistry. It returns null when the player pointer is null, when the registry has no
    /// entry for the returned pointer, or when that entry is not a Media2.
    /// </summary>
    public unsafe Media2 Media
    {
        get
        {
            if ((nuint)(nint)NativePointer != 0)
            {
                return ObjectRegistry.FindByPointer(LibVlc.LibvlcMediaPlayerGetMedia(NativePointer)) as Media2;
            }
            return null;
        }
        // A null value is sent as a null native media pointer. Any other value hands the wrapper's
        // own native pointer to the player.
        set
        {
            nuint value2;
            if (value == null)
            {
                value2 = 0u;
            }
            else
            {
                Media2 val = value;
                value2 = (nuint)(nint)val.NativePointer;
            }
            LibVlc.LibvlcMediaPlayerSetMedia(NativePointer, (LibVlcMedia*)value2);
        }
    }

    /// <summary>
    /// Playback position as the native player's float ratio. Both the getter and the setter pass
    /// straight through, and the setter forwards the value unchanged.
    /// </summary>
    public unsafe float Position
    {
        get
        {
            return LibVlc.LibvlcMediaPlayerGetPosition(NativePointer);
        }
        set
        {
            LibVlc.LibvlcMediaPlayerSetPosition(NativePointer, value);
        }
    }

    /// <summary>
    /// Read live from the native player on every access rather than cached from StateChanged
    /// events.
    /// </summary>
    public unsafe Phase State => LibVlc.LibvlcMediaPlayerGetState(NativePointer);

    /// <summary>
    /// Write-only. The integer is passed to the native audio volume call as given.
    /// </summary>
    public unsafe int Volume
    {
        set
        {
            LibVlc.LibvlcAudioSetVolume(NativePointer, value);
        }
    }

    /// <summary>
    /// Holds the key under which this wrapper sits in ObjectRegistry while alive, and is set to
    /// null by DisposeCore.
    /// </summary>
    public unsafe LibVlcMediaPlayer* NativePointer
    {
        get
        {
            return nativePointer;
        }
        private set
        {
            nativePointer = value;
        }
    }

    /// <summary>
    /// Exposes the player pointer as the untyped handle that ObjectRegistry uses as its key.
    /// </summary>
    unsafe void* INativeHandle.Handle => NativePointer;

    /// <summary>
    /// The relay bound to the player's native event manager. The constructor attaches the event
    /// kinds on it and listens to its Raised event.
    /// </summary>
    public NativeEventRelay Events => events;

    /// <summary>
    /// The container this player came from, taken from the instance's Owner at construction.
    /// </summary>
    public InstanceContainer Owner => owner;

    /// <summary>
    /// Raised together with PositionUpdated for each MediaPlayerPositionChanged event, so it fires
    /// as often as position updates.
    /// </summary>
    public event EventHandler StatisticsChanged
    {
        add
        {
            EventHandler eventHandler = StatsChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref StatsChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = StatsChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref StatsChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Raised with a Phase for the playing, paused, opening, buffering, stopped, end-reached,
    /// nothing-special and error kinds, so every lifecycle step arrives through this one event.
    /// </summary>
    public event EventHandler<StateEventArgs> StateChanged
    {
        // Same lock-free pattern as every accessor here: combine with a snapshot and publish it
        // only if the field is unchanged, retrying otherwise so concurrent subscriptions are not
        // lost.
        add
        {
            EventHandler<StateEventArgs> eventHandler = MediaStateChanged;
            EventHandler<StateEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<StateEventArgs> value2 = (EventHandler<StateEventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaStateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<StateEventArgs> eventHandler = MediaStateChanged;
            EventHandler<StateEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<StateEventArgs> value2 = (EventHandler<StateEventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaStateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Carries the raw pointer from the media-changed payload, not a Media2. The Media property is
    /// the path that resolves the pointer to a wrapper.
    /// </summary>
    public event EventHandler<ValueEventArgs<nint>> MediaHandleChanged
    {
        add
        {
            EventHandler<ValueEventArgs<nint>> eventHandler = MediaChanged;
            EventHandler<ValueEventArgs<nint>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<nint>> value2 = (EventHandler<ValueEventArgs<nint>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<nint>> eventHandler = MediaChanged;
            EventHandler<ValueEventArgs<nint>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<nint>> value2 = (EventHandler<ValueEventArgs<nint>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Raised after the Buffering state change, with the percentage taken from the payload.
    /// </summary>
    public event EventHandler<ProgressEventArgs> Buffering
    {
        add
        {
            EventHandler<ProgressEventArgs> eventHandler = MediaPlayerBuffering;
            EventHandler<ProgressEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ProgressEventArgs> value2 = (EventHandler<ProgressEventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaPlayerBuffering, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ProgressEventArgs> eventHandler = MediaPlayerBuffering;
            EventHandler<ProgressEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ProgressEventArgs> value2 = (EventHandler<ProgressEventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref MediaPlayerBuffering, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Carries the native time payload converted from milliseconds. For example, 2500 becomes a
    /// TimeSpan of 2.5 seconds.
    /// </summary>
    public event EventHandler<ValueEventArgs<TimeSpan>> TimeUpdated
    {
        add
        {
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler = TimeChanged;
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<TimeSpan>> value2 = (EventHandler<ValueEventArgs<TimeSpan>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref TimeChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler = TimeChanged;
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<TimeSpan>> value2 = (EventHandler<ValueEventArgs<TimeSpan>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref TimeChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Carries the position ratio from the payload. StatisticsChanged is raised immediately after
    /// it for the same native event.
    /// </summary>
    public event EventHandler<ValueEventArgs<float>> PositionUpdated
    {
        add
        {
            EventHandler<ValueEventArgs<float>> eventHandler = PositionChanged;
            EventHandler<ValueEventArgs<float>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<float>> value2 = (EventHandler<ValueEventArgs<float>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref PositionChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<float>> eventHandler = PositionChanged;
            EventHandler<ValueEventArgs<float>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<float>> value2 = (EventHandler<ValueEventArgs<float>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref PositionChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// The value is true only when the seekable payload is above zero.
    /// </summary>
    public event EventHandler<ValueEventArgs<bool>> SeekableUpdated
    {
        add
        {
            EventHandler<ValueEventArgs<bool>> eventHandler = SeekableChanged;
            EventHandler<ValueEventArgs<bool>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<bool>> value2 = (EventHandler<ValueEventArgs<bool>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref SeekableChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<bool>> eventHandler = SeekableChanged;
            EventHandler<ValueEventArgs<bool>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<bool>> value2 = (EventHandler<ValueEventArgs<bool>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref SeekableChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// The value is true only when the pausable payload is above zero.
    /// </summary>
    public event EventHandler<ValueEventArgs<bool>> PauseAvailabilityChanged
    {
        add
        {
            EventHandler<ValueEventArgs<bool>> eventHandler = PausableChanged;
            EventHandler<ValueEventArgs<bool>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<bool>> value2 = (EventHandler<ValueEventArgs<bool>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref PausableChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<bool>> eventHandler = PausableChanged;
            EventHandler<ValueEventArgs<bool>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<bool>> value2 = (EventHandler<ValueEventArgs<bool>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref PausableChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Carries the media length payload converted from milliseconds to a TimeSpan, using the same
    /// conversion as TimeUpdated.
    /// </summary>
    public event EventHandler<ValueEventArgs<TimeSpan>> LengthUpdated
    {
        add
        {
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler = LengthChanged;
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<TimeSpan>> value2 = (EventHandler<ValueEventArgs<TimeSpan>>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref LengthChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler = LengthChanged;
            EventHandler<ValueEventArgs<TimeSpan>> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<ValueEventArgs<TimeSpan>> value2 = (EventHandler<ValueEventArgs<TimeSpan>>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref LengthChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Private, so Create is the way in. NativePointer must be set before Register because the
    /// registry key is read from it. The relay is then built from the player's event manager.
    /// </summary>
    private unsafe MediaPlayer(INativeInstance instance, LibVlcMediaPlayer* playerPointer)
    {
        owner = instance.Owner;
        NativePointer = playerPointer;
        ObjectRegistry.Register(this);
        events = new NativeEventRelay(this, LibVlc.LibvlcMediaPlayerEventManager(NativePointer));
        // The attached kinds match the cases in HandleNativeEvent one for one. A kind attached
        // without a case would reach the default branch, which throws. The Raised subscription
        // comes after all kinds are attached.
        Events.Attach(EventKind.MediaPlayerPlaying);
        Events.Attach(EventKind.MediaPlayerPaused);
        Events.Attach(EventKind.MediaPlayerOpening);
        Events.Attach(EventKind.MediaPlayerBuffering);
        Events.Attach(EventKind.MediaPlayerStopped);
        Events.Attach(EventKind.MediaPlayerForward);
        Events.Attach(EventKind.MediaPlayerBackward);
        Events.Attach(EventKind.MediaPlayerEndReached);
        Events.Attach(EventKind.MediaPlayerMediaChanged);
        Events.Attach(EventKind.MediaPlayerNothingSpecial);
        Events.Attach(EventKind.MediaPlayerPausableChanged);
        Events.Attach(EventKind.MediaPlayerPositionChanged);
        Events.Attach(EventKind.MediaPlayerSeekableChanged);
        Events.Attach(EventKind.MediaPlayerSnapshotTaken);
        Events.Attach(EventKind.MediaPlayerTimeChanged);
        Events.Attach(EventKind.MediaPlayerTitleChanged);
        Events.Attach(EventKind.MediaPlayerLengthChanged);
        Events.Attach(EventKind.MediaPlayerEncounteredError);
        Events.Attach(EventKind.MediaPlayerVout);
        Events.Attach(EventKind.MediaPlayerScrambledChanged);
        // Kind27, Kind28 and Kind29 are attached, but their shared case does nothing.
        Events.Attach(EventKind.Kind27);
        Events.Attach(EventKind.Kind28);
        Events.Attach(EventKind.Kind29);
        Events.Attach(EventKind.MediaPlayerCorked);
        Events.Attach(EventKind.MediaPlayerUncorked);
        Events.Attach(EventKind.MediaPlayerMuted);
        Events.Attach(EventKind.MediaPlayerUnmuted);
        Events.Attach(EventKind.MediaPlayerAudioVolume);
        Events.Attach(EventKind.MediaPlayerAudioDevice);
        Events.Attach(EventKind.MediaPlayerChapterChanged);
        Events.Raised += new EventHandler<NativeEventData>(HandleNativeEvent);
    }

    /// <summary>
    /// Starts playback of the media currently set. Progress is reported through StateChanged and
    /// Playing, not through a return value.
    /// </summary>
    public unsafe void Play()
    {
        LibVlc.LibvlcMediaPlayerPlay(NativePointer);
    }

    /// <summary>
    /// Forwards the frame callbacks and an opaque user pointer to the native player. The delegates
    /// are not stored here, so callers must keep them referenced for as long as native code may
    /// call them.
    /// </summary>
    public unsafe void SetVideoCallbacks(LockCallback lockCallback, UnlockCallback unlockCallback, FrameReadyCallback frameCallback, nint userData)
    {
        LibVlc.SetVideoCallbacks(NativePointer, lockCallback, unlockCallback, frameCallback, (void*)userData);
    }

    /// <summary>
    /// Forwards the format and cleanup callbacks. The same delegate lifetime rule applies as for
    /// SetVideoCallbacks.
    /// </summary>
    public unsafe void SetVideoFormatCallbacks(FormatCallback formatCallback, CleanupCallback cleanupCallback)
    {
        LibVlc.SetVideoFormatCallbacks(NativePointer, formatCallback, cleanupCallback);
    }

    /// <summary>
    /// Stops playback. The resulting Stopped phase arrives through StateChanged.
    /// </summary>
    public unsafe void Stop()
    {
        LibVlc.LibvlcMediaPlayerStop(NativePointer);
    }

    /// <summary>
    /// Creates the native player from the container's native instance and wraps it, which makes
    /// that container the player's Owner.
    /// </summary>
    public unsafe static MediaPlayer Create(InstanceContainer instance)
    {
        return new MediaPlayer(instance, LibVlc.LibvlcMediaPlayerNew(instance.NativeInstance));
    }

    /// <summary>
    /// Turns one native event into managed events by its kind, reading only the payload member that
    /// the kind uses.
    /// </summary>
    private unsafe void HandleNativeEvent(object sender, NativeEventData data)
    {
        switch (data.Kind)
        {
            case EventKind.MediaPlayerPlaying:
                // StateChanged is raised before Playing, so state subscribers are notified first.
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Playing));
                Playing?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerPaused:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Paused));
                break;
            case EventKind.MediaPlayerOpening:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Opening));
                break;
            // This kind raises two events: a state change to Phase.Buffering first, then Buffering
            // with the percentage from the payload.
            case EventKind.MediaPlayerBuffering:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Buffering));
                MediaPlayerBuffering?.Invoke(this, new ProgressEventArgs(data.Event->Payload.AsScale.Scale));
                break;
            case EventKind.MediaPlayerStopped:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Stopped));
                break;
            case EventKind.MediaPlayerForward:
                Forward?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerBackward:
                Backward?.Invoke(this, EventArgs.Empty);
                break;
            // End of media maps to Phase.Ended.
            case EventKind.MediaPlayerEndReached:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Ended));
                break;
            case EventKind.MediaPlayerMediaChanged:
                // Passes the payload pointer through as nint without looking it up in the
                // registry.
                MediaChanged?.Invoke(this, new ValueEventArgs<nint>((nint)data.Event->Payload.AsContext.Context));
                break;
            case EventKind.MediaPlayerNothingSpecial:
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.NothingSpecial));
                break;
            case EventKind.MediaPlayerPausableChanged:
                // Payload integers map to bool as "greater than zero", so zero and negative values
                // both become false. The MediaPlayerSeekableChanged and MediaPlayerScrambledChanged
                // cases follow the same rule.
                PausableChanged?.Invoke(this, new ValueEventArgs<bool>(data.Event->Payload.AsTime.Time > 0));
                break;
            case EventKind.MediaPlayerPositionChanged:
                PositionChanged?.Invoke(this, new ValueEventArgs<float>(data.Event->Payload.AsRatio.Ratio));
                StatsChanged?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerSeekableChanged:
                SeekableChanged?.Invoke(this, new ValueEventArgs<bool>(data.Event->Payload.AsFlag.Flag > 0));
                break;
            case EventKind.MediaPlayerSnapshotTaken:
                // A null path pointer yields null from PtrToStringUTF8, and that null becomes an
                // empty string.
                SnapshotTaken?.Invoke(this, new ResultEventArgs<string>(Marshal.PtrToStringUTF8((nint)data.Event->Payload.AsPath.Path) ?? string.Empty));
                break;
            case EventKind.MediaPlayerTimeChanged:
                // TimeSpanConverter turns milliseconds into ticks. For example, 1000 ms becomes
                // 10,000,000 ticks, which is one second.
                TimeChanged?.Invoke(this, new ValueEventArgs<TimeSpan>(TimeSpanConverter.FromMilliseconds(data.Event->Payload.AsOffset.Offset)));
                break;
            case EventKind.MediaPlayerTitleChanged:
                TitleChanged?.Invoke(this, new ValueEventArgs<int>(data.Event->Payload.AsLength.Length));
                break;
            case EventKind.MediaPlayerLengthChanged:
                LengthChanged?.Invoke(this, new ValueEventArgs<TimeSpan>(TimeSpanConverter.FromMilliseconds(data.Event->Payload.AsDuration.Duration)));
                break;
            case EventKind.MediaPlayerEncounteredError:
                // A native error is reported only as Phase.Error through StateChanged, with no
                // exception.
                MediaStateChanged?.Invoke(this, new StateEventArgs(Phase.Error));
                break;
            case EventKind.MediaPlayerVout:
                VideoOutChanged?.Invoke(this, new ValueEventArgs<int>(data.Event->Payload.AsTrack.Track));
                break;
            case EventKind.MediaPlayerScrambledChanged:
                ScrambledChanged?.Invoke(this, new ValueEventArgs<bool>(data.Event->Payload.AsDepth.Depth > 0));
                break;
            case EventKind.Kind27:
            case EventKind.Kind28:
            case EventKind.Kind29:
                break;
            case EventKind.MediaPlayerCorked:
                Corked?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerUncorked:
                Uncorked?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerMuted:
                Muted?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerUnmuted:
                Unmuted?.Invoke(this, EventArgs.Empty);
                break;
            case EventKind.MediaPlayerAudioVolume:
                AudioVolumeChanged?.Invoke(this, new ValueEventArgs<float>(data.Event->Payload.AsValue.Value));
                break;
            case EventKind.MediaPlayerAudioDevice:
                // Follows the same null-to-empty-string rule as the snapshot path.
                AudioDeviceChanged?.Invoke(this, new ValueEventArgs<string>(Marshal.PtrToStringUTF8((nint)data.Event->Payload.AsText.Text) ?? string.Empty));
                break;
            case EventKind.MediaPlayerChapterChanged:
                ChapterChanged?.Invoke(this, new ValueEventArgs<int>(data.Event->Payload.AsSize.Size));
                break;
            // Any kind not listed above throws ArgumentOutOfRangeException inside the Raised
            // handler.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Runs once, guarded by disposed. Unregister must come while NativePointer is still set,
    /// because the registry looks up the current handle. The relay is detached and disposed before
    /// the native player is released, and the pointer is nulled last.
    /// </summary>
    protected unsafe void DisposeCore(bool disposing)
    {
        if (!disposed)
        {
            ObjectRegistry.Unregister(this);
            Events.Raised -= new EventHandler<NativeEventData>(HandleNativeEvent);
            Events.Dispose();
            LibVlc.LibvlcMediaPlayerRelease(NativePointer);
            NativePointer = null;
            disposed = true;
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
    }
}
