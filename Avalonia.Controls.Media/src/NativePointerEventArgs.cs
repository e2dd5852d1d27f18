/*
 * Event data that stores a native LibVlcMedia pointer given at construction.
 */
using System;

internal class NativePointerEventArgs : EventArgs
{
    private readonly unsafe LibVlcMedia* media;

    public unsafe NativePointerEventArgs(LibVlcMedia* media)
    {
        this.media = media;
    }
}
