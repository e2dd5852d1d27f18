/*
 * Binds libVLC's C entry points through cdecl source-generated imports, adding managed wrappers
 * where strings or delegates need converting. Wrappers turn delegates into function pointers, pass
 * a null delegate as pointer 0, and convert returned UTF-8 pointers with Utf8Marshaller. Objects
 * come from one another: New creates an instance, players and media are made from it, and event
 * managers and track arrays are taken from those. The instance, players, media and track arrays
 * each have their own release import. Every import uses the library name "libvlc", which the
 * resolver in the same partial class maps to actual files.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe static partial class LibVlc
{
    [LibraryImport("libvlc", EntryPoint = "libvlc_release")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcRelease(LibVlcInstance* p_instance);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_new")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial LibVlcMediaPlayer* LibvlcMediaPlayerNew(LibVlcInstance* p_libvlc_instance);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_release")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaPlayerRelease(void* p_mi);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_set_media")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaPlayerSetMedia(LibVlcMediaPlayer* p_mi, LibVlcMedia* p_md);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_get_media")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial LibVlcMedia* LibvlcMediaPlayerGetMedia(LibVlcMediaPlayer* p_mi);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_event_manager")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial EventManager* LibvlcMediaPlayerEventManager(LibVlcMediaPlayer* p_mi);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_play")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial int LibvlcMediaPlayerPlay(LibVlcMediaPlayer* p_mi);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_stop")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaPlayerStop(LibVlcMediaPlayer* p_mi);

    /// <summary>
    /// Position is a fraction of the media's length from 0.0 to 1.0; for example, 0.25 on a
    /// 100-second file means 25 seconds in.
    /// </summary>
    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_get_position")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial float LibvlcMediaPlayerGetPosition(LibVlcMediaPlayer* p_mi);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_set_position")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaPlayerSetPosition(LibVlcMediaPlayer* p_mi, float f_pos);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_player_get_state")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial Phase LibvlcMediaPlayerGetState(LibVlcMediaPlayer* p_mi);

    /// <summary>
    /// The return value is 0 when libVLC accepts the volume and -1 when it rejects it.
    /// </summary>
    [LibraryImport("libvlc", EntryPoint = "libvlc_audio_set_volume")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial int LibvlcAudioSetVolume(LibVlcMediaPlayer* p_mi, int i_volume);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_release")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaRelease(LibVlcMedia* p_md);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_event_manager")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial EventManager* LibvlcMediaEventManager(LibVlcMedia* p_md);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_parse_with_options")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial int LibvlcMediaParseWithOptions(LibVlcMedia* p_md, MediaParseOptions parse_flag, int timeout);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_parse_stop")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaParseStop(LibVlcMedia* p_md);

    /// <summary>
    /// Takes back the exact pointer and count that GetTracks produced; a different count does not
    /// match the native array.
    /// </summary>
    [LibraryImport("libvlc", EntryPoint = "libvlc_media_tracks_release")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    public static partial void LibvlcMediaTracksRelease(LibVlcMediaTrack** p_tracks, uint i_count);

    [LibraryImport("libvlc", EntryPoint = "libvlc_errmsg")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial byte* LibvlcErrmsg();

    /// <summary>
    /// Converts libVLC's most recent error message from UTF-8.
    /// </summary>
    public static string ErrorMessage()
    {
        return Utf8Marshaller.ConvertToManaged(LibvlcErrmsg());
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_new")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial LibVlcInstance* LibvlcNew(int __argc_native, nint* __argv_native);

    /// <summary>
    /// Passes the arguments as UTF-8 strings; libVLC reads them during the call only, so they are
    /// freed as soon as it returns.
    /// </summary>
    public static LibVlcInstance* New(int argc, string[] argv)
    {
        // One slot per argument. Slots stay zero until filled, so the finally block can free every
        // slot even if allocation fails partway, because FreeCoTaskMem ignores zero. For example,
        // with argc 3 and a failure on the third string, two buffers are freed and the zero slot
        // is skipped.
        var arguments = new nint[argc];
        try
        {
            for (var i = 0; i < argc; i++)
            {
                arguments[i] = Marshal.StringToCoTaskMemUTF8(argv[i]);
            }
            // Pins the array so the argv address stays valid while libvlc_new reads it. The return
            // leaves the fixed block first, and the finally block then frees the strings after the
            // native call has finished.
            fixed (nint* argvPtr = arguments)
            {
                return LibvlcNew(argc, argvPtr);
            }
        }
        finally
        {
            foreach (var argument in arguments)
            {
                Marshal.FreeCoTaskMem(argument);
            }
        }
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_set_exit_handler")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial void LibvlcSetExitHandler(LibVlcInstance* __p_instance_native, nint __cb_native, void* __opaque_native);

    public static void SetExitHandler(LibVlcInstance* instance, ExitCallback callback, void* opaque)
    {
        // A null delegate becomes pointer 0. KeepAlive only guarantees the delegate survives this
        // call, but libVLC keeps the pointer, so the caller must hold its own reference while the
        // handler can still fire.
        var callbackPtr = callback == null ? 0 : Marshal.GetFunctionPointerForDelegate(callback);
        LibvlcSetExitHandler(instance, callbackPtr, opaque);
        GC.KeepAlive(callback);
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_get_version")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial byte* LibvlcGetVersion();

    public static string Version()
    {
        return Utf8Marshaller.ConvertToManaged(LibvlcGetVersion());
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_event_attach")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial int LibvlcEventAttach(EventManager* __p_event_manager_native, EventType __i_event_type_native, nint __f_callback_native, void* __user_data_native);

    /// <summary>
    /// Returns libVLC's result, 0 when the callback was registered. As with SetExitHandler, the
    /// caller must keep the delegate referenced until it is detached.
    /// </summary>
    public static int AttachEvent(EventManager* eventManager, EventType eventType, EventCallback callback, void* userData)
    {
        var callbackPtr = callback == null ? 0 : Marshal.GetFunctionPointerForDelegate(callback);
        var result = LibvlcEventAttach(eventManager, eventType, callbackPtr, userData);
        GC.KeepAlive(callback);
        return result;
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_event_detach")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial void LibvlcEventDetach(EventManager* __p_event_manager_native, EventType __i_event_type_native, nint __f_callback_native, void* __p_user_data_native);

    /// <summary>
    /// The registration is found by event type, function pointer and userData, so pass the same
    /// delegate instance and pointer given to AttachEvent. A new delegate wrapping the same method
    /// yields a different pointer and detaches nothing.
    /// </summary>
    public static void DetachEvent(EventManager* eventManager, EventType eventType, EventCallback callback, void* userData)
    {
        var callbackPtr = callback == null ? 0 : Marshal.GetFunctionPointerForDelegate(callback);
        LibvlcEventDetach(eventManager, eventType, callbackPtr, userData);
        GC.KeepAlive(callback);
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_video_set_callbacks")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial void LibvlcVideoSetCallbacks(LibVlcMediaPlayer* __mp_native, nint __lock_native, nint __unlock_native, nint __display_native, void* __opaque_native);

    /// <summary>
    /// libVLC calls lock, unlock and display for each frame with opaque as their context, so these
    /// delegates must stay referenced for the whole playback, not only this call.
    /// </summary>
    public static void SetVideoCallbacks(LibVlcMediaPlayer* mediaPlayer, LockCallback lockCallback, UnlockCallback unlockCallback, FrameReadyCallback displayCallback, void* opaque)
    {
        var lockPtr = lockCallback == null ? 0 : Marshal.GetFunctionPointerForDelegate(lockCallback);
        var unlockPtr = unlockCallback == null ? 0 : Marshal.GetFunctionPointerForDelegate(unlockCallback);
        var displayPtr = displayCallback == null ? 0 : Marshal.GetFunctionPointerForDelegate(displayCallback);
        LibvlcVideoSetCallbacks(mediaPlayer, lockPtr, unlockPtr, displayPtr, opaque);
        GC.KeepAlive(lockCallback);
        GC.KeepAlive(unlockCallback);
        GC.KeepAlive(displayCallback);
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_video_set_format_callbacks")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial void LibvlcVideoSetFormatCallbacks(LibVlcMediaPlayer* __mp_native, nint __setup_native, nint __cleanup_native);

    /// <summary>
    /// libVLC keeps both function pointers, so setup and cleanup follow the same lifetime rule as
    /// the frame callbacks.
    /// </summary>
    public static void SetVideoFormatCallbacks(LibVlcMediaPlayer* mediaPlayer, FormatCallback setup, CleanupCallback cleanup)
    {
        var setupPtr = setup == null ? 0 : Marshal.GetFunctionPointerForDelegate(setup);
        var cleanupPtr = cleanup == null ? 0 : Marshal.GetFunctionPointerForDelegate(cleanup);
        LibvlcVideoSetFormatCallbacks(mediaPlayer, setupPtr, cleanupPtr);
        GC.KeepAlive(setup);
        GC.KeepAlive(cleanup);
    }

    /// <summary>
    /// Callers must pass an already null-terminated UTF-8 MRL buffer.
    /// </summary>
    [LibraryImport("libvlc", EntryPoint = "libvlc_media_new_location")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial LibVlcMedia* LibvlcMediaNewLocation(LibVlcInstance* __p_instance_native, byte* __psz_mrl_native);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_new_callbacks")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial LibVlcMedia* LibvlcMediaNewCallbacks(LibVlcInstance* __instance_native, nint __open_cb_native, nint __read_cb_native, nint __seek_cb_native, nint __close_cb_native, void* __opaque_native);

    /// <summary>
    /// The four callbacks are used while the media is opened, read, seeked and closed, so they must
    /// stay referenced as long as the returned media lives.
    /// </summary>
    public static LibVlcMedia* NewMediaFromCallbacks(LibVlcInstance* instance, OpenCallback open, ReadCallback read, SeekCallback seek, CloseCallback close, void* opaque)
    {
        var openPtr = open == null ? 0 : Marshal.GetFunctionPointerForDelegate(open);
        var readPtr = read == null ? 0 : Marshal.GetFunctionPointerForDelegate(read);
        var seekPtr = seek == null ? 0 : Marshal.GetFunctionPointerForDelegate(seek);
        var closePtr = close == null ? 0 : Marshal.GetFunctionPointerForDelegate(close);
        var media = LibvlcMediaNewCallbacks(instance, openPtr, readPtr, seekPtr, closePtr, opaque);
        GC.KeepAlive(open);
        GC.KeepAlive(read);
        GC.KeepAlive(seek);
        GC.KeepAlive(close);
        return media;
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_add_option")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial void LibvlcMediaAddOption(LibVlcMedia* __p_md_native, byte* __psz_options_native);

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_get_mrl")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial byte* LibvlcMediaGetMrl(LibVlcMedia* __p_md_native);

    /// <summary>
    /// Converts the MRL that libVLC returns from UTF-8.
    /// </summary>
    public static string GetMrl(LibVlcMedia* media)
    {
        return Utf8Marshaller.ConvertToManaged(LibvlcMediaGetMrl(media));
    }

    [LibraryImport("libvlc", EntryPoint = "libvlc_media_tracks_get")]
    [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
    internal static partial uint LibvlcMediaTracksGet(LibVlcMedia* __p_md_native, LibVlcMediaTrack*** __tracks_native);

    /// <summary>
    /// Pins the out variable so libVLC can write the array pointer into it, and returns the track
    /// count. If libVLC writes nothing, tracks stays null. Both results go to
    /// LibvlcMediaTracksRelease when done.
    /// </summary>
    public static uint GetTracks(LibVlcMedia* media, out LibVlcMediaTrack** tracks)
    {
        tracks = default;
        fixed (LibVlcMediaTrack*** tracksPtr = &tracks)
        {
            return LibvlcMediaTracksGet(media, tracksPtr);
        }
    }
}
