/*
 * Maps native handles back to their managed wrappers through one static dictionary. Register keeps
 * the first wrapper when a handle is already present, and FindByPointer returns null for unknown
 * pointers.
 */
using System;
using System.Collections.Generic;

internal static class ObjectRegistry
{
    private static readonly Dictionary<IntPtr, INativeInstance> objects = new Dictionary<IntPtr, INativeInstance>();

    public unsafe static INativeInstance? FindByPointer(void* pointer)
    {
        return objects.GetValueOrDefault((IntPtr)pointer);
    }

    public unsafe static void Register(INativeInstance instance)
    {
        objects.TryAdd((IntPtr)((INativeHandle)instance).Handle, instance);
    }

    public unsafe static void Unregister(INativeInstance instance)
    {
        objects.Remove((IntPtr)((INativeHandle)instance).Handle);
    }
}
