/*
 * Signature with the cdecl convention that libVLC calls with event data and the attach-time user
 * pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void EventCallback(NativeVariant* eventData, void* userData);
