using System;

internal class NativePointerEventArgs : EventArgs
{
    /// <summary>
    /// Holds only the raw pointer; nothing here keeps the native object alive.
    /// </summary>
    private readonly unsafe Media3* media;

    public unsafe NativePointerEventArgs(Media3* media)
    {
        this.media = media;
    }
}
