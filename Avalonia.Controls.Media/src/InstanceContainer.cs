/*
 * Owns a native libVLC instance. The constructor creates it from an option array, hooks a native
 * exit callback that raises Exited, and registers the wrapper in ObjectRegistry under its native
 * pointer. Media objects and players are created through it, and each receives this container as
 * its owner. ReleaseNative, reached through Dispose, unregisters and releases the instance at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal class InstanceContainer : INativeInstance, INativeHandle, IDisposable
{
    /// <summary>
    /// Kept in a field so the delegate handed to native code stays reachable for as long as the
    /// container lives.
    /// </summary>
    private readonly ExitCallback exitCallback;

    private bool disposed;

    private unsafe LibVlcInstance* nativeInstance;

    private EventHandler<EventArgs>? Exit;

    /// <summary>
    /// Builds the default option list for the current platform. Each matching platform check
    /// replaces the whole list, and --quiet is appended only when no debugger is attached. For
    /// example, on Linux without a debugger the result is the three Linux options followed by
    /// --quiet.
    /// </summary>
    public static string[] CreateDefaultOptions()
    {
        List<string> list = new List<string>(1) { "" };
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // The Windows and Linux lists differ only in the audio output option, and the OSX list
            // has no audio output option.
            list = new List<string>(3) { "--no-video-title", "--no-sub-autodetect-file", "--aout=directsound" };
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            list = new List<string>(3) { "--no-video-title", "--no-sub-autodetect-file", "--aout=alsa" };
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            list = new List<string>(2) { "--no-video-title", "--no-sub-autodetect-file" };
        }
        if (!Debugger.IsAttached)
        {
            list.Add("--quiet");
        }
        return list.ToArray();
    }

    public unsafe LibVlcInstance* NativeInstance
    {
        get
        {
            return nativeInstance;
        }
        private set
        {
            nativeInstance = value;
        }
    }

    unsafe void* INativeHandle.Handle => NativeInstance;

    /// <summary>
    /// A container is its own owner, so reading INativeInstance.Owner gives a container whether it
    /// is called on a player or on the container itself.
    /// </summary>
    public InstanceContainer Owner => this;

    public event EventHandler<EventArgs> Exited
    {
        // Lock-free add: combine with a snapshot of the delegate, and publish the result only if
        // the field still holds that snapshot. It retries otherwise, so concurrent adds or removes
        // are not lost.
        add
        {
            EventHandler<EventArgs> eventHandler = Exit;
            EventHandler<EventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref Exit, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler<EventArgs> eventHandler = Exit;
            EventHandler<EventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref Exit, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// A null option array is passed as an empty one. A null native instance means creation failed,
    /// and that failure surfaces as an InvalidOperationException carrying the library's error
    /// message.
    /// </summary>
    public unsafe InstanceContainer(string[]? options)
    {
        if (options == null)
        {
            options = Array.Empty<string>();
        }
        NativeInstance = LibVlc.New(options.Length, options);
        if ((nint)NativeInstance == 0)
        {
            throw new InvalidOperationException(LibVlc.ErrorMessage());
        }
        // The exit handler is set only after creation succeeds. Register comes last because the
        // registry key is read from NativeInstance.
        exitCallback = new ExitCallback(this.OnExit);
        LibVlc.SetExitHandler(NativeInstance, exitCallback, null);
        ObjectRegistry.Register(this);
    }

    /// <summary>
    /// Invoked by native code and raises Exited with this container as the sender and empty
    /// arguments.
    /// </summary>
    private unsafe void OnExit(void* userData)
    {
        Exit?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Guarded by disposed, so repeated calls do nothing. Unregister runs before the pointer is
    /// nulled because the registry key is read from it.
    /// </summary>
    protected unsafe void ReleaseNative(bool disposing)
    {
        if (!disposed)
        {
            ObjectRegistry.Unregister(this);
            LibVlc.LibvlcRelease(NativeInstance);
            NativeInstance = null;
            disposed = true;
        }
    }

    public void Dispose()
    {
        ReleaseNative(true);
    }

    /// <summary>
    /// Both media factories pass this container to Media2, which builds the media from either a
    /// location or a stream.
    /// </summary>
    public Media2 CreateMediaFromPath(string path)
    {
        return Media2.FromLocation(this, path);
    }

    public Media2 CreateMediaFromStream(Stream stream)
    {
        return Media2.FromStream(this, stream);
    }

    public MediaPlayer CreatePlayer()
    {
        return MediaPlayer.Create(this);
    }
}
