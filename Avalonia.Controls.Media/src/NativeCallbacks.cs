/*
 * Declares cdecl delegate types for native callbacks that open, read, seek, close and clean up a
 * stream, and that set the format, lock, unlock and hand over video frames, plus a flags enum of
 * parse options.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Cdecl matches the native calling convention, and a delegate passed to native code must stay
/// referenced while it may still be called, or the garbage collector can free it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void ExitCallback(void* opaque);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate int CloseCallback(void* opaque);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate int OpenCallback(void* opaque, void** data, ulong* size);

/// <summary>
/// Values are single bits, so options combine with bitwise OR, for example ParseNetwork | FetchNetwork gives 5.
/// </summary>
[Flags]
internal enum MediaParseOptions
{
	None = 0,
	ParseNetwork = 1,
	FetchLocal = 2,
	FetchNetwork = 4,
	DoInteract = 8
}

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate long ReadCallback(void* opaque, byte* buffer, nuint length);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate int SeekCallback(void* opaque, ulong offset);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void CleanupCallback(void* opaque);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void FrameReadyCallback(void* opaque, void* picture);

/// <summary>
/// opaque arrives as a pointer to a pointer and the size arguments are pointers too, so the
/// callback writes its values back through them.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate uint FormatCallback(void** opaque, byte* chroma, uint* width, uint* height, uint* pitches, uint* lines);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void* LockCallback(void* opaque, void** planes);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void UnlockCallback(void* opaque, void* picture, void** planes);
