using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps one native media item, made from a location or from a stream. Instances are registered
/// in ObjectRegistry under their native pointer until they are disposed, so a player can map its
/// current media back to this wrapper.
/// </summary>
internal unsafe class Media2 : INativeInstance, INativeHandle, IDisposable
{
    // The stream callbacks are static, so native code can call them for as long as any media
    // lives; the stream itself travels as the opaque pointer.
    private static readonly OpenCallback OpenStream = OnOpen;

    private static readonly ReadCallback ReadStream = OnRead;

    private static readonly SeekCallback SeekStream = OnSeek;

    private static readonly CloseCallback CloseStream = OnClose;

    private readonly NativeEventRelay events;

    private GCHandle streamHandle;

    private bool disposed;

    public LibVlcMedia* NativePointer { get; private set; }

    void* INativeHandle.Handle => NativePointer;

    public InstanceContainer Owner { get; }

    public event EventHandler<StateEventArgs>? StateChanged;

    public event EventHandler<ParseEventArgs>? ParsedChanged;

    public string Mrl => LibVlc.GetMrl(NativePointer);

    private Media2(InstanceContainer owner, LibVlcMedia* pointer, GCHandle streamHandle)
    {
        // A zero pointer means the native side refused the media; its error text is thrown.
        if ((nint)pointer == 0)
        {
            if (streamHandle.IsAllocated)
            {
                streamHandle.Free();
            }
            throw new InvalidOperationException(LibVlc.ErrorMessage());
        }
        Owner = owner;
        NativePointer = pointer;
        this.streamHandle = streamHandle;
        ObjectRegistry.Register(this);
        events = new NativeEventRelay(this, LibVlc.LibvlcMediaEventManager(pointer));
        events.Attach(EventKind.MediaParsedChanged);
        events.Attach(EventKind.MediaStateChanged);
        events.Raised += HandleNativeEvent;
    }

    public static Media2 FromLocation(InstanceContainer owner, string location)
    {
        var mrl = (byte*)Marshal.StringToCoTaskMemUTF8(location);
        try
        {
            return new Media2(owner, LibVlc.LibvlcMediaNewLocation(owner.NativeInstance, mrl), default);
        }
        finally
        {
            Marshal.FreeCoTaskMem((nint)mrl);
        }
    }

    /// <summary>
    /// The stream is read by native code until the media is disposed; the media does not close it.
    /// </summary>
    public static Media2 FromStream(InstanceContainer owner, Stream stream)
    {
        var handle = GCHandle.Alloc(stream);
        var pointer = LibVlc.NewMediaFromCallbacks(owner.NativeInstance, OpenStream, ReadStream, SeekStream, CloseStream, (void*)GCHandle.ToIntPtr(handle));
        return new Media2(owner, pointer, handle);
    }

    public void Parse(MediaParseFlags flags, int timeout)
    {
        LibVlc.LibvlcMediaParseWithOptions(NativePointer, (MediaParseOptions)flags, timeout);
    }

    public void ParseStop()
    {
        LibVlc.LibvlcMediaParseStop(NativePointer);
    }

    /// <summary>
    /// Options are passed one by one, each as "--name=value" or ":name=value" text.
    /// </summary>
    public void AddOptions(string[] options)
    {
        foreach (var option in options)
        {
            var text = (byte*)Marshal.StringToCoTaskMemUTF8(option);
            try
            {
                LibVlc.LibvlcMediaAddOption(NativePointer, text);
            }
            finally
            {
                Marshal.FreeCoTaskMem((nint)text);
            }
        }
    }

    /// <summary>
    /// The tracks are copied out and the native array released at once; tracks are known only
    /// after the media has been parsed or played.
    /// </summary>
    public MediaTrack[] GetTracks()
    {
        var count = LibVlc.GetTracks(NativePointer, out var tracks);
        using var collection = new MediaTrackCollection(tracks, count);
        return collection.ToArray();
    }

    private void HandleNativeEvent(object? sender, NativeEventData data)
    {
        switch (data.Kind)
        {
            case EventKind.MediaParsedChanged:
                ParsedChanged?.Invoke(this, new ParseEventArgs((MediaParsedStatus)data.Event->Payload.AsCount.Count));
                break;
            case EventKind.MediaStateChanged:
                StateChanged?.Invoke(this, new StateEventArgs((Phase)data.Event->Payload.AsIndex.Index));
                break;
        }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // As for the player: unregister while the pointer is still the registry key, detach the
        // handler, and release the native media last.
        ObjectRegistry.Unregister(this);
        events.Raised -= HandleNativeEvent;
        events.Dispose();
        LibVlc.LibvlcMediaRelease(NativePointer);
        NativePointer = null;
        if (streamHandle.IsAllocated)
        {
            streamHandle.Free();
        }
        disposed = true;
    }

    private static Stream StreamOf(void* opaque) => (Stream)GCHandle.FromIntPtr((nint)opaque).Target!;

    /// <summary>
    /// Hands the stream on to the read, seek and close calls and reports its size; an unseekable
    /// stream reports an unknown size.
    /// </summary>
    private static int OnOpen(void* opaque, void** data, ulong* size)
    {
        *data = opaque;
        var stream = StreamOf(opaque);
        *size = stream.CanSeek ? (ulong)stream.Length : ulong.MaxValue;
        return 0;
    }

    private static long OnRead(void* opaque, byte* buffer, nuint length)
    {
        try
        {
            return StreamOf(opaque).Read(new Span<byte>(buffer, (int)Math.Min(length, (nuint)int.MaxValue)));
        }
        catch (Exception)
        {
            return -1;
        }
    }

    private static int OnSeek(void* opaque, ulong offset)
    {
        try
        {
            StreamOf(opaque).Seek((long)offset, SeekOrigin.Begin);
            return 0;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    private static int OnClose(void* opaque)
    {
        return 0;
    }
}
