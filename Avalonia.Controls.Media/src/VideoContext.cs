/*
 * Owns one pinned pixel buffer for a video frame and exposes its handle, size, stride and the
 * Avalonia pixel format mapped from a FourCC source code. Bytes per pixel come from the format;
 * for example, Bgr24 gives 24/8 = 3, so a 640×480 frame has Stride 1920 and ByteCount 921600.
 * Dispose releases the pin and requests a collection of the buffer's generation.
 */
using System;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Platform;

internal class VideoContext : IDisposable
{
    private bool _disposed;
    /// <summary>
    /// bitmap机制通道
    /// </summary>
    private byte[] _pixels;

    private readonly PixelSize _sourceSize;

    private readonly FourccCode _sourceFormat;

    public VideoContext(int width, int height, int sourceWidth, int sourceHeight, FourccCode format)
    {
        _sourceFormat = format;
        Format = ToPixelFormat(format);

        var pixelSize = Format.BitsPerPixel / 8;
        ByteCount = width * height * pixelSize;
        PixelSize = new PixelSize(width, height);
        _sourceSize = new PixelSize(sourceWidth, sourceHeight);
        Stride = width * pixelSize;

        // The buffer always uses four bytes per pixel, so for every supported format it is at
        // least ByteCount.
        _pixels = new byte[4 * PixelSize.Width * PixelSize.Height];
        // Pinning keeps the array at a fixed address, so the handle yields a stable pointer until
        // Dispose.
        PixelHandle = GCHandle.Alloc(_pixels, GCHandleType.Pinned);
    }

    /// <summary>
    /// bitmap机制通道指针
    /// </summary>
    public GCHandle PixelHandle { get; }

    public int ByteCount { get; private set; }

    public PixelSize PixelSize { get; }

    public int Stride { get; private set; }

    public PixelFormat Format { get; private set; }

    /// <summary>
    /// An unlisted code throws NotSupportedException, which aborts the constructor before any
    /// buffer is pinned.
    /// </summary>
    public static PixelFormat ToPixelFormat(FourccCode format)
    {
        return format switch
        {
            FourccCode.Code0 => PixelFormats.Bgr555,
            FourccCode.Code1 => PixelFormats.Bgr565,
            FourccCode.Code2 => PixelFormats.Bgr24,
            FourccCode.Code3 => PixelFormats.Bgr32,
            FourccCode.Code12 => PixelFormats.Bgra8888,
            _ => throw new NotSupportedException($"Not support pixel format: {format}"),
        };
    }

    public void Dispose()
    {
        // The flag makes repeated calls no-ops, so the handle is freed at most once.
        if (_disposed) return;

        PixelHandle.Free();
        var generation = GC.GetGeneration(_pixels);
        _pixels = null;
        GC.Collect(generation);

        ByteCount = 0;
        Format = default;
        Stride = 0;

        _disposed = true;
    }
}
