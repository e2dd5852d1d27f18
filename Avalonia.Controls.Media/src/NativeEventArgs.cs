/*
 * Event data that stores a native LibVlcMedia pointer given at construction.
 */
using System;

internal class NativeEventArgs : EventArgs
{
    private readonly unsafe LibVlcMedia* media;

    public unsafe NativeEventArgs(LibVlcMedia* media)
    {
        this.media = media;
    }
}
