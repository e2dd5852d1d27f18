using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using System;
using System.Collections.Generic;

namespace Belrirel.AvaloniaControls;

// Caches rendered card bitmaps so a panel showing many cards rasterizes each face
// once at the target scale instead of re-running every vector path per card on the
// UI thread. Faces only: backs are not cached.
//
// Renderer identity, rank, suit, card size, pixel size, scale factor (100% vs 125% DPI)
// and corner radius make up the key.
public static class CardBitmapCache
{
    public static bool Enabled = true;

    /// <summary>
    /// Doubles are rounded into ints so near-equal sizes share an entry. Scale 1.25 gives 125, and
    /// radius 5.6 gives 22 quarters. A radius of -1 stands for null, so "renderer default" never
    /// collides with radius 0.
    /// </summary>
    private readonly record struct Key(
        object Renderer, PokerCardSuit Suit, string Rank, PokerCardSize Size,
        int W, int H, int Scale100, int RadiusQuarters);

    // Used on the UI thread only, so no locking.
    private static readonly Dictionary<Key, RenderTargetBitmap> _cache = new();

    // radius null ⇒ the renderer's own corner default.
    public static void Draw(
        DrawingContext context, ICardRenderer renderer, string rank, PokerCardSuit suit,
        PokerCardSize size, double x, double y, double width, double height,
        double scale, double? cornerRadius = null)
    {
        var bitmap = GetOrBuild(renderer, rank, suit, size, width, height, scale, cornerRadius);
        // Snaps to whole device pixels so bitmap pixels land on screen pixels. For example, x =
        // 10.3 at scale 1.25 becomes 12.875, rounds to 13, and gives 10.4.
        var snappedX = Math.Round(x * scale) / scale;
        var snappedY = Math.Round(y * scale) / scale;
        // The size comes from the bitmap's pixel size, not from width and height, so the image
        // maps 1:1 to device pixels.
        context.DrawImage(bitmap, new Rect(snappedX, snappedY, bitmap.PixelSize.Width / scale, bitmap.PixelSize.Height / scale));
    }

    // Disposes and drops every cached bitmap so stale ones don't survive a resource refresh.
    public static void Clear()
    {
        // Entries are removed only here, so the cache grows until cleared.
        foreach (var bitmap in _cache.Values) bitmap.Dispose();
        _cache.Clear();
    }

    private static RenderTargetBitmap GetOrBuild(
        ICardRenderer renderer, string rank, PokerCardSuit suit, PokerCardSize size,
        double width, double height, double scale, double? cornerRadius)
    {
        var key = new Key(renderer, suit, rank, size,
            (int)Math.Round(width), (int)Math.Round(height), (int)Math.Round(scale * 100),
            cornerRadius is { } radius ? (int)Math.Round(radius * 4) : -1);
        // The renderer is part of the key by instance, which relies on CardRenderers handing out
        // one instance per style.
        if (_cache.TryGetValue(key, out var bitmap)) return bitmap;

        // Max(1, ...) keeps a zero or tiny size from producing an empty pixel size.
        var pixelWidth = Math.Max(1, (int)Math.Round(width * scale));
        var pixelHeight = Math.Max(1, (int)Math.Round(height * scale));
        // At 96 DPI one unit is one pixel. The scale factor comes from the pushed transform
        // instead.
        bitmap = new RenderTargetBitmap(new PixelSize(pixelWidth, pixelHeight), new Vector(96, 96));
        using (var renderCtx = bitmap.CreateDrawingContext())
        using (renderCtx.PushTransform(Matrix.CreateScale(scale, scale)))
        using (renderCtx.PushRenderOptions(new RenderOptions { EdgeMode = EdgeMode.Antialias }))
        {
            renderer.RenderFront(renderCtx, rank, suit, size, width, height, cornerRadius);
        }

        _cache[key] = bitmap;
        return bitmap;
    }
}
