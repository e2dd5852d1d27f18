/// <summary>
/// Opaque native objects of libVLC. They are only ever handled through pointers, which the
/// P/Invoke signatures type with these structs; their fields stay on the native side.
/// </summary>
internal struct LibVlcInstance;

internal struct LibVlcMediaPlayer;

internal struct LibVlcMedia;

internal struct EventManager;

internal struct NativeItem;

internal struct ObjectHandle;

/// <summary>
/// The video orientation a track reports; int-sized like the native enum, no value is read here.
/// </summary>
internal enum NativeFormat
{
}
