using System;

internal class NativeEventArgs : EventArgs
{
    /// <summary>
    /// Holds only the raw pointer; nothing here keeps the native object alive.
    /// </summary>
    private readonly unsafe Media3* media;

    public unsafe NativeEventArgs(Media3* media)
    {
        this.media = media;
    }
}
