using System;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

/// <summary>
/// The frame chain of one video output: the decoder side locks a bitmap of the frame size to copy
/// a picture into, and the visual reads finished bitmaps through Cursor.
/// </summary>
internal class BitmapBuffer : FrameChain<WriteableBitmap, PixelSize>, IDisposable
{
    private readonly PixelFormat _format;

    public BitmapBuffer(PixelFormat format)
    {
        _format = format;
    }

    /// <summary>
    /// Disposing the result publishes the bitmap to the cursor.
    /// </summary>
    public IDisposable Lock(PixelSize size, out WriteableBitmap bitmap)
    {
        return Requester.Request(size, out bitmap);
    }

    protected override WriteableBitmap Acquire(PixelSize size)
    {
        return new WriteableBitmap(size, new Vector(96, 96), _format, AlphaFormat.Premul);
    }

    protected override void Release(WriteableBitmap instance)
    {
        instance.Dispose();
    }

    public void Dispose()
    {
        Requester.Dispose();
    }
}
